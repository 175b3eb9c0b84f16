namespace ProPresenter.UI
{
    /// <summary>The main view of the main layout (its DataContext is the main layout VM).</summary>
    public partial class MainView
    {
        public MainView()
        {
            InitializeComponent();
        }
    }
}

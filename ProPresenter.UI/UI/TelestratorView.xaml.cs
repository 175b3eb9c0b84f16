namespace ProPresenter.UI
{
    /// <summary>The telestrator's slides (its DataContext is the telestrator VM).</summary>
    public partial class TelestratorView
    {
        public TelestratorView()
        {
            InitializeComponent();
        }
    }
}

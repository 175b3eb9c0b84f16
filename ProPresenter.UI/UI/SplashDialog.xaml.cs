namespace ProPresenter.UI
{
    /// <summary>The window shown while the program starts, with its version.</summary>
    public partial class SplashDialog
    {
        public SplashDialog()
        {
            InitializeComponent();
        }

        public string AppVersion { get; set; }
    }
}

namespace ProPresenter.UI
{
    /// <summary>Tells that a folder of the program can't be created, read or written.</summary>
    public partial class FolderPermissionWarning
    {
        public FolderPermissionWarning(string message)
        {
            InitializeComponent();
            MessageText.Text = message;
        }
    }
}

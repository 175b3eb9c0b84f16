/*
 * Progress window whose Process property is simply its DataContext, so assigning a process rebinds
 * the window to it.
 */
using ProPresenter.DO.ChangeDirectory;

namespace ProPresenter.UI.Preferences.Advanced
{
    /// <summary>Shows a base-folder move's progress.</summary>
    public partial class ChangeDirectoryProgressWindow
    {
        public ChangeDirectoryProgressWindow()
        {
            InitializeComponent();
        }

        public ChangeDirectoryProcess Process
        {
            get => DataContext as ChangeDirectoryProcess;
            set => DataContext = value;
        }
    }
}

using System.ComponentModel;

namespace ProPresenter.UI.Preferences.Communications
{
    /// <summary>The MIDI map with its auto-fill; it hides on close and shows again.</summary>
    public partial class MIDISettingsWindow
    {
        public MIDISettingsWindow()
        {
            InitializeComponent();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
        }
    }
}

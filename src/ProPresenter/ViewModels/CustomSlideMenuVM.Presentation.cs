using System.Linq;
using Pro.Localization;
using Pro.UI.DialogService;
using ProPresenter.DO.Cues;
using ProPresenter.UI.PresentationView;

namespace ProPresenter.ViewModels
{
    public partial class CustomSlideMenuVM
    {
        /// <summary>The dialog's content; a test may fill it in before the dialog answers.</summary>
        public SlideHotkeyDialog HotkeyDialog { get; } = new SlideHotkeyDialog();

        /// <summary>Asks for the selected slide's hotkey: a letter or digit no other slide of its presentation has; empty removes it.</summary>
        private void OnShowHotkeyDialogCommand()
        {
            var cue = SelectedSlide?.Source;
            if (cue == null)
            {
                return;
            }
            HotkeyDialog.Key = cue.Hotkey?.Key;
            if (!MessageDialogService.ShowSimpleContent(LocalizedStrings.Get("PRESENTATION_CONTEXT_MENU_HOTKEY_title"), HotkeyDialog, true))
            {
                return;
            }
            var key = HotkeyDialog.Key;
            if (key.Length == 0)
            {
                cue.Hotkey = null;
                return;
            }
            if (key.Length != 1 || !char.IsLetterOrDigit(key[0]))
            {
                return;
            }
            var others = SelectedPresentation?.ArrangementGroups.SelectMany(g => g.Cues).Where(c => c != cue && c.Hotkey?.Matches(key) == true).ToList();
            others?.ForEach(c => c.Hotkey = null);
            cue.Hotkey = new SlideHotkey(key);
        }
    }
}

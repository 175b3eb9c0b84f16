using System.Windows.Input;
using ProPresenter.DO.Arrangements;

namespace ProPresenter.UI.PresentationView
{
    public static class ArrangedCueExtensions
    {
        /// <summary>Whether the key (a letter, or a digit of either row) is the slide's hotkey.</summary>
        public static bool HasHotkey(this ArrangedCue cue, Key key)
        {
            var name = key.ToString();
            var letter = name.Length == 2 && name[0] == 'D' || name.StartsWith("NumPad") ? name.Substring(name.Length - 1) : name;
            return cue?.Source?.Hotkey?.Matches(letter) == true;
        }
    }
}

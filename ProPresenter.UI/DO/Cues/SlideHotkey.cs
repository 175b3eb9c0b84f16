using ProPresenter.DO.Hotkey;

namespace ProPresenter.DO.Cues
{
    /// <summary>The letter or digit key that triggers a slide of the presentation on screen.</summary>
    public record SlideHotkey(HotkeyKey Key)
    {
        public bool Matches(string key) => string.Equals(Key, key, System.StringComparison.OrdinalIgnoreCase);
    }
}

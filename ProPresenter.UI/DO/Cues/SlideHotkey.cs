namespace ProPresenter.DO.Cues
{
    /// <summary>The letter or digit key that triggers a slide of the presentation on screen.</summary>
    public record SlideHotkey(string Key)
    {
        public bool Matches(string key) => string.Equals(Key, key, System.StringComparison.OrdinalIgnoreCase);
    }
}

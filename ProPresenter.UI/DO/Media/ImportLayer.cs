namespace ProPresenter.DO.Media
{
    /// <summary>The layer that imported media goes to.</summary>
    public enum ImportLayer
    {
        /// <summary>
        /// The zero value, used when nothing else is set.
        /// </summary>
        Foreground,
        Background
    }
}

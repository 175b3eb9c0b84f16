namespace ProPresenter.DO.Import
{
    /// <summary>How imported text is split into slides.</summary>
    public enum BreakMode
    {
        /// <summary>A blank line starts a new slide.</summary>
        DoubleLine,
        /// <summary>Every LinesPerSlide lines make a slide.</summary>
        SingleLine,
        /// <summary>The custom delimiter starts a new slide.</summary>
        Custom,
        /// <summary>The whole text on one slide.</summary>
        None
    }
}

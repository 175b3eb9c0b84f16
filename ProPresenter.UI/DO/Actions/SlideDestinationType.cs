namespace ProPresenter.DO.Actions
{
    /// <summary>Where the presentation goes after the slide.</summary>
    public enum SlideDestinationType
    {
        /// <summary>
        /// The first member, so the default value of this type.
        /// </summary>
        Presentation,
        AnnouncementLayer,
        SlideAdvancedRule
    }
}

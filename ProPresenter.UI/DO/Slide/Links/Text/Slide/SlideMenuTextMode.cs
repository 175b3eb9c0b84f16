namespace ProPresenter.DO.Slide.Links.Text.Slide
{
    /// <summary>The kinds of slide text the editor's stage menu adds as a linked element.</summary>
    public enum SlideMenuTextMode
    {
        Text,
        Notes,
        ProfessionalStage,
        ChordSheet
    }

    public static class SlideMenuTextModeExtensions
    {
        /// <summary>What of the slide the linked element reads: its notes for Notes, its text otherwise.</summary>
        public static SlideTextSourceMode ToSlideTextSourceMode(this SlideMenuTextMode mode) =>
            mode == SlideMenuTextMode.Notes ? SlideTextSourceMode.PresentationNotes : SlideTextSourceMode.Text;
    }
}

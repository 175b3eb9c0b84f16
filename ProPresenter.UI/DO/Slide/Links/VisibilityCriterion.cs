namespace ProPresenter.DO.Slide.Links
{
    /// <summary>Which of its conditions a visibility link needs to show the element.</summary>
    public enum VisibilityCriterion
    {
        Disabled,
        Any,
        All
    }
}

namespace ProPresenter.DO.Presentation
{
    /// <summary>A presentation of custom slides that the user builds in the editor.</summary>
    public class CustomPresentation : PresentationBase
    {
    }
}

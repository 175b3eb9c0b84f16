namespace ProPresenter.DO.Presentation
{
    /// <summary>The document that holds the props: each prop is a slide cue shown on the props layer.</summary>
    public class PropsPresentation : CustomPresentation
    {
        protected override string NewCueName => "Prop";
    }
}

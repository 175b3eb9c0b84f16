namespace ProPresenter.DO.Slide.Links
{
    /// <summary>The CCLI details of the song on screen.</summary>
    public class CCLITextLinkedObject : LinkedTextObjectBase
    {

        public override LinkedTextType LinkedTextType => LinkedTextType.CCLIText;

        public override string GetText() => DataVault.CCLIPresentation.License ?? string.Empty;
    }
}

namespace ProPresenter.DO.Presentation
{
    /// <summary>A presentation bought from MultiTracks: available only while its subscription is authorized.</summary>
    public class MultiTracksPresentation : CustomPresentation
    {
        public override bool IsAvailable => Authorized;

        public bool Authorized { get; set; }
    }
}

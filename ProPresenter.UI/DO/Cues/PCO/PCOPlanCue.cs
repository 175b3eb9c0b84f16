namespace ProPresenter.DO.Cues.PCO
{
    /// <summary>A plan item in a PCO playlist: a song or item (a presentation), a media item or a header.</summary>
    public class PCOPlanCue : PCOCueBase, IHeaderCue
    {
        public HeaderAction HeaderAction { get; set; }

        public override CueType Type => HeaderAction != null ? CueType.Header : MediaAction != null ? CueType.Media : CueType.Document;
    }
}

namespace ProPresenter.DO.Cues
{
    /// <summary>A coloured title between the items of a playlist.</summary>
    public class HeaderCue : ProPresenterCue, IHeaderCue
    {
        public HeaderAction HeaderAction { get; private set; } = new HeaderAction();

        public override CueType Type => CueType.Header;

        public override object Clone()
        {
            var clone = (HeaderCue)base.Clone();
            clone.HeaderAction = new HeaderAction { Color = HeaderAction.Color };
            return clone;
        }
    }
}

namespace ProPresenter.DO.Cues
{
    /// <summary>A named place in a playlist that a presentation is linked to later.</summary>
    public class PlaceholderCue : ProPresenterCue, ILinkableCue
    {
        public PlaceholderCue() => Watch();

        public PlaceholderAction PlaceholderAction { get; private set; } = new PlaceholderAction();

        public bool IsLinked => PlaceholderAction.LinkedDocument != null || PlaceholderAction.LinkedMedia != null;

        public override CueType Type => CueType.Placeholder;

        public override object Clone()
        {
            var clone = (PlaceholderCue)base.Clone();
            clone.PlaceholderAction = new PlaceholderAction { LinkedDocument = PlaceholderAction.LinkedDocument, LinkedMedia = PlaceholderAction.LinkedMedia };
            clone.Watch();
            return clone;
        }

        /// <summary>A link or unlink changes the item (its playlist is saved).</summary>
        private void Watch() => PlaceholderAction.Linked += () => OnPropertyChanged(nameof(IsLinked));
    }
}

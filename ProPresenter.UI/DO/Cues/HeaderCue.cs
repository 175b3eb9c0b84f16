namespace ProPresenter.DO.Cues
{
    /// <summary>A coloured title between the items of a playlist.</summary>
    public class HeaderCue : ProPresenterCue, IHeaderCue
    {
        private HeaderAction _headerAction;

        public HeaderCue()
        {
            HeaderAction = new HeaderAction();
        }

        /// <summary>Its colour; a change of it is a change of the header.</summary>
        public HeaderAction HeaderAction
        {
            get => _headerAction;
            private set
            {
                _headerAction = value;
                _headerAction.PropertyChanged += (s, e) => OnPropertyChanged(nameof(HeaderAction));
            }
        }

        public override CueType Type => CueType.Header;

        public override object Clone()
        {
            var clone = (HeaderCue)base.Clone();
            clone.HeaderAction = new HeaderAction { Color = HeaderAction.Color };
            return clone;
        }
    }
}

namespace ProPresenter.DO.Slide.Links
{
    /// <summary>A fill in the colour of the group of the slide on screen.</summary>
    public class GroupColorLinkedObject : LinkedObjectBase, ILinkedFillObject
    {
        public override LinkedFillType LinkedFillType => LinkedFillType.PresentationGroupColor;

        private GroupSourceType _groupSource;

        public GroupColorLinkedObject(GroupSourceType groupSource = GroupSourceType.HighlightColor)
        {
            _groupSource = groupSource;
        }

        public GroupSourceType GroupSource
        {
            get => _groupSource;
            set => Change(ref _groupSource, value, v => GroupSource = v);
        }
    }
}

/*
 * Supplies a text link's live text from the group of the active slide. GetText reads the
 * controller's active slide on each call, and GroupSource picks whether the group's name or its
 * label's colour code is returned.
 */
namespace ProPresenter.DO.Slide.Links
{
    /// <summary>The name (or colour name) of the group of the slide on screen.</summary>
    public class GroupNameLinkedObject : LinkedTextObjectBase
    {
        private GroupSourceType _groupSource;

        public GroupNameLinkedObject(GroupSourceType groupSource = GroupSourceType.GroupName)
        {
            _groupSource = groupSource;
        }

        public override LinkedTextType LinkedTextType => LinkedTextType.PlaylistGroupText;

        public GroupSourceType GroupSource
        {
            get => _groupSource;
            set => Change(ref _groupSource, value, v => GroupSource = v);
        }

        public override string GetText()
        {
            var group = Manager?.ActiveSlide?.Group;
            // No controller, no active slide or no group gives the empty string, and so does a
            // null name or colour code.
            return (GroupSource == GroupSourceType.HighlightColor ? group?.Label.ColorCode : group?.Name) ?? string.Empty;
        }
    }
}

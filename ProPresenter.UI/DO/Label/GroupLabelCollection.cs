namespace ProPresenter.DO.Label
{
    /// <summary>The group labels of the Groups tab.</summary>
    public class GroupLabelCollection : LabelCollection<GroupLabel>
    {
        public GroupLabelCollection() : base("GroupLabels", t => new GroupLabel(t))
        {
        }
    }
}

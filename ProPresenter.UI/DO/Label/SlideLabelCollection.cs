namespace ProPresenter.DO.Label
{
    /// <summary>The slide labels of the Groups tab.</summary>
    public class SlideLabelCollection : LabelCollection<ActionLabel>
    {
        public SlideLabelCollection() : base("SlideLabels", t => new ActionLabel(t))
        {
        }
    }
}

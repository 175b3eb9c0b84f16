using Pro.Common.Components.Reversibility;

namespace ProPresenter.DO.Slide.Links
{
    /// <summary>Live content an element's link shows.</summary>
    public abstract class LinkedObjectBase : ReversibleObject
    {
        /// <summary>What the object fills a shape with (None for text links).</summary>
        public virtual LinkedFillType LinkedFillType => LinkedFillType.None;
    }
}

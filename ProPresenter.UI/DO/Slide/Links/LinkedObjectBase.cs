using Pro.Common.Components.Reversibility;

namespace ProPresenter.DO.Slide.Links
{
    /// <summary>Live content an element's link shows.</summary>
    public abstract class LinkedObjectBase : ReversibleObject
    {
        public abstract LinkedFillType LinkedFillType { get; }
    }
}

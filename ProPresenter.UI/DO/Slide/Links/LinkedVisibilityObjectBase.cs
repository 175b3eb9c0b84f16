namespace ProPresenter.DO.Slide.Links
{
    /// <summary>What a visibility condition watches.</summary>
    public abstract class LinkedVisibilityObjectBase : LinkedObjectBase
    {
        /// <summary>Whether the watched thing is in the state that shows the element, now.</summary>
        public abstract bool IsTrue();
    }
}

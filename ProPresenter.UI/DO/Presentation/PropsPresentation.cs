using ProPresenter.DO.Arrangements;

namespace ProPresenter.DO.Presentation
{
    /// <summary>The props document: its props are the slides of its default arrangement.</summary>
    public class PropsPresentation : PresentationBase
    {
        public Arrangement DefaultArrangement { get; } = new Arrangement();
    }
}

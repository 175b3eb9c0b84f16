using ProPresenter.DO.Presentation;

namespace ProPresenter.DO.Cues
{
    public class DocumentAction
    {
        public PresentationBase Presentation { get; set; }
    }
}

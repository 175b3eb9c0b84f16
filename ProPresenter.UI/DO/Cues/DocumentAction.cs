using ProPresenter.DO.Arrangements;
using ProPresenter.DO.Presentation;

namespace ProPresenter.DO.Cues
{
    public class DocumentAction
    {
        public PresentationBase Presentation { get; set; }

        /// <summary>The arrangement the presentation plays in.</summary>
        public Arrangement ActiveArrangement => Presentation?.DefaultArrangement;
    }
}

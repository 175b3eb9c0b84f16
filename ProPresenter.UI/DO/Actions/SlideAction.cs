using Pro.DO.Triggering;
using ProPresenter.DO.Slide;

namespace ProPresenter.DO.Actions
{
    /// <summary>Puts a slide live.</summary>
    public class SlideAction : ActionBase, IScrimSource
    {
        private SlideBase _slide;

        public SlideBase Slide
        {
            get => _slide;
            set => SetValue(ref _slide, value, nameof(Slide));
        }

        public override ActionType ActionType => ActionType.Slide;

        public override bool Validate(out string message)
        {
            message = null;
            return Slide != null;
        }
    }
}

using Pro.DO.Triggering;
using ProPresenter.DO.Label;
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

        private ActionLabel _label;

        /// <summary>The slide's label (saved as its text).</summary>
        [System.Text.Json.Serialization.JsonIgnore]
        public ActionLabel Label
        {
            get => _label;
            set => SetValue(ref _label, value, nameof(Label));
        }

        public string LabelText
        {
            get => _label?.Text;
            set => Label = value == null ? null : new ActionLabel(value);
        }
    }
}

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
        private Cues.SlideCue _cue;

        /// <summary>The cue whose slide the action shows: the label is the cue's.</summary>
        internal Cues.SlideCue Cue
        {
            set
            {
                _cue = value;
                value.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == nameof(Label))
                    {
                        OnPropertyChanged(nameof(Label));
                    }
                };
            }
        }

        /// <summary>The slide's label: its cue's (with an undo step), or, for an action of no cue, its own (saved as its text).</summary>
        [System.Text.Json.Serialization.JsonIgnore]
        public ActionLabel Label
        {
            get => _cue != null ? _cue.Label : _label;
            set
            {
                if (_cue != null)
                {
                    _cue.Label = value;
                }
                else
                {
                    SetValue(ref _label, value, nameof(Label));
                }
            }
        }

        public string LabelText
        {
            get => _label?.Text;
            set => Label = value == null ? null : new ActionLabel(value);
        }
    }
}

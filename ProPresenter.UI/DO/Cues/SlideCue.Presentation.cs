using ProPresenter.DO.Label;

namespace ProPresenter.DO.Cues
{
    public partial class SlideCue
    {
        private bool _isEnabled = true;
        private ActionLabel _label;
        private GoToNextTimer _gotoNext;

        /// <summary>A disabled slide is skipped by next and previous, and can't be triggered.</summary>
        public bool IsEnabled
        {
            get => _isEnabled;
            set => Change(ref _isEnabled, value, v => IsEnabled = v);
        }

        [System.Text.Json.Serialization.JsonIgnore]
        public ActionLabel Label
        {
            get => _label;
            set => Change(ref _label, value, v => Label = v);
        }

        /// <summary>The label as saved: its text and colour (ActionLabel itself names WPF's Color).</summary>
        public string[] LabelData
        {
            get => _label == null ? null : new[] { _label.Text, _label.ColorCode };
            set => _label = value == null ? null : new ActionLabel(value[0]) { ColorCode = value[1] };
        }

        public GoToNextTimer GotoNext
        {
            get => _gotoNext;
            set => Change(ref _gotoNext, value, v => GotoNext = v);
        }
    }
}

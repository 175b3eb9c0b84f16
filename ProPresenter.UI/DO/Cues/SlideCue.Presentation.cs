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

        public ActionLabel Label
        {
            get => _label;
            set => Change(ref _label, value, v => Label = v);
        }

        public GoToNextTimer GotoNext
        {
            get => _gotoNext;
            set => Change(ref _gotoNext, value, v => GotoNext = v);
        }
    }
}

using Pro.Common.Components;
using ProPresenter.DO.Cues;

namespace ProPresenter.UI.SlideEditor
{
    /// <summary>A group of the presentation as the editor lists it: its slides can be hidden from the slide list.</summary>
    public class CueGroupKey : NotifyPropertyChangedBase
    {
        private bool _isVisible = true;

        public CueGroupKey(CueGroup cueGroup)
        {
            CueGroup = cueGroup;
        }

        public CueGroup CueGroup { get; }

        public bool IsVisible
        {
            get => _isVisible;
            set => SetValue(ref _isVisible, value, nameof(IsVisible));
        }
    }
}

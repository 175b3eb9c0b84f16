using Pro.Common.Components;

namespace ProPresenter.DO.CCLI
{
    /// <summary>The CCLI notice: whether it shows, the licence number and on which slides.</summary>
    public class CCLIPresentation : NotifyPropertyChangedBase
    {
        private bool _display;
        private string _license = string.Empty;
        private CCLIDisplayType _displayType;

        public bool Display { get => _display; set => SetValue(ref _display, value, nameof(Display)); }
        public string License { get => _license; set => SetValue(ref _license, value, nameof(License)); }
        public CCLIDisplayType DisplayType { get => _displayType; set => SetValue(ref _displayType, value, nameof(DisplayType)); }
    }
}

using ProPresenter.DO.Slide.Links;

namespace ProPresenter.DO.Preferences
{
    public partial class App
    {
        private ClockData _defaultClockData;

        /// <summary>The clock format new clock links start from, and reset to.</summary>
        public ClockData DefaultClockData
        {
            get => _defaultClockData ??= new ClockData();
            set
            {
                _defaultClockData = value?.Copy();
                UpdateSettingsFile();
            }
        }
    }
}

/*
 * Holds the default colour triggers and clock data for time links. Both getters create an empty
 * object on first read, so a read never yields null. Both setters keep what CloneItems or Copy
 * return rather than the passed object, then write the file when this is the shared Settings.
 */
using ProPresenter.DO.Slide.Links;

namespace ProPresenter.DO.Preferences
{
    public partial class App
    {
        private ClockData _defaultClockData;
        private ColorTriggerCollection _defaultColorTriggers;

        /// <summary>The colour triggers new time links start with, and reset to.</summary>
        public ColorTriggerCollection DefaultColorTriggers
        {
            get => _defaultColorTriggers ??= new ColorTriggerCollection();
            set
            {
                _defaultColorTriggers = new ColorTriggerCollection();
                _defaultColorTriggers.Add(Pro.Common.Collections.CloneableExtensions.CloneItems(value));
                if (ReferenceEquals(this, Settings))
                {
                    UpdateSettingsFile();
                }
            }
        }

        /// <summary>The clock format new clock links start from, and reset to.</summary>
        public ClockData DefaultClockData
        {
            get => _defaultClockData ??= new ClockData();
            set
            {
                // Setting null stores null; the next read then builds a new default ClockData.
                _defaultClockData = value?.Copy();
                if (ReferenceEquals(this, Settings))
                {
                    UpdateSettingsFile();
                }
            }
        }
    }
}

/*
 * ShowHoW, LogoFilename and CCLILayoutData go through SetValue, while CCLI and CCLIReport are
 * plain auto-properties; none of these setters writes the settings file.
 */
using ProPresenter.DO.CCLI;

namespace ProPresenter.DO.Preferences
{
    /// <summary>The General tab's HoW, logo and CCLI settings.</summary>
    public partial class General
    {
        private bool _showHoW = true;
        private string _logoFilename = string.Empty;
        private CCLILayoutData _ccliLayoutData = new CCLILayoutData();

        public bool ShowHoW { get => _showHoW; set => SetValue(ref _showHoW, value, nameof(ShowHoW)); }
        public string LogoFilename { get => _logoFilename; set => SetValue(ref _logoFilename, value, nameof(LogoFilename)); }
        public CCLIPresentation CCLI { get; set; } = new CCLIPresentation();
        public CCLIReportCollection CCLIReport { get; set; } = new CCLIReportCollection();
        /// <summary>
        /// Calls a SetValue overload that takes the name first, unlike the other setters here.
        /// </summary>
        public CCLILayoutData CCLILayoutData { get => _ccliLayoutData; set => SetValue(nameof(CCLILayoutData), ref _ccliLayoutData, value); }
    }
}

using ProPresenter.DO.CCLI;

namespace ProPresenter.DO
{
    public static partial class DataVault
    {
        /// <summary>The CCLI notice, saved with the General settings.</summary>
        public static CCLIPresentation CCLIPresentation => Preferences.General.Settings.CCLI;
    }
}

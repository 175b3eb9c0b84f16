namespace ProPresenter.UI.ViewModels
{
    public partial interface IPreferencesVM
    {
        /// <summary>The tab shown, as PreferencesTab's value.</summary>
        int SelectedTab { get; set; }

        bool IsWindowOpen { get; set; }

        Preferences.INetworkPreferenceVM NetworkPreferenceVM { get; }
    }
}

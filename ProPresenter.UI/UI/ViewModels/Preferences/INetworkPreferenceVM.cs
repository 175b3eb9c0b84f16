namespace ProPresenter.UI.ViewModels.Preferences
{
    public interface INetworkPreferenceVM
    {
        /// <summary>False (after telling why) when the remote passwords are empty or the same.</summary>
        bool ValidatePassword();
    }
}

namespace ProPresenter.UI.ViewModels.Preferences
{
    /// <summary>The messages of the preferences window.</summary>
    public interface IPreferenceDialogService
    {
        void ShowPasswordRequired();

        void ShowPwdIdentical();
    }
}

namespace ProPresenter.ViewModels.Preferences.Resi
{
    /// <summary>
    /// Lets callers get only the yes/no answer to signing out, without showing a dialog themselves.
    /// </summary>
    public interface IResiPrompt
    {
        /// <summary>Asks whether to sign out of Resi; true when the user agrees.</summary>
        bool ConfirmLogout();
    }
}

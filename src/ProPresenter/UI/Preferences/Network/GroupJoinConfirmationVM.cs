/*
 * Asks the user to confirm joining a named group. The constructor formats the localized title with
 * the group name and builds the view, and ShowDialog returns true only when the join command
 * closed the dialog.
 */
using System.Windows.Input;
using Pro.Localization;
using Pro.UI.Components;
using Pro.UI.Utility;
using ProPresenter.UI.Preferences.Network;

namespace ProPresenter.ViewModels
{
  public class GroupJoinCofirmationVM
  {
    public string Title { get; }
    public ICommand JoinCommand => new RelayCommand(OnJoinCommand);


    private GroupJoinConfirmation _dialog;

    public GroupJoinCofirmationVM(string name)
    {
      Title = LocalizedStrings.Get("NETWORK_PREFERENCES_PROLINK_JOIN_GROUP_DIALOG_title", name);
      _dialog = new GroupJoinConfirmation()
        .WithDataContext(this);
    }

    internal bool ShowDialog()
    {
      bool? result = _dialog.ShowDialog();
      // A null result and false both mean the join was declined.
      return result.HasValue && result.Value;
    }

    private void OnJoinCommand()
    {
      if (_dialog is not null)
      {
        _dialog.DialogResult = true;
        _dialog.Close();
      }
    }
  }
}

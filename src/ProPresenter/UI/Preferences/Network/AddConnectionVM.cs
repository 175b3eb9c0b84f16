/*
 * Drives a modal dialog that collects an IP address and port for a new network connection. The
 * constructor builds the continue command and then seeds Ip and Port. Each setter re-checks
 * whether continuing is allowed. ShowDialog creates the view bound to this object, blocks until it
 * closes, and returns the confirmation flag with the entered values. OnContinueCommand closes the
 * dialog with a true result, so it only has an effect once ShowDialog has created the view.
 */
using Pro.Common.Components;
using Pro.UI.Components;
using Pro.UI.Utility;
using ProPresenter.UI.Preferences.Network;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;

namespace ProPresenter.ViewModels
{
  [SuppressMessage("Redundancy", "RCS1163:Unused parameter.", Justification = "Needed to fullfil Backend property.")]
  [SuppressMessage("Redundancy", "RCS1163:Unused parameter.", Justification = "Not localizable property. Is an event argument.", Scope = "member", Target = "~M:ProPresenter.ViewModels.AddConnectionVM.set_Port(System.Nullable{System.Int32})")]
  [SuppressMessage("Redundancy", "RCS1163:Unused parameter.", Justification = "Not localizable property. Is an event argument.", Scope = "member", Target = "~M:ProPresenter.ViewModels.AddConnectionVM.set_Ip(System.String)")]
  [SuppressMessage("Critical Code Smell", "S4275:Getters and setters should access the expected fields", Justification = "Needed to validate dialog data.")]
  [SuppressMessage("Critical Code Smell", "S4275:Getters and setters should access the expected fields", Justification = "Needed to validate dialog data.", Scope = "member", Target = "~M:ProPresenter.ViewModels.AddConnectionVM.set_Port(System.Nullable{System.Int32})")]
  [SuppressMessage("Critical Code Smell", "S4275:Getters and setters should access the expected fields", Justification = "Needed to validate dialog data.", Scope = "member", Target = "~M:ProPresenter.ViewModels.AddConnectionVM.set_Ip(System.String)")]
  internal class AddConnectionVM : NotifyPropertyChangedBase
  {
    /// <summary>
    /// Each assignment raises change notification through SetValue and then makes the continue
    /// command re-query CanContinue, so the button enables as soon as both fields are filled.
    /// </summary>
    public string Ip
    {
      get => _ip;
      [SuppressMessage("Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "Pro.Common.Components.NotifyPropertyChangedBase.SetValue``1(System.String,``0@,``0,System.Action,System.Predicate{``0},System.Boolean)", Justification = "Was really hard to avoid because of the templating possibilities.")]
      set => SetValue(nameof(Ip), ref _ip, value, () => _continueCommand.NotifyCanExecuteChanged());
    }

    public int? Port
    {
      get => _port;
      [SuppressMessage("Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "Pro.Common.Components.NotifyPropertyChangedBase.SetValue``1(System.String,``0@,``0,System.Action,System.Predicate{``0}, System.Boolean)", Justification = "Was really hard to avoid because of the templating possibilities.")]
      set => SetValue(nameof(Port), ref _port, value, () => _continueCommand.NotifyCanExecuteChanged());
    }

    private string _ip;
    private int? _port;
    private AddConnectionView _dialog;
    private readonly RelayCommand _continueCommand;

    public ICommand ContinueCommand => _continueCommand;

    /// <summary>
    /// Both arguments are optional; passing them prefills the fields for an existing connection.
    /// </summary>
    public AddConnectionVM(string ipAddress = null, int? port = null)
    {
      // The command must exist before Ip and Port are assigned, because their setters call
      // NotifyCanExecuteChanged on _continueCommand, which would still be null otherwise.
      _continueCommand = new RelayCommand(OnContinueCommand, CanContinue);

      Ip = ipAddress;
      Port = port;
    }

    internal (bool Success, string IpAddress, int Port) ShowDialog()
    {
      _dialog = new AddConnectionView()
        .WithDataContext(this);
      bool? result = _dialog.ShowDialog();
      // Both a null result and false count as not confirmed; an empty Port becomes 0, so a dialog
      // cancelled with no port returns (false, Ip, 0).
      return (result.HasValue && result.Value, Ip, Port.GetValueOrDefault());
    }

    private void OnContinueCommand()
    {
      // _dialog is only set inside ShowDialog, so before that the command does nothing.
      if (_dialog is not null)
      {
        // Setting DialogResult to true is what makes ShowDialog return true.
        _dialog.DialogResult = true;
        _dialog.Close();
      }
    }

    private bool CanContinue()
    {
      // A null or empty IP disables continuing; only the presence of a port is checked, not its
      // range.
      return !string.IsNullOrEmpty(Ip) && Port.HasValue;
    }
  }
}

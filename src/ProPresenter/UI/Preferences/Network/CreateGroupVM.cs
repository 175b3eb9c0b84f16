/*
 * Collects a name for a new group through a modal dialog that is built once in the constructor.
 * ShowDialog blocks, then returns the typed name along with whether the create command closed the
 * dialog with a true result.
 */
using System.Windows.Input;
using Pro.Common.Components;
using Pro.UI.Components;
using Pro.UI.Utility;
using ProPresenter.UI.Preferences.Network;

namespace ProPresenter.ViewModels
{
  public class CreateGroupVM : NotifyPropertyChangedBase
  {
    public string Name
    {
      get => _name;
      set => SetValue(nameof(Name), ref _name, value);
    }

    public ICommand CreateCommand => new RelayCommand(OnCreateCommand, CanCreate);

    private string _name;
    private readonly CreateGroup _dialog;

    public CreateGroupVM()
    {
      _dialog = new CreateGroup()
        .WithDataContext(this);
    }

    internal bool ShowDialog(out string name)
    {
      bool? result = _dialog.ShowDialog();
      // The name is handed back even when the dialog was cancelled, so callers must check the
      // return value.
      name = Name;
      return result.HasValue && result.Value;
    }

    private void OnCreateCommand()
    {
      if (_dialog is not null)
      {
        _dialog.DialogResult = true;
        _dialog.Close();
      }
    }

    private bool CanCreate()
    {
      return !string.IsNullOrEmpty(Name);
    }
  }
}

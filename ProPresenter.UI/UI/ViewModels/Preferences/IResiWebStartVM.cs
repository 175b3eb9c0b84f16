using System.Windows.Input;

namespace ProPresenter.UI.ViewModels.Preferences
{
    /// <summary>The countdown window before a stream that the Resi web portal asked for.</summary>
    public interface IResiWebStartVM
    {
        string Message { get; }

        ICommand AbortCommand { get; }

        ICommand BeginCommand { get; }
    }
}

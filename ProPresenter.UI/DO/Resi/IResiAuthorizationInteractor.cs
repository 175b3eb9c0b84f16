using System.ComponentModel;

namespace ProPresenter.DO.Resi
{
    /// <summary>Signs the user in to Resi and out again.</summary>
    public interface IResiAuthorizationInteractor : INotifyPropertyChanged
    {
        bool CanExecute { get; }

        void ExecuteLogin();

        void ExecuteLogout();
    }
}

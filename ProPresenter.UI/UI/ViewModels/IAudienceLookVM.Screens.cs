using System.Collections.ObjectModel;
using ProPresenter.DO.Looks;

namespace ProPresenter.UI.ViewModels
{
    public partial interface IAudienceLookVM
    {
        /// <summary>The looks selected in the looks window, which cut, copy and remove act on.</summary>
        ObservableCollection<AudienceLook> SelectedLooks { get; }
    }
}

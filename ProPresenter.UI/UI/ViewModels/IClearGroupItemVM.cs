using System.ComponentModel;
using ProPresenter.DO.ClearGroups;

namespace ProPresenter.UI.ViewModels
{
    /// <summary>A clear group in the clear groups window.</summary>
    public partial interface IClearGroupItemVM : INotifyPropertyChanged
    {
        ClearGroup Item { get; }
    }
}

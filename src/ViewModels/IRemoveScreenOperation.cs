using ProPresenter.DO.OutputConfiguration;

namespace ProPresenter.ViewModels
{
    /// <summary>Removes a screen from its output, if allowed, and says which to select instead.</summary>
    public interface IRemoveScreenOperation
    {
        bool Execute(ScreenArrangementBase target, ScreenArrangementCollectionBase collection, out ScreenArrangementBase newSelection);
    }
}

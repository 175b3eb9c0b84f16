using ProPresenter.DO.OutputConfiguration;

namespace ProPresenter.ViewModels
{
    /// <summary>Says whether a screen may be removed (it may ask the user).</summary>
    public interface IRemoveScreenValidator
    {
        bool CanRemoveScreen(ScreenArrangementBase target);
    }
}

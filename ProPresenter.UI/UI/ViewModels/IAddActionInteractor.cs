using Pro.DO.Triggering;

namespace ProPresenter.UI.ViewModels
{
    /// <summary>Adds an action made in the actions menu to the selected items; returns the action to edit.</summary>
    public interface IAddActionInteractor
    {
        ActionBase Execute(ActionBase action);
    }
}

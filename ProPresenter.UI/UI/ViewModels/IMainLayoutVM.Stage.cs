/*
 * Adds to IMainLayoutVM the stage view model, without setter.
 */
namespace ProPresenter.UI.ViewModels
{
    public partial interface IMainLayoutVM
    {
        IStageVM StageVM { get; }
    }
}

using ProPresenter.DO.Macros;

namespace ProPresenter.Controller
{
    public partial interface ITriggering
    {
        /// <summary>Runs each of the macro's actions in order.</summary>
        void TriggerMacro(ProPresenterMacro macro);
    }
}

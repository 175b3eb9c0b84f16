/*
 * Migration page: its MigrationStatus, whether Pro6 is available, and Initialize and Complete
 * steps.
 */
using ProPresenter.UI.Welcome;

namespace ProPresenter.UI.ViewModels.Welcome
{
    public interface IWelcomeMigrationVM
    {
        MigrationStatus Status { get; }

        bool IsPro6Available { get; }

        void Initialize();

        void Complete();
    }
}

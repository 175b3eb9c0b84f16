/*
 * Adds to IMacroItemVM a settable name, WPF color and IsTriggering flag, and read-only validity,
 * warning, startup and calendar state.
 */
using System.Windows.Media;

namespace ProPresenter.UI.ViewModels
{
    public partial interface IMacroItemVM
    {
        string Name { get; set; }

        Color Color { get; set; }

        bool TriggerOnStartup { get; }

        bool IsValid { get; }

        string WarningMessage { get; }

        bool IsTriggering { get; set; }

        bool IsSetToTriggerInCalendar { get; }
    }
}

using System.Windows.Media;
using ProPresenter.DO.Macros;

namespace ProPresenter.UI.ViewModels
{
    public partial interface IMacroItemVM
    {
        ProPresenterMacro Macro { get; }

        string Name { get; set; }

        Color Color { get; set; }

        bool TriggerOnStartup { get; }

        bool IsValid { get; }

        string WarningMessage { get; }

        bool IsTriggering { get; set; }

        bool IsSetToTriggerInCalendar { get; }
    }
}

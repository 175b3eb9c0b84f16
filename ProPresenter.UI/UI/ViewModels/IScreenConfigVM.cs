/*
 * Contract for the screen configuration view. It exposes the output configuration, its screen
 * arrangements with one selected, and the attached physical devices, plus toggles for audience and
 * stage output. Parameterless commands add combined or edge-blend screens and report focus. Typed
 * commands change an arrangement's type, identify a device and assign a device through a
 * DeviceCommandParameter. StackChanged hands listeners an UndoStack.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Pro.Common.Components.Reversibility;
using ProPresenter.DO.OutputConfiguration;
using ProPresenter.UI.OutputConfiguration;

namespace ProPresenter.UI.ViewModels
{
    public partial interface IScreenConfigVM
    {
        ProPresenter.Controller.OutputConfiguration OutputConfiguration { get; }
        IEnumerable<ScreenArrangementBase> Screens { get; }
        ScreenArrangementBase SelectedScreenArrangement { get; set; }
        IEnumerable<PhysicalDevice> AttachedPhysicalDevices { get; }
        bool AudienceEnable { get; set; }
        bool StageEnable { get; set; }
        ICommand AddCombinedScreenCommand { get; }
        ICommand AddEdgeBlendScreenCommand { get; }
        ICommand GotFocusCommand { get; }
        Pro.UI.Components.ICommand<ScreenArrangementType> ChangeArrangementTypeCommand { get; }
        Pro.UI.Components.ICommand<PhysicalDevice> IdentifyScreenCommand { get; }
        Pro.UI.Components.ICommand<DeviceCommandParameter> AssignDeviceCommand { get; }
        event Action<UndoStack> StackChanged;
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using Pro.Localization;
using Pro.UI.DialogService;
using ProPresenter.DO.OutputConfiguration;

namespace ProPresenter.UI.OutputConfiguration
{
    /// <summary>Puts devices on screens, asking what to do when another screen uses the device already.</summary>
    public static class ScreenConfigHelper
    {
        /// <summary>Asks whether to take the device from the other screens, leave it there too, or cancel.</summary>
        public static AssignOutputButtons? ShowConflictDialog()
        {
            return MessageDialogService.ShowDialog(
                LocalizedStrings.Get("SCREEN_CONFIGURATION_DEVICE_CONFLICT_title"),
                LocalizedStrings.Get("SCREEN_CONFIGURATION_DEVICE_CONFLICT_message"),
                AssignOutputButtons.AssignScreenNone | AssignOutputButtons.Mirror | AssignOutputButtons.Cancel,
                AssignOutputButtons.AssignScreenNone);
        }

        public static bool CanAssignDevice(DeviceBase device, AssignDeviceMode mode, Screen targetScreen)
        {
            switch (mode)
            {
                case AssignDeviceMode.NewScreen:
                    return device != null;
                case AssignDeviceMode.Unassign:
                    return targetScreen?.OutputDevice != null;
                default:
                    return device != null && targetScreen != null && targetScreen.OutputDevice?.ID != device.ID;
            }
        }

        /// <summary>
        /// Carries out the choice: a new screen on the device (through addScreen), or the device put on or
        /// taken off the target part. Devices in reserved are refused.
        /// </summary>
        public static void AssignDevice(IEnumerable<ScreenArrangementBase> arrangements, DeviceBase[] reserved, ScreenTargetType? targetType, Screen targetScreen, DeviceBase device, AssignDeviceMode mode, Action<DeviceBase> addScreen)
        {
            if (!CanAssignDevice(device, mode, targetScreen) || (device != null && reserved.Any(d => d.ID == device.ID)))
            {
                return;
            }
            if (mode == AssignDeviceMode.Unassign)
            {
                targetScreen.OutputDevice = null;
                return;
            }
            var conflicts = arrangements.SelectMany(a => a.Screens).Where(s => s != targetScreen && s.OutputDevice?.ID == device.ID).ToList();
            if (conflicts.Any())
            {
                var choice = ShowConflictDialog();
                if (choice == null || choice == AssignOutputButtons.Cancel)
                {
                    return;
                }
                if (choice == AssignOutputButtons.AssignScreenNone)
                {
                    conflicts.ForEach(s => s.OutputDevice = null);
                }
            }
            if (mode == AssignDeviceMode.NewScreen)
            {
                if (targetType.HasValue)
                {
                    addScreen(device);
                }
                return;
            }
            targetScreen.OutputDevice = device;
        }

        /// <summary>As above, for the screens being set up (some may be null); defaultConflict is the answer first offered.</summary>
        public static void AssignDevice(IEnumerable<ScreenArrangementBase> arrangements, IEnumerable<DeviceBase> reserved, ScreenTargetType? targetType, Screen targetScreen, DeviceBase device, AssignDeviceMode mode, Action<DeviceBase> addScreen, AssignOutputButtons defaultConflict)
        {
            AssignDevice(arrangements.Where(a => a != null), reserved.ToArray(), targetType, targetScreen, device, mode, addScreen);
        }
    }
}

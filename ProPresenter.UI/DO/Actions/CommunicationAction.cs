/*
 * Holds a device ID and a MIDI command, which the dispatcher hands to the manager's
 * SendDeviceCommand.
 */
using System;
using Pro.DO.Triggering;
using ProPresenter.DO.Communication;

namespace ProPresenter.DO.Actions
{
    /// <summary>Sends a command to a device (MIDI).</summary>
    public class CommunicationAction : ActionBase
    {
        public Guid DeviceID { get; set; }

        public MIDICommand Command { get; set; }

        public override ActionType ActionType => ActionType.Communication;

        public override bool IsActionEditable() => true;

        protected override bool TakeData(object data)
        {
            if (!(data is Device device))
            {
                return false;
            }
            // Taking a device sets only its ID and name, and the command is left as it was.
            DeviceID = device.ID;
            Name = device.Name;
            return true;
        }
    }
}

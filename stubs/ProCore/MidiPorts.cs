// Stand-in for the native core's MIDI outputs (the MIDI devices the program sends to): it keeps what
// was sent to each device, in order, and sends nothing.
using System;
using System.Collections.Generic;

namespace ProPresenterCore.ProCore.Interop
{
    public static class MidiPorts
    {
        private static readonly List<(Guid Device, string Kind, int Channel, int Note, int Velocity)> _sent = new List<(Guid, string, int, int, int)>();

        public static void Send(Guid device, string kind, int channel, int note, int velocity)
        {
            lock (_sent)
            {
                _sent.Add((device, kind, channel, note, velocity));
            }
        }

        /// <summary>What was sent, in order.</summary>
        public static IReadOnlyList<(Guid Device, string Kind, int Channel, int Note, int Velocity)> Sent
        {
            get
            {
                lock (_sent)
                {
                    return _sent.ToArray();
                }
            }
        }
    }
}

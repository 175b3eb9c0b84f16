// Stand-in for the MIDI ports of this machine (the hardware the native core opens): two ports unless a
// caller attaches others; it keeps which ports are open.
using System.Collections.Generic;

namespace ProPresenterCore.ProCore.Interop
{
    public static class MidiDevices
    {
        private static readonly List<string> _ports = new List<string> { "MIDI Port 1", "MIDI Port 2" };
        private static readonly HashSet<string> _open = new HashSet<string>();

        public static IReadOnlyList<string> Ports => _ports.ToArray();

        public static void Attach(string port) => _ports.Add(port);

        /// <summary>Opens the port; false when there is no such port.</summary>
        public static bool Open(string port) => _ports.Contains(port) && (_open.Add(port) || true);

        public static void Close(string port) => _open.Remove(port);

        public static bool IsOpen(string port) => _open.Contains(port);
    }
}

// Stand-in for the native core's audio hardware list: the sound devices (WASAPI) and ASIO drivers of this
// machine. One default WASAPI device unless a caller attaches others.
using System.Collections.Generic;

namespace ProPresenterCore.ProCore.Interop
{
    public static class AudioDevices
    {
        private static readonly List<(string ID, string Name, bool IsAsio)> _devices = new List<(string, string, bool)>
        {
            ("wasapi-default", "Speakers", false)
        };

        public static IReadOnlyList<(string ID, string Name, bool IsAsio)> All => _devices.ToArray();

        public static void Attach(string id, string name, bool isAsio) => _devices.Add((id, name, isAsio));
    }
}

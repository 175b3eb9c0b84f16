// Stand-in for the capture hardware of this machine that the native core lists (cameras and capture
// cards, microphones and line inputs): none unless a caller attaches them.
using System.Collections.Generic;

namespace ProPresenterCore.ProCore.Interop
{
    public static class InputDevices
    {
        private static readonly List<(string ID, string Name)> _video = new List<(string, string)>();
        private static readonly List<(string ID, string Name)> _audio = new List<(string, string)>();

        public static IReadOnlyList<(string ID, string Name)> Video => _video.ToArray();

        public static IReadOnlyList<(string ID, string Name)> Audio => _audio.ToArray();

        public static void AttachVideo(string id, string name) => _video.Add((id, name));

        public static void AttachAudio(string id, string name) => _audio.Add((id, name));
    }
}

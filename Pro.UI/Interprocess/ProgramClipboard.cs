using Pro.Interprocess.DataContracts;

namespace Pro.Interprocess
{
    /// <summary>The program's own clipboard, shared by its windows.</summary>
    public static class ProgramClipboard
    {
        public static ClipboardData Content { get; set; }
    }
}

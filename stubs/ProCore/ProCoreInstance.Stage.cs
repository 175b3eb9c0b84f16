// Stand-in for the native core's stage message layer: it keeps what the stage outputs show of the
// stage message (its text and whether it is up) and renders nothing.
namespace ProPresenterCore.ProCore.Interop
{
    public partial class ProCoreInstance
    {
        /// <summary>The stage message text the stage outputs show; null while none is up.</summary>
        public string StageMessage { get; private set; }

        public bool IsStageMessageShown => StageMessage != null;

        public void ShowStageMessage(string text)
        {
            StageMessage = text ?? string.Empty;
        }

        public void HideStageMessage()
        {
            StageMessage = null;
        }
    }
}

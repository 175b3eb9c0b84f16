// Stand-in for the native core (ProCore): the GPU renderer, media and audio playback, capture,
// screens and outputs. It keeps the state that its callers set and read back, and renders nothing.
using System;

namespace ProPresenterCore.ProCore.Interop
{
    public enum ProMessageType
    {
        Info,
        Warning,
        Error
    }

    public delegate void ProMessageCallback(ProMessageType type, string message, IntPtr userData);

    public static class ProCore
    {
        public static string ProductName { get; private set; }

        public static void InitializeGPU(string productName)
        {
            ProductName = productName;
        }
    }

    public partial class ProCoreInstance
    {
        public ProCoreInstance(ProMessageCallback logCallback)
        {
            LogCallback = logCallback;
        }

        public ProMessageCallback LogCallback { get; }

        public bool IsWatermarkEnabled { get; private set; }

        public object WatermarkLogo { get; private set; }

        public object WatermarkText { get; private set; }

        public void EnableWatermark(object logoImage, object textImage)
        {
            IsWatermarkEnabled = true;
            WatermarkLogo = logoImage;
            WatermarkText = textImage;
        }

        public void DisableWatermark()
        {
            IsWatermarkEnabled = false;
            WatermarkLogo = null;
            WatermarkText = null;
        }
    }
}

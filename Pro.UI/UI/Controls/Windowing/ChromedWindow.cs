using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;

namespace Pro.UI.Controls.Windowing
{
    /// <summary>
    /// The program's window base: hands its window messages to <see cref="WndProc"/> and knows its display scale.
    /// </summary>
    public class ChromedWindow : Window
    {
        /// <summary>The scale of the monitor the window is on (1 at 96 dpi).</summary>
        public double Scalar => PresentationSource.FromVisual(this)?.CompositionTarget?.TransformToDevice.M11 ?? VisualTreeHelper.GetDpi(this).DpiScaleX;

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            (PresentationSource.FromVisual(this) as HwndSource)?.AddHook(WndProc);
        }

        protected virtual IntPtr WndProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            return IntPtr.Zero;
        }
    }
}

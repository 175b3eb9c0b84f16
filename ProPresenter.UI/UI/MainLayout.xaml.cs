/*
 * Hosts the main window's content and ties it to the main layout VM in its DataContext. The
 * constructor keeps the output controller and binds ActiveInlineView both ways to the VM's
 * property of that name. Whenever the DataContext changes, it shows the centre view again and
 * hooks the layout events of the new context. Keys are watched in the tunnelling preview, so
 * holding Alt or Ctrl+Shift sets presentation flags that ReleaseHotkey clears. After the main
 * window renders, OnMainWindowContentRendered takes keyboard focus and starts updates, then
 * outputs and macros.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using Pro.Common.Logging;
using ProPresenter.Controller.Outputs;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.UI
{
    /// <summary>
    /// The main window's content: the menus, the panels and the openers of the other windows.
    /// </summary>
    public partial class MainLayout
    {
        /// <summary>
        /// Defaults to MainView; every change, whether it comes from the binding or a direct set,
        /// calls ShowInlineView.
        /// </summary>
        public static readonly DependencyProperty ActiveInlineViewProperty = DependencyProperty.Register(nameof(ActiveInlineView), typeof(InlineType), typeof(MainLayout), new PropertyMetadata(InlineType.MainView, (d, e) => ((MainLayout)d).ShowInlineView()));

        private readonly ssAPIOutput _outputController;

        public MainLayout(ssAPIOutput outputController)
        {
            _outputController = outputController;
            InitializeComponent();
            // The path resolves against the DataContext, so the VM's value drives this property
            // and a local set writes back to the VM.
            SetBinding(ActiveInlineViewProperty, new Binding(nameof(ActiveInlineView)) { Mode = BindingMode.TwoWay });
            // Preview events reach this control before its children; HoldHotkey leaves Handled
            // unset, so the children still get the key.
            PreviewKeyDown += (s, e) => HoldHotkey(e);
            DataContextChanged += (s, e) => ShowInlineView();
            DataContextChanged += (s, e) => AnswerLayoutEvents(e);
        }

        /// <summary>The view in the centre, as the main layout VM sets it.</summary>
        public InlineType ActiveInlineView
        {
            get => (InlineType)GetValue(ActiveInlineViewProperty);
            set => SetValue(ActiveInlineViewProperty, value);
        }

        public SlideTriggerControl SlideTriggerControl => SlideTrigger;

        private IMainLayoutVM VM => DataContext as IMainLayoutVM;

        public void OnMainWindowContentRendered()
        {
            Log.Info("Main layout rendered");
            // Focus comes first so that key presses reach the preview handler; updates start
            // before outputs and macros.
            Keyboard.Focus(this);
            StartUpdates();
            StartOutputsAndMacros();
        }

        /// <summary>Holding Alt hides the slides' backgrounds; holding Ctrl+Shift shows the flip view.</summary>
        private void HoldHotkey(KeyEventArgs e)
        {
            if (VM == null)
            {
                return;
            }
            // While Alt is down, WPF reports Key.System and puts the real key in SystemKey, so
            // LeftAlt arrives as System with SystemKey LeftAlt.
            var key = e.Key == Key.System ? e.SystemKey : e.Key;
            if (key == Key.LeftAlt || key == Key.RightAlt)
            {
                VM.PresentationVM.HideBackgroundImage = true;
            }
            else if (Keyboard.Modifiers == (ModifierKeys.Control | ModifierKeys.Shift))
            {
                VM.PresentationVM.ForceFlipView = true;
            }
        }

        /// <summary>Ends what a held key started.</summary>
        public void ReleaseHotkey(KeyEventArgs e)
        {
            if (VM == null)
            {
                return;
            }
            var key = e.Key == Key.System ? e.SystemKey : e.Key;
            if (key == Key.LeftAlt || key == Key.RightAlt)
            {
                VM.PresentationVM.HideBackgroundImage = false;
            }
            // Releasing either Ctrl or Shift ends the flip view, even if the other key is still
            // held.
            if (key == Key.LeftCtrl || key == Key.RightCtrl || key == Key.LeftShift || key == Key.RightShift)
            {
                VM.PresentationVM.ForceFlipView = false;
            }
        }

        public void OnOpenAboutCommand()
        {
            new AboutWindow(new AboutInfo()) { Owner = Window.GetWindow(this) }.ShowDialog();
        }

        /// <summary>Printing needs a presentation to print.</summary>
        public bool CanPrint()
        {
            // False when there is no VM or no active playlist item.
            return VM?.PresentationVM.ActivePlaylistItem != null;
        }

        /// <summary>Shows a ring around the mouse pointer for a moment.</summary>
        public void OnFindMyMouseCommand()
        {
            var position = PointToScreen(Mouse.GetPosition(this));
            // PointToScreen gives device pixels, but Left and Top take device-independent units,
            // so both are divided by the DPI scale. At 150% a pointer at (900, 600) becomes (600,
            // 400), which puts the ring's corner at (540, 340).
            var scale = PresentationSource.FromVisual(this)?.CompositionTarget?.TransformToDevice.M11 ?? 1.0;
            const double size = 120;
            var ring = new Window
            {
                WindowStyle = WindowStyle.None,
                AllowsTransparency = true,
                Background = Brushes.Transparent,
                Topmost = true,
                ShowInTaskbar = false,
                Width = size,
                Height = size,
                Left = position.X / scale - size / 2,
                Top = position.Y / scale - size / 2,
                Content = new Ellipse { Stroke = Brushes.Red, StrokeThickness = 6 }
            };
            // The timer ticks on the UI thread, so the ring can be closed there; stopping it first
            // makes it fire only once.
            var timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1.5) };
            timer.Tick += (s, e) =>
            {
                timer.Stop();
                ring.Close();
            };
            ring.Show();
            timer.Start();
        }
    }
}

/*
 * Each time the window becomes visible, it asks the view model to load a preview render view on
 * the window's native handle under a Guid fixed for this window. Each time it hides, it unloads
 * that same ID. Buttons turn the selections in the effect and audio-routing lists into calls on
 * the effects and audio sub-view-models. Closing is cancelled: the close command runs and the
 * window hides, which also unloads the preview.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Interop;
using Pro.DO.Audio;
using Pro.DO.Effects;
using Pro.DO.Effects.Descriptions;
using Pro.Interprocess;
using Pro.UI.Utility;
using ProPresenter.UI.CueInspector;
using ProPresenter.UI.ViewModels.CueInspector;

namespace ProPresenter.UI
{
    /// <summary>The media inspector: its preview render view lives while it shows; closing clears the inspector and hides it.</summary>
    public partial class CueInspectorWindow : Window
    {
        /// <summary>
        /// There is one ID per window instance, kept for its whole life, so each unload names the
        /// render view that its load made.
        /// </summary>
        private readonly Guid _previewID = Guid.NewGuid();

        public CueInspectorWindow(ICueInspectorVM viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
            IsVisibleChanged += (s, e) =>
            {
                if (IsVisible)
                {
                    // EnsureHandle creates the Win32 handle if needed, so the render view always
                    // gets a real window to draw into.
                    viewModel.LoadCIOutputCommand.Execute(new CreateRenderViewParameters { ScreenID = _previewID, Handle = new WindowInteropHelper(this).EnsureHandle() });
                }
                else
                {
                    viewModel.UnloadCIOutputCommand.Execute(new DestroyRenderViewParameters { ScreenID = _previewID });
                }
            };
        }

        private ICueInspectorVM ViewModel => (ICueInspectorVM)DataContext;

        private void OnAddEffect(object sender, RoutedEventArgs e) => UpdateEffect(null);

        private void OnReplaceEffect(object sender, RoutedEventArgs e)
        {
            if (EffectList.SelectedItem is EffectParameters target)
            {
                UpdateEffect(target);
            }
        }

        /// <summary>Adds the chosen effect, or puts it in place of the target.</summary>
        private void UpdateEffect(EffectParameters target)
        {
            if (EffectChoice.SelectedItem is EffectDescription effect)
            {
                // IsReplace follows target: add passes null, giving IsReplace false, and replace
                // passes the selected effect, giving true.
                ViewModel.EffectsVM.UpdateEffectCommand.Invoke(new EffectCommandParameters { NewEffect = effect, TargetEffectParameters = target, IsReplace = target != null });
            }
        }

        private void OnRemoveEffect(object sender, RoutedEventArgs e)
        {
            if (EffectList.SelectedItem is EffectParameters target)
            {
                // Removal needs only the target; NewEffect stays null.
                ViewModel.EffectsVM.RemoveEffectCommand.Invoke(new EffectCommandParameters { TargetEffectParameters = target });
            }
        }

        private void OnRoute(object sender, RoutedEventArgs e)
        {
            if (Channel.SelectedItem is MediaChannel channel && RouteBus.SelectedItem is Bus bus)
            {
                // Both a channel and a bus must be picked; without an audio map nothing is routed.
                ViewModel.AudioVM.AudioMap?.SetMapped(channel, bus, true);
            }
        }

        private void OnUnroute(object sender, RoutedEventArgs e)
        {
            if (Routes.SelectedItem is KeyValuePair<MediaChannel, Bus> route)
            {
                // Each route is a channel-to-bus pair; false takes that mapping out.
                ViewModel.AudioVM.AudioMap?.SetMapped(route.Key, route.Value, false);
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = true;
            ((ICueInspectorVM)DataContext).CloseCICommand.Invoke();
            Hide();
        }
    }
}

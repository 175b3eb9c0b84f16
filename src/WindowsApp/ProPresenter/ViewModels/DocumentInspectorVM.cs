/*
 * Shows a presentation's transition and color-editing state to an inspector view. The Presentation
 * setter and the constructor route change notifications from the presentation and the general
 * settings to RaiseLinkedValues, and LinkProperties pairs names with SelectedTransition and
 * ShowCCLIInfo. A chosen transition is written to the presentation and activated on
 * TransitionHandler, which sends finalized transitions back into SelectedTransition. Color edits
 * are grouped into one undo commit.
 */
using ProPresenter;
using Pro.Common.Components;
using ProPresenter.Controller.Outputs;
using ProPresenter.DO;
using ProPresenter.DO;
using ProPresenter.DO.Messages;
using ProPresenter.DO.Presentation;
using ProPresenter.UI.ViewModels;
using Pro.DO.Transitions;
using System.Windows.Input;
using Pro.Common.Utility;
using Pro.UI.Components;
using System.Diagnostics;
using ProPresenter.DO.Macros;
using ProPresenter.DO.Macros;
using ProPresenter.UI.ViewModels;
using System.Windows;
using Pro.Common.Components.Reversibility;

namespace ProPresenter.ViewModels
{
    public class DocumentInspectorVM : LinkedNotifyPropertyChangedBase, IDocumentInspectorVM
    {
        private CustomPresentation _presentation;
        public CustomPresentation Presentation
        {
            get { return _presentation; }
            set
            {
                // The old presentation is unhooked before the new one is hooked, so a replaced
                // presentation stops raising changes here. SelectedTransition is raised again
                // because its value now comes from the new presentation.
                SetValue(nameof(Presentation), ref _presentation, value, (o, n) =>
                {
                    if (o != null)
                        o.PropertyChanged -= RaiseLinkedValues;

                    if (n != null)
                        n.PropertyChanged += RaiseLinkedValues;

                    OnPropertyChanged(nameof(SelectedTransition));
                });
            }
        }

        public TransitionParameters SelectedTransition
        {
            // Null while no presentation is set.
            get { return Presentation?.SelectedTransition; }
            set
            {
                // With no presentation, or with the same value, nothing is stored, activated or
                // raised.
                if (Presentation != null && Presentation.SelectedTransition != value)
                {
                    Presentation.SelectedTransition = value;
                    TransitionHandler.ActivateTransition(value);
                    OnPropertyChanged(nameof(SelectedTransition));
                }
            }
        }

        public bool ShowCCLIInfo => DO.Preferences.General.Settings.ShowHoW;
        public ssAPIOutput OutputController { get; }
        public TransitionHandler TransitionHandler { get; }

        public ICommand RemoveTransitionCommand => new RelayCommand(() =>
        {
            TransitionHandler.RemoveTransition();
        });

        /// <summary>
        /// Opens an undo commit when a color change starts. With no old color the command can't
        /// run, so nothing is recorded.
        /// </summary>
        public ICommand<ColorPair> ColorChangeStartedCommand => new RelayCommand<ColorPair>(c => Presentation.UndoStack.BeginCommit(UndoActionTypes.ModifyPresentation.ToAction()), c => c.OldColor != null);
        /// <summary>
        /// Can run only while the stack is recording, so a finish with no matching start does
        /// nothing.
        /// </summary>
        public ICommand<ColorPair> ColorChangeFinishedCommand => new RelayCommand<ColorPair>(c => Presentation.UndoStack.EndCommit(), c => c.OldColor != null && Presentation.UndoStack.IsRecording);

        public DocumentInspectorVM(ssAPIOutput outputController)
        {
            TransitionHandler = new TransitionHandler(DataVault.Transitions);
            OutputController = outputController;
            TransitionHandler.TransitionFinalized += t =>
            {
                // Goes through the setter, so the transition is stored and activated only if it
                // differs from the current one.
                SelectedTransition = t;
            };
            PropertyChanged += (s, e) =>
            {
                // Any SelectedTransition notification activates the current transition, including
                // the one raised when the presentation is swapped.
                if (e.PropertyName == nameof(SelectedTransition))
                    TransitionHandler.ActivateTransition(SelectedTransition);
            };
            LinkProperties(nameof(SelectedTransition), nameof(SelectedTransition));
            LinkProperties(nameof(ProPresenter.DO.Preferences.PreferenceStrings.ShowHoW), nameof(ShowCCLIInfo));

            DO.Preferences.General.Settings.PropertyChanged += RaiseLinkedValues;
        }
    }
}

/*
 * Exposes the background color and transition of the current props slide for an inspector view,
 * reading and writing them straight on PropSlide's underlying slide. Changes made elsewhere reach
 * the view through RaiseLinkedValues, which is subscribed to the current slide and to the props
 * presentation. Color edits are grouped into a single undo commit on the props document's undo
 * stack. Transition choices go through a TransitionHandler built over DataVault.Transitions, and
 * finalized transitions are written back to the slide.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Pro.Common.Components;
using Pro.Common.Components.Reversibility;
using Pro.Common.Utility;
using Pro.DO.Transitions;
using Pro.Localization;
using Pro.UI.Components;
using Pro.UI.DialogService;
using ProPresenter.Controller.Outputs;
using ProPresenter.DO;
using ProPresenter.DO.Cues;
using static ProPresenter.DO.Preferences.App;
using ProPresenter.DO.Presentation;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.ViewModels
{
	public class PropsInspectorVM : LinkedNotifyPropertyChangedBase, IPropsInspectorVM
	{
		private SlideCue _propSlide;
		public SlideCue PropSlide
		{
			get
			{
				return _propSlide;
			}
			set
			{
				// Swapping slides moves the PropertyChanged subscription from the old slide to the
				// new one, so only the current slide's edits reach RaiseLinkedValues. The three
				// notifications refresh bindings, because those properties read through PropSlide.
				SetValue(nameof(PropSlide), ref _propSlide, value, delegate(SlideCue o, SlideCue n)
				{
					if (o != null)
					{
						o.SlideAction.Slide.PropertyChanged -= RaiseLinkedValues;
					}
					if (n != null)
					{
						n.SlideAction.Slide.PropertyChanged += RaiseLinkedValues;
					}
					OnPropertyChanged("UseBackgroundColor");
					OnPropertyChanged("BackgroundColor");
					OnPropertyChanged("SelectedTransition");
				});
			}
		}

		public PresentationBase PropsDocument => DataVault.PropsPresentation;

		public ssAPIOutput OutputController { get; }

		/// <summary>
		/// With no slide, reads fall back to false, Transparent or null, and writes are dropped.
		/// </summary>
		public bool UseBackgroundColor
		{
			get
			{
				return PropSlide?.SlideAction.Slide.UseBackgroundColor ?? false;
			}
			set
			{
				if (PropSlide != null)
				{
					PropSlide.SlideAction.Slide.UseBackgroundColor = value;
				}
			}
		}

		public Color BackgroundColor
		{
			get
			{
				return PropSlide?.SlideAction.Slide.BackgroundColor ?? Colors.Transparent;
			}
			set
			{
				if (PropSlide != null)
				{
					PropSlide.SlideAction.Slide.BackgroundColor = value;
				}
			}
		}

		public TransitionHandler TransitionHandler { get; }

		public TransitionParameters SelectedTransition
		{
			get
			{
				return PropSlide?.SlideAction.Slide.SelectedTransition;
			}
			set
			{
				// The handler is activated before the value is stored, and only when the value
				// actually differs. This also stops the write-back from TransitionFinalized from
				// repeating for an equal value.
				if (PropSlide != null && PropSlide.SlideAction.Slide.SelectedTransition != value)
				{
					TransitionHandler.ActivateTransition(value);
					PropSlide.SlideAction.Slide.SelectedTransition = value;
				}
			}
		}

		/// <summary>
		/// The size argument is not used. The result is true only when the dialog result equals OK.
		/// </summary>
		public Func<Pro.Common.Mathematics.Vector2<double>, bool> ConfirmResize => (Pro.Common.Mathematics.Vector2<double> s) => MessageDialogService.ShowDialog(string.Empty, LocalizedStrings.Get("EDITOR_PROP_INSPECTOR_RESIZE_alert"), DefaultButtons.Cancel, DefaultButtons.OK).GetValueOrDefault() == DefaultButtons.OK;

		/// <summary>
		/// This command and ColorChangeFinishedCommand bracket one color drag as a single undo
		/// commit. Both require an OldColor, and the finish also requires the stack to be
		/// recording, so a finish without a matching start does nothing.
		/// </summary>
		public ICommand<ColorPair> ColorChangeStartedCommand => new RelayCommand<ColorPair>(delegate
		{
			PropsDocument.UndoStack.BeginCommit((UndoActionTypes.PropertiesChanged | UndoActionTypes.UpdateUI).ToAction(false));
		}, (ColorPair c) => c.OldColor.HasValue);

		public ICommand<ColorPair> ColorChangeFinishedCommand => new RelayCommand<ColorPair>(delegate
		{
			PropsDocument.UndoStack.EndCommit(null, null, commit: true);
		}, (ColorPair c) => c.OldColor.HasValue && PropsDocument.UndoStack.IsRecording);

		public ICommand RemoveTransitionCommand => new RelayCommand(TransitionHandler.RemoveTransition);

		public PropsInspectorVM(ssAPIOutput outputController)
		{
			TransitionHandler = new TransitionHandler(DataVault.Transitions);
			OutputController = outputController;
			// A finalized transition is routed through the SelectedTransition setter, so the slide
			// is updated only when the value differs.
			TransitionHandler.TransitionFinalized += delegate(TransitionParameters t)
			{
				SelectedTransition = t;
			};
			// Every SelectedTransition notification reactivates the handler with the current
			// value, including the one raised when the slide is swapped.
			PropertyChanged += delegate(object s, System.ComponentModel.PropertyChangedEventArgs e)
			{
				if (e.PropertyName == "SelectedTransition")
				{
					TransitionHandler.ActivateTransition(SelectedTransition);
				}
			};
			LinkProperties("SelectedTransition", "SelectedTransition");
			LinkProperties("UseBackgroundColor", "UseBackgroundColor");
			LinkProperties("BackgroundColor", "BackgroundColor");
			LinkProperties("SelectedTransition", "SelectedTransition");
			// If the props presentation does not exist yet at construction, no subscription is
			// made.
			if (DataVault.PropsPresentation != null)
			{
				DataVault.PropsPresentation.PropertyChanged += RaiseLinkedValues;
			}
		}
	}
}

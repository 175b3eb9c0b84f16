/*
 * Exposes the scrolling-text settings of the selected path elements to an inspector. Getters read
 * the text scroller of the first ClosedBezierPath in the selection and fall back to fixed defaults
 * when there is none. Setters apply a change to every selected path through Execute, which wraps
 * the change in a single commit on the first path's undo stack. The constructor watches the
 * selection, attaches to each added path's scroller PropertyChanged, and re-raises change
 * notifications for all settings. While those notifications are raised, _ignoreChanges makes every
 * setter do nothing.
 */
using Pro.Common.Collections;
using Pro.Common.Components;
using Pro.Common.Components.Reversibility;
using Pro.DO.Storage;
using Pro.Editor;
using Pro.UI.Components;
using Pro.UI.Utility;
using ProPresenter.DO.Media;
using ProPresenter.DO.Slide.Custom.Elements;
using ProPresenter.DO;
using ProPresenter.UI.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using UndoActionTypes = ProPresenter.DO.UndoActionTypes;
using ProPresenter.DO;
using ProPresenter.DO.Analytics;

namespace ProPresenter.ViewModels.Editor
{
	public class ScrollingTextInspectorVM : NotifyPropertyChangedBase, IScrollingTextInspectorVM
	{
		private readonly IScrollingTextInspectorPrompt _prompt;
		private readonly ObservableCollection<ICanvasElement> _selectedElements;
		/// <summary>
		/// True only during NotifyPropertyChanges; while it is set, Execute returns without
		/// touching any element or the undo stack.
		/// </summary>
		private bool _ignoreChanges;

		#region Scrolling Text
		public bool ShouldScrollText
		{
			get
			{
				return TextScroller?.ShouldScrollText ?? false;
			}
			set
			{
				if (TextScroller != null && TextScroller.ShouldScrollText != value)
				{
					// Turning scrolling on while any selected path has a reveal type asks for
					// confirmation first; declining leaves every element unchanged and publishes
					// no event.
					if (value 
						&& SelectedElements.Any(e => e.RevealType != DO.Slide.RevealType.None ) 
						&& !_prompt.ConfirmRemoveTextReveal())
						return;

					ScrollingTextShownEvent.Publish(value);
					// Each selected path has its reveal cleared together with the scrolling flag,
					// inside the same undo commit.
					Execute(element =>
					{
						element.RevealType = DO.Slide.RevealType.None;
						element.TextScroller.ShouldScrollText = value;
					}, UndoActionTypes.UpdateScrollingTextEnabled, true);
				}
			}
		}
		public double ScrollRate
		{
			get
			{
				// With no path selected, the inspector shows a rate of 5.
				return TextScroller?.ScrollRate ?? 5;
			}
			set
			{
				if (TextScroller != null && TextScroller.ScrollRate != value)
					Execute(t => t.TextScroller.ScrollRate = value, UndoActionTypes.UpdateScrollingTextRate, false);
			}
		}
		public bool ShouldRepeat
		{
			get
			{
				return TextScroller?.ShouldRepeat ?? false;
			}
			set
			{
				if (TextScroller != null && TextScroller.ShouldRepeat != value)
					Execute(t => t.TextScroller.ShouldRepeat = value, UndoActionTypes.UpdateScrollingTextRepeats, true);
			}
		}
		public double RepeatDistance
		{
			get
			{
				return TextScroller?.RepeatDistance ?? 0;
			}
			set
			{
				if (TextScroller != null && RepeatDistance != value)
					Execute(t => t.TextScroller.RepeatDistance = value, UndoActionTypes.UpdateScrollingTextRepeatDistance, false);
			}
		}
		public DO.Slide.Custom.Elements.Scrollers.ScrollingType ScrollDirection
		{
			get
			{
				return TextScroller?.ScrollDirection ?? DO.Slide.Custom.Elements.Scrollers.ScrollingType.Rightward;
			}
			set
			{
				if (TextScroller != null && TextScroller.ScrollDirection != value)
					Execute(t => t.TextScroller.ScrollDirection = value, UndoActionTypes.UpdateScrollingTextDirection, true);
			}
		}
		public bool StartsOffScreen
		{
			get
			{
				return TextScroller?.StartsOffScreen ?? false;
			}
			set
			{
				if (TextScroller != null && TextScroller.StartsOffScreen != value)
					Execute(t => t.TextScroller.StartsOffScreen = value, UndoActionTypes.UpdateScrollingTextStartposition, true);
			}
		}
		public double FadeLeft
		{
			get
			{
				return TextScroller?.FadeLeft ?? 0;
			}
			set
			{
				if (TextScroller != null && TextScroller.FadeLeft != value)
					Execute(t => t.TextScroller.FadeLeft = value, UndoActionTypes.UpdateScrollingTextFadeLeft, false);
			}
		}
		public double FadeRight
		{
			get
			{
				return TextScroller?.FadeRight ?? 0;
			}
			set
			{
				if (TextScroller != null && TextScroller.FadeRight != value)
					Execute(t => t.TextScroller.FadeRight = value, UndoActionTypes.UpdateScrollingTextFadeRight, false);
			}
		}
		public ICommand EnableStartPositionCommand => new RelayCommand(() => StartsOffScreen = true);
		public ICommand DisableStartPositionCommand => new RelayCommand(() => StartsOffScreen = false);
		#endregion

		#region Properties
		/// <summary>
		/// Only ClosedBezierPath items count, so other canvas elements in the selection are ignored
		/// by every getter and setter.
		/// </summary>
		private IEnumerable<ClosedBezierPath> SelectedElements => _selectedElements.OfType<ClosedBezierPath>();
		private ClosedBezierPath FirstElement => SelectedElements.FirstOrDefault();
		/// <summary>
		/// Displayed values come from the first path only, so in a mixed selection the other paths
		/// may hold different values.
		/// </summary>
		private ITextScroller TextScroller => FirstElement?.TextScroller;
		/// <summary>
		/// This is null when no path is selected; Execute then still runs the action but records
		/// nothing.
		/// </summary>
		private UndoStack UndoStack => TextScroller?.UndoStack;
		#endregion

		public ScrollingTextInspectorVM(ObservableCollection<ICanvasElement> selectedElements, IScrollingTextInspectorPrompt prompt = null)
		{
			_selectedElements = selectedElements;
			_selectedElements.CollectionChanged += (s, e) =>
			{
				e.OldItems?.OfType<ClosedBezierPath>().ForEach(elem =>
				{
					// Detaches from the scrollers of paths that left the selection.
					elem.TextScroller.PropertyChanged -= NotifyPropertyChanges;
				});
				e.NewItems?.OfType<ClosedBezierPath>().ForEach(elem =>
				{
					// Removing the handler before adding it keeps a path from being subscribed
					// twice.
					elem.TextScroller.PropertyChanged -= NotifyPropertyChanges;
					elem.TextScroller.PropertyChanged += NotifyPropertyChanges;
				});

				// Runs after every selection change, so the inspector refreshes and shows the
				// defaults once the selection holds no path.
				NotifyPropertyChanges();
			};
			// A null prompt falls back to a new ScrollingTextInspectorPrompt.
			_prompt = prompt ?? new ScrollingTextInspectorPrompt();
		}

		#region Helpers
		private void NotifyPropertyChanges(object s, EventArgs e) => NotifyPropertyChanges();
		private void NotifyPropertyChanges()
		{
			_ignoreChanges = true;
			OnPropertyChanged(nameof(ShouldScrollText));
			OnPropertyChanged(nameof(ScrollRate));
			OnPropertyChanged(nameof(ShouldRepeat));
			OnPropertyChanged(nameof(RepeatDistance));
			OnPropertyChanged(nameof(ScrollDirection));
			OnPropertyChanged(nameof(StartsOffScreen));
			OnPropertyChanged(nameof(FadeLeft));
			OnPropertyChanged(nameof(FadeRight));
			_ignoreChanges = false;
		}
		/// <summary>
		/// Applies the action to every selected path between BeginCommit and EndCommit, so a change
		/// across several elements becomes one undo entry.
		/// </summary>
		private void Execute(Action<ClosedBezierPath> action, UndoActionTypes undoType, bool autoFinalize)
		{
			if (_ignoreChanges) return;
			UndoStack?.BeginCommit(undoType.ToAction());
			SelectedElements.ForEach(action);
			UndoStack?.EndCommit(null, null, autoFinalize);
		}
		#endregion
	}
}

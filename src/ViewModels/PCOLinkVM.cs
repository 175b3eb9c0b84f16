/*
 * Lets the user edit the PCO Live theme and countdown type on the fill link of the selected closed
 * path elements. Each value is read from the first such element, with a default when it has no PCO
 * Live link. Setting a value applies it to every selected path in one undo commit. Any change to
 * the selection collection raises both property notifications again.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Pro.Common.Components;
using Pro.Common.Components.Reversibility;
using Pro.Editor;
using Pro.UI.Components;
using ProPresenter.DO;
using ProPresenter.DO.PCO;
using ProPresenter.DO.Slide.Custom.Elements;
using ProPresenter.DO.Slide.Links;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.ViewModels
{
	public class PCOLinkVM : NotifyPropertyChangedBase, IPCOLinkVM
	{
		/// <summary>
		/// The collection is shared with the caller, so additions or removals made elsewhere reach
		/// this object through the handler below.
		/// </summary>
		public PCOLinkVM(ObservableCollection<ICanvasElement> selectedCanvasElements)
		{
			_selectedCanvasElements = selectedCanvasElements;

			void ElementsCollectionChanged(object s, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
			{
				NotifyPropertyChanges();
			}

			_selectedCanvasElements.CollectionChanged += ElementsCollectionChanged;
		}

		private ObservableCollection<ICanvasElement> _selectedCanvasElements;

		private IEnumerable<ClosedBezierPath> SelectedElements => _selectedCanvasElements.OfType<ClosedBezierPath>();

		private ClosedBezierPath FirstElement => SelectedElements.FirstOrDefault();

		/// <summary>
		/// Null when no closed path is selected, and then no undo commit is opened. Otherwise the
		/// first element's undo stack records the edits to every selected path.
		/// </summary>
		private UndoStack UndoStack => FirstElement?.UndoStack;

		public PCOLiveTheme PCOLiveTheme
		{
			get
			{
				if (FirstElement?.FillLink.LinkedObject is PCOLiveLinkedObject linkObj)
					return linkObj.Theme;
				
				// Default theme setting
				return PCOLiveTheme.Light;
			}
			set
			{
				// Only the first element's value is compared, so returning here avoids opening an
				// undo commit when that value would not change.
				if (PCOLiveTheme == value) return;

				UndoStack?.BeginCommit(UndoActionTypes.PCOLiveLinkTypeChange.ToAction());

				foreach (var element in SelectedElements)
				{
					// Paths already linked to PCO Live keep their object and get the new theme.
					// Any other link is replaced by a new PCO Live object, whose countdown type is
					// read from the first element at that moment.
					if (element.FillLink.LinkedObject?.LinkedFillType == LinkedFillType.PCOLive)
					{
						(element.FillLink.LinkedObject as PCOLiveLinkedObject).Theme = value;
					}
					else
					{
						element.FillLink.LinkedObject = new PCOLiveLinkedObject(value, PCOLiveCountdownType);
					}
				}

				UndoStack?.EndCommit();
				OnPropertyChanged(nameof(PCOLiveTheme));
			}
		}

		public PCOLiveCountdownType PCOLiveCountdownType
		{
			get
			{
				if (FirstElement?.FillLink.LinkedObject is PCOLiveLinkedObject linkObj)
					return linkObj.CountdownType;

				// Default type setting
				return PCOLiveCountdownType.Service;
			}
			set
			{
				if (PCOLiveCountdownType == value) return;

				// Works like the theme setter: non-PCO Live links are replaced by a new object
				// that takes the current theme.
				UndoStack?.BeginCommit(UndoActionTypes.PCOLiveLinkTypeChange.ToAction());

				foreach (var element in SelectedElements)
				{
					if (element.FillLink.LinkedObject?.LinkedFillType == LinkedFillType.PCOLive)
					{
						(element.FillLink.LinkedObject as PCOLiveLinkedObject).CountdownType = value;
					}
					else
					{
						element.FillLink.LinkedObject = new PCOLiveLinkedObject(PCOLiveTheme, value);
					}
				}

				UndoStack?.EndCommit();
				OnPropertyChanged(nameof(PCOLiveCountdownType));
			}
		}

		private void NotifyPropertyChanges()
		{
			OnPropertyChanged(nameof(PCOLiveTheme));
			OnPropertyChanged(nameof(PCOLiveCountdownType));
		}
	}
}

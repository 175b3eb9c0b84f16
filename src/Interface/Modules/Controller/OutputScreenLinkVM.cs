/*
 * Links the selected closed Bezier shapes on an editing canvas to an audience or stage screen
 * arrangement. Screens joins both arrangement collections. SelectedScreen reads the first shape's
 * fill link, and setting it writes the chosen screen to every selected shape inside one undo
 * commit. Changes to the selection or to either screen collection raise PropertyChanged, so
 * bindings read the values again.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Pro.Common.Components;
using Pro.Common.Components.Reversibility;
using Pro.Editor;
using Pro.UI.Components;
using ProPresenter.DO.OutputConfiguration;
using ProPresenter.DO.Slide.Custom.Elements;
using ProPresenter.DO.Slide.Links;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.ViewModels
{
    public class OutputScreenLinkVM : NotifyPropertyChangedBase, IOutputScreenLinkVM
    {
        #region Private Fields

        ObservableCollection<ICanvasElement> _selectedCanvasElements;

        #endregion Private Fields

        #region Public Properties

        /// <summary>
        /// Selected elements of any other type are ignored.
        /// </summary>
        IEnumerable<ClosedBezierPath> SelectedElements => _selectedCanvasElements.OfType<ClosedBezierPath>();
        ClosedBezierPath FirstElement => SelectedElements.FirstOrDefault();
        /// <summary>
        /// The first shape's undo stack is used for the whole change. With no shape selected it is
        /// null, and nothing is committed.
        /// </summary>
        UndoStack UndoStack => FirstElement?.UndoStack;
        public IEnumerable<ScreenArrangementBase> Screens
        {
            get
            {
                return DO.OutputVault.AudienceScreenArrangementCollection.Concat(DO.OutputVault.StageScreenArrangementCollection);
            }
        }
        public ScreenArrangementBase SelectedScreen
        {
            get
            {
                // Null when no shape is selected, or when the first shape's fill is linked to
                // something other than a screen.
                return (FirstElement?.FillLink.LinkedObject as OutputScreenLinkedObject)?.Screen;
            }
            set
            {
                UndoStack?.BeginCommit(DO.UndoActionTypes.SelectScreen.ToAction());
                foreach (var element in SelectedElements)
                {
                    // An existing screen link is updated in place; any other fill link is replaced
                    // by a new screen link.
                    if (element.FillLink.LinkedObject is OutputScreenLinkedObject screenLinkedObject)
                    {
                        screenLinkedObject.Screen = value;
                    }
                    else
                    {
                        element.FillLink.LinkedObject = new OutputScreenLinkedObject(value);
                    }
                }

                OnPropertyChanged(nameof(SelectedScreen));
                // BeginCommit and EndCommit wrap the change to every shape, so one undo reverts
                // them all.
                UndoStack?.EndCommit(null, null, true);
            }
        }

        public ICommand<ScreenArrangementBase> SelectScreeenCommand
        {
            get
            {
                return new RelayCommand<ScreenArrangementBase>((s) => SelectedScreen = s);
            }
        }

        #endregion

        #region Constructors

        public OutputScreenLinkVM(ObservableCollection<ICanvasElement> selectedCanvasElements)
        {
            this._selectedCanvasElements = selectedCanvasElements;
            this._selectedCanvasElements.CollectionChanged += (s, e) =>
            {
                OnPropertyChanged(nameof(SelectedScreen));
            };

            // Each collection is subscribed to only if it exists when this instance is built.
            if (DO.OutputVault.AudienceScreenArrangementCollection != null)
            {
                DO.OutputVault.AudienceScreenArrangementCollection.CollectionChanged += OnScreenCollectionChanged;
            }
            if (DO.OutputVault.StageScreenArrangementCollection != null)
            {
                DO.OutputVault.StageScreenArrangementCollection.CollectionChanged += OnScreenCollectionChanged;
            }
        }

        private void OnScreenCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            this.OnPropertyChanged(nameof(Screens));
        }

        #endregion

    }

}

/*
 * Base for view models that edit the text links of the selected canvas elements. It keeps the
 * shared selection collection, narrows it to closed Bezier paths, and forwards each path's link
 * update to the overridable NotifyPropertyChanges hook. Derived classes read the linked object and
 * undo stack of the first selected path.
 */
using ProPresenter.DO.Slide.Custom.Elements;
using ProPresenter.DO.Slide.Links;
using Pro.Editor;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

using Pro.Common.Collections;
using Pro.Common.Components;
using Pro.Common.Components.Reversibility;

namespace ProPresenter.ViewModels
{
    public abstract class LinkedTextObjectVMBase : LinkedNotifyPropertyChangedBase
    {
        private readonly ObservableCollection<ICanvasElement> _selectedElements;

        /// <summary>
        /// Selected elements that are not paths are ignored; with no paths selected,
        /// LinkedTextObject and UndoStack are both null.
        /// </summary>
        protected IEnumerable<ClosedBezierPath> SelectedElements => _selectedElements.OfType<ClosedBezierPath>();

        protected IEnumerable<TextLink> TextLinks => SelectedElements.Select(e => e.TextLink);

        protected ILinkedTextObject LinkedTextObject => TextLinks.FirstOrDefault()?.LinkedObject;

        protected UndoStack UndoStack => LinkedTextObject?.UndoStack;

        public LinkedTextObjectVMBase(ObservableCollection<ICanvasElement> selectedElements)
        {
            _selectedElements = selectedElements;
            // Only items added after construction get a link-update subscription here.
            _selectedElements.CollectionChanged += SelectedElements_CollectionChanged;
        }

        protected virtual void NotifyPropertyChanges()
        {
        }

        private void SelectedElements_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            e.OldItems?.OfType<ClosedBezierPath>().ForEach(s => s.TextLink.LinkObjectUpdated -= NotifyPropertyChanges);
            // Removing before adding keeps a path that is added again from getting a second
            // handler, so one link update raises one notification.
            e.NewItems?.OfType<ClosedBezierPath>().ForEach(s => { s.TextLink.LinkObjectUpdated -= NotifyPropertyChanges; s.TextLink.LinkObjectUpdated += NotifyPropertyChanges; });
            NotifyPropertyChanges();
        }
    }
}

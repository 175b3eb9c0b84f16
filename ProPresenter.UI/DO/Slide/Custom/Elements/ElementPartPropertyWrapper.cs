/*
 * Lets one inspector edit the same part of several selected elements through dynamic member
 * access. A read returns the property of the first selected element that has the part. A write
 * sets the property on every such part by reflection, inside one commit on UndoStack, which the
 * caller supplies. A subclass picks the part and the undo action.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Dynamic;
using System.Linq;
using Pro.Common.Components.Reversibility;
using Pro.Editor;

namespace ProPresenter.DO.Slide.Custom.Elements
{
    /// <summary>
    /// One part (fill, shadow) of all selected elements as one object for the inspector: a property reads from the
    /// first element's part, and a set goes to each element's part that has the property, in one undo commit.
    /// </summary>
    public abstract class ElementPartPropertyWrapper : DynamicObject, INotifyPropertyChanged
    {
        private readonly ObservableCollection<ICanvasElement> _selectedElements;
        private readonly Func<ICanvasElement, object> _part;
        private readonly UndoActionTypes _undoType;

        protected ElementPartPropertyWrapper(ObservableCollection<ICanvasElement> selectedElements, Func<ICanvasElement, object> part, UndoActionTypes undoType)
        {
            _selectedElements = selectedElements;
            _part = part;
            _undoType = undoType;
            // An empty property name tells bindings that every property may have changed, so the
            // inspector rereads them when the selection changes.
            _selectedElements.CollectionChanged += (s, e) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(string.Empty));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public UndoStack UndoStack { get; set; }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            var part = _selectedElements.Select(_part).FirstOrDefault(p => p != null);
            result = part?.GetType().GetProperty(binder.Name)?.GetValue(part);
            // Returning true even when no part or property exists gives the binding null instead
            // of a binding error.
            return true;
        }

        /// <summary>
        /// Parts that lack the property, or whose property is read-only, are skipped. A null
        /// UndoStack applies the changes without a commit.
        /// </summary>
        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            UndoStack?.BeginCommit(_undoType.ToAction());
            foreach (var part in _selectedElements.Select(_part).Where(p => p != null))
            {
                var property = part.GetType().GetProperty(binder.Name);
                if (property?.CanWrite == true)
                {
                    property.SetValue(part, value);
                }
            }
            UndoStack?.EndCommit();
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(binder.Name));
            return true;
        }
    }

    public class FillPropertyWrapper : ElementPartPropertyWrapper
    {
        /// <summary>
        /// Elements that are not closed shapes have no fill, so they give null and are skipped.
        /// </summary>
        public FillPropertyWrapper(ObservableCollection<ICanvasElement> selectedElements)
            : base(selectedElements, e => (e as ClosedBezierPath)?.Fill, UndoActionTypes.SetElementFill)
        {
        }
    }

    public class ShadowPropertyWrapper : ElementPartPropertyWrapper
    {
        /// <summary>
        /// Any path, open or closed, has a shadow.
        /// </summary>
        public ShadowPropertyWrapper(ObservableCollection<ICanvasElement> selectedElements)
            : base(selectedElements, e => (e as BezierPath)?.Shadow, UndoActionTypes.SetElementShadow)
        {
        }
    }
}

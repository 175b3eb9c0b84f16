/*
 * Exposes a single IgnoreLooping flag for the linked text objects of the selected canvas elements.
 * Reading the flag looks at the base class's LinkedTextObject. Writing it updates every text link
 * inside one undo commit. Links whose object cannot toggle looping get a clone of LinkedTextObject
 * with the flag set.
 */
using ProPresenter.DO;
using ProPresenter.DO.Slide.Links;
using ProPresenter.UI.ViewModels;
using Pro.Editor;
using System.Collections.ObjectModel;

using Pro.Common.Components.Reversibility;

namespace ProPresenter.ViewModels
{
    public class IgnoreLoopVM : LinkedTextObjectVMBase, IIgnoreLoopVM
    {
        private readonly UndoActionTypes _ignoreLoopingUndoType;

        public bool IgnoreLooping
        {
            get
            {
                // This is false when the linked object is missing or does not implement
                // ILoopToggle.
                return (LinkedTextObject as ILoopToggle)?.IgnoreLooping == true;
            }
            set
            {
                UpdateTimerTextLinks(value);
            }
        }

        public IgnoreLoopVM(ObservableCollection<ICanvasElement> selectedElements, UndoActionTypes ignoreLoopUndoType) : base(selectedElements)
        {
            _ignoreLoopingUndoType = ignoreLoopUndoType;
        }

        protected override void NotifyPropertyChanges()
        {
            OnPropertyChanged(nameof(IgnoreLooping));
        }

        private void UpdateTimerTextLinks(bool ignoreLoop)
        {
            // Begin and End wrap the whole loop, so one undo reverts every link. With no
            // UndoStack, the changes are applied without undo.
            UndoStack?.BeginCommit(_ignoreLoopingUndoType.ToAction(false));
            foreach (var textLink in TextLinks)
            {
                if (textLink.LinkedObject is ILoopToggle linkedObject)
                {
                    linkedObject.IgnoreLooping = ignoreLoop;
                }
                else // need to clone LinkedTextObject since it could be used in other links
                {
                    var newObject = LinkedTextObject?.Clone();
                    if (newObject is ILoopToggle loopToggle)
                    {
                        loopToggle.IgnoreLooping = ignoreLoop;
                    }
                    // If LinkedTextObject is null, the link's object is set to null.
                    textLink.LinkedObject = newObject;
                }
            }
            UndoStack?.EndCommit();
        }
    }
}

/*
 * Presents the editor service's mask collection as a list of editable slides. The base Slides list
 * and a parallel container list mirror Masks, and the collection-changed handler keeps all three
 * in step. Add, paste, delete and drag edit Masks inside one commit on its undo stack. Each
 * follows the same order: begin commit, ignore selection, commit a step that reselects the prior
 * slides, change Masks, stop ignoring and select the result, commit a step that reselects it, then
 * end commit.
 */
using Pro.Common.Collections;
//using Pro.Common.Collections.Generic;
using Pro.Common.Components.Reversibility;
//using Pro.Controller.Services;
using Pro.DO.Triggering;
using Pro.UI.ViewModels;
using ProPresenter.DO;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Masks;
using ProPresenter.DO.Presentation;
using ProPresenter.DO.Slide.Custom;
using ProPresenter.DO.Slide.Custom.Elements;
using ProPresenter.DO.Themes;
//using ProPresenter.Rendering.Slides;
using ProPresenter.UI;
//using ProPresenter.UI.ClipboardActions;
using ProPresenter.UI.Commands;
using ProPresenter.UI.SlideEditor;
using ProPresenter.UI.Thumbnails;
using ProPresenter.UI.ViewModels;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

namespace ProPresenter.ViewModels;

public class MaskEditorVM : SlideEditorVM, IMaskEditorVM, ISlideEditorVM, INotifyPropertyChanged
{
    /// <summary>
    /// Holds one SlideCueContainer per mask, at the same index as its slide in base.Slides;
    /// GetSlide reads slides by position from this list.
    /// </summary>
    private ObservableCollection<SlideContainerBase> slideContainers = new ObservableCollection<SlideContainerBase>();

    public MaskCollection Masks => base.Service.Masks;

    public ObservableCollection<SlideContainerBase> SlideContainers => slideContainers;

    public override CommandTargetType CommandTargetType => CommandTargetType.MaskEditor;

    /// <summary>
    /// The first mask whose slide is the selected slide, or null when nothing is selected or no
    /// mask matches.
    /// </summary>
    private SlideCue? SelectedMask => Enumerable.FirstOrDefault(Masks, (SlideCue m) => m.SlideAction.Slide == base.SelectedSlide);

    /// <summary>
    /// Selected masks in Masks order, not selection order, so copy and delete act on them in
    /// collection order.
    /// </summary>
    private SlideCue[] SelectedMasks => Enumerable.ToArray(Enumerable.Where(Masks, (SlideCue m) => Enumerable.Contains(base.OrderedSelectedSlides, m.SlideAction.Slide)));

    protected override System.Windows.Media.Color PrimaryBackgroundColor => System.Windows.Media.Colors.Transparent;

    /// <summary>
    /// Each read of a command property builds a new RelayCommand; the lambda is its can-execute
    /// check.
    /// </summary>
    public override ICommand DuplicateCommand => new Pro.UI.Components.RelayCommand(OnDuplicateCommand, () => Enumerable.Any(base.SelectedSlides));

    public override Pro.UI.Components.ICommand<TemplateSlide> AddCommand => new Pro.UI.Components.RelayCommand<TemplateSlide>(OnAddCommand);

    public override ICommand CopyCommand => new Pro.UI.Components.RelayCommand(OnCopyCommand, () => Enumerable.Any(base.SelectedSlides));

    public override ICommand CutCommand => new Pro.UI.Components.RelayCommand(OnCutCommand, () => Enumerable.Any(base.SelectedSlides));

    /// <summary>
    /// Stays disabled while only one slide exists, so a lone mask cannot be deleted through this
    /// command.
    /// </summary>
    public override ICommand DeleteCommand => new Pro.UI.Components.RelayCommand(OnDeleteCommand, () => Enumerable.Any(base.SelectedSlides) && Enumerable.Count(base.Slides) > 1);

    public override ICommand PasteCommand => new Pro.UI.Components.RelayCommand(OnPasteCommand, CanPasteSlides);

    public override string SelectedItemName
    {
        get
        {
            // Returns an empty string when no mask matches the selected slide.
            return ((Cue?)SelectedMask)?.Name ?? string.Empty;
        }
        set
        {
            SlideCue? selectedMask = SelectedMask;
            // With no matching mask the assigned name is dropped and no change is raised.
            if (selectedMask != null)
            {
                selectedMask.Name = value;
                OnPropertyChanged("SelectedItemName");
            }
        }
    }

    public override bool UsePrimaryBackground
    {
        // Fixed to true; the setter below ignores assignments.
        get
        {
            return true;
        }
        set
        {
        }
    }

    public override bool UseSecondaryBackground
    {
        // Fixed to false; the setter below ignores assignments.
        get
        {
            return false;
        }
        set
        {
        }
    }

    public MaskEditorVM(IEditorService service)
        : base(service)
    {
        // The initial fill and property linking run with the mask undo stack ignoring, so building
        // the view does not record undo steps.
        Masks.UndoStack.StartIgnoring();
        // Subscribes before filling, so later mask changes are mirrored into Slides and
        // slideContainers.
        Masks.CollectionChanged += Masks_CollectionChanged;
        foreach (SlideCue item in Masks)
        {
            base.Slides.Add((CustomSlide)item.SlideAction.Slide);
            slideContainers.Add(new SlideCueContainer(item));
        }
        // Together with the RaiseLinkedValues subscription in OnSelectedSlideChanged, a Name
        // change on the selected cue raises SelectedItemName.
        LinkProperties("Name", "SelectedItemName");
        Masks.UndoStack.StopIgnoring();
    }

    protected override void OnSelectedSlideChanged(CustomSlide oldValue, CustomSlide newValue)
    {
        // Moves the PropertyChanged subscription from the old cue to the new one, so only the
        // selected cue's changes are forwarded.
        SlideCue oldSlideCue = Enumerable.FirstOrDefault(Masks, (SlideCue m) => m.SlideAction.Slide == oldValue);
        if (oldSlideCue != null)
        {
            oldSlideCue.PropertyChanged -= base.RaiseLinkedValues;
        }
        SlideCue newSlideCue = Enumerable.FirstOrDefault(Masks, (SlideCue m) => m.SlideAction.Slide == newValue);
        if (newSlideCue != null)
        {
            newSlideCue.PropertyChanged += base.RaiseLinkedValues;
        }
        OnPropertyChanged("SelectedItemName");
    }

    protected override void OnDragSlidesCommand(DragDropCommandParameters<CustomSlide, PresentationBase> e)
    {
        // Sorts the dragged slides by their current position so the dropped block keeps its order.
        CustomSlide[] slides = Enumerable.ToArray(Enumerable.OrderBy(e.Items, (CustomSlide s) => base.Slides.IndexOf(s)));
        // Dropping after the slide at index 2 gives 3; dropping before it gives 2.
        int targetIndex = base.Slides.IndexOf(e.TargetItem) + (e.DroppedBefore ? 0 : 1);
        CustomSlide[] originalSelectedSlides = Enumerable.ToArray(base.SelectedSlides);
        // The masks behind the dragged slides, ordered by their index in Masks.
        SlideCue[] models = Enumerable.ToArray(Enumerable.OrderBy(Enumerable.Where(Masks, (SlideCue m) => Enumerable.Contains(slides, m.SlideAction.Slide)), Masks.IndexOf));
        Masks.UndoStack.BeginCommit(TaggedUndoActionExtensions.ToAction(UndoActionTypes.ReorderSlides));
        StartIgnoringSelection();
        Masks.UndoStack.Commit(delegate
        {
            AllowSelectionForBlock(delegate
            {
                SelectSlides(originalSelectedSlides);
            });
        }, delegate
        {
        });
        // A copy drag pastes clones at the target, and slides is replaced with the clones' slides
        // so the new copies become the selection.
        if (e.Copy)
        {
            models = Enumerable.ToArray(IEnumerableExtensions.CloneItems(models));
            Masks.PasteInto(models, targetIndex);
            slides = Enumerable.ToArray(Enumerable.Select(models, (SlideCue t) => t.SlideAction.Slide as CustomSlide));
        }
        else
        {
            Masks.MoveTo(models, targetIndex);
        }
        StopIgnoringSelection();
        SelectSlides(slides);
        Masks.UndoStack.Commit(delegate
        {
        }, delegate
        {
            AllowSelectionForBlock(delegate
            {
                SelectSlides(slides);
            });
        });
        Masks.UndoStack.EndCommit(StartIgnoringSelection, StopIgnoringSelection, report: true);
    }

    private void Masks_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        // Removals are handled before insertions, so an event that carries both old and new items
        // leaves the mirrors consistent.
        if (e.OldItems != null)
        {
            Enumerable.Cast<SlideCue>(e.OldItems).ForEach(delegate(SlideCue m)
            {
                base.Slides.Remove((CustomSlide)m.SlideAction.Slide);
                slideContainers.RemoveIf((SlideContainerBase c) => c.Slide == (CustomSlide)m.SlideAction.Slide);
            });
        }
        if (e.NewItems != null)
        {
            Enumerable.Cast<SlideCue>(e.NewItems).ForEach(delegate(SlideCue m)
            {
                // Both mirrors insert at the event's starting index so Slides and slideContainers
                // stay aligned with Masks.
                InsertSlide((CustomSlide)m.SlideAction.Slide, e.NewStartingIndex);
                slideContainers.Insert(e.NewStartingIndex, new SlideCueContainer(m));
            });
        }
        OnPropertyChanged("Slides");
    }

    private void OnDuplicateCommand()
    {
        // Duplicates through the clipboard: copies the selected masks, then pastes them after the
        // last selected slide.
        OnCopyCommand();
        OnPasteCommand();
    }

    private void OnAddCommand(TemplateSlide templateSlide)
    {
        CustomSlide customSlide = Enumerable.LastOrDefault(base.OrderedSelectedSlides);
        // Inserts after the last selected slide, or at the end. With selected slides at indexes 1
        // and 4 the offset is 5.
        int slidesOffset = ((customSlide != null) ? (base.Slides.IndexOf(customSlide) + 1) : base.Slides.Count);
        Masks.UndoStack.BeginCommit(TaggedUndoActionExtensions.ToAction(UndoActionTypes.AddSlide));
        StartIgnoringSelection();
        Masks.UndoStack.Commit(delegate
        {
            AllowSelectionForBlock(delegate
            {
                SelectSlide(customSlide);
            });
        }, delegate
        {
        });
        // Insert returns the new cue; the collection-changed handler has already added its slide
        // to Slides, so it can be selected next.
        CustomSlide slide = Masks.Insert(slidesOffset, templateSlide).SlideAction.Slide as CustomSlide;
        StopIgnoringSelection();
        SelectSlide(slide);
        Masks.UndoStack.Commit(delegate
        {
        }, delegate
        {
            AllowSelectionForBlock(delegate
            {
                SelectSlide(slide);
            });
        });
        Masks.UndoStack.EndCommit(StartIgnoringSelection, StopIgnoringSelection, report: true);
    }

    private void OnCopyCommand()
    {
        // Copies the selected masks in collection order.
        ProPresenter.UI.ClipboardManagerHelper.CopyFromCollection(SelectedMasks);
    }

    private void OnCutCommand()
    {
        // Copies, then deletes, calling the delete step directly.
        OnCopyCommand();
        OnDeleteCommand();
    }

    private bool CanPasteSlides()
    {
        // Asks the paste strategy whether clipboard content fits, giving it a way to reach each
        // cue's slide elements.
        return base.PasteStrategy.CanPasteSlides<SlideCue>((SlideCue s) => (s.SlideAction.Slide as CustomSlide).Elements);
    }

    private void OnPasteCommand()
    {
        // Same placement rule as adding: after the last selected slide, or at the end when nothing
        // is selected.
        int offset = (Enumerable.LastOrDefault(base.OrderedSelectedSlides) is CustomSlide lastSelected) ? (base.Slides.IndexOf(lastSelected) + 1) : base.Slides.Count;
        CustomSlide[] originalSelectedSlides = Enumerable.ToArray(base.SelectedSlides);
        Masks.UndoStack.BeginCommit(TaggedUndoActionExtensions.ToAction(UndoActionTypes.Paste));
        StartIgnoringSelection();
        Masks.UndoStack.Commit(delegate
        {
            AllowSelectionForBlock(delegate
            {
                SelectSlides(originalSelectedSlides);
            });
        }, delegate
        {
        });
        // The paste strategy inserts into Masks at the offset and returns the pasted cues; their
        // slides become the new selection.
        CustomSlide[] pastedItems = Enumerable.ToArray(Enumerable.Select(base.PasteStrategy.PasteSlides<MaskCollection, SlideCue>(Masks, offset), (SlideCue c) => c.SlideAction.Slide as CustomSlide));
        StopIgnoringSelection();
        SelectSlides(pastedItems);
        Masks.UndoStack.Commit(delegate
        {
        }, delegate
        {
            AllowSelectionForBlock(delegate
            {
                SelectSlides(pastedItems);
            });
        });
        Masks.UndoStack.EndCommit(StartIgnoringSelection, StopIgnoringSelection, report: true);
    }

    private void OnDeleteCommand()
    {
        // Picks the next selection before removal: the slide GetSlideAtOffset finds relative to
        // the first selected slide, else the first unselected slide.
        CustomSlide oldSelection = SlideEditorVM.GetSlideAtOffset(base.Slides, Enumerable.First(base.OrderedSelectedSlides), false) ?? Enumerable.FirstOrDefault(Enumerable.Except(base.Slides, base.SelectedSlides));
        CustomSlide[] originalSelectedSlides = Enumerable.ToArray(base.SelectedSlides);
        Masks.UndoStack.BeginCommit(TaggedUndoActionExtensions.ToAction(UndoActionTypes.DeleteSlides));
        StartIgnoringSelection();
        Masks.UndoStack.Commit(delegate
        {
            AllowSelectionForBlock(delegate
            {
                SelectSlides(originalSelectedSlides);
            });
        }, delegate
        {
        });
        // Removing from Masks raises the collection-changed handler, which drops the slides and
        // containers from the mirrors.
        Masks.RemoveRange(SelectedMasks);
        StopIgnoringSelection();
        // When no candidate was found, falls back to the first remaining mask's slide.
        oldSelection = oldSelection ?? Enumerable.FirstOrDefault(Masks)?.SlideAction.Slide as CustomSlide;
        SelectSlide(oldSelection);
        Masks.UndoStack.Commit(delegate
        {
        }, delegate
        {
            AllowSelectionForBlock(delegate
            {
                SelectSlide(oldSelection);
            });
        });
        Masks.UndoStack.EndCommit(StartIgnoringSelection, StopIgnoringSelection, report: true);
    }

    protected override CustomSlide? GetSlide(int slideIndex)
    {
        // Returns null when the index is outside the container list.
        return Enumerable.ElementAtOrDefault(slideContainers, slideIndex)?.Slide;
    }
}

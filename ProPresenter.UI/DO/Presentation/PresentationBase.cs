using System;
using ProPresenter.DO.Actions;
using ProPresenter.DO.Media;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using Pro.Common.Collections;
using Pro.Common.Components;
using Pro.Common.Components.Reversibility;
using Pro.Common.FileSystem;
using Pro.Common.Mathematics;
using Pro.DO.Transitions;
using Pro.Editor;
using ProPresenter.DO.Arrangements;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Label;
using Pro.DO.Triggering;
using ProPresenter.DO.Slide.Custom;
using ProPresenter.DO.Slide.Custom.Elements;
using ProPresenter.DO.Themes;
using Pro.DO.Storage;

namespace ProPresenter.DO.Presentation
{
    /// <summary>
    /// A document of slide cues in groups, played in the order of its arrangement.
    /// Every change goes on its undo stack.
    /// </summary>
    public abstract class PresentationBase : NotifyPropertyChangedBase, ICutPasteCollection<SlidesCopyData>, IJsonOnDeserialized, ISizeableTarget
    {
        private TransitionParameters _selectedTransition;
        private Vector2<double> _size = new Vector2<double>(1920.0, 1080.0);

        public Guid ID { get; set; } = Guid.NewGuid();

        public string Name { get; set; } = string.Empty;

        public CueGroupCollection ArrangementGroups { get; set; } = new CueGroupCollection();

        [JsonIgnore]
        public Arrangement DefaultArrangement { get; } = new Arrangement();

        [JsonIgnore]
        public UndoStack UndoStack { get; } = new UndoStack();

        public Vector2<double> Size
        {
            get => _size;
            set => SetValue(ref _size, value, nameof(Size));
        }

        /// <summary>The document's transition; null for the default.</summary>
        public TransitionParameters SelectedTransition
        {
            get => _selectedTransition;
            set
            {
                var old = _selectedTransition;
                if (SetValue(ref _selectedTransition, value, nameof(SelectedTransition)))
                {
                    UndoStack.Record(() => SelectedTransition = old, () => SelectedTransition = value);
                }
            }
        }

        /// <summary>The name a new cue gets, before its number.</summary>
        protected virtual string NewCueName => "Slide";

        public SlideCue AddCue()
        {
            return AddCue(null, null);
        }

        /// <summary>Adds a cue made from the template (a blank slide when null) at the end.</summary>
        public SlideCue AddCue(TemplateSlide template) => AddCue(template, null);

        /// <summary>Adds a cue made from the template (a blank slide when null) after (or before) the given cue, or at the end.</summary>
        public SlideCue AddCue(TemplateSlide template, SlideCue after, bool before = false)
        {
            var slide = new CustomSlide { Size = template?.Size ?? Size };
            if (template != null)
            {
                slide.Elements = JsonSerializer.Deserialize<ObservableCollection<SlideElementBase>>(JsonSerializer.Serialize(template.Elements));
            }
            var cue = new SlideCue { Name = NextCueName() };
            cue.SlideAction.Slide = slide;
            ChangeStructure(UndoActionTypes.AddCue, () =>
            {
                var group = GroupOf(after) ?? LastGroup();
                var index = after == null ? group.Cues.Count : group.Cues.IndexOf(after) + (before ? 0 : 1);
                group.Cues.Insert(index, cue);
            });
            return cue;
        }

        public void RemoveCues(IEnumerable<SlideCue> cues)
        {
            var removed = cues.ToList();
            ChangeStructure(UndoActionTypes.RemoveCue, () => ArrangementGroups.ForEach(g => g.Cues.RemoveRange(removed)));
        }

        /// <summary>Moves (or copies) the cues before or after the target cue; with no target, to the end of the group.</summary>
        public void MoveCuesTo(IEnumerable<SlideCue> cues, SlideCue target, bool insertBefore, bool isCutCopyPaste, CueGroup group, bool copy = false)
        {
            var moving = copy ? cues.Select(c => c.Clone()).ToList() : cues.ToList();
            ChangeStructure(isCutCopyPaste ? UndoActionTypes.CopyCueGroup : UndoActionTypes.MoveCue, () =>
            {
                var targetGroup = GroupOf(target) ?? group ?? LastGroup();
                var list = targetGroup.Cues.ToList();
                var index = target == null ? list.Count : list.IndexOf(target) + (insertBefore ? 0 : 1);
                if (!copy)
                {
                    index -= list.Take(index).Count(moving.Contains);
                    ArrangementGroups.ForEach(g => g.Cues.RemoveRange(moving));
                }
                moving.ForEach(c => targetGroup.Cues.Insert(index++, c));
            });
        }

        /// <summary>Gives the document and every slide a new size.</summary>
        public void ChangeSize(Vector2<double> size)
        {
            UndoStack.BeginCommit(UndoActionTypes.ModifyPresentation.ToAction());
            var old = Size;
            Size = size;
            UndoStack.Record(() => Size = old, () => Size = size);
            AllCues.ForEach(c => c.SlideAction.Slide.ChangeSize(size));
            UndoStack.EndCommit();
        }

        public IEnumerable<SlidesCopyData> Paste(IEnumerable<SlidesCopyData> data, int index)
        {
            var pasted = data.SelectMany(d => d.Slides).Select(c => c.Clone()).ToList();
            var after = index >= 0 ? AllCues.ElementAtOrDefault(index) : null;
            ChangeStructure(UndoActionTypes.CopyCueGroup, () =>
            {
                var group = GroupOf(after) ?? LastGroup();
                var at = after == null ? group.Cues.Count : group.Cues.IndexOf(after) + 1;
                pasted.ForEach(c => group.Cues.Insert(at++, c));
            });
            return new[] { new SlidesCopyData(pasted) };
        }

        public void OnDeserialized()
        {
            Restore(Snapshot());
        }

        private IEnumerable<SlideCue> AllCues => ArrangementGroups.SelectMany(g => g.Cues).ToList();

        private CueGroup GroupOf(SlideCue cue)
        {
            return cue == null ? null : ArrangementGroups.FirstOrDefault(g => g.Cues.Contains(cue));
        }

        private CueGroup LastGroup()
        {
            if (!ArrangementGroups.Any())
            {
                ArrangementGroups.Add(new CueGroup());
            }
            return ArrangementGroups.Last();
        }

        private string NextCueName()
        {
            var names = AllCues.Select(c => c.Name).ToList();
            var number = names.Count + 1;
            while (names.Contains($"{NewCueName} {number}"))
            {
                number++;
            }
            return $"{NewCueName} {number}";
        }

        /// <summary>Makes a change of the groups as one undo step, then lays out the arrangement again.</summary>
        private void ChangeStructure(UndoActionTypes type, Action change)
        {
            var before = Snapshot();
            change();
            var after = Snapshot();
            Restore(after);
            UndoStack.BeginCommit(type.ToAction());
            UndoStack.Record(() => Restore(before), () => Restore(after));
            UndoStack.EndCommit();
        }

        private List<(CueGroup Group, List<SlideCue> Cues)> Snapshot()
        {
            return ArrangementGroups.Select(g => (g, g.Cues.ToList())).ToList();
        }

        /// <summary>Brings the groups and their cues to the snapshot item by item, so that the views following them keep in step.</summary>
        private void Restore(List<(CueGroup Group, List<SlideCue> Cues)> snapshot)
        {
            SyncTo(ArrangementGroups, snapshot.Select(s => s.Group).ToList());
            foreach (var (group, cues) in snapshot)
            {
                cues.ForEach(Attach);
                SyncTo(group.Cues, cues);
            }
            DefaultArrangement.Rebuild(ArrangementGroups);
        }

        private static void SyncTo<T>(ObservableCollection<T> list, List<T> target)
        {
            list.Where(i => !target.Contains(i)).ToList().ForEach(i => list.Remove(i));
            for (var i = 0; i < target.Count; i++)
            {
                var at = list.IndexOf(target[i]);
                if (at < 0)
                {
                    list.Insert(i, target[i]);
                }
                else if (at != i)
                {
                    list.Move(at, i);
                }
            }
        }

        private void Attach(SlideCue cue)
        {
            cue.UndoStack = UndoStack;
            cue.ParentPresentation = this;
            cue.SlideAction.Slide.UndoStack = UndoStack;
            cue.Actions.ToList().ForEach(a => a.UndoStack = UndoStack);
            if (cue.SlideAction.Slide is CustomSlide custom)
            {
                custom.Elements.ForEach(e => e.UndoStack = UndoStack);
            }
        }

        /// <summary>The media of every slide's media actions, each file once.</summary>
        public IEnumerable<MediaBase> FindMedia()
        {
            return AllCues.SelectMany(c => c.Actions).OfType<MediaAction>().Select(m => m.Media)
                .Concat(AllCues.Select(c => c.SlideAction.Slide).OfType<CustomSlide>().SelectMany(s => s.Elements).OfType<Slide.Custom.Elements.Shapes.RectangleShape>().Select(r => (r.Fill as Slide.Custom.Elements.Fills.MediaFill)?.Media))
                .Where(m => m != null).DistinctBy(m => m.Path);
        }

        /// <summary>Gives each slide a copy of the media action (in place of the one on its layer).</summary>
        public void AddSlideAction(IEnumerable<SlideCue> cues, MediaAction action)
        {
            AddSlideAction(cues, action, null);
        }

        /// <summary>Adds a copy of the action to each cue that can take it, as one undo step; returns the copy on the selected cue (else the first).</summary>
        public ActionBase AddSlideAction(IEnumerable<SlideCue> cues, ActionBase action, ArrangedCue selected)
        {
            ActionBase result = null;
            UndoStack.BeginCommit(UndoActionTypes.ActionInsertModify.ToAction());
            foreach (var cue in cues.Where(c => c.CanReplace(action)))
            {
                var copy = action.Clone();
                cue.AddAction(copy);
                if (result == null || selected?.Source == cue)
                {
                    result = copy;
                }
            }
            UndoStack.EndCommit();
            return result;
        }

        /// <summary>Inserts the cues before or after the target cue; at the end without one.</summary>
        public void InsertCues(IEnumerable<SlideCue> cues, SlideCue target, bool before)
        {
            MoveCuesTo(cues, target, before, false, null);
        }

        /// <summary>Puts the cues (following each other) into a group of their own with the label's name, the group they were in split around them.</summary>
        public void AssignGroupLabel(GroupLabel label, IEnumerable<ArrangedCue> cues)
        {
            var moving = cues.Select(a => a.Source).Distinct().ToList();
            var old = GroupOf(moving.FirstOrDefault());
            if (old == null)
            {
                return;
            }
            ChangeStructure(UndoActionTypes.ActionInsertModify, () =>
            {
                var at = old.Cues.IndexOf(moving[0]);
                var tail = old.Cues.Skip(at).Where(c => !moving.Contains(c)).ToList();
                ArrangementGroups.ForEach(g => g.Cues.RemoveRange(moving.Concat(tail).ToList()));
                var index = ArrangementGroups.IndexOf(old) + 1;
                ArrangementGroups.Insert(index, new CueGroup { Name = label.Text, Cues = new ObservableCollection<SlideCue>(moving) });
                if (tail.Any())
                {
                    ArrangementGroups.Insert(index + 1, new CueGroup { Name = old.Name, Cues = new ObservableCollection<SlideCue>(tail) });
                }
                if (!old.Cues.Any())
                {
                    ArrangementGroups.Remove(old);
                }
            });
        }

        /// <summary>The file the presentation is kept in; null while it is in none.</summary>
        [JsonIgnore]
        public RelativePath SourceFile { get; set; }

        /// <summary>Whether the presentation can be shown (a MultiTracks one needs its subscription).</summary>
        [JsonIgnore]
        public virtual bool IsAvailable => true;

        private bool _useBackgroundColor;
        private Pro.Common.Utility.ColorValue _backgroundColor = new Pro.Common.Utility.ColorValue(255, 0, 0, 0);

        /// <summary>Whether the slides show the document's background color (where they have none of their own).</summary>
        public bool UseBackgroundColor
        {
            get => _useBackgroundColor;
            set => Record(ref _useBackgroundColor, value, v => UseBackgroundColor = v);
        }

        public Pro.Common.Utility.ColorValue BackgroundColor
        {
            get => _backgroundColor;
            set => Record(ref _backgroundColor, value, v => BackgroundColor = v);
        }

        /// <summary>Sets the field, tells the change and records how to set the property back and again.</summary>
        private void Record<T>(ref T field, T value, Action<T> apply, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            var old = field;
            if (SetValue(ref field, value, propertyName))
            {
                UndoStack.Record(() => apply(old), () => apply(value));
            }
        }

        /// <summary>The arrangement that plays; null for the default one.</summary>
        [JsonIgnore]
        public Arrangement ActiveArrangement { get; set; }

        /// <summary>Gives the cues the slide label, as one undo step.</summary>
        public void AssignSlideLabel(ActionLabel label, IEnumerable<SlideCue> cues)
        {
            UndoStack.BeginCommit(UndoActionTypes.ActionInsertModify.ToAction());
            cues.ToList().ForEach(c => c.Label = label);
            UndoStack.EndCommit();
        }

        /// <summary>Makes one group without a label of the groups that hold the cues.</summary>
        public void UngroupCues(IEnumerable<ArrangedCue> cues, Arrangement arrangement)
        {
            var groups = ArrangementGroups.Where(g => cues.Any(a => g.Cues.Contains(a.Source))).ToList();
            if (!groups.Any())
            {
                return;
            }
            ChangeStructure(UndoActionTypes.ActionInsertModify, () =>
            {
                var merged = new CueGroup { Cues = new ObservableCollection<SlideCue>(groups.SelectMany(g => g.Cues).ToList()) };
                ArrangementGroups.Insert(ArrangementGroups.IndexOf(groups[0]), merged);
                groups.ForEach(g => ArrangementGroups.Remove(g));
            });
        }

        /// <summary>Enables or disables the cues, as one undo step.</summary>
        public void ToggleCues(IEnumerable<ArrangedCue> cues, bool enable)
        {
            UndoStack.BeginCommit(UndoActionTypes.ActionInsertModify.ToAction());
            foreach (var cue in cues.ToList())
            {
                var old = cue.IsEnabled;
                cue.IsEnabled = enable;
                cue.Source.IsEnabled = enable;
                UndoStack.Record(() => cue.IsEnabled = old, () => cue.IsEnabled = enable);
            }
            UndoStack.EndCommit();
        }

        /// <summary>Gives each cue a go-to-next timer; looping goes on the last one only.</summary>
        public void AddGoToNextTimer(IEnumerable<SlideCue> cues, Pro.Common.Time.TimeSlice time, bool loopToBeginning)
        {
            var list = cues.ToList();
            UndoStack.BeginCommit(UndoActionTypes.ActionInsertModify.ToAction());
            list.ForEach(c => c.GotoNext = new GoToNextTimer { Time = time, LoopToBeginning = loopToBeginning && c == list.Last() });
            UndoStack.EndCommit();
        }

        private readonly Dictionary<Guid, int> _cueClicks = new Dictionary<Guid, int>();

        public virtual PresentationType PresentationType => this is MultiTracksPresentation ? PresentationType.MultiTracks : PresentationType.Custom;

        /// <summary>How often each cue (by ID) was triggered since the presentation came up.</summary>
        [JsonIgnore]
        public IReadOnlyDictionary<Guid, int> CueClicks => _cueClicks;

        public void ResetCueClick() => _cueClicks.Clear();

        public void IncreaseCueClick(ArrangedCue cue) => _cueClicks[cue.Source.ID] = _cueClicks.GetValueOrDefault(cue.Source.ID) + 1;

        /// <summary>Removes the cues; one undo step when asked, else a step that can't be undone.</summary>
        public void RemoveCues(IEnumerable<SlideCue> cues, bool recordUndo)
        {
            if (recordUndo)
            {
                RemoveCues(cues);
                return;
            }
            UndoStack.StartIgnoring();
            RemoveCues(cues);
            UndoStack.StopIgnoring();
        }

        /// <summary>Moves or copies the cues dragged in the presentation view to the target's place (a drop outside its group lands at the same place).</summary>
        public void MoveCuesTo(IEnumerable<SlideCue> cues, SlideCue target, bool insertBefore, bool droppedOutside, CueGroup group, bool copy, Arrangement arrangement)
        {
            MoveCuesTo(cues, target, insertBefore, false, group, copy);
        }

        /// <summary>Inserts cues dragged in from another presentation at the target.</summary>
        public void CuesDroppedInto(IEnumerable<SlideCue> cues, SlideCue target, bool insertBefore, bool droppedOutside, CueGroup group)
        {
            MoveCuesTo(cues, target, insertBefore, false, group);
        }
    
        public CCLIInfo CCLIInfo { get; set; } = new CCLIInfo();

        /// <summary>Where the slides of its library item go out (an item of a playlist has its own).</summary>
        public OutputDestination Destination { get; set; }
    }
}

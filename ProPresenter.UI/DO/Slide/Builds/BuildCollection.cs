/*
 * Keeps a slide's builds in running order and keeps each element's BuildIn or BuildOut pointing at
 * the build the collection holds. Adding, removing and reordering record undo actions on the
 * slide's stack, and their undo and redo call the same Attach, Detach and Reorder steps. Each
 * build in the list is subscribed to, so any change to its settings raises BuildPropertyChanged.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Pro.Common.Components.Reversibility;
using Pro.DO.Transitions;
using ProPresenter.DO.Slide.Custom.Elements;

namespace ProPresenter.DO.Slide.Builds
{
    /// <summary>A slide's builds in the order they run; adding, removing and ordering go on the slide's undo stack.</summary>
    public class BuildCollection : ObservableCollection<IBuild>
    {
        private readonly SlideBase _slide;

        public BuildCollection(SlideBase slide)
        {
            _slide = slide;
        }

        /// <summary>
        /// Null when the slide has no stack; changes are then made but not recorded.
        /// </summary>
        public UndoStack UndoStack => _slide.UndoStack;

        /// <summary>Raised when a build's settings change.</summary>
        public event Action BuildPropertyChanged;

        public Build AddBuildIn(SlideElementBase element, TransitionParameters transition) => AddBuild(element, true, transition);

        public Build AddBuildOut(SlideElementBase element, TransitionParameters transition) => AddBuild(element, false, transition);

        public void RemoveBuildIn(SlideElementBase element) => RemoveBuild(element, true);

        public void RemoveBuildOut(SlideElementBase element) => RemoveBuild(element, false);

        /// <summary>
        /// Moves the builds to the front in their order (shuffled when random). Without alwaysRegenerate an order
        /// that already starts with them stays; withOverflow lets the rest follow in their order, else it goes first.
        /// </summary>
        public void ArrangeBuildOrder(IBuild[] builds, bool withOverflow, bool random, bool alwaysRegenerate)
        {
            // Shuffling sorts by fresh GUIDs, so each call gives a new random order.
            var front = random ? builds.OrderBy(b => Guid.NewGuid()).ToList() : builds.ToList();
            // Example: on A,B,C, builds A,B match the first two entries and nothing changes;
            // builds B,A do not match, so the list is reordered.
            if (!alwaysRegenerate && this.Take(front.Count).SequenceEqual(front))
            {
                return;
            }
            var rest = this.Except(front).ToList();
            // With builds B,C on A,B,C,D, withOverflow gives B,C,A,D, and without it the result is
            // A,D,B,C.
            var order = withOverflow ? front.Concat(rest).ToList() : rest.Concat(front).ToList();
            Reorder(order);
        }

        private void Reorder(System.Collections.Generic.List<IBuild> order)
        {
            var old = this.ToList();
            // Items is changed directly, so no per-item events fire and the builds' subscriptions
            // stay as they were; one Reset notice follows instead.
            Items.Clear();
            order.ForEach(Items.Add);
            OnCollectionChanged(new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Reset));
            UndoStack?.Record(() => Reorder(old), () => Reorder(order));
        }

        private Build AddBuild(SlideElementBase element, bool isBuildIn, TransitionParameters transition)
        {
            // The build gets the slide's stack so changes to its own settings are undoable.
            var build = new Build(element, isBuildIn, transition) { UndoStack = UndoStack };
            Attach(build);
            UndoStack?.Record(() => Detach(build), () => Attach(build));
            return build;
        }

        private void RemoveBuild(SlideElementBase element, bool isBuildIn)
        {
            // The build is found through the element's own reference, so an element without one is
            // left alone.
            if ((isBuildIn ? element.BuildIn : element.BuildOut) is Build build)
            {
                // The index is kept so undo puts the build back at its old place.
                var index = IndexOf(build);
                Detach(build);
                UndoStack?.Record(() => Attach(build, index), () => Detach(build));
            }
        }

        internal void Attach(Build build, int index = -1)
        {
            if (build.IsBuildIn)
            {
                build.Element.BuildIn = build;
            }
            else
            {
                build.Element.BuildOut = build;
            }
            // A negative or past-the-end index appends: Attach(b) on a list of three builds
            // inserts at 3.
            Insert(index < 0 || index > Count ? Count : index, build);
        }

        private void Detach(Build build)
        {
            if (build.IsBuildIn)
            {
                build.Element.BuildIn = null;
            }
            else
            {
                build.Element.BuildOut = null;
            }
            Remove(build);
        }

        protected override void InsertItem(int index, IBuild item)
        {
            base.InsertItem(index, item);
            // Subscribing here and unsubscribing in RemoveItem keeps the handlers balanced for
            // every Insert and Remove path.
            item.PropertyChanged += OnBuildPropertyChanged;
        }

        protected override void RemoveItem(int index)
        {
            this[index].PropertyChanged -= OnBuildPropertyChanged;
            base.RemoveItem(index);
        }

        private void OnBuildPropertyChanged(object sender, PropertyChangedEventArgs e) => BuildPropertyChanged?.Invoke();
    }
}

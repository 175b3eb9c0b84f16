/*
 * Keeps one output's screens in order. When an UndoStack is set, each add, remove and type change
 * is recorded on it as an undo/redo pair; those pairs call the plain collection methods, so
 * replaying them records nothing new. OnCollectionChanged hooks arriving arrangements and their
 * parts and unhooks departing ones, handing parts the stack so their device changes are undoable
 * too. Every structural or device change raises Changed.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Pro.Common.Collections;
using Pro.Common.Components.Reversibility;

namespace ProPresenter.DO.OutputConfiguration
{
    /// <summary>The screens of one output, in order; its changes go on the configuration's undo stack.</summary>
    public abstract class ScreenArrangementCollectionBase : ObservableCollection<ScreenArrangementBase>
    {
        protected ScreenArrangementCollectionBase(ScreenTargetType targetType)
        {
            TargetType = targetType;
        }

        public ScreenTargetType TargetType { get; }

        /// <summary>
        /// Set it before adding screens: parts copy it when they are hooked, so a later value does
        /// not reach parts already watched.
        /// </summary>
        public UndoStack UndoStack { get; set; }

        /// <summary>Raised when a screen comes, goes, or one of its devices changes.</summary>
        public event Action Changed;

        /// <summary>Raised when a screen of an arrangement in the collection changed (its size, its device, ...).</summary>
        public event Action<ScreenArrangementBase> CollectionModified;

        public ScreenArrangementBase GetPrevious(ScreenArrangementBase screen) => CollectionExtensions.GetPrevious(this, screen);

        public ScreenArrangementBase GetNext(ScreenArrangementBase screen) => CollectionExtensions.GetNext(this, screen);

        public ScreenArrangementBase AddScreenArrangement(ScreenArrangementBase screen)
        {
            screen.ScreenTargetType = TargetType;
            Add(screen);
            // Recorded after the add; undo removes the screen and redo appends it again.
            UndoStack?.Record(() => Remove(screen), () => Add(screen));
            return screen;
        }

        /// <summary>Adds a screen on the device alone, named after it.</summary>
        public ScreenArrangementBase AddScreenArrangement(DeviceBase device)
        {
            return AddScreenArrangement(new SingleScreenArrangement(TargetType, device) { Name = device?.Name });
        }

        public void RemoveScreen(ScreenArrangementBase screen)
        {
            var index = IndexOf(screen);
            if (index < 0)
            {
                return;
            }
            RemoveAt(index);
            // The old index is captured so undo reinserts the screen where it was.
            UndoStack?.Record(() => Insert(index, screen), () => Remove(screen));
        }

        /// <summary>Puts in the screen's place one of the other kind, with its ID, name and devices (a single screen keeps the first).</summary>
        public ScreenArrangementBase ChangeScreenArrangementType(ScreenArrangementBase screen, ScreenArrangementType type)
        {
            var index = IndexOf(screen);
            // A screen not held here, or already of the requested type, comes back unchanged and
            // nothing is recorded.
            if (index < 0 || screen.ArrangementType == type)
            {
                return screen;
            }
            ScreenArrangementBase changed = type switch
            {
                ScreenArrangementType.Combined => new CombinedScreenArrangement(TargetType),
                ScreenArrangementType.EdgeBlend => new EdgeBlendScreenArrangement(TargetType),
                _ => new SingleScreenArrangement(TargetType)
            };
            changed.ID = screen.ID;
            changed.Name = screen.Name;
            var devices = screen.Screens.Select(s => s.OutputDevice).ToList();
            // Devices move over by position. Combined A, B, C turned into edge blend fills its two
            // parts with A and B and adds a part for C. Turned into single, it keeps only A.
            // Single A turned into combined leaves the second part empty.
            for (var i = 0; i < devices.Count; i++)
            {
                if (i < changed.Screens.Count)
                {
                    changed.Screens[i].OutputDevice = devices[i];
                }
                else if (type != ScreenArrangementType.Single)
                {
                    changed.Screens.Add(new Screen(devices[i]));
                }
            }
            // The replace change makes OnCollectionChanged unhook the old arrangement and hook the
            // new one.
            this[index] = changed;
            // Undo and redo look the position up again, as later edits may have moved the
            // arrangement.
            UndoStack?.Record(() => this[IndexOf(changed)] = screen, () => this[IndexOf(screen)] = changed);
            return changed;
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // Old items are unhooked before new ones are hooked, so an item in both lists, as in a
            // move, ends up hooked once.
            e.OldItems?.Cast<ScreenArrangementBase>().ToList().ForEach(a => Watch(a, false));
            e.NewItems?.Cast<ScreenArrangementBase>().ToList().ForEach(a => Watch(a, true));
            base.OnCollectionChanged(e);
            Changed?.Invoke();
        }

        private void Watch(ScreenArrangementBase screen, bool watch)
        {
            screen.Screens.CollectionChanged -= OnScreensChanged;
            screen.Screens.ToList().ForEach(s => Watch(s, false));
            if (watch)
            {
                screen.Screens.CollectionChanged += OnScreensChanged;
                screen.Screens.ToList().ForEach(s => Watch(s, true));
            }
        }

        private void Watch(Screen screen, bool watch)
        {
            screen.PropertyChanged -= OnScreenChanged;
            // Unhooked parts drop the stack, so a departed screen's device changes are no longer
            // recorded.
            screen.UndoStack = watch ? UndoStack : null;
            if (watch)
            {
                screen.PropertyChanged += OnScreenChanged;
            }
        }

        private void OnScreensChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            e.OldItems?.Cast<Screen>().ToList().ForEach(s => Watch(s, false));
            e.NewItems?.Cast<Screen>().ToList().ForEach(s => Watch(s, true));
            Changed?.Invoke();
        }

        private void OnScreenChanged(object sender, PropertyChangedEventArgs e)
        {
            Changed?.Invoke();
            // Passes null when no arrangement here holds the changed part.
            CollectionModified?.Invoke(this.FirstOrDefault(a => a.Screens.Contains((Screen)sender)));
        }

        /// <summary>The first screen; a new single screen (not yet added) while there is none.</summary>
        public ScreenArrangementBase GetDefaultScreen()
        {
            // The fallback is not added, so asking for it changes neither the collection nor the
            // undo history. Its name is the target's name, such as Audience.
            return Count > 0 ? this[0] : new SingleScreenArrangement(TargetType) { Name = TargetType.ToString() };
        }
    }
}

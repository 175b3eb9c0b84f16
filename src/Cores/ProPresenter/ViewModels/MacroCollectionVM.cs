/*
 * Presents a macro collection as a list of item view models and turns user commands into edits on
 * that collection: add, copy, cut, paste, duplicate, delete, trigger, and drag-and-drop of
 * actions. SelectedMacros is the shared selection state. Most commands read it, and every change
 * to it is copied into ActionsMenuVM so the actions menu works on the same macros. Triggering
 * marks an item as busy, and the manager's MacroTriggerCompleted event clears that mark. Drops are
 * sorted by the type of the dropped items and passed to an ActionDropOperation. Some drop branches
 * return an action that can then open an edit dialog through ShowActionDialog.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

using Pro.Common.Collections;
using Pro.Common.Components;
using Pro.Common.Components.Reversibility;

using Pro.DO.Triggering;

using Pro.Editor.Macros;

using Pro.Interprocess;
using Pro.Interprocess.DataContracts;

using Pro.Localization;

using Pro.SerializationInterop.RVProtoData;

using Pro.UI.Components;
using Pro.UI.DialogService;

using ProPresenter.Controller;
using ProPresenter.Controller.Outputs.Communication;

using ProPresenter.DO;
using ProPresenter.DO.Actions;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Macros;
using ProPresenter.DO.Media;
using ProPresenter.DO.Messages;
using ProPresenter.DO.Playlists;
using ProPresenter.DO.OutputConfiguration;

using ProPresenter.UI;
using ProPresenter.UI.Macros;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.ViewModels
{
    public partial class MacroCollectionVM : LinkedNotifyPropertyChangedBase, IMacroCollectionVM, IAddActionInteractor
    {
        /// <summary>
        /// Keeps one item view model per ProPresenterMacro in MacroCollection, built by the factory
        /// lambda in the constructor. Macros exposes it as a read-only enumerable.
        /// </summary>
        private readonly DragDropPairedCollection<ProPresenterMacro, IMacroItemVM> _macros;

        private readonly CoreManager _manager;

        /// <summary>
        /// Both a manual trigger and the startup trigger send their macro through this service,
        /// which was created with TriggerSource.Trigger.
        /// </summary>
        private readonly ITriggering _service;

        /// <summary>
        /// This is the injected collection when one is given, otherwise DataVault.Macros.
        /// </summary>
        private MacroCollection MacroCollection { get; }

        /// <summary>
        /// Used as the placement element when ActionsMenuVM asks for an action dialog.
        /// </summary>
        public FrameworkElement ContextMenuTarget { get; set; }
        public IActionsMenuVM ActionsMenuVM { get; }

        public INotifyEnumerableChanged<IMacroItemVM> Macros => _macros;

        private IMacroItemVM _activeItem;
        public IMacroItemVM ActiveMacro
        {
            get => _activeItem;

            set => SetValue(nameof(ActiveMacro), ref _activeItem, value);
        }

        private IMacroItemVM _selectedItem;
        public IMacroItemVM SelectedMacro
        {
            get => _selectedItem;

            // The callback's n is the new item. MacroColor and TriggerOnStartup are both read from
            // SelectedMacro, so they must be re-announced whenever it changes.
            set => SetValue(nameof(SelectedMacro), ref _selectedItem, value, (o, n) =>
            {
                ActionsMenuVM.SelectedItem = n?.Macro;

                OnPropertyChanged(nameof(MacroColor));
                OnPropertyChanged(nameof(TriggerOnStartup));
            });
        }

        /// <summary>
        /// Holds the multi-selection. SelectedMacro is the single primary item; it drives
        /// MacroColor, TriggerOnStartup and the duplicate insertion point.
        /// </summary>
        public ObservableCollection<IMacroItemVM> SelectedMacros { get; } = new ObservableCollection<IMacroItemVM>();

        private bool _renameNextItem;
        public bool RenameNextItem
        {
            get => _renameNextItem;

            set => SetValue(nameof(RenameNextItem), ref _renameNextItem, value);
        }

        /// <summary>
        /// Reading and writing use different scopes. With three macros selected, the getter shows
        /// only SelectedMacro's colour, while the setter paints all three. With nothing selected,
        /// the getter returns Transparent.
        /// </summary>
        public Color MacroColor
        {
            get => SelectedMacro?.Color ?? Colors.Transparent;
            set
            {
                SelectedMacros.ForEach(m => m.Color = value);

                OnPropertyChanged(nameof(MacroColor));
            }
        }

        /// <summary>
        /// This is read-only here; it changes only through TriggerOnStartupCommand, which raises no
        /// notification itself, but the SelectedMacro setter does.
        /// </summary>
        public bool TriggerOnStartup => SelectedMacro?.TriggerOnStartup ?? false;

        /// <summary>
        /// Each property read builds a new RelayCommand, so the CanExecute lambdas check
        /// SelectedMacros or the clipboard at the moment they are queried.
        /// </summary>
        public ICommand AddMacroCommand => new RelayCommand(OnAddMacroCommand);
        public ICommand CopyCommand => new RelayCommand(OnCopyCommand, () => SelectedMacros.Any());
        public ICommand CutCommand => new RelayCommand(OnCutCommand, () => SelectedMacros.Any());
        public ICommand PasteCommand => new RelayCommand(OnPasteCommand, () => ClipboardManagerHelper.CanPasteIntoCollection<Macro>());
        public ICommand DuplicateMacroCommand => new RelayCommand(OnDuplicateMacroCommand, () => SelectedMacros.Any());
        public ICommand DeleteMacroCommand => new RelayCommand(OnDeleteMacroCommand, () => SelectedMacros.Any());
        /// <summary>
        /// Focusing the list announces this collection's UndoStack as the active one.
        /// </summary>
        public ICommand GotFocusCommand => new RelayCommand(() => StackChanged?.Invoke(MacroCollection.UndoStack));

        public ICommand<IMacroItemVM> TriggerMacroCommand => new RelayCommand<IMacroItemVM>(OnTriggerMacroCommand, (m) => m != null);

        public event Action<UndoStack> StackChanged;
        public event Action<FrameworkElement, ActionBase, IActionRepository, IEnumerable<IActionRepository>> ShowActionDialog;

        /// <summary>
        /// manager may be null. Only the audience-looks lookup and the event subscription check for
        /// null.
        /// </summary>
        public MacroCollectionVM(CoreManager manager, DeviceCollection devices, MacroCollection macroCollection = null)
        {
            MacroCollection = macroCollection ?? DataVault.Macros;

            _macros = new DragDropPairedCollection<ProPresenterMacro, IMacroItemVM>(MacroCollection, (m) => new MacroItemVM(m, null, null));

            _manager = manager;

            _service = new TriggerService(manager, TriggerSource.Trigger);

            ActionsMenuVM = new ActionsMenuVM(manager?.OutputConfiguration.AudienceLooks, devices, this);
            // Forwards the menu's request with ContextMenuTarget added as the placement argument.
            ActionsMenuVM.ShowActionDialog += (a, i, c) => ShowActionDialog?.Invoke(ContextMenuTarget, a, i, c);

            // On any change, the whole current selection is rebuilt in ActionsMenuVM rather than
            // applying the change event's delta.
            SelectedMacros.CollectionChanged += (s, e) =>
            {
                ActionsMenuVM.SelectedItems.Clear();
                ActionsMenuVM.SelectedItems.AddRange(SelectedMacros.Select(i => i.Macro).ToArray(), true);
            };

            var mediaActionProvider = new MacroMediaActionRepositoryProvider();
            var actionRepoProvider = new MacroActionRepositoryProvider();

            _dropOperation = new ActionDropOperation(new MediaActionHandler(mediaActionProvider, null), new PlaylistActionHandler(actionRepoProvider), new ActionHandler(actionRepoProvider));

            if (manager != null)
            {
                // This subscription lets Manager_MacroTriggerCompleted clear the IsTriggering flag
                // that OnTriggerMacroCommand sets.
                manager.MacroTriggerCompleted += Manager_MacroTriggerCompleted;
            }
        }

        private void OnAddMacroCommand()
        {
            // The flag is set before AddMacro, so it is already true when the collection changes.
            RenameNextItem = true;

            MacroCollection.AddMacro();

            ProPresenter.DO.Analytics.MacrosCreateEvent.Publish();
        }

        private void OnCopyCommand()
        {
            var macros = SelectedMacros.Select(m => (Macro)m.Macro).ToArray();
            // Sorts by position in the collection, so the clipboard order follows the list and not
            // the click order. For example, selecting the item at index 3 and then the one at
            // index 1 copies them in the order 1, 3.
            var items = macros.OrderBy(s => MacroCollection.IndexOf(s));

            // With an empty selection, the clipboard is left untouched.
            if (items.Any())
            {
                ClipboardManagerHelper.CopyFromCollection(items);
            }
        }

        private void OnCutCommand()
        {
            // Copy must run first, because the delete step clears SelectedMacros.
            OnCopyCommand();
            OnDeleteMacroCommand();
        }

        private void OnPasteCommand()
        {
            var macros = SelectedMacros.Select((m) => (Macro)m.Macro).ToArray();

            // Pasted items go right after the lowest-placed selected macro. If the selected
            // indices are 2 and 5, maxIndex is 6. With no selection, pasted items go at index 0.
            int maxIndex = macros.Any() ? macros.Max((macro) => MacroCollection.IndexOf(macro)) + 1 : 0;

            var pastedMacros = ClipboardManagerHelper.PasteIntoCollection<MacroCollection, Macro>(MacroCollection, maxIndex);

            SelectedMacros.Clear();
            // Selects only the pasted items, found by matching each item view model's Macro
            // against the list the helper returns.
            SelectedMacros.AddRange(Macros.Where((m) => pastedMacros.Contains((Macro)m.Macro)), true);
        }

        private void OnDuplicateMacroCommand()
        {
            if (!SelectedMacros.Any() || SelectedMacro == null) return;

            // Clones every selected macro in selection order and keeps only those clones that are
            // ProPresenterMacro.
            var clones = SelectedMacros.Select(a => ((Macro)a.Macro).Clone()).OfType<ProPresenterMacro>().ToArray();
            // All clones go in a block right after SelectedMacro, not after each original. If
            // SelectedMacro is at index 4 and two macros are selected, the clones land at 5 and 6.
            int origIndex = MacroCollection.IndexOf(SelectedMacro.Macro) + 1;

            foreach (var macro in clones)
            {
                MacroCollection.InsertMacro(macro, origIndex++);
            }
        }

        private void OnDeleteMacroCommand()
        {
            // The selection is cleared afterwards because the macros it refers to are no longer in
            // the collection.
            MacroCollection.RemoveMacros(SelectedMacros.Select(m => m.Macro).ToArray());

            SelectedMacros.Clear();

            ProPresenter.DO.Analytics.MacrosDeleteEvent.Publish();
        }

        private void OnTriggerMacroCommand(IMacroItemVM itemVM)
        {
            // Triggering drops the current selection, both the primary item and the
            // multi-selection.
            SelectedMacro = null;
            SelectedMacros.Clear();

            itemVM.IsTriggering = true;

            _service.TriggerMacro(itemVM.Macro);

            ProPresenter.DO.Analytics.MacrosTriggerEvent.Publish();
        }

        private void Manager_MacroTriggerCompleted(ProPresenterMacro macro)
        {
            // Matches by ID after casting to Macro, not by reference. If the macro is no longer
            // listed, nothing happens.
            var item = Macros.FirstOrDefault(m => ((Macro)m.Macro).ID == ((Macro)macro).ID);

            if (item != null)
            {
                item.IsTriggering = false;
            }
        }

        /// <summary>
        /// Gives each selected macro its own clone of action and returns the last clone added. With
        /// three macros selected, three clones are added and the third is returned. A null action
        /// is returned as is, and an empty selection returns null.
        /// </summary>
        ActionBase IAddActionInteractor.Execute(ActionBase action)
        {
            if (action == null) return action;

            ActionBase actionToEdit = null;

            SelectedMacros.ForEach(m =>
            {
                var a = action.Clone();

                ((Macro)m.Macro).AddAction(a);

                actionToEdit = a;
            });

            return actionToEdit;
        }
    }

    partial class MacroCollectionVM
    {
        public ICommand<MacroDropParameter> DropActionCommand => new RelayCommand<MacroDropParameter>(OnDropActionCommand);
        public ICommand<FrameworkElement> UpdateDialogPlacementCommand => new RelayCommand<FrameworkElement>(OnUpdateDialogPlacementCommand);

        public event Action<FrameworkElement> UpdateDialogPlacement;

        /// <summary>
        /// Assigned once in the constructor, combining the media, playlist and generic action
        /// handlers.
        /// </summary>
        private ActionDropOperation _dropOperation;

        /// <summary>
        /// The target macro comes from the DataContext of the element under the drop. The branches
        /// are tested in order with AllOf, and the first type that fits every dropped item wins.
        /// Only some branches keep the returned action for the dialog check; the others discard it.
        /// Branches that pass out target replace the initial target, which is the macro.
        /// </summary>
        private void OnDropActionCommand(MacroDropParameter parameter)
        {
            bool dropBefore = parameter.DropBefore;
            bool dropOutside = parameter.DropOutside;

            ProPresenterMacro macro = null;

            var vm = parameter.Target?.DataContext as IMacroItemVM;
            if (vm != null)
            {
                macro = vm.Macro;
            }

            if (macro == null)
            {
                // With no macro under the pointer, dropOutside is forced to false.
                dropOutside = false;
            }

            IActionRepository target = macro;

            ActionBase action = null;

            if (parameter.DroppedItems.AllOf<MediaCue>())
            {
                _dropOperation.Execute(parameter.DroppedItems.Cast<MediaCue>(), MacroCollection, macro, dropBefore, dropOutside);
            }
            else if (parameter.DroppedItems.AllOf<ClearType>())
            {
                _dropOperation.Execute(parameter.DroppedItems.Cast<ClearType>().Select((c) => c.ToAction()), MacroCollection, macro, dropBefore, dropOutside);
            }
            else if (parameter.DroppedItems.AllOf<ActionType>())
            {
                action = _dropOperation.Execute(parameter.DroppedItems.Cast<ActionType>().Select((a) => ActionFactory.ConstructAction(a)), MacroCollection, macro, dropBefore, dropOutside, out target);
            }
            else if (parameter.DroppedItems.AllOf<MediaType>())
            {
                // Of several MediaType items, only the first is used.
                _dropOperation.Execute(parameter.DroppedItems.Cast<MediaType>().FirstOrDefault(), MacroCollection, macro, dropBefore, dropOutside);
            }
            else if (parameter.DroppedItems.AllOf<FileInfo>())
            {
                _dropOperation.Execute(parameter.DroppedItems.Cast<FileInfo>(), MacroCollection, macro, dropBefore, dropOutside);
            }
            else if (parameter.DroppedItems.AllOf<IPlaylist<MediaCue>>())
            {
                action = _dropOperation.Execute(parameter.DroppedItems.Cast<IPlaylist<MediaCue>>(), MacroCollection, macro, dropBefore, dropOutside);
            }
            else if (parameter.DroppedItems.AllOf<ScreenArrangementBase>())
            {
                var stageActions = parameter.DroppedItems.Cast<ScreenArrangementBase>().Select(s => s.ToAction()).OfType<StageAction>().ToArray();

                // For each stage screen assignment that has a layout, the layout's ID and Name are
                // copied from the StageScreenLayoutMap entry whose key has the same screen ID.
                foreach (var assignment in stageActions.SelectMany(a => a.ScreenAssignments).Where((a) => a.Layout != null))
                {
                    var kvp = _manager.OutputConfiguration.StageScreenLayoutMap.FirstOrDefault((kp) => kp.Key.ID == assignment.Screen.ID);
                    assignment.Layout.ID = kvp.Value.ID;
                    assignment.Layout.Name = kvp.Value.Name;
                }

                action = _dropOperation.Execute(stageActions, MacroCollection, macro, dropBefore, dropOutside, out target);
            }
            else if (parameter.DroppedItems.AllOf<ITimerVM>())
            {
                action = _dropOperation.Execute(parameter.DroppedItems.Cast<ITimerVM>().Select((t) => new TimerAction(t.ID)), MacroCollection, macro, dropBefore, dropOutside, out target);
            }
            else if (parameter.DroppedItems.AllOf<Message>())
            {
                action = _dropOperation.Execute(parameter.DroppedItems.Cast<Message>().Select((m) => m.ToAction()), MacroCollection, macro, dropBefore, dropOutside, out target);
            }
            else if (parameter.DroppedItems.AllOf<SlideCue>())
            {
                _dropOperation.Execute(parameter.DroppedItems.Cast<SlideCue>().Select((s) => s.ToAction()), MacroCollection, macro, dropBefore, dropOutside, out target);
            }
            else if (parameter.DroppedItems.AllOf<IMacroItemVM>())
            {
                _dropOperation.Execute(parameter.DroppedItems.Cast<IMacroItemVM>().Select((vm) => vm.Macro.ToAction()), MacroCollection, macro, dropBefore, dropOutside, out target);
            }
            else if (parameter.DroppedItems.AllOf<ActionBase>())
            {
                _dropOperation.Execute(parameter.DroppedItems.Cast<ActionBase>().CloneItems(), MacroCollection, macro, dropBefore, dropOutside, out target);
            }
            else if (parameter.DroppedItems.AllOf<IClearGroupItemVM>())
            {
                _dropOperation.Execute(parameter.DroppedItems.Cast<IClearGroupItemVM>().Select((vm) => vm.Item.ToAction()), MacroCollection, macro, dropBefore, dropOutside, out target);
            }

            // ActionType items are the only ones passed to CanShowDialogOnDrop. For every other
            // drop type, it gets an empty sequence.
            if (action != null && action.CanShowDialogOnDrop(parameter.DroppedItems.OfType<ActionType>()))
            {
                OnShowDialog(parameter.Target, action, target);
            }
        }

        private void OnShowDialog(FrameworkElement placement, ActionBase action, IActionRepository target)
        {
            // The selected macros go along as the related repositories of the dialog.
            ShowActionDialog?.Invoke(placement, action, target, SelectedMacros.Select((m) => m.Macro));
        }

        private void OnUpdateDialogPlacementCommand(FrameworkElement placement)
        {
            UpdateDialogPlacement?.Invoke(placement);
        }
    }

    partial class MacroCollectionVM
    {
        public ICommand TriggerOnStartupCommand => new RelayCommand(OnTriggerOnStartupCommand);

        /// <summary>
        /// This works as a toggle on the primary selected macro. If the macro is already flagged,
        /// the flag is turned off. If not, and another macro holds the flag, the user must confirm;
        /// Cancel leaves everything unchanged. If no macro holds the flag, it is set at once.
        /// </summary>
        private void OnTriggerOnStartupCommand()
        {
            ProPresenterMacro selectedMacro = SelectedMacro?.Macro;

            // With no selection, value is false and nothing further happens.
            bool value = ((Macro)selectedMacro)?.TriggerOnStartup ?? false;

            if (selectedMacro != null)
            {
                if (value)
                {
                    value = false;
                }
                else
                {
                    // The selected macro is known to be unflagged at this point, so any match
                    // found here is a different macro.
                    var priorMacro = MacroCollection.FirstOrDefault((m) => ((Macro)m).TriggerOnStartup);
                    if (priorMacro != null)
                    {
                        string informative = LocalizedStrings.Get("MACROS_TRIGGER_ON_STARTUP_WARNING_message") + Environment.NewLine +
                            Environment.NewLine +
                            LocalizedStrings.Get("MACROS_TRIGGER_ON_STARTUP_WARNING_informative", ((Macro)priorMacro).Name, ((Macro)selectedMacro).Name);

                        var result = MessageDialogService.ShowDialog(
                                LocalizedStrings.Get("UNDO_MACRO_TRIGGER_ON_STARTUP"),
                                informative,
                                DefaultButtons.Cancel | DefaultButtons.OK,
                                DefaultButtons.OK);

                        // Only OK goes ahead. Cancel or a dialog closed without a result returns
                        // before anything is changed.
                        if (result.HasValue && result.Value == DefaultButtons.OK)
                        {
                            value = true;
                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {
                        value = true;
                    }
                }

                MacroCollection.SetTriggerOnStartup(selectedMacro, value);
            }
        }

        /// <summary>
        /// Triggers the first listed item that reports TriggerOnStartup and logs the startup event.
        /// If no item is flagged, it does nothing.
        /// </summary>
        public void TriggerStartupMacro()
        {
            var macroToTrigger = Macros.FirstOrDefault((m) => m.TriggerOnStartup);
            if (macroToTrigger != null)
            {
                _service.TriggerMacro(macroToTrigger.Macro);

                ProPresenter.DO.Analytics.MacrosStartupEvent.Publish();
            }
        }
    }
}

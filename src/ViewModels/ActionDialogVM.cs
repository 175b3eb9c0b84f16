using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Pro.Common.Components;
using Pro.DO.Triggering;
using Pro.SerializationInterop.RVProtoData;
using Pro.UI.Components;
using ProPresenter.DO.Actions;
using ProPresenter.UI.ActionsMenu;

namespace ProPresenter.ViewModels
{
    /// <summary>
    /// The action editor, a popup at the action: it points the action at its data or removes it, in the slide or
    /// macro it is in and in each other selected one holding the same action.
    /// </summary>
    public class ActionDialogVM : NotifyPropertyChangedBase
    {
        private readonly ActionDialogContentProvider _contentProvider;
        private ActionDialog _dialog;
        private ActionBase _action;
        private IEnumerable<KeyValuePair<string, object>> _choices;
        private bool _isOpen;
        private (IActionRepository Repository, ActionBase Action)[] _edited;
        private ActionBase _saved;

        public ActionDialogVM(ActionDialogContentProvider contentProvider)
        {
            _contentProvider = contentProvider;
        }

        public ActionBase Action
        {
            get => _action;
            private set => SetValue(ref _action, value, nameof(Action));
        }

        /// <summary>The items (by name) the action can be pointed at.</summary>
        public IEnumerable<KeyValuePair<string, object>> Choices
        {
            get => _choices;
            private set => SetValue(ref _choices, value, nameof(Choices));
        }

        public bool IsOpen
        {
            get => _isOpen;
            // Each change of IsOpen records the edits made in place since the last snapshot.
            set => SetValue(ref _isOpen, value, nameof(IsOpen), (o, n) => RecordInPlaceEdit());
        }

        public ICommand<object> AssignDataCommand => new RelayCommand<object>(OnAssignDataCommand);

        public ICommand RemoveActionCommand => new RelayCommand(OnRemoveActionCommand, () => Action?.IsActionRemoveable() ?? false);

        public ICommand OpenLiveVideoSetupCommand => new RelayCommand(() => _contentProvider.OpenLiveVideoSetup((MediaAction)Action), () => (Action as MediaAction)?.LiveVideo != null);

        public void ShowActionDialog(FrameworkElement target, ActionBase action, IActionRepository repository, IEnumerable<IActionRepository> repositories,
            PlacementMode placement, HorizontalAlignment horizontal, VerticalAlignment vertical)
        {
            Edit(action, repository, repositories);
            // One popup is made and reused for every later action; later calls only move it.
            _dialog ??= new ActionDialog { DataContext = this };
            _dialog.Show(target, placement, horizontal, vertical);
        }

        public void UpdatePlacementTarget(FrameworkElement target) => _dialog?.UpdatePlacementTarget(target);

        /// <summary>Opens the editor on the action (what ShowActionDialog does beneath the popup).</summary>
        internal void Edit(ActionBase action, IActionRepository repository, IEnumerable<IActionRepository> repositories)
        {
            var key = Key(action);
            // Each other selected repository adds at most one action that serializes the same as
            // this one apart from its ID. The repository being edited is left out, since its
            // action goes first.
            var others = (repositories ?? Enumerable.Empty<IActionRepository>()).Where(r => r != repository)
                .SelectMany(r => r.Actions.Where(a => a != action && Key(a) == key).Take(1).Select(a => (r, a)));
            // Records the previous action's in-place edits before _saved and Action move to the
            // new one. This must come first, because RecordInPlaceEdit compares Action with
            // _saved.
            RecordInPlaceEdit();
            _edited = others.Prepend((repository, action)).ToArray();
            // The snapshot that later in-place edits are compared against.
            _saved = PolymorphicJson.Clone(action);
            Action = action;
            Choices = _contentProvider.GetChoices(action, repository);
            IsOpen = true;
        }

        private void OnAssignDataCommand(object data)
        {
            RecordInPlaceEdit();
            // Only the copies whose repository accepts the data are changed; the others keep their
            // data.
            foreach (var edited in _edited.Where(e => e.Repository.CanAssignData(data, e.Action)))
            {
                edited.Action.AssignData(data, null);
            }
            // The snapshot moves past the assignment, so the next RecordInPlaceEdit does not
            // record it as an in-place edit.
            _saved = PolymorphicJson.Clone(Action);
        }

        private void OnRemoveActionCommand()
        {
            foreach (var (repository, action) in _edited)
            {
                repository.RemoveAction(action);
            }
            IsOpen = false;
        }

        /// <summary>Puts what was changed in place in the editor (the MIDI command) on the action's undo stack, on which it is saved.</summary>
        private void RecordInPlaceEdit()
        {
            if (Action != null && Key(Action) != Key(_saved))
            {
                // Before and after are copies taken now, so undo and redo restore these states
                // even if the action changes later.
                var (action, before, after) = (Action, _saved, PolymorphicJson.Clone(Action));
                action.UndoStack.Record(() => action.Restore(before), () => action.Restore(after));
                // The next edit is compared against the state just recorded, so each change goes
                // on the stack once.
                _saved = after;
            }
        }

        /// <summary>The action as saved, but for its ID: the same for the copies of one action in several slides.</summary>
        private static string Key(ActionBase action)
        {
            // Serialized with the runtime type, so the properties of derived actions are compared
            // too.
            var node = JsonSerializer.SerializeToNode(action, action.GetType(), PolymorphicJson.Options).AsObject();
            // Without the ID, copies of one action in different slides give the same key.
            node.Remove(nameof(ActionBase.ID));
            return node.ToJsonString();
        }
    }
}

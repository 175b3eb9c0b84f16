using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace Pro.Common.Components.Reversibility
{
    /// <summary>
    /// The changes of a document, in commits that Undo and Redo take back and make again. The changes
    /// recorded between BeginCommit and EndCommit make one commit; a change outside makes one of its own.
    /// </summary>
    public class UndoStack : NotifyPropertyChangedBase
    {
        private readonly Stack<Commit> _undo = new Stack<Commit>();
        private readonly Stack<Commit> _redo = new Stack<Commit>();
        private Commit _open;
        private int _depth;
        private bool _isApplying;

        /// <summary>Raised after a commit was made, undone or redone.</summary>
        public event Action Changed;

        public bool IsRecording => _open != null;

        /// <summary>The commits that Undo can take back, the latest first.</summary>
        public IReadOnlyCollection<UndoAction> Commits => _undo.Select(c => c.Action).ToList();

        public bool CanUndo => _undo.Count > 0;

        public bool CanRedo => _redo.Count > 0;

        public string UndoName => CanUndo && !_undo.Peek().Action.IsHidden ? _undo.Peek().Action.Name : null;

        /// <summary>Opens a commit; one left open by EndCommit(autoFinalize: false) goes on.</summary>
        public void BeginCommit(UndoAction action)
        {
            if (_depth == 0 && _open == null)
            {
                _open = new Commit { Action = action };
            }
            _depth++;
        }

        /// <summary>Closes the commit; onUndo and onRedo run after it is undone or redone. Without autoFinalize it stays open for the next changes.</summary>
        public void EndCommit(Action onUndo = null, Action onRedo = null, bool autoFinalize = true)
        {
            if (_open == null)
            {
                return;
            }
            _open.OnUndo += onUndo;
            _open.OnRedo += onRedo;
            _depth = Math.Max(0, _depth - 1);
            if (_depth == 0 && autoFinalize)
            {
                Push(_open);
                _open = null;
            }
        }

        /// <summary>Records a change made, with how to take it back and make it again.</summary>
        public void Record(Action undo, Action redo)
        {
            if (_isApplying)
            {
                return;
            }
            var commit = _open ?? new Commit { Action = new UndoAction(null, true) };
            commit.Undo.Add(undo);
            commit.Redo.Add(redo);
            if (_open == null)
            {
                Push(commit);
            }
        }

        /// <summary>Records an item added to or removed from a list, with how to put it back at its place and take it out.</summary>
        public void RecordListChange<T>(NotifyCollectionChangedEventArgs e, Action<int, T> insert, Action<T> remove)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                var item = (T)e.NewItems[0];
                var index = e.NewStartingIndex;
                Record(() => remove(item), () => insert(index, item));
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                var item = (T)e.OldItems[0];
                var index = e.OldStartingIndex;
                Record(() => insert(index, item), () => remove(item));
            }
        }

        public void Undo()
        {
            if (!CanUndo)
            {
                return;
            }
            var commit = _undo.Pop();
            Apply(commit.Undo, true);
            commit.OnUndo?.Invoke();
            _redo.Push(commit);
            RaiseState();
        }

        public void Redo()
        {
            if (!CanRedo)
            {
                return;
            }
            var commit = _redo.Pop();
            Apply(commit.Redo, false);
            commit.OnRedo?.Invoke();
            _undo.Push(commit);
            RaiseState();
        }

        private void Apply(List<Action> actions, bool backwards)
        {
            _isApplying = true;
            try
            {
                for (var i = 0; i < actions.Count; i++)
                {
                    actions[backwards ? actions.Count - 1 - i : i]();
                }
            }
            finally
            {
                _isApplying = _ignoreDepth > 0;
            }
        }

        private void Push(Commit commit)
        {
            if (commit.Undo.Count == 0)
            {
                return;
            }
            _undo.Push(commit);
            _redo.Clear();
            RaiseState();
        }

        private void RaiseState()
        {
            OnPropertyChanged(nameof(CanUndo));
            OnPropertyChanged(nameof(CanRedo));
            OnPropertyChanged(nameof(UndoName));
            Changed?.Invoke();
        }

        private class Commit
        {
            public UndoAction Action;
            public readonly List<Action> Undo = new List<Action>();
            public readonly List<Action> Redo = new List<Action>();
            public Action OnUndo;
            public Action OnRedo;
        }

        private int _ignoreDepth;

        /// <summary>Records nothing until StopIgnoring (changes of a scratch document).</summary>
        public void StartIgnoring()
        {
            _ignoreDepth++;
            _isApplying = true;
        }

        public void StopIgnoring()
        {
            _ignoreDepth = System.Math.Max(0, _ignoreDepth - 1);
            _isApplying = _ignoreDepth > 0;
        }
    }
}

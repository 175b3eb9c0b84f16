using System;
using System.Collections.Generic;
using System.Linq;

namespace Pro.Common.Components.Reversibility
{
    /// <summary>
    /// The changes of a document, grouped in commits that undo and redo as one.
    /// A change recorded outside an open commit is a commit of its own.
    /// </summary>
    public class UndoStack
    {
        private readonly List<UndoCommit> _undo = new List<UndoCommit>();
        private readonly List<UndoCommit> _redo = new List<UndoCommit>();
        private UndoCommit _open;
        private int _depth;

        /// <summary>Raised after a change was recorded, a commit ended, or one was undone or redone.</summary>
        public event Action Changed;

        public bool IsRecording => _open != null;

        public bool IsUndoing { get; private set; }

        public IReadOnlyList<UndoCommit> Commits => _undo;

        public bool CanUndo => _undo.Any();

        public bool CanRedo => _redo.Any();

        public void BeginCommit(UndoAction action)
        {
            if (_depth++ == 0)
            {
                _open = new UndoCommit(action);
            }
        }

        /// <summary>Ends the open commit; with commit false its changes are reverted instead.</summary>
        public void EndCommit(Action afterUndo = null, Action afterRedo = null, bool commit = true)
        {
            if (_depth == 0 || --_depth > 0)
            {
                return;
            }
            var finished = _open;
            _open = null;
            finished.AfterUndo = afterUndo;
            finished.AfterRedo = afterRedo;
            if (!commit)
            {
                Revert(finished, true);
            }
            else if (finished.Steps.Any())
            {
                Push(finished);
            }
        }

        /// <summary>Records a change by how to revert it and how to make it again.</summary>
        public void Record(Action undo, Action redo)
        {
            if (IsUndoing)
            {
                return;
            }
            if (_open != null)
            {
                _open.Steps.Add((undo, redo));
                Changed?.Invoke();
                return;
            }
            var commit = new UndoCommit(UndoActionTypes.PropertiesChanged.ToAction());
            commit.Steps.Add((undo, redo));
            Push(commit);
        }

        public void Undo()
        {
            if (CanUndo && !IsRecording)
            {
                var commit = _undo.Last();
                _undo.Remove(commit);
                Revert(commit, true);
                _redo.Add(commit);
                Changed?.Invoke();
            }
        }

        public void Redo()
        {
            if (CanRedo && !IsRecording)
            {
                var commit = _redo.Last();
                _redo.Remove(commit);
                Revert(commit, false);
                _undo.Add(commit);
                Changed?.Invoke();
            }
        }

        private void Push(UndoCommit commit)
        {
            _undo.Add(commit);
            _redo.Clear();
            if (commit.Action.Notify)
            {
                Changed?.Invoke();
            }
        }

        private void Revert(UndoCommit commit, bool undo)
        {
            IsUndoing = true;
            try
            {
                var steps = undo ? Enumerable.Reverse(commit.Steps).Select(s => s.Undo) : commit.Steps.Select(s => s.Redo);
                foreach (var step in steps.ToList())
                {
                    step();
                }
            }
            finally
            {
                IsUndoing = false;
            }
            (undo ? commit.AfterUndo : commit.AfterRedo)?.Invoke();
        }
    }

    /// <summary>The changes that undo and redo as one.</summary>
    public class UndoCommit
    {
        public UndoCommit(UndoAction action)
        {
            Action = action;
        }

        public UndoAction Action { get; }

        public List<(Action Undo, Action Redo)> Steps { get; } = new List<(Action Undo, Action Redo)>();

        public Action AfterUndo { get; set; }

        public Action AfterRedo { get; set; }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json.Serialization;
using Pro.Common.Components;
using Pro.Common.Components.Reversibility;
using Pro.SerializationInterop.RVProtoData;

namespace Pro.DO.Triggering
{
    /// <summary>
    /// Something a slide or a macro does when it is triggered. Each kind says what it targets and whether
    /// its target is there.
    /// </summary>
    public abstract class ActionBase : NotifyPropertyChangedBase, ICloneable
    {
        private Guid _id = Guid.NewGuid();
        private string _name;

        public Guid ID
        {
            get => _id;
            set => SetValue(ref _id, value, nameof(ID));
        }

        public string Name
        {
            get => _name;
            set => SetValue(ref _name, value, nameof(Name));
        }

        [JsonIgnore]
        public abstract ActionType ActionType { get; }

        /// <summary>Whether what the action targets is there; when not, the message says what is missing.</summary>
        public virtual bool Validate(out string message)
        {
            message = null;
            return true;
        }

        [JsonIgnore]
        public bool IsValid => Validate(out _);

        public virtual bool IsActionEditable() => false;

        public virtual bool IsActionRemoveable() => true;

        /// <summary>Whether the action editor opens after the action was dropped (it needs choices made).</summary>
        public virtual bool CanShowDialogOnDrop(IEnumerable<ActionType> droppedTypes) => IsActionEditable();

        /// <summary>Sets the data the action targets, then hands the action on to be edited.</summary>
        public virtual void AssignData(object data, Action<ActionBase> edit)
        {
            var before = PolymorphicJson.Clone(this);
            if (TakeData(data))
            {
                var after = PolymorphicJson.Clone(this);
                UndoStack.Record(() => Restore(before), () => Restore(after));
                edit?.Invoke(this);
            }
        }

        /// <summary>Points the action at the data; false when the kind takes no such data.</summary>
        protected virtual bool TakeData(object data) => false;

        /// <summary>Takes the saved state of the other action (undoing or redoing an edit).</summary>
        public void Restore(ActionBase other) => GetType().GetProperties().Where(p => p.CanWrite && p.GetCustomAttribute<JsonIgnoreAttribute>() == null).ToList().ForEach(p => p.SetValue(this, p.GetValue(other)));

        /// <summary>A copy under a new ID.</summary>
        public virtual ActionBase Clone()
        {
            var clone = PolymorphicJson.Clone(this);
            clone._id = Guid.NewGuid();
            return clone;
        }

        object ICloneable.Clone() => Clone();

        /// <summary>The undo stack of the action's edits (in the action dialog), which Undo acts on while it is edited: its slide's or macro's, whose changes are saved.</summary>
        [JsonIgnore]
        public UndoStack UndoStack { get; set; } = new UndoStack();
    }
}

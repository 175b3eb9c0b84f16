/*
 * Keeps a macro's name, colour, startup flag and actions, and raises change notifications so that
 * views follow them. The colour is stored as one ARGB number and exposed as a Color. IsValid is
 * announced again whenever the action list changes. Clone builds a macro of the same runtime type
 * that holds cloned actions.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using Pro.Common.Components;
using Pro.DO.Triggering;

namespace Pro.Editor.Macros
{
    /// <summary>
    /// A named, coloured list of actions that run together when the macro is triggered.
    /// </summary>
    public class Macro : NotifyPropertyChangedBase, ICloneable
    {
        private Guid _id = Guid.NewGuid();
        private string _name;
        /// <summary>
        /// The default is opaque mid grey: alpha 0xFF, with red, green and blue all 0x80.
        /// </summary>
        private uint _colorValue = 0xFF808080;
        private bool _triggerOnStartup;

        public Macro()
        {
            // Adding, removing or replacing an action can change whether every action is valid, so
            // IsValid is raised again; only changes to the list itself raise it.
            Actions.CollectionChanged += (s, e) => OnPropertyChanged(nameof(IsValid));
        }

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

        /// <summary>The colour as ARGB, as it is saved.</summary>
        public uint ColorValue
        {
            get => _colorValue;
            // Color is derived from this number, so changing it announces Color as well.
            set => SetValue(nameof(ColorValue), ref _colorValue, value, linkedProperties: nameof(Color));
        }

        public Color Color
        {
            // The number is split by byte with alpha highest: 0x80FF0000 gives alpha 128, red 255,
            // green 0 and blue 0.
            get => Color.FromArgb((byte)(_colorValue >> 24), (byte)(_colorValue >> 16), (byte)(_colorValue >> 8), (byte)_colorValue);
            set => ColorValue = ((uint)value.A << 24) | ((uint)value.R << 16) | ((uint)value.G << 8) | value.B;
        }

        public bool TriggerOnStartup
        {
            get => _triggerOnStartup;
            set => SetValue(ref _triggerOnStartup, value, nameof(TriggerOnStartup));
        }

        public ObservableCollection<ActionBase> Actions { get; } = new ObservableCollection<ActionBase>();

        /// <summary>Whether every action's target is there.</summary>
        public bool IsValid => Actions.All(a => a.IsValid);

        public virtual void AddAction(ActionBase action)
        {
            if (action != null)
            {
                Actions.Add(action);
            }
        }

        /// <summary>A copy with copies of the actions, under a new ID.</summary>
        public virtual Macro Clone()
        {
            // Activator.CreateInstance keeps a subclass's type but needs a parameterless
            // constructor; the new macro gets its own ID from the field initializer.
            var clone = (Macro)Activator.CreateInstance(GetType());
            clone.Name = Name;
            clone.ColorValue = ColorValue;
            foreach (var action in Actions)
            {
                clone.Actions.Add(action.Clone());
            }
            return clone;
        }

        object ICloneable.Clone() => Clone();
    }
}

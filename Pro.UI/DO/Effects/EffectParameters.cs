/*
 * Holds one effect applied to media: its description, whether it is on, and a value for each
 * parameter. Values start as a copy of the description's defaults. SetParameter reports each
 * change through ParametersChanged, and MakeCopy gives a copy whose values are independent.
 */
using System;
using System.Collections.Generic;
using Pro.Common.Components;
using Pro.DO.Effects.Descriptions;

namespace Pro.DO.Effects
{
    /// <summary>An effect applied to media: which one, whether on, and its parameter values.</summary>
    public class EffectParameters : NotifyPropertyChangedBase
    {
        private bool _isEnabled;

        public EffectParameters()
        {
        }

        public EffectParameters(EffectDescription description, bool isEnabled, bool isExpanded)
        {
            Description = description;
            _isEnabled = isEnabled;
            IsExpanded = isExpanded;
            // A new dictionary, so edits here leave the description's defaults unchanged. A null
            // description throws.
            Values = new Dictionary<string, double>(description.Parameters);
        }

        /// <summary>Raised when a parameter value changes.</summary>
        public event Action<EffectParameters> ParametersChanged;

        public EffectDescription Description { get; set; }

        public bool IsEnabled
        {
            get => _isEnabled;
            // Only raises a property change; ParametersChanged is not raised for it.
            set => SetValue(nameof(IsEnabled), ref _isEnabled, value);
        }

        /// <summary>Whether the inspector shows its parameters.</summary>
        public bool IsExpanded { get; set; }

        public Dictionary<string, double> Values { get; set; } = new Dictionary<string, double>();

        public void SetParameter(string name, double value)
        {
            Values[name] = value;
            // Raised on every call, even when the value is unchanged.
            ParametersChanged?.Invoke(this);
        }

        public EffectParameters MakeCopy()
        {
            // Shares the description but copies the values. The current values replace the copy of
            // the defaults that the constructor made.
            return new EffectParameters(Description, IsEnabled, IsExpanded) { Values = new Dictionary<string, double>(Values) };
        }
    }
}

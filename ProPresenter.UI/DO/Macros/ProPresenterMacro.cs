using Pro.Common.Components;
using System;

namespace ProPresenter.DO.Macros
{
    /// <summary>A named set of actions triggered together.</summary>
    public class ProPresenterMacro : NotifyPropertyChangedBase
    {
        private string _name;

        public Guid ID { get; set; } = Guid.NewGuid();

        public string Name
        {
            get => _name;
            set => SetValue(nameof(Name), ref _name, value);
        }
    }
}

using Pro.Common.Components;
using System;

namespace ProPresenter.DO.Cues
{
    /// <summary>An item of a library or playlist.</summary>
    public abstract class ProPresenterCue : NotifyPropertyChangedBase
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

using System;
using Pro.Common.Components;

namespace ProPresenter.DO.Looks
{
    /// <summary>A look: which layers the audience screens show.</summary>
    public class AudienceLook : NotifyPropertyChangedBase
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

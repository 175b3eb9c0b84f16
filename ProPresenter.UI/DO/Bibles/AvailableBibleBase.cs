/*
 * Base for store Bible entries: identity fields are set once at creation, while the installed flag
 * can change afterwards.
 */
using Pro.Common.Components;

namespace ProPresenter.DO.Bibles
{
    /// <summary>A Bible the store offers.</summary>
    public abstract class AvailableBibleBase : NotifyPropertyChangedBase
    {
        private bool _isInstalled;

        public string ID { get; init; }

        public string Name { get; init; }

        public string TrackingAbbreviation { get; init; }

        public string Language { get; init; }

        public bool IsInstalled
        {
            get => _isInstalled;
            // Written through the base's SetValue with the property's name, unlike the init-only
            // fields.
            set => SetValue(nameof(IsInstalled), ref _isInstalled, value);
        }
    }
}

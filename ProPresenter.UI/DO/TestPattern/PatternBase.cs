using Pro.Common.Components;
using Pro.Localization;

namespace ProPresenter.DO.TestPattern
{
    /// <summary>A test pattern the outputs can show to line up and calibrate screens and projectors.</summary>
    public abstract class PatternBase : NotifyPropertyChangedBase
    {
        /// <summary>The localized-string key of its name.</summary>
        public abstract string NameKey { get; }

        public string Name => LocalizedStrings.Get(NameKey);
    }
}

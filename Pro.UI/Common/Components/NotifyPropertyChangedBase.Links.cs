namespace Pro.Common.Components
{
    public abstract partial class NotifyPropertyChangedBase
    {
        /// <summary>Drops every handler (a memberwise copy would otherwise share its original's).</summary>
        protected void ClearPropertyChanged() => PropertyChanged = null;
    }
}

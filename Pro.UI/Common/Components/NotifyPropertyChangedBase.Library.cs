namespace Pro.Common.Components
{
    public abstract partial class NotifyPropertyChangedBase
    {
        /// <summary>Lets go of what the object holds on to (its event handlers).</summary>
        public void Dispose()
        {
            DisposeManagedResources();
        }

        protected virtual void DisposeManagedResources()
        {
        }
    }
}

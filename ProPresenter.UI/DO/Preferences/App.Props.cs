namespace ProPresenter.DO.Preferences
{
    public partial class App
    {
        private int _propsViewerRowCapacity = 4;

        /// <summary>How many props a row of the props window holds; saved when changed.</summary>
        public int PropsViewerRowCapacity
        {
            get => _propsViewerRowCapacity;
            set
            {
                // While Load reads the file, Settings is not yet set: nothing to save then.
                if (SetValue(ref _propsViewerRowCapacity, value, nameof(PropsViewerRowCapacity)) && ReferenceEquals(this, Settings))
                {
                    UpdateSettingsFile();
                }
            }
        }
    }
}

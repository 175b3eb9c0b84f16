/*
 * A disk destination for a stream: one folder location that raises PropertyChanged when set. A
 * null value is stored as the empty relative path, so Location is never null.
 */
using Pro.Common.Components;
using Pro.DO.Storage;

namespace ProPresenter.DO.Capture
{
    public class DiskDestination : NotifyPropertyChangedBase, IDestination
    {
        private RelativePath _location = RelativePath.Empty;

        public DestinationType Type => DestinationType.Disk;

        /// <summary>The folder the capture file goes in.</summary>
        public RelativePath Location
        {
            get => _location;
            set => SetValue(ref _location, value ?? RelativePath.Empty, nameof(Location));
        }
    }
}

using Pro.Common.Components;

namespace ProPresenter.DO.Print
{
    /// <summary>What a print holds: slide thumbnails in columns, or the slides' text.</summary>
    public class PrintOptions : NotifyPropertyChangedBase
    {
        private bool _isThumbnail = true;
        private int _printColumns = 3;

        public bool IsThumbnail
        {
            get => _isThumbnail;
            set => SetValue(ref _isThumbnail, value, nameof(IsThumbnail));
        }

        public int PrintColumns
        {
            get => _printColumns;
            set => SetValue(ref _printColumns, value < 1 ? 1 : value, nameof(PrintColumns));
        }
    }
}

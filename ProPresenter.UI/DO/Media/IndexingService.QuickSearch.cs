/*
 * Backs the interface's nullable counts with ints: setting null stores 0, so the getters never
 * return null, and each change goes through SetValue's notice.
 */
namespace ProPresenter.DO.Media
{
    public partial class IndexingService
    {
        private int _totalIndexCount;
        private int _currentIndexedCount;

        public int? TotalIndexCount
        {
            get => _totalIndexCount;
            private set => SetValue(nameof(TotalIndexCount), ref _totalIndexCount, value ?? 0);
        }

        public int? CurrentIndexedCount
        {
            get => _currentIndexedCount;
            private set => SetValue(nameof(CurrentIndexedCount), ref _currentIndexedCount, value ?? 0);
        }
    }
}

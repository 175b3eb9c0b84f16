namespace ProPresenter.DO.Preferences
{
    public partial class App
    {
        private string _multiTracksChartProStatus = string.Empty;
        private string _multiTracksSlideProStatus = string.Empty;

        /// <summary>The MultiTracks ChartPro subscription's status, as the service last reported it (the start reports it).</summary>
        public string MultiTracksChartProStatus
        {
            get => _multiTracksChartProStatus;
            set => SetValue(ref _multiTracksChartProStatus, value, nameof(MultiTracksChartProStatus));
        }

        /// <summary>The MultiTracks SlidePro subscription's status, as the service last reported it (the start reports it).</summary>
        public string MultiTracksSlideProStatus
        {
            get => _multiTracksSlideProStatus;
            set => SetValue(ref _multiTracksSlideProStatus, value, nameof(MultiTracksSlideProStatus));
        }
    }
}

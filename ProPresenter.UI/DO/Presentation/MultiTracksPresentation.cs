namespace ProPresenter.DO.Presentation
{
    /// <summary>A presentation bought from MultiTracks: available only while its subscription is authorized.</summary>
    public class MultiTracksPresentation : CustomPresentation
    {
        public override bool IsAvailable => Authorized;

        /// <summary>Decided by the service on each load (<c>MultiTracksConsumer.RefreshAuthorization</c>), never kept in the file.</summary>
        [System.Text.Json.Serialization.JsonIgnore]
        public bool Authorized
        {
            get => _authorized;
            set => SetValue(ref _authorized, value, nameof(Authorized), () => OnPropertyChanged(nameof(IsAvailable)));
        }

        private bool _authorized;

        /// <summary>The MultiTracks song the presentation was imported from.</summary>
        public string SongID { get; set; }

        /// <summary>Whether the signed-in account bought the song (its licence may still have run out).</summary>
        public bool OwnedByCurrentCustomer { get; set; }

        /// <summary>The key the song was imported in; null when imported without chords.</summary>
        public Chords.Key Key { get; set; }
    }
}

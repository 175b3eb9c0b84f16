namespace ProPresenter.DO.Presentation
{
    /// <summary>A presentation bought from MultiTracks: available only while its subscription is authorized.</summary>
    public class MultiTracksPresentation : CustomPresentation
    {
        public override bool IsAvailable => Authorized;

        public bool Authorized { get; set; }

        /// <summary>The MultiTracks song the presentation was imported from.</summary>
        public string SongID { get; set; }

        /// <summary>Whether the signed-in account bought the song (its licence may still have run out).</summary>
        public bool OwnedByCurrentCustomer { get; set; }

        /// <summary>The key the song was imported in; null when imported without chords.</summary>
        public Chords.Key Key { get; set; }
    }
}

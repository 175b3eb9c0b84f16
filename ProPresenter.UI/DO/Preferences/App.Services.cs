namespace ProPresenter.DO.Preferences
{
    public partial class App
    {
        /// <summary>The MultiTracks account last seen, shown when the service can't be reached.</summary>
        public string MultiTracksFirstName { get; set; } = string.Empty;

        public string MultiTracksLastName { get; set; } = string.Empty;

        public string MultiTracksOrganizationName { get; set; } = string.Empty;
    }
}

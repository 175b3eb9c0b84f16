namespace ProPresenter.UI.Welcome
{
    /// <summary>Where the migration from ProPresenter 6 stands.</summary>
    public enum MigrationStatus
    {
        Uninitiated,
        Optional,
        Required,
        Migrating,
        Completed
    }
}

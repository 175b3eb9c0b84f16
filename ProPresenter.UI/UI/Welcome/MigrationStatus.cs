namespace ProPresenter.UI.Welcome
{
    /// <summary>Where the migration from ProPresenter 6 stands.</summary>
    public enum MigrationStatus
    {
        Uninitiated,
        Optional,
        Migrating,
        Completed,
        /// <summary>The welcome wizard's name for a finished migration: Continue moves on from it.</summary>
        Required = Completed
    }
}

namespace ProPresenter.DO.Web
{
    /// <summary>What the in-app store is opened for.</summary>
    public enum InAppStoreType
    {
        Activate,
        Renew,
        Trial,
        AdditionalSeats,
        Upgrade,
        Pro,
        PRODUCT = Pro,
        Bible
    }
}

namespace ProPresenter.DO.Bibles
{
    /// <summary>A Bible for sale; active once paid for this licence.</summary>
    public class AvailablePurchasedBible : AvailableBibleBase
    {
        public bool IsActive { get; init; }
    }
}

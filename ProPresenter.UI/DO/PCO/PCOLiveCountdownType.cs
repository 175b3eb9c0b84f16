namespace ProPresenter.DO.PCO
{
    /// <summary>What a PCO Live countdown counts down to: the service's start or the current item's end.</summary>
    public enum PCOLiveCountdownType
    {
        Service,
        Item
    }
}

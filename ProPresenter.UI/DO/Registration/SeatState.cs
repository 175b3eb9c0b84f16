namespace ProPresenter.DO.Registration
{
    /// <summary>An active seat runs without the watermark; a passive one shows it.</summary>
    public enum SeatState
    {
        Active,
        Passive
    }
}

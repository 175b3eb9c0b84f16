namespace ProPresenter.DO.Events
{
    /// <summary>The stage message was shown (Shown) or hidden, with its text.</summary>
    public record StageMessageState(bool Shown, string Text) : IApplicationEvent;
}

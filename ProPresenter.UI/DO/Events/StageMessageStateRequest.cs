using System;

namespace ProPresenter.DO.Events
{
    /// <summary>Asks whether the stage message is shown, and its text: the handler that knows calls Setter with the answer.</summary>
    public record StageMessageStateRequest(Action<StageMessageState> Setter) : IApplicationEvent;
}

using System;
using System.Linq;
using System.Text.Json.Serialization;
using Pro.DO.Token;
using ProPresenter.DO.Timer;

namespace ProPresenter.DO.Messages
{
    /// <summary>A token that shows the running time of a timer.</summary>
    public class TimerToken : TokenBase
    {
        private TimerData _timer;

        public TimerToken(TimerData timer)
        {
            _timer = timer;
            TimerID = timer.ID;
        }

        [JsonConstructor]
        public TimerToken(Guid timerID)
        {
            TimerID = timerID;
        }

        public Guid TimerID { get; }

        /// <summary>The timer of the timers document that the token shows.</summary>
        [JsonIgnore]
        public TimerData Timer => _timer ??= DataVault.TimerDocument?.Timers.FirstOrDefault(t => t.ID == TimerID);

        public override string Name => Timer?.Name;

        public override string GetText() => Timer?.GetTimeText() ?? string.Empty;
    }
}

/*
 * Token whose text is the current time of day, read anew on every GetText call; copies keep only
 * the index.
 */
using Pro.Common.Time;
using Pro.DO.Token;

namespace ProPresenter.DO.Messages
{
    /// <summary>A token that shows the time of day.</summary>
    public class ClockToken : TokenBase
    {
        public override string Name => Pro.Localization.LocalizedStrings.Get("MESSAGES_WINDOW_TOKEN_CLOCK_name");

        public override string GetText() => Clock.Now().ToShortTimeString();

        public override TokenBase Copy() => new ClockToken { Index = Index };
    }
}

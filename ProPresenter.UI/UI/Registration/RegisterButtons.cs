using System;

namespace ProPresenter.UI.Registration
{
    /// <summary>The answers when the licence has no free seat: buy seats (Yes), register as a passive seat (No), or cancel.</summary>
    [Flags]
    public enum RegisterButtons
    {
        Yes = 1,
        No = 2,
        Cancel = 4
    }
}

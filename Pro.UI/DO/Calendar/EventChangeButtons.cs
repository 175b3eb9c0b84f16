using System;

namespace Pro.DO.Calendar
{
    /// <summary>The answers to changing or removing one occurrence of a repeating event.</summary>
    [Flags]
    public enum EventChangeButtons
    {
        Cancel = 1,
        FutureEvents = 2,
        OnlyThis = 4,
        AllOccurrences = 8,
        OnlyThisOccurrence = 16
    }
}

/*
 * Each timer exposes a Guid ID, a name, an overrun flag, start and end TimeSlice values, a
 * running-time string, a settable state and an expansion flag, with change notification. TimerType
 * is read-only here, while TimerTypeSelectorVM holds the settable choice.
 */
using System;
using System.ComponentModel;
using Pro.Common.Time;
using ProPresenter.DO.Timer;

namespace ProPresenter.UI.ViewModels
{
    /// <summary>A timer of the timers window.</summary>
    public partial interface ITimerVM : INotifyPropertyChanged
    {
        Guid ID { get; }

        ITimerTypeSelectorVM TimerTypeSelectorVM { get; }

        TimerType TimerType { get; }

        string Name { get; set; }

        bool Overrun { get; set; }

        TimeSlice StartTime { get; set; }

        TimeSlice EndTime { get; set; }

        string RunningTime { get; }

        TimerState State { get; set; }

        bool IsExpanded { get; set; }
    }
}

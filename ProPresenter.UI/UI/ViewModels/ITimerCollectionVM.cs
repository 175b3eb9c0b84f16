/*
 * Exposes the timers as a change-notifying sequence. Commands add a timer, remove, start, stop or
 * reset one timer identified by a Guid, or start, stop and reset all timers at once. A
 * parameterless command reports focus, and StackChanged supplies an UndoStack.
 */
using System;
using System.Windows.Input;
using Pro.Common.Collections;
using Pro.Common.Components.Reversibility;
using Pro.UI.Components;

namespace ProPresenter.UI.ViewModels
{
    /// <summary>The timers window.</summary>
    public partial interface ITimerCollectionVM
    {
        INotifyEnumerableChanged<ITimerVM> Timers { get; }

        ICommand AddTimerItemCommand { get; }

        ICommand<Guid> RemoveTimerCommand { get; }

        ICommand<Guid> StartCommand { get; }

        ICommand<Guid> StopCommand { get; }

        ICommand<Guid> ResetCommand { get; }

        ICommand StartAllCommand { get; }

        ICommand StopAllCommand { get; }

        ICommand ResetAllCommand { get; }

        ICommand GotFocusCommand { get; }

        event Action<UndoStack> StackChanged;
    }
}

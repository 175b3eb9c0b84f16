using Pro.Common.Components.Reversibility;

namespace ProPresenter.DO.Timer
{
    /// <summary>
    /// A part of a timer: its settings (<see cref="TimerSource"/>) or its running state (<see cref="ActiveTimer"/>).
    /// </summary>
    public abstract class TimerBase : ReversibleObject
    {
        public abstract TimerType TimerType { get; }
    }
}

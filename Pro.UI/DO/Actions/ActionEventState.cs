namespace Pro.DO.Actions
{
    /// <summary>
    /// What an action did to the thing it triggers, as analytics events report it.
    /// </summary>
    public enum ActionEventState
    {
        Start,
        Stop,
        Reset
    }
}

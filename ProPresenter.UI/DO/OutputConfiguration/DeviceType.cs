namespace ProPresenter.DO.OutputConfiguration
{
    /// <summary>What a device is: a display of this machine, a video output, or the operator's console display.</summary>
    public enum DeviceType
    {
        Display,
        Output,
        Console
    }
}

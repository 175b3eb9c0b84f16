namespace Pro.Registration.InteropData
{
    /// <summary>Which releases the program is offered: production only, or betas too.</summary>
    public enum ReleaseChannel
    {
        Production,
        Beta
    }
}

namespace ProPresenter.DO.OutputConfiguration
{
    /// <summary>How a screen spreads over its devices: one device, side by side, or side by side with blended edges.</summary>
    public enum ScreenArrangementType
    {
        Single,
        Combined,
        EdgeBlend,
        SingleScreen = Single
    }
}

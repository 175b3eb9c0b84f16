namespace ProPresenter.UI.Welcome
{
    /// <summary>The pages of the welcome wizard, in order.</summary>
    public enum WelcomePage
    {
        Intro,
        insert_migrationpage_here,
        ScreenSetup,
        Appendix,
        Complete
    }
}

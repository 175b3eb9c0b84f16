namespace ProPresenter.DO.Web
{
    /// <summary>The web addresses the program opens.</summary>
    public static partial class WebSource
    {
        public const string Help = "https://renewedvision.com/support/";

        public const string OpenFeedback = "https://renewedvision.com/feedback/";

        /// <summary>The ProPresenter Control page that this machine's network server serves.</summary>
        public static string ProPresenterControlLink(int port) => $"http://localhost:{port}/";
    }
}

using ProPresenter.Controller.Outputs;

namespace ProPresenter.ViewModels
{
    /// <summary>The header of a presentation in the presentation view; every header triggers through the one output controller.</summary>
    public class PresentationHeaderVM
    {
        internal static ssAPIOutput OutputController { get; private set; }

        /// <summary>Hands the headers the output controller; MainLayoutVM calls it once it is built.</summary>
        public static void Initialize(ssAPIOutput outputController)
        {
            OutputController = outputController;
        }
    }
}

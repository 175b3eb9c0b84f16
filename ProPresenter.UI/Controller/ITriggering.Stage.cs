namespace ProPresenter.Controller
{
    public partial interface ITriggering
    {
        /// <summary>Shows the text as the stage message on the stage screens.</summary>
        void SendStageMessage(string text);

        void HideStageMessage();
    }
}

using ProPresenter.DO.Events;

namespace ProPresenter.Controller
{
    public partial class CoreManager
    {
        /// <summary>Puts the message on the stage outputs and tells the program it is shown.</summary>
        public void ShowStageMessage(string text)
        {
            ProCore.ShowStageMessage(text);
            ApplicationEventPublisher.Publish(new StageMessageState(true, ProCore.StageMessage));
        }

        /// <summary>Takes the message off the stage outputs and tells the program it is hidden.</summary>
        public void HideStageMessage()
        {
            var text = ProCore.StageMessage;
            ProCore.HideStageMessage();
            ApplicationEventPublisher.Publish(new StageMessageState(false, text));
        }
    }
}

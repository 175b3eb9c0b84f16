/*
 * Passes stage message text and the hide request straight to the manager.
 */
namespace ProPresenter.Controller
{
    public partial class TriggerService
    {
        public void SendStageMessage(string text)
        {
            _manager.ShowStageMessage(text);
        }

        public void HideStageMessage()
        {
            _manager.HideStageMessage();
        }
    }
}

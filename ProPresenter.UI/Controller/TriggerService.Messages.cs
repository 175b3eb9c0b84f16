/*
 * Passes show and clear requests for messages to the manager and ignores a null message;
 * ClearMessages clears them all without naming one.
 */
using ProPresenter.DO.Messages;

namespace ProPresenter.Controller
{
    public partial class TriggerService
    {
        public void TriggerMessage(Message message)
        {
            if (message != null)
            {
                _manager.ShowMessage(message);
            }
        }

        public void ClearMessage(Message message)
        {
            if (message != null)
            {
                _manager.ClearMessage(message);
            }
        }

        public void ClearMessages()
        {
            _manager.ClearMessages();
        }

    }
}

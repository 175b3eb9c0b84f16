using Pro.DO.Triggering;

namespace ProPresenter.UI.ActionsMenu
{
    /// <summary>An action and the data (its target) to give it.</summary>
    public class ActionDataParameter
    {
        public ActionBase Action { get; set; }

        public object Data { get; set; }
    }
}

/*
 * Where a trigger came from; TriggerService logs it with its actions.
 */
namespace ProPresenter.Controller
{
    public enum TriggerSource
    {
        UI,
        Trigger,
        MainWindow,
        Looks,
        Message1,
        LocalAdmin,
        ClientOutput,
        Control
    }
}

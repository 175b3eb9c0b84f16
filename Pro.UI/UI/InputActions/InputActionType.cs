/*
 * The kind of an action. A MIDI action may take a text key without Ctrl or Alt.
 */
namespace Pro.UI.InputActions
{
    public enum InputActionType
    {
        Keyboard,
        MIDI
    }
}

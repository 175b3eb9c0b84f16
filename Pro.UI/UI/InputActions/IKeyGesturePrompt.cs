namespace Pro.UI.InputActions
{
    /// <summary>The questions and messages of the key mapping.</summary>
    public interface IKeyGesturePrompt
    {
        void ShowNeedsModifier(string name);

        void ShowGestureIsReservedForAlternate(string name, string alternate);

        bool ShowResetAllConfirmation();
    }
}

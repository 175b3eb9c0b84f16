/*
 * Declares the Editor group's actions for applying a text style to all slides and for showing
 * rulers, template guides and slide guides. Of these four, only Show Rulers gets a default
 * shortcut, Ctrl+Alt+R.
 */
using Pro.UI.InputActions;

namespace ProPresenter.DO.InputActionMap
{
    /// <summary>The Editor actions, with their default shortcuts.</summary>
    public class EditorMenuGroup : InputActionGroupBase
    {
        public EditorMenuGroup()
            : base("Editor")
        {
            TextApplyTextStyleToAllSlides = Create("Text Apply Text Style To All Slides");
            ShowRulers = Create("Show Rulers", VirtualKey.R, KeyModifiers.Control | KeyModifiers.Alt);
            ShowTemplateGuides = Create("Show Template Guides");
            ShowSlideGuides = Create("Show Slide Guides");
        }

        public InputAction TextApplyTextStyleToAllSlides { get; }
        public InputAction ShowRulers { get; }
        public InputAction ShowTemplateGuides { get; }
        public InputAction ShowSlideGuides { get; }
    }
}

/*
 * Sets the template on each presentation and records the change as its own commit on that
 * presentation's undo stack, so each presentation undoes it separately.
 */
using Pro.Common.Components.Reversibility;
using ProPresenter.DO.Presentation;

namespace ProPresenter.DO.Themes
{
    public static class TemplateHelper
    {
        /// <summary>Gives each presentation the template its new slides are made from (one undo step each).</summary>
        public static void AssignTemplateToSelectedPresentation(TemplateSlide template, CustomPresentation[] presentations)
        {
            foreach (var presentation in presentations)
            {
                // Captured before assigning so that undo restores the previous template.
                var old = presentation.Template;
                presentation.Template = template;
                presentation.UndoStack.BeginCommit(UndoActionTypes.ModifyPresentation.ToAction());
                presentation.UndoStack.Record(() => presentation.Template = old, () => presentation.Template = template);
                presentation.UndoStack.EndCommit();
            }
        }
    }
}

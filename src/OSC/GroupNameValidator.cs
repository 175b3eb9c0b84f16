/*
 * Checks that a proposed clear group name is not already taken, and shows a localized message when
 * it is.
 */
using ProPresenter.DO.ClearGroups;
using Pro.Localization;
using Pro.UI.DialogService;
using System.Linq;

namespace ProPresenter.ViewModels
{
    public class GroupNameValidator : IStringValueValidator
    {
        private ClearGroupCollection _clearGroups;

        public GroupNameValidator(ClearGroupCollection clearGroups)
        {
            _clearGroups = clearGroups;
        }

        public bool Validate(string name)
        {
            if (_clearGroups == null)
            {
                // With no collection to check against, every name is rejected.
                return false;
            }

            // Plain string equality is exact and case-sensitive, so "Intro" passes when only
            // "intro" exists.
            if (_clearGroups.Any(c => c.Name == name))
            {
                MessageDialogService.ShowSimpleContent(LocalizedStrings.Get("CLEAR_GROUPS_NAME_ALREADY_EXISTS_title"), LocalizedStrings.Get("CLEAR_GROUPS_NAME_ALREADY_EXISTS_message", name));
                return false;
            }

            return true;
        }
    }
}

/*
 * Holds the one shared set of action groups, with one property per group, and lists them in a
 * fixed order. The key-mapping part of this class uses that list for loading saved shortcuts,
 * watching changes and checking conflicts.
 */
using System.Collections.Generic;
using Pro.UI.InputActions;

namespace ProPresenter.DO.InputActionMap
{
    /// <summary>Every input action of the program, by group.</summary>
    public partial class InputActions
    {
        private static InputActions _instance;

        /// <summary>
        /// The instance is created on first access. Its constructor reads the saved shortcuts and
        /// attaches every group, so that first access also reads the preferences file.
        /// </summary>
        public static InputActions Instance => _instance ??= new InputActions();

        /// <summary>
        /// Property initializers run before the constructor body, so every group already exists
        /// when the constructor walks Groups.
        /// </summary>
        public CommonInputActionGroup CommonInputActions { get; } = new CommonInputActionGroup();
        public ProPresenterGroup ProCommon { get; } = new ProPresenterGroup();
        public ProMenuGroup ProMenu { get; } = new ProMenuGroup();
        public FileMenuGroup FileMenu { get; } = new FileMenuGroup();
        public EditMenuGroup EditMenu { get; } = new EditMenuGroup();
        public PresentationMenuGroup PresentationMenu { get; } = new PresentationMenuGroup();
        public EditorMenuGroup EditorMenu { get; } = new EditorMenuGroup();
        public CalendarMenuGroup CalendarMenu { get; } = new CalendarMenuGroup();
        public ScreensMenuGroup ScreensMenu { get; } = new ScreensMenuGroup();
        public ViewMenuGroup ViewMenu { get; } = new ViewMenuGroup();
        public WindowMenuGroup WindowMenu { get; } = new WindowMenuGroup();
        public HelpMenuGroup HelpMenu { get; } = new HelpMenuGroup();
        public ClearGroupGroup ClearGroups { get; } = new ClearGroupGroup();
        public GroupLabelGroup GroupLabels { get; } = new GroupLabelGroup();
        public MacroGroup Macros { get; } = new MacroGroup();
        public PropsGroup Props { get; } = new PropsGroup();

        /// <summary>
        /// A new array is built on each access. A group left out of it gets no saved shortcuts, no
        /// change tracking and no conflict checks.
        /// </summary>
        public IEnumerable<InputActionGroupBase> Groups => new InputActionGroupBase[]
        {
            CommonInputActions, ProCommon, ProMenu, FileMenu, EditMenu, PresentationMenu, EditorMenu, CalendarMenu,
            ScreensMenu, ViewMenu, WindowMenu, HelpMenu, ClearGroups, GroupLabels, Macros, Props
        };
    }
}

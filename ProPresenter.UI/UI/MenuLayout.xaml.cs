using System.Linq;
using System.Windows.Controls;
using Pro.Localization;
using Pro.UI.InputActions;
using ProPresenter.DO.InputActionMap;

namespace ProPresenter.UI
{
    /// <summary>
    /// The main menu: one menu per menu group of the input actions, each item running its action's command
    /// (bound by the main window) and showing its shortcut.
    /// </summary>
    public partial class MenuLayout
    {
        public MenuLayout()
        {
            InitializeComponent();
            var actions = InputActions.Instance;
            foreach (var group in new InputActionGroupBase[] { actions.ProMenu, actions.FileMenu, actions.EditMenu, actions.PresentationMenu, actions.EditorMenu, actions.CalendarMenu, actions.ScreensMenu, actions.ViewMenu, actions.WindowMenu, actions.HelpMenu })
            {
                var menu = new MenuItem { Header = LocalizedStrings.Get($"MENU_{group.Name.ToUpperInvariant()}_title") };
                foreach (var action in group.ToList())
                {
                    var item = new MenuItem { Header = action.Label, Command = action.BindCommand, InputGestureText = action.KeyboardGesture?.GestureText ?? string.Empty };
                    action.PropertyChanged += (s, e) => item.InputGestureText = action.KeyboardGesture?.GestureText ?? string.Empty;
                    BindState(action, item);
                    menu.Items.Add(item);
                }
                MainMenu.Items.Add(menu);
            }
            AddLists();
        }
    }
}

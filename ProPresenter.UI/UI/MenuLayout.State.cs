/*
 * Binds the built menu items to the VM and adds the list submenus. BindState runs for each item as
 * the constructor builds it, matching the action by reference to a VM property. AddLists runs
 * after all the groups exist and reaches the Screens and Presentation menus by position. Every
 * binding resolves against the DataContext the items inherit, except the clear groups' command,
 * which is looked up on the enclosing MainLayout.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Pro.UI.InputActions;
using ProPresenter.DO;
using ProPresenter.DO.InputActionMap;

namespace ProPresenter.UI
{
    // The state the menus show, bound to the menu layout VM (the DataContext): checks, labels and the lists of looks, stage layouts, timers and clear groups.
    public partial class MenuLayout
    {
        /// <summary>Binds the item of the action to the state the VM keeps for it, if it has one.</summary>
        private static void BindState(InputAction action, MenuItem item)
        {
            var actions = InputActions.Instance;
            // Each action is compared by reference, and one that matches none gets no check
            // binding; for example, StopCapture's item is checked while IsRecording is true.
            var check = action == actions.ScreensMenu.AudienceEnable ? "AudienceEnable"
                : action == actions.ScreensMenu.StageEnable ? "StageEnable"
                : action == actions.ScreensMenu.StopCapture ? "IsRecording"
                : action == actions.EditorMenu.ShowRulers ? "IsRulerVisible"
                : action == actions.EditorMenu.ShowTemplateGuides ? "ShowTemplateGuides"
                : action == actions.EditorMenu.ShowSlideGuides ? "ShowSlidesGuides"
                : action == actions.CalendarMenu.Enable ? "CalendarEnabled"
                : action == actions.ViewMenu.Calendar ? "IsCalendarVisible"
                : action == actions.PresentationMenu.SlideOnStageScreen ? "SlideOnStageDisplayOnly"
                : action == actions.HelpMenu.AdvancedOnScreenStats ? "ShowAdvancedOnScreenStats"
                : null;
            if (check != null)
            {
                // OneWay: clicking runs the action's command and never writes the check back to
                // the VM.
                item.SetBinding(MenuItem.IsCheckedProperty, new Binding(check) { Mode = BindingMode.OneWay });
            }
            if (action == actions.ScreensMenu.StartCapture)
            {
                // The start capture item takes its label from StartStopButtonLabel rather than
                // from the action.
                item.SetBinding(HeaderedItemsControl.HeaderProperty, new Binding("StartStopButtonLabel"));
            }
            if (action == actions.ProMenu.Registration)
            {
                // While the program is unregistered the item offers to register it.
                item.SetBinding(HeaderedItemsControl.HeaderProperty, new Binding("IsRegistered") { Converter = new RegistrationHeader(action.Label) });
            }
        }

        /// <summary>A submenu listing the VM's items by name.</summary>
        private static MenuItem List(string header, string items, string name = "Name")
        {
            // DisplayMemberPath names the property shown for each item, Name by default; the
            // timers list passes Source.Name.
            var list = new MenuItem { Header = header, DisplayMemberPath = name };
            list.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(items));
            return list;
        }

        private void AddLists()
        {
            // Positions follow the order in which the constructor adds the groups: Pro 0, File 1,
            // Edit 2, Presentation 3, Editor 4, Calendar 5, Screens 6. This must therefore run
            // after that loop, and reordering the groups moves these lists.
            var screens = (MenuItem)MainMenu.Items[6];
            screens.Items.Add(List("Looks", "AudienceLooks"));
            screens.Items.Add(List("Stage Layouts", "StageLayouts"));
            // The logo item's icon is an image 32 wide whose source follows LogoImageSource.
            var logo = new MenuItem { Header = "Logo", Icon = new Image { Width = 32 } };
            ((Image)logo.Icon).SetBinding(Image.SourceProperty, new Binding("LogoImageSource"));
            screens.Items.Add(logo);
            var presentation = (MenuItem)MainMenu.Items[3];
            var clearGroups = List("Clear Groups", "ClearGroups");
            // Each group triggers through the output VM of the main layout that holds the menu.
            clearGroups.ItemContainerStyle = new Style(typeof(MenuItem));
            // The command is found on the DataContext of the nearest MainLayout ancestor, not on
            // this menu's VM.
            clearGroups.ItemContainerStyle.Setters.Add(new Setter(MenuItem.CommandProperty,
                new Binding("DataContext.OutputVM.TriggerClearGroupCommand") { RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(MainLayout), 1) }));
            // An empty Binding passes the clear group item itself as the command parameter.
            clearGroups.ItemContainerStyle.Setters.Add(new Setter(MenuItem.CommandParameterProperty, new Binding()));
            presentation.Items.Add(clearGroups);
            presentation.Items.Add(List("Timers", "Timers", "Source.Name"));
            presentation.Items.Add(Themes());
        }

        /// <summary>The theme actions: new theme (blank or from the selected slides), and per theme edit, add the selected slides, delete.</summary>
        private static MenuItem Themes()
        {
            var actions = InputActions.Instance.ProCommon;
            var themes = new MenuItem { Header = "Themes" };
            themes.Items.Add(new MenuItem { Header = actions.NewTheme.Label, Command = actions.NewTheme.BindCommand });
            themes.Items.Add(new MenuItem { Header = actions.AddSelectionToNewTheme.Label, Command = actions.AddSelectionToNewTheme.BindCommand });
            // Each of these three actions gets a submenu listing every theme; choosing a theme
            // runs the action with that theme as its parameter.
            foreach (var action in new[] { actions.EditTheme, actions.AddSelectionToTheme, actions.DeleteTheme })
            {
                var style = new Style(typeof(MenuItem));
                style.Setters.Add(new Setter(MenuItem.CommandProperty, action.BindCommand));
                style.Setters.Add(new Setter(MenuItem.CommandParameterProperty, new Binding()));
                // ItemsSource is set straight to DataVault.Themes rather than bound.
                themes.Items.Add(new MenuItem { Header = action.Label, ItemsSource = DataVault.Themes, DisplayMemberPath = "Name", ItemContainerStyle = style });
            }
            return themes;
        }

        private sealed class RegistrationHeader : IValueConverter
        {
            private readonly string _registered;

            public RegistrationHeader(string registered)
            {
                _registered = registered;
            }

            /// <summary>
            /// True gives the action's own label; false, null or anything else gives the register
            /// prompt.
            /// </summary>
            public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) => value is true ? _registered : "Register ProPresenter...";

            /// <summary>
            /// Used one way only, so converting back is refused.
            /// </summary>
            public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) => throw new System.NotSupportedException();
        }
    }
}

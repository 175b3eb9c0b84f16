/*
 * Tests the key mapping view model against the shared InputActions instance: browsing by group,
 * text and type filters, customised and clashing shortcuts, saving, reset, and shortcuts for items
 * added to and removed from DataVault, plus the input preference limits. InputActions.Instance is
 * static and changed gestures are saved, so the constructor points CommonPaths at a new folder,
 * resets every action and installs a dialog presenter that records each message and returns
 * _answer. A new InputActions built inside a test reads what was saved, which is how persistence
 * is checked.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Pro.Localization;
using Pro.UI.DialogService;
using Pro.UI.InputActions;
using ProPresenter.DO;
using ProPresenter.DO.InputActionMap;
using ProPresenter.DO.Label;
using ProPresenter.UI.ViewModels;
using ProPresenter.ViewModels;
using ProPresenter.ViewModels.Preferences;
using Xunit;

namespace ProPresenter.Tests
{
    /// <summary>
    /// KeyMappingVM as MainLayoutVM builds it. The view hands a key press (WPF Key, ModifierKeys) to
    /// ChangeKeyboardGestureCommand, so the gesture it makes is set on the action beneath it.
    /// </summary>
    public class KeyMappingTests
    {
        /// <summary>
        /// Every message text shown through the dialog service, in order.
        /// </summary>
        private readonly List<string> _messages = new List<string>();
        /// <summary>
        /// The answer each dialog receives: Ok unless a test changes it, as the reset test does.
        /// </summary>
        private DefaultButtons _answer = DefaultButtons.Ok;

        public KeyMappingTests()
        {
            // The folder is created here and its full path used; being new, it holds no saved
            // shortcuts from other runs.
            CommonPaths.ChangeBaseFolder(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "pp-keys-" + Guid.NewGuid())).FullName);
            // Loads the localised strings from the test output folder under the invariant culture,
            // so labels and messages such as "Default: none" match what the tests expect.
            LocalizedStrings.Load(Path.Combine(AppContext.BaseDirectory, "resources", "Localizations"), CultureInfo.InvariantCulture, out _);
            MessageDialogService.Presenter = r =>
            {
                _messages.Add(r.Message);
                return _answer;
            };
            // Clears customisations left on the shared instance by an earlier test.
            Actions.ResetAll();
        }

        private static InputActions Actions => InputActions.Instance;

        private static VirtualKeyGesture CtrlK => new VirtualKeyGesture(VirtualKey.K, KeyModifiers.Control);

        private static IInputActionGroupVM Group(KeyMappingVM vm, string label) => vm.InputActionGroups.Single(g => g.Label == label);

        /// <summary>
        /// Finds an item by its label, which joins group and name with a slash, e.g. "Edit/Key
        /// Mapping".
        /// </summary>
        private static IInputActionItemVM Item(KeyMappingVM vm, string accessPath) =>
            vm.InputActionGroups.SelectMany(g => g.InputActions).Single(i => i.Label == accessPath);

        /// <summary>
        /// Labels of the items that every group's filter currently lets through, in group order.
        /// </summary>
        private static string[] Shown(KeyMappingVM vm) => vm.InputActionGroups.SelectMany(g => g.FilteredInputActions).Select(i => i.Label).ToArray();

        [Fact]
        public void BrowsesByGroupAndFilters()
        {
            var vm = new KeyMappingVM();
            // Groups appear in the same order and with the same labels as in InputActions.
            Assert.Equal(Actions.Select(g => g.Label), vm.InputActionGroups.Select(g => g.Label));
            Assert.Equal(Actions.EditMenu.Count, Group(vm, "Edit").FilteredInputActions.Count());

            // The filter matches shortcut text as well as names: "ctrl+n" finds New Presentation.
            vm.FilterText = "ctrl+n";
            Assert.Equal(new[] { "File/New Presentation" }, Shown(vm));
            vm.FilterText = "key mapping";
            Assert.Equal(new[] { "Edit/Key Mapping" }, Shown(vm));

            // The Control type shows none of the menu commands; Command brings them back for the
            // later checks.
            vm.SetFilterTypeCommand.Execute(FilterType.Control);
            Assert.Empty(Shown(vm));
            vm.SetFilterTypeCommand.Execute(FilterType.Command);
            vm.FilterText = string.Empty;
            // Customising Key Mapping to Ctrl+K makes it the only customised item, and with no
            // clash the button reads plain "Conflicts".
            Actions.EditMenu.KeyMapping.KeyboardGesture = CtrlK;
            vm.FilterCustomized = true;
            Assert.Equal(new[] { "Edit/Key Mapping" }, Shown(vm));
            Assert.Equal("Conflicts", vm.ConflictButtonContent);

            vm.FilterCustomized = false;
            // Moving Key Mapping to Ctrl+N, New Presentation's shortcut, puts both under the
            // conflict filter, and the button counts them: "Conflicts (2)".
            Actions.EditMenu.KeyMapping.KeyboardGesture = new VirtualKeyGesture(VirtualKey.N, KeyModifiers.Control);
            vm.FilterConflicts = true;
            Assert.Equal(new[] { "File/New Presentation", "Edit/Key Mapping" }, Shown(vm));
            Assert.Equal("Conflicts (2)", vm.ConflictButtonContent);
        }

        [Fact]
        public void ChangedShortcutPersistsAndReloads()
        {
            var item = Item(new KeyMappingVM(), "Edit/Key Mapping");
            // The gesture is set on the action beneath the item, and the item reflects it.
            Actions.EditMenu.KeyMapping.KeyboardGesture = CtrlK;

            Assert.Equal("Ctrl+K", item.KeyboardGestureText);
            Assert.True(item.IsCustomized);
            // Key Mapping has no default shortcut, hence "Default: none".
            Assert.Equal("Default: none", item.DetailText);

            // A new InputActions reads the saved state: Key Mapping comes back customised, New
            // Presentation does not.
            var reloaded = new InputActions();
            Assert.Equal(CtrlK, reloaded.EditMenu.KeyMapping.KeyboardGesture);
            Assert.True(reloaded.EditMenu.KeyMapping.IsCustomized);
            Assert.False(reloaded.FileMenu.NewPresentation.IsCustomized);
        }

        [Fact]
        public void TextKeyWithoutModifierShowsModifierRequired()
        {
            var item = Item(new KeyMappingVM(), "Edit/Key Mapping");
            // Shift with a letter key is refused: the item keeps no gesture, and a message names
            // the action and the modifiers it needs.
            Actions.EditMenu.KeyMapping.KeyboardGesture = new VirtualKeyGesture(VirtualKey.K, KeyModifiers.Shift);

            Assert.Null(item.KeyboardGesture);
            Assert.Contains("The shortcut of Edit/Key Mapping needs Ctrl or Alt.", _messages);

            _messages.Clear();
            // A function key needs no modifier and is accepted without any message.
            Actions.EditMenu.KeyMapping.KeyboardGesture = new VirtualKeyGesture(VirtualKey.F11);
            Assert.Equal("F11", item.KeyboardGestureText);
            Assert.Empty(_messages);
        }

        [Fact]
        public void ClashMarksBothWithTheirLabels()
        {
            var vm = new KeyMappingVM();
            var keyMapping = Item(vm, "Edit/Key Mapping");
            var newPresentation = Item(vm, "File/New Presentation");
            // Giving Key Mapping Ctrl+N clashes with New Presentation, and each item names the
            // other in its message.
            Actions.EditMenu.KeyMapping.KeyboardGesture = new VirtualKeyGesture(VirtualKey.N, KeyModifiers.Control);

            Assert.True(keyMapping.HasConflicts);
            Assert.True(newPresentation.HasConflicts);
            Assert.Equal("Ctrl+N is also the shortcut of: New Presentation", keyMapping.ConflictMessage);
            Assert.Equal("Ctrl+N is also the shortcut of: Key Mapping", newPresentation.DetailText);

            vm.FilterConflicts = false;
            // Showing conflicts from one item switches the view model's conflict filter on.
            keyMapping.ShowConflictsCommand.Execute(null);
            Assert.True(vm.FilterConflicts);

            // Clearing one side removes the conflict from the other.
            keyMapping.ClearKeyboardGestureCommand.Execute(null);
            Assert.False(newPresentation.HasConflicts);
        }

        [Fact]
        public void ClearsAndResetsAllAfterConfirming()
        {
            var vm = new KeyMappingVM();
            var newPresentation = Item(vm, "File/New Presentation");
            // Clearing a shortcut that has a default counts as customised, shows empty text, and
            // is saved as no gesture.
            newPresentation.ClearKeyboardGestureCommand.Execute(null);
            Actions.EditMenu.KeyMapping.KeyboardGesture = CtrlK;
            Assert.Equal(string.Empty, newPresentation.KeyboardGestureText);
            Assert.Null(new InputActions().FileMenu.NewPresentation.KeyboardGesture);

            // Cancel on the confirmation leaves everything as it was.
            _answer = DefaultButtons.Cancel;
            vm.ResetAllCommand.Execute(null);
            Assert.True(newPresentation.IsCustomized);

            _answer = DefaultButtons.Ok;
            // Ok resets all: New Presentation gets Ctrl+N back, Key Mapping loses its shortcut,
            // and nothing saved stays customised.
            vm.ResetAllCommand.Execute(null);
            Assert.Equal("Ctrl+N", newPresentation.KeyboardGestureText);
            Assert.Null(Actions.EditMenu.KeyMapping.KeyboardGesture);
            Assert.DoesNotContain(new InputActions().SelectMany(g => g), a => a.IsCustomized);
        }

        [Fact]
        public void MacrosPropsClearGroupsAndGroupLabelsEachHaveAShortcutThatFollowsThem()
        {
            // Built before the macro, clear group, prop and label exist, so the assertions show
            // that its lists follow DataVault as items are added.
            var actions = new InputActions();
            var macro = DataVault.Macros.AddMacro();
            var group = DataVault.ClearGroups.AddClearGroup();
            var prop = DataVault.PropsPresentation.AddCue();
            var label = new GroupLabel("Bridge " + Guid.NewGuid());
            DataVault.GroupLabels.Add(label);

            Assert.Same(macro, Assert.IsType<MacroInputAction>(Assert.Single(actions.Macros)).Macro);
            Assert.Same(group, Assert.IsType<ClearGroupInputAction>(Assert.Single(actions.ClearGroups)).ClearGroup);
            // Props and group labels are matched by object or text rather than by count.
            Assert.Contains(actions.Props, a => ((PropInputAction)a).Prop == prop);
            Assert.Contains(actions.GroupLabels, a => ((GroupLabelInputAction)a).GroupName == label.Text);
            var vm = new KeyMappingVM();
            // Clear groups are listed under the Control type, as "Clear Groups/" followed by the
            // group's name.
            vm.SetFilterTypeCommand.Execute(FilterType.Control);
            Assert.Contains("Clear Groups/" + group.Name, Shown(vm));

            // A renamed macro keeps its shortcut under its new name.
            actions.Macros[0].KeyboardGesture = new VirtualKeyGesture(VirtualKey.F5);
            macro.Name = "Intro";
            Assert.Equal(("Intro", new VirtualKeyGesture(VirtualKey.F5)), (actions.Macros.Single().Label, actions.Macros.Single().KeyboardGesture));

            // Removing each item from DataVault removes its action too.
            DataVault.Macros.RemoveMacros(new[] { macro });
            DataVault.ClearGroups.RemoveClearGroups(new[] { group });
            DataVault.PropsPresentation.RemoveCues(new[] { prop });
            DataVault.GroupLabels.Remove(label);
            Assert.Empty(actions.Macros);
            Assert.Empty(actions.ClearGroups);
            Assert.DoesNotContain(actions.Props, a => ((PropInputAction)a).Prop == prop);
            Assert.DoesNotContain(actions.GroupLabels, a => ((GroupLabelInputAction)a).GroupName == label.Text);
        }

        [Fact]
        public void AddsAndRemovesInputsUpTo64Each()
        {
            // The live video and audio input lists are emptied first so the counts start from
            // zero.
            var service = new InputPreferenceService();
            OutputVault.AvailableLiveVideoInputs.InputCount = 0;
            OutputVault.AvailableAudioInputs.Clear();

            var video = service.AddVideoInput();
            var audio = service.AddAudioInput();
            Assert.Equal(new[] { video }, service.AvailableLiveVideoInputs);
            Assert.Equal(new[] { audio }, service.AvailableAudioInputs);
            // Adds until the service refuses, which happens at 64 of each kind.
            while (service.CanAddVideoInput())
            {
                service.AddVideoInput();
            }
            while (service.CanAddAudioInput())
            {
                service.AddAudioInput();
            }
            Assert.Equal(64, service.AvailableLiveVideoInputs.Count());
            Assert.Equal(64, service.AvailableAudioInputs.Count());

            // Removing one of each frees a place, so both kinds can be added again.
            service.RemoveInput(video);
            service.RemoveInput(audio);
            Assert.DoesNotContain(video, service.AvailableLiveVideoInputs);
            Assert.DoesNotContain(audio, service.AvailableAudioInputs);
            Assert.True(service.CanAddVideoInput() && service.CanAddAudioInput());
        }
    }
}

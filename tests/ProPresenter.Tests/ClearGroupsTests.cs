/*
 * Exercises clear groups through ClearGroupCollection, the clipboard helper, GroupNameValidator
 * and TriggerService, the parts beneath the collection view model's commands. Each test makes a
 * collection bound to its own JSON file in a new temp folder. Most tests check their result again
 * after ClearGroupCollection.Load from that file, since each add, edit, undo and paste is expected
 * to be saved as it happens. Names reads back the group names in order for those comparisons. The
 * trigger test fills every layer of a CoreManager and checks which layers and timelines a reloaded
 * group clears.
 */
using System;
using System.IO;
using System.Linq;
using Pro.Localization;
using Pro.UI.Controls;
using Pro.UI.DialogService;
using ProPresenter.Controller;
using ProPresenter.DO;
using ProPresenter.DO.Actions;
using ProPresenter.DO.ClearGroups;
using ProPresenter.UI;
using ProPresenter.ViewModels;
using ProPresenterCore.ProCore.Interop;
using Xunit;

namespace ProPresenter.Tests
{
    /// <summary>
    /// ClearGroupCollectionVM can't be built here (its validation rule and icon are WPF types), so these
    /// drive the parts beneath its commands: the collection, the clipboard, the validator, the trigger.
    /// </summary>
    public class ClearGroupsTests
    {
        /// <summary>
        /// A new GUID folder on every call keeps the tests' files apart. Only the path is built
        /// here; nothing is created on disk.
        /// </summary>
        private static string NewFile() => Path.Combine(Path.GetTempPath(), "cleargroups-" + Guid.NewGuid(), "ClearGroups.json");

        private static string[] Names(ClearGroupCollection groups) => groups.Select(g => g.Name).ToArray();

        [Fact]
        public void ClearGroupsLiveInDataVaultAndAreSaved()
        {
            // The base folder is moved so the vault's file lands in a fresh directory.
            CommonPaths.ChangeBaseFolder(Path.GetDirectoryName(NewFile()));
            var groups = DataVault.ClearGroups;
            var group = groups.AddClearGroup();
            group.ToggleClearTarget(ClearType.Messages);

            // The group is checked as the last entry, because the vault may already hold other
            // groups.
            var reloaded = ClearGroupCollection.Load(groups.FilePath);
            Assert.Equal(group.Name, reloaded.Last().Name);
            Assert.Equal(new[] { ClearType.Messages }, reloaded.Last().ClearTargets);
        }

        [Fact]
        public void AddDuplicateDeleteKeepNamesUniqueAndSave()
        {
            var groups = new ClearGroupCollection(NewFile());
            var first = groups.AddClearGroup();
            var second = groups.AddClearGroup();
            // The clone is inserted right after the first group and named while the second still
            // holds "name 2", so it gets "name 3". Removing the second doesn't renumber, which
            // leaves [name, name 3].
            groups.InsertClearGroups(new[] { first.Clone() }, groups.IndexOf(first) + 1);
            groups.RemoveClearGroups(new[] { second });

            var name = LocalizedStrings.Get("CLEAR_GROUPS_DEFAULT_NAME");
            Assert.Equal(new[] { name, name + " 3" }, Names(groups));
            Assert.Equal(Names(groups), Names(ClearGroupCollection.Load(groups.FilePath)));
        }

        [Fact]
        public void AddsRemovesAndEditsAreUndone()
        {
            var groups = new ClearGroupCollection(NewFile());
            var group = groups.AddClearGroup();
            group.Name = "A";
            group.ToggleClearTarget(ClearType.Prop);
            groups.RemoveClearGroups(new[] { group });

            // Undo runs newest first: the removal, the Prop toggle, the rename back to the default
            // name, then the add itself.
            groups.UndoStack.Undo();
            Assert.Same(group, groups.Single());
            groups.UndoStack.Undo();
            Assert.Empty(group.ClearTargets);
            groups.UndoStack.Undo();
            Assert.Equal(LocalizedStrings.Get("CLEAR_GROUPS_DEFAULT_NAME"), group.Name);
            groups.UndoStack.Undo();
            Assert.Empty(groups);
            // Redoing the add and the rename leaves one group named A on disk, while the toggle
            // and the removal stay undone.
            groups.UndoStack.Redo();
            groups.UndoStack.Redo();
            Assert.Equal(new[] { "A" }, Names(ClearGroupCollection.Load(groups.FilePath)));
        }

        [Fact]
        public void CutThenPasteInsertsCopiesAfterTheSelection()
        {
            var groups = new ClearGroupCollection(NewFile());
            var a = groups.AddClearGroup();
            var b = groups.AddClearGroup();
            var c = groups.AddClearGroup();
            a.Name = "A";
            b.Name = "B";
            c.Name = "C";
            a.ToggleClearTarget(ClearType.Prop);

            // Copying and then removing acts as a cut. The clipboard must still be pasteable after
            // the removal.
            ClipboardManagerHelper.CopyFromCollection(new[] { a });
            groups.RemoveClearGroups(new[] { a });
            Assert.True(ClipboardManagerHelper.CanPasteIntoCollection<ClearGroup>());
            // As OnPasteCommand: after the last selected group (B).
            var pasted = ClipboardManagerHelper.PasteIntoCollection<ClearGroupCollection, ClearGroup>(groups, groups.IndexOf(b) + 1).ToArray();
            // This second paste at index 0 is named "A 2", because the first paste already took
            // the freed name A.
            ClipboardManagerHelper.PasteIntoCollection<ClearGroupCollection, ClearGroup>(groups, 0);

            Assert.Equal(new[] { "A 2", "B", "A", "C" }, Names(groups));
            // PasteIntoCollection returns the inserted copies, so pasted is the group now at index
            // 2, carrying the Prop target.
            Assert.Same(groups[2], pasted.Single());
            Assert.Equal(new[] { ClearType.Prop }, pasted.Single().ClearTargets);
            Assert.Equal(Names(groups), Names(ClearGroupCollection.Load(groups.FilePath)));
        }

        [Fact]
        public void RenameToAnExistingNameIsRefusedWithMessage()
        {
            var groups = new ClearGroupCollection(NewFile());
            var taken = groups.AddClearGroup().Name;
            MessageDialogRequest shown = null;
            MessageDialogService.Presenter = r =>
            {
                shown = r;
                return DefaultButtons.Ok;
            };
            // An unused name passes without any dialog. A taken name fails and shows the title and
            // a message formatted with that name.
            var validator = new GroupNameValidator(groups);

            Assert.True(validator.Validate("Lights Only"));
            Assert.Null(shown);
            Assert.False(validator.Validate(taken));
            Assert.Equal(LocalizedStrings.Get("CLEAR_GROUPS_NAME_ALREADY_EXISTS_title"), shown.Title);
            Assert.Equal(LocalizedStrings.Get("CLEAR_GROUPS_NAME_ALREADY_EXISTS_message", taken), shown.Message);
        }

        [Fact]
        public void TriggerClearsExactlyTheToggledTargets()
        {
            var groups = new ClearGroupCollection(NewFile());
            var group = groups.AddClearGroup();
            group.ToggleClearTarget(ClearType.Audio);
            group.ToggleClearTarget(ClearType.Prop);
            group.ToggleClearTarget(ClearType.Presentation);
            // Audio is toggled twice, so it ends off.
            group.ToggleClearTarget(ClearType.Audio);
            group.ToggleTimelineTarget(OutputDestination.Presentation);
            group.ClearNextSlide = true;
            // The group is reloaded from disk so the trigger runs on the saved targets.
            group = ClearGroupCollection.Load(groups.FilePath).Single();

            var manager = new CoreManager(new ProCoreInstance(null));
            var layers = Enum.GetValues<ProLayerIndex>();
            // Every layer gets content and two timelines play, so the effect shows as which layers
            // turn Empty and which timelines stop.
            layers.ToList().ForEach(l => manager.ProCore.SetLayerContent(l, "shown"));
            manager.ProCore.SetTimelinePlaying(ProLayerIndex.Slide, true);
            manager.ProCore.SetTimelinePlaying(ProLayerIndex.Audio, true);
            new TriggerService(manager, TriggerSource.MainWindow).TriggerClearGroup(group);

            var cleared = layers.Where(l => manager.ProCore.GetLayerState(l) == ProResourceState.Empty);
            // Presentation clears the Slide layer and Prop clears Props. Only the Slide timeline
            // stops, and ClearNextSlide sets NextSlideAfterClear on the manager.
            Assert.Equal(new[] { ProLayerIndex.Slide, ProLayerIndex.Props }, cleared);
            Assert.False(manager.ProCore.IsTimelinePlaying(ProLayerIndex.Slide));
            Assert.True(manager.ProCore.IsTimelinePlaying(ProLayerIndex.Audio));
            Assert.True(manager.NextSlideAfterClear);
        }

        [Fact]
        public void BuiltInIconAndTintAreStoredOnTheGroup()
        {
            var groups = new ClearGroupCollection(NewFile());
            var group = groups.AddClearGroup();
            // The built-in icon and its tint are stored on the group and must survive a reload.
            group.ImageType = ImageType.Props;
            group.IsIconTinted = true;

            var reloaded = ClearGroupCollection.Load(groups.FilePath).Single();
            Assert.Equal(ImageType.Props, reloaded.ImageType);
            Assert.True(reloaded.IsIconTinted);
        }

        [Fact]
        public void HiddenGroupIsLeftOutOfThePreviewBar()
        {
            var groups = new ClearGroupCollection(NewFile());
            var hidden = groups.AddClearGroup();
            var shown = groups.AddClearGroup();
            hidden.IsHiddenInPreview = true;

            // As ScreenPreviewVM.ClearGroups picks them.
            var reloaded = ClearGroupCollection.Load(groups.FilePath);
            // Only the visible group passes the filter after the reload, so the hidden flag is
            // saved with the group.
            Assert.Equal(new[] { shown.Name }, reloaded.Where(c => !c.IsHiddenInPreview).Select(c => c.Name));
        }
    }
}

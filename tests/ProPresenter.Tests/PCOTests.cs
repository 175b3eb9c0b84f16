/*
 * Tests PCOLiveVM wired as the main layout wires it, against a PlanningCenterService that keeps
 * plans, accounts and attachments as files under the Planning Center folder of a per-test
 * temporary base folder. The constructor seeds one plan with a header, a song and a plain item,
 * writes the account and organization JSON that sign-in reads, and builds the shared attachment
 * manager and song search consumer. NewVM, NewPresentation and Import are the helpers each test
 * combines. DataVault and App.Settings are static, so playlists, presentations and settings from
 * one test can still be there in the next.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using Pro.Common.Components.Reversibility;
using Pro.Editor;
using ProPresenter.Controller;
using ProPresenter.DO;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Cues.PCO;
using ProPresenter.DO.Media;
using ProPresenter.DO.PCO;
using ProPresenter.DO.Playlists;
using ProPresenter.DO.Presentation;
using ProPresenter.DO.Slide.Custom.Elements;
using ProPresenter.DO.SongSelect;
using ProPresenter.UI.PresentationView;
using ProPresenter.UI.ViewModels;
using ProPresenter.ViewModels;
using ProPresenter.ViewModels.PCO;
using ProPresenterCore.ProCore.Interop;
using Stubs.Services.PlanningCenter;
using Xunit;
using App = ProPresenter.DO.Preferences.App;

namespace ProPresenter.Tests
{
    /// <summary>PCOLiveVM as MainLayoutVM builds it; LibraryVM can't be built here (WPF), so a proxy stands for it.</summary>
    public class PCOTests
    {
        /// <summary>
        /// Combined with a new Guid per instance, and xUnit makes a new instance for every test, so
        /// each test gets its own base folder.
        /// </summary>
        private readonly string _base = Path.Combine(Path.GetTempPath(), "pp-pco-" + Guid.NewGuid());
        private readonly CoreManager _manager;
        private readonly PlanningCenterService _server;
        /// <summary>
        /// The IDs here are the ones the tests look up later: "p1" in Import and the server, "i2"
        /// for the song item.
        /// </summary>
        private readonly PCOPlan _plan = new PCOPlan { ID = "p1", ServiceTypeID = "s1", Title = "Sunday" };
        private readonly AttachmentManagerVM _attachments;
        private readonly SongSelectConsumer _songSelect;
        /// <summary>
        /// Every call on this ILibraryVM is routed to LibraryTests.NullProxy's Invoke.
        /// </summary>
        private readonly ILibraryVM _library = DispatchProxy.Create<ILibraryVM, LibraryTests.NullProxy>();

        public PCOTests()
        {
            // Done first so the manager, the service folder and the JSON files below all resolve
            // under this test's folder.
            CommonPaths.ChangeBaseFolder(_base);
            // Cleared before the CoreManager is built: a stored cookie makes a new manager count
            // as signed in, as the first test shows.
            App.Settings.PCOSessionCookie = null;
            _manager = new CoreManager(new ProCoreInstance(null));
            // The folder path is read through the lambda on each use, so it follows whatever the
            // Services settings hold at that moment.
            _server = new PlanningCenterService(() => DO.Preferences.Services.Settings.PlanningCenterFolderPath);
            _plan.Items.Add(new PCOPlanItem { ID = "i1", Title = "Welcome", Kind = PCOPlanItemKind.Header });
            _plan.Items.Add(new PCOPlanItem { ID = "i2", Title = "Amazing Grace", Kind = PCOPlanItemKind.Song });
            _plan.Items.Add(new PCOPlanItem { ID = "i3", Title = "Offering", Kind = PCOPlanItemKind.Item });
            // The saved plan is what GetPlan and the import later return, with its three items in
            // this order.
            _server.SavePlan(_plan);
            var folder = DO.Preferences.Services.Settings.PlanningCenterFolderPath;
            // Authorize checks a login and password against this map; a wrong password is refused.
            File.WriteAllText(Path.Combine(folder, "Accounts.json"), "{\"me@church.org\":\"secret\"}");
            // After sign-in the organization's Name is read from this file.
            File.WriteAllText(Path.Combine(folder, "Organization.json"), "{\"Name\":\"First Church\"}");
            // Built on the manager's own PCOConsumer, so a sign-in made through a VM also reaches
            // the attachment manager.
            _attachments = new AttachmentManagerVM(_manager.PCOConsumer);
            // The song search reads songs and its own accounts file from this folder, which the
            // linking test fills.
            _songSelect = new SongSelectConsumer(() => Path.Combine(_base, "SongSelect"));
        }

        /// <summary>
        /// The optional manager lets the expired-session test build a VM on a second CoreManager;
        /// the import callback adds each plan as a new PCO playlist to the library's playlist
        /// collection.
        /// </summary>
        private PCOLiveVM NewVM(CoreManager manager = null) => new PCOLiveVM(manager ?? _manager, DataVault.PCOOrganization,
            p => DataVault.LibraryPlaylistCollection.AddNewPCOPlaylist(p, null, 0), _library, _attachments, s => { },
            _songSelect);

        /// <summary>
        /// Adds one cue, then stores the presentation in the first library; the returned
        /// DocumentCue's DocumentAction.Presentation is what the tests link and compare.
        /// </summary>
        private static DocumentCue NewPresentation(string name)
        {
            var presentation = new CustomPresentation(null) { Name = name };
            presentation.AddCue(null, null);
            return DataVault.LibraryCollection.First().Add(presentation);
        }

        private PCOPlaylist Import(PCOLiveVM vm)
        {
            vm.ImportPCOPlanCommand.Execute(_plan);
            // Last rather than Single, since the static playlist collection can already hold a
            // playlist for "p1" from an earlier import.
            return DataVault.LibraryPlaylistCollection.AllPlaylists.OfType<PCOPlaylist>().Last(p => p.PCOPlan.ID == "p1");
        }

        [Fact]
        public void SignInAndOutAndAnExpiredSessionSignsOutAtStart()
        {
            var vm = NewVM();
            Assert.False(vm.PCOConsumer.IsAuthorized);
            // A wrong password leaves the consumer signed out.
            Assert.False(vm.PCOConsumer.Authorize("me@church.org", "wrong"));
            Assert.True(vm.PCOConsumer.Authorize("me@church.org", "secret"));
            Assert.Equal("First Church", vm.PCOOrganization.Name);
            // A successful sign-in stores a session cookie for the service's domain.
            Assert.NotNull(vm.PCOConsumer.GetCookie(".planningcenteronline.com", "planning_center_session", out var expires));

            // Choosing the active plan publishes it to the manager and stores its ID in
            // App.Settings; logging out clears both.
            vm.ActivePlan = vm.PCOOrganization.Items.Single();
            Assert.Equal("p1", _manager.PCOLiveActivePlan.ID);
            Assert.Equal("p1", App.Settings.SelectedPCOLivePlanID);
            vm.LogoutCommand.Execute(null);
            Assert.False(vm.PCOConsumer.IsAuthorized);
            Assert.Null(_manager.PCOLiveActivePlan);
            Assert.Null(App.Settings.SelectedPCOLivePlanID);

            // The cookie expired a day ago: a new manager counts as signed in from the stored
            // cookie alone, but building the VM checks the expiry, signs out and clears the
            // cookie.
            App.Settings.PCOSessionCookie = "kept";
            App.Settings.PCOSessionCookieExpiration = DateTime.Now.AddDays(-1);
            var next = new CoreManager(new ProCoreInstance(null));
            Assert.True(next.PCOConsumer.IsAuthorized);
            NewVM(next);
            Assert.False(next.PCOConsumer.IsAuthorized);
            Assert.Null(App.Settings.PCOSessionCookie);
        }

        [Fact]
        public void ImportAPlanMatchesItsSongsAndTheActivePlanPersistsAcrossARefresh()
        {
            // Made before the import so the song item of the same title is linked to this
            // presentation.
            var song = NewPresentation("Amazing Grace");
            var vm = NewVM();
            vm.PCOConsumer.Authorize("me@church.org", "secret");
            var playlist = Import(vm);
            Assert.Equal(new[] { "Welcome", "Amazing Grace", "Offering" }, playlist.Select(c => c.Name));
            Assert.Same(song.DocumentAction.Presentation, ((PCOCueBase)playlist.Items[1]).DocumentAction.Presentation);
            // The third item gets no presentation and stays unlinked.
            Assert.False(((PCOCueBase)playlist.Items[2]).IsLinked);

            vm.ActivePlan = vm.PCOOrganization.Items.Single();
            // A second VM refreshed from scratch picks the active plan back up from the stored
            // plan ID.
            var later = NewVM();
            later.RefreshOrganizationDataCommand.Execute(null);
            Assert.Equal("p1", later.ActivePlan.ID);
        }

        [Fact]
        public void RefreshAndUploadWhileSignedOutAskForSignInAndLeaveThePlanAlone()
        {
            // The constructor left this consumer signed out.
            var consumer = _manager.PCOConsumer;
            var asked = 0;
            consumer.RequestPCOLogin += () => asked++;
            var refreshed = false;
            consumer.RefreshPCOPlan(_plan, p => refreshed = true);
            var cue = new PCOPlanCue { PCOItemID = "i2" };
            cue.LinkDocument(NewPresentation("Amazing Grace").DocumentAction.Presentation);
            consumer.Upload(_plan, cue);
            Assert.False(refreshed);
            // The refresh and the upload each raise RequestPCOLogin once, the refresh callback
            // never runs and item "i2" gets no attachment on the server.
            Assert.Equal(2, asked);
            Assert.Null(_server.GetPlan("p1").Items[1].Attachment);
        }

        [Fact]
        public void LinkAPlaceholderToMediaAPresentationADroppedFileOrASongAndUnlinkIt()
        {
            var vm = NewVM();
            vm.PCOConsumer.Authorize("me@church.org", "secret");
            // The third item, which the import left unlinked.
            var cue = (PCOCueBase)Import(vm).Items[2];
            var media = MediaHelper.CreateMedia(Path.Combine(_base, "intro.mp4"));
            vm.LinkMediaCommand.Execute(new LinkCommandParameters(cue) { Media = media });
            Assert.Same(media, cue.MediaAction.Media);
            // Search stays off while the item is linked and comes back once it is unlinked.
            Assert.False(vm.OpenSearchCommand.CanExecute(cue));
            vm.UnlinkItemCommand.Execute(cue);
            Assert.False(cue.IsLinked);
            Assert.True(vm.OpenSearchCommand.CanExecute(cue));

            var offering = NewPresentation("Offering");
            vm.LinkDocumentCommand.Execute(new LinkCommandParameters(cue, offering.DocumentAction.Presentation));
            Assert.Same(offering.DocumentAction.Presentation, cue.DocumentAction.Presentation);

            // Copies the saved presentation file under a new name so the dropped file loads as a
            // different presentation.
            var json = File.ReadAllText(offering.DocumentAction.Presentation.SourceFile.Path).Replace("\"Offering\"", "\"Dropped\"");
            var dropped = Path.Combine(_base, "Dropped.pro");
            File.WriteAllText(dropped, json);
            vm.LinkDropFilesCommand.Execute(new LinkCommandParameters(cue, new[] { new FileInfo(dropped) }));
            Assert.Equal("Dropped", cue.DocumentAction.Presentation.Name);

            Directory.CreateDirectory(Path.Combine(_base, "SongSelect"));
            File.WriteAllText(Path.Combine(_base, "SongSelect", "7.pro"), json.Replace("\"Dropped\"", "\"Hymn\""));
            File.WriteAllText(Path.Combine(_base, "SongSelect", "Accounts.json"), "{\"me@church.org\":\"secret\"}");
            var song = new LinkCommandParameters(cue) { SongSelectResult = new SongSelectSearchResult { SongID = "7", Title = "Hymn" } };
            // The song search consumer is still signed out, so this first link leaves the dropped
            // presentation in place; once it is authorized the same link loads song "7" from the
            // folder.
            vm.LinkSongSelectItemCommand.Execute(song);
            Assert.Equal("Dropped", cue.DocumentAction.Presentation.Name);
            _songSelect.Authorize("me@church.org", "secret");
            vm.LinkSongSelectItemCommand.Execute(song);
            Assert.Equal("Hymn", cue.DocumentAction.Presentation.Name);
        }

        [Fact]
        public void OpeningAnItemsAttachmentsShowsItsGroupInTheAttachmentManager()
        {
            var vm = NewVM();
            var file = NewPresentation("Amazing Grace").DocumentAction.Presentation.SourceFile.Path;
            // Uploaded to the server before sign-in, so the attachment is there when the plan is
            // first loaded.
            _server.Upload("p1", "i2", file);
            vm.PCOConsumer.Authorize("me@church.org", "secret");
            // Opened from its menu action, the manager shows the PCO Live plan's attachments.
            vm.ActivePlan = vm.PCOOrganization.Items.Single();
            // Only the song item's group has an attachment.
            Assert.Equal("i2", _attachments.AllAttachmentGroups.Single(g => g.Attachments.Any()).ReferenceObject.ID);
            var playlist = Import(vm);
            var cue = playlist.Items[1];
            // A plain SlideCue is refused; only a cue from the imported PCO playlist can open
            // attachments.
            Assert.False(vm.OpenAttachmentsCommand.CanExecute(new SlideCue()));
            Assert.True(vm.OpenAttachmentsCommand.CanExecute(cue));
            // Beneath the WPF routed command that opens the window:
            _attachments.ActivePlan = playlist.PCOPlan;
            Assert.Equal("i2", _attachments.AllAttachmentGroups.Single(g => g.Attachments.Any()).ReferenceObject.ID);
            _attachments.SelectedAttachmentGroup = _attachments.AllAttachmentGroups.First(g => g.ReferenceObject.ID == ((PCOCueBase)cue).PCOItem.ID);
            // The selected group's attachment holds the same bytes as the uploaded presentation
            // file.
            Assert.Equal(File.ReadAllText(file), File.ReadAllText(_attachments.SelectedAttachmentGroup.Attachments.Single()));
        }

        [Fact]
        public void PCOLiveFillSetsThemeAndCountdownTypeInOneUndoCommitEach()
        {
            // Gives the shape its own undo stack so the commits of each change can be counted.
            var shape = new ClosedBezierPath { UndoStack = new UndoStack() };
            var vm = new PCOLinkVM(new ObservableCollection<ICanvasElement> { shape });
            Assert.Equal(PCOLiveTheme.Light, vm.PCOLiveTheme);
            // Setting the theme creates a PCOLiveLinkedObject fill whose countdown type starts as
            // Service.
            vm.PCOLiveTheme = PCOLiveTheme.Dark;
            var fill = (PCOLiveLinkedObject)shape.FillLink.LinkedObject;
            Assert.Equal((PCOLiveTheme.Dark, PCOLiveCountdownType.Service), (fill.Theme, fill.CountdownType));
            vm.PCOLiveCountdownType = PCOLiveCountdownType.Item;
            // The countdown change updates the same linked object rather than replacing it, and
            // each change is one commit: the first undo restores Service, the second removes the
            // link.
            Assert.Same(fill, shape.FillLink.LinkedObject);
            Assert.Equal(2, shape.UndoStack.Commits.Count);
            shape.UndoStack.Undo();
            Assert.Equal(PCOLiveCountdownType.Service, vm.PCOLiveCountdownType);
            shape.UndoStack.Undo();
            Assert.Null(shape.FillLink.LinkedObject);
        }
    }
}

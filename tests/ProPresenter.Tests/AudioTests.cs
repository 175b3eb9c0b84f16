/*
 * Exercises the audio library view model against a core instance whose audio layers and clock are
 * read and advanced directly. Each test gets its own temporary base folder, so playlists and
 * settings are saved there and can be read back by building fresh collections or calling
 * AppSettings.Load(). The Wav and Tracks helpers write silent WAV files of known length into that
 * folder and add them to a newly created, selected playlist. Select mirrors a user's item
 * selection before the view model's commands run. Assertions then check the playlist contents, the
 * files on disk, the audio layers and the stored preferences.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Pro.Common.Components;
using Pro.Common.Time;
using Pro.DO.Triggering;
using Pro.Localization;
using Pro.ssAPI;
using Pro.UI.DialogService;
using ProPresenter.Controller;
using ProPresenter.DO;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Media;
using ProPresenter.DO.Playlists;
using ProPresenter.UI.AudioLibrary;
using ProPresenter.ViewModels;
using ProPresenterCore.ProCore.Interop;
using Xunit;
using AppSettings = ProPresenter.DO.Preferences.App;

namespace ProPresenter.Tests
{
    public class AudioTests : IDisposable
    {
        /// <summary>
        /// A fresh folder per instance keeps one test's saved playlists and preferences from
        /// leaking into the next.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "pp-audio-" + Guid.NewGuid());
        private readonly CoreManager _manager;
        private readonly AudioLibraryVM _vm;

        public AudioTests()
        {
            // Must run before the CoreManager and view model are built, so that everything they
            // load and save goes to this test's folder.
            CommonPaths.ChangeBaseFolder(_folder);
            LocalizedStrings.Load(Path.Combine(AppContext.BaseDirectory, "resources", "Localizations"), CultureInfo.InvariantCulture, out _);
            // Manual sorting keeps tracks in the order they were added, which the index-based
            // assertions below rely on.
            AppSettings.Settings.AudioSortType = AudioSortType.Manual;
            AppSettings.Settings.ShuffleEnabled = false;
            _manager = new CoreManager(new ProCoreInstance(null));
            _vm = new AudioLibraryVM(_manager);
        }

        /// <summary>
        /// The dialog presenter is static, so the answer one test installs is cleared here to keep
        /// it out of later tests.
        /// </summary>
        public void Dispose() => MessageDialogService.Presenter = null;

        private static AudioPlaylistCollection Playlists => DataVault.AudioPlaylistCollection;

        private AudioPlaylist Selected => (AudioPlaylist)_vm.PlaylistVM.SelectedPlaylist;

        /// <summary>A silent WAV file of the length: 1000 one-byte samples a second.</summary>
        private string Wav(string name, int seconds)
        {
            // The rest of the method follows the standard RIFF/WAVE PCM layout: RIFF size is 36
            // header bytes plus the data, a 16-byte fmt chunk, format 1 (PCM), 1 channel, 1000
            // samples and 1000 bytes a second, 1-byte blocks, 8 bits a sample. For example, 60
            // seconds gives a 60000-byte data chunk and a RIFF size of 60036.
            Directory.CreateDirectory(_folder);
            var path = Path.Combine(_folder, name + ".wav");
            using var writer = new BinaryWriter(File.Create(path));
            writer.Write("RIFF".ToCharArray());
            writer.Write(36 + seconds * 1000);
            writer.Write("WAVEfmt ".ToCharArray());
            writer.Write(16);
            writer.Write((short)1);
            writer.Write((short)1);
            writer.Write(1000);
            writer.Write(1000);
            writer.Write((short)1);
            writer.Write((short)8);
            writer.Write("data".ToCharArray());
            writer.Write(seconds * 1000);
            writer.Write(new byte[seconds * 1000]);
            return path;
        }

        /// <summary>A selected playlist holding a track per name, 60 s, 90 s, ... long.</summary>
        private MediaCue[] Tracks(params string[] names)
        {
            // Playlists.Last() is taken as the new playlist, and selecting it makes it the
            // Selected one that receives the files.
            _vm.NewPlaylistCommand.Execute(null);
            _vm.PlaylistVM.SelectPlaylistCommand.Execute(Playlists.Last());
            // Track i lasts 60 + 30*i seconds, so ("a", "b", "c") gives 60, 90 and 120 seconds.
            // The sort, header and play-next tests rely on these lengths.
            Selected.AddAudioFiles(names.Select((n, i) => Wav(n, 60 + 30 * i)).ToArray());
            return Selected.Items.ToArray();
        }

        private void Select(params MediaCue[] cues)
        {
            // The list is cleared first so that the commands act only on the cues passed in, and
            // the single selected item is the first of them or null.
            _vm.PlaylistVM.SelectedPlaylistItems.Clear();
            cues.ToList().ForEach(_vm.PlaylistVM.SelectedPlaylistItems.Add);
            _vm.PlaylistVM.SelectedPlaylistItem = cues.FirstOrDefault();
        }

        [Fact]
        public void PlaylistsAndFoldersAreSelectedPlacedDeletedDuplicatedAndSaved()
        {
            _vm.NewPlaylistCommand.Execute(null);
            _vm.NewPlaylistCommand.Execute(null);
            var first = (AudioPlaylist)Playlists[0];
            // With the first playlist selected, the new folder lands right after it, between the
            // two playlists.
            _vm.PlaylistVM.SelectedPlaylists.Add(first);
            _vm.NewGroupFolderCommand.Execute(null);
            Assert.True(_vm.RenameNextItem);
            Assert.Equal(new[] { PlaylistType.Playlist, PlaylistType.Group, PlaylistType.Playlist }, Playlists.Select(p => p.Type));

            var folder = (AudioGroupPlaylist)Playlists[1];
            _vm.PlaylistVM.SelectedPlaylists[0] = folder;
            // With the folder selected, the new playlist goes inside it rather than at the top
            // level.
            _vm.NewPlaylistCommand.Execute(null);
            var inner = (AudioPlaylist)folder.Single();
            Assert.Same(folder, inner.Parent);

            _vm.PlaylistVM.SelectPlaylistCommand.Execute(inner);
            // Selecting a playlist stores its ID in the saved preferences, and a fresh
            // AudioPlaylistVM restores that selection from them.
            Assert.Equal(inner.ID, AppSettings.Load().SelectedAudioPlaylist);
            Assert.Same(inner, new AudioPlaylistVM(_manager).SelectedPlaylist);

            _vm.PlaylistVM.SelectedPlaylists[0] = first;
            // The copy is placed right after the original with a new ID, taking the count from 3
            // to 4.
            _vm.PlaylistVM.DuplicatePlaylistCommand.Execute(null);
            Assert.Equal(4, Playlists.Count);
            Assert.NotEqual(first.ID, Playlists[1].ID);

            _vm.PlaylistVM.SelectedPlaylists[0] = inner;
            _vm.PlaylistVM.DeletePlaylistCommand.Execute(null);
            Assert.Empty(folder);

            // A new collection reads the saved playlists from disk, so the comparison shows that
            // every change above was written out in order.
            var saved = new AudioPlaylistCollection();
            Assert.Equal(Playlists.Select(p => (p.ID, p.Type)), saved.Select(p => (p.ID, p.Type)));
        }

        [Fact]
        public void TracksAreAddedFromFilesAndDropsAndDownloadedFirstWhenRemote()
        {
            var target = Playlists.GetTargetPlaylist<AudioPlaylist>(null);
            // The text file is never created and is not audio, so only the WAV becomes a track.
            target.AddAudioFiles(new[] { Wav("a", 60), Path.Combine(_folder, "notes.txt") });
            Assert.Equal(new[] { "a" }, target.Select(c => c.Name));

            // DropIndex 0 places the dropped file ahead of the existing track.
            _vm.DropAudioFilesCommand.Execute(new DropAudioFilesCommandParameter { Filenames = new[] { Wav("b", 60) }, TargetPlaylist = target, DropIndex = 0 });
            Assert.Equal(new[] { "b", "a" }, target.Select(c => c.Name));

            var remote = Path.Combine(Path.GetTempPath(), "pp-audio-remote-" + Guid.NewGuid() + ".wav");
            File.Copy(Wav("c", 60), remote);
            var downloads = Path.Combine(_folder, "Downloads");
            // A remote file is first copied into the given downloads folder, and the new cue
            // points at the downloaded copy, not at the source URI.
            _vm.DropAudioFilesCommand.Execute(new DropAudioFilesCommandParameter { RemoteFile = new RemoteFile(new Uri(remote), downloads), TargetPlaylist = target, DropIndex = 1 });
            Assert.Equal(Path.Combine(downloads, Path.GetFileName(remote)), target.Items[1].MediaAction.Media.Path);
            Assert.True(File.Exists(target.Items[1].MediaAction.Media.Path));

            // Only one playlist exists, and its three items (a, b and the downloaded c) are all
            // saved.
            Assert.Equal(3, new AudioPlaylistCollection().Playlists.Single().Items.Count);
        }

        [Fact]
        public void RemovingTracksKeepsOrDeletesTheFilesAsAskedAndCancelChangesNothing()
        {
            var cues = Tracks("a", "b", "c");
            var answer = DeleteMediaOptionButtons.Cancel;
            // The lambda captures the local answer, so each later assignment changes what the next
            // removal dialog returns.
            MessageDialogService.Presenter = r => answer;

            Select(cues[0]);
            _vm.RemoveSelectedPlaylistItemsCommand.Execute(null);
            // Cancel leaves all three tracks in place.
            Assert.Equal(3, Selected.Items.Count);

            answer = DeleteMediaOptionButtons.KeepCounterparts;
            // The selection is still cues[0] from the earlier Select.
            _vm.RemoveSelectedPlaylistItemsCommand.Execute(null);
            Assert.Equal(new[] { "b", "c" }, Selected.Select(c => c.Name));
            // KeepCounterparts removes only the playlist item, and its WAV stays on disk.
            Assert.True(File.Exists(cues[0].MediaAction.Media.Path));

            answer = DeleteMediaOptionButtons.DeleteCounterparts;
            Select(cues[2]);
            _vm.RemoveSelectedPlaylistItemsCommand.Execute(null);
            Assert.Equal(new[] { "b" }, Selected.Select(c => c.Name));
            // DeleteCounterparts also deletes the track's file.
            Assert.False(File.Exists(cues[2].MediaAction.Media.Path));
            // After c is removed, the selection moves to the only remaining track.
            Assert.Same(cues[1], _vm.PlaylistVM.SelectedPlaylistItem);
        }

        [Fact]
        public void PlayingATrackPutsItOnTheAudioLayerAndAMissingFileIsNotPlayed()
        {
            var cues = Tracks("a", "b", "c");
            var core = _manager.ProCore;

            Assert.True(_vm.TriggerMediaItemCommand.CanExecute(cues[0]));
            _vm.TriggerMediaItemCommand.Execute(cues[0]);
            // A track of the default audio type plays on the MediaAudio layer, and its playlist
            // becomes the active audio playlist.
            Assert.Equal(cues[0].MediaAction.Media.Path, core.GetLayerContent(ProLayerIndex.MediaAudio));
            Assert.True(_vm.IsPlaying);
            Assert.Same(cues[0], _vm.ActiveAudioItem);
            Assert.True(_vm.ActiveAudioItems[cues[0]]);
            Assert.Same(Selected, _vm.ActiveAudioPlaylist);

            // A sound effect started beside it leaves the main audio playing.
            Select(cues[2]);
            _vm.SetAudioTypeCommand.Execute(AudioType.SoundEffect);
            _vm.TriggerMediaItemCommand.Execute(cues[2]);
            Assert.True(_vm.IsPlaying);

            File.Delete(cues[1].MediaAction.Media.Path);
            // The file behind b is gone, so triggering it changes nothing: a stays active and on
            // the layer.
            _vm.TriggerMediaItemCommand.Execute(cues[1]);
            Assert.Same(cues[0], _vm.ActiveAudioItem);
            Assert.Equal(cues[0].MediaAction.Media.Path, core.GetLayerContent(ProLayerIndex.MediaAudio));
        }

        [Fact]
        public void BehaviourTypeFadeAndShuffleAreSetPerTrackAndKept()
        {
            var cues = Tracks("a", "b");
            Select(cues[0]);

            // Each behaviour maps onto the cue's media: PlayThrough sets the transport to
            // PlayThru, PlayNext sets the completion target to Next, and PlayOver sets the
            // transport to SetMark.
            _vm.UpdateAudioBehaviorCommand.Execute(AudioBehaviorType.PlayThrough);
            Assert.Equal(PlaybackBehaviorType.PlayThru, cues[0].MediaAction.AudioMedia.Transport.PlaybackBehaviorType);
            Assert.Equal(AudioBehaviorType.PlayThrough, _vm.SelectedAudioBehaviorType);
            _vm.UpdateAudioBehaviorCommand.Execute(AudioBehaviorType.PlayNext);
            Assert.Equal(CompletionTargetType.Next, cues[0].CompletionTarget.Type);
            Assert.Equal(AudioBehaviorType.PlayNext, _vm.SelectedAudioBehaviorType);
            _vm.UpdateAudioBehaviorCommand.Execute(AudioBehaviorType.PlayOver);
            Assert.Equal(PlaybackBehaviorType.SetMark, cues[0].MediaAction.AudioMedia.Transport.PlaybackBehaviorType);
            Assert.Equal(AudioBehaviorType.PlayOver, _vm.SelectedAudioBehaviorType);

            _vm.SetAudioTypeCommand.Execute(AudioType.SoundEffect);
            // The audio type is saved with the track, as a freshly loaded collection shows.
            Assert.Equal(AudioType.SoundEffect, new AudioPlaylistCollection().Playlists.Single().Items[0].MediaAction.AudioMedia.AudioType);
            _vm.TriggerMediaItemCommand.Execute(cues[0]);
            // A sound effect plays on the Audio2 layer instead of MediaAudio.
            Assert.Equal(cues[0].MediaAction.Media.Path, _manager.ProCore.GetLayerContent(ProLayerIndex.Audio2));

            _vm.TransitionDuration = TimeSlice.FromSeconds(2.5);
            // Setting the view model's duration updates the manager's audio transition at once,
            // and the next trigger passes 2.5 s to the core as its fade.
            Assert.Equal(2.5, _manager.AudioTransition.Duration.TotalSeconds);
            _vm.TriggerMediaItemCommand.Execute(cues[1]);
            Assert.Equal(2.5, _manager.ProCore.AudioFadeDuration);

            _vm.IsShuffle = true;
            // Shuffle is written to the saved preferences as soon as it is set.
            Assert.True(AppSettings.Load().ShuffleEnabled);
        }

        [Fact]
        public void SortOrdersTheSelectedPlaylistAndIsKept()
        {
            Tracks("c", "a", "b");
            // Moving c from first to last gives a, b, c by hand, which differs from both sort
            // results below.
            Selected.Items.Move(0, 2);
            Assert.Equal(new[] { "a", "b", "c" }, Selected.Select(c => c.Name));

            _vm.SortAudioItemsCommand.Execute(AudioSortType.Duration);
            // By duration, c (60 s) comes before a (90 s) and b (120 s).
            Assert.Equal(new[] { "c", "a", "b" }, Selected.Select(c => c.Name));
            // The chosen sort type is saved to preferences.
            Assert.Equal(AudioSortType.Duration, AppSettings.Load().AudioSortType);

            _vm.SortType = AudioSortType.Name;
            Assert.Equal(new[] { "a", "b", "c" }, Selected.Select(c => c.Name));
            // Sorting rewrites and saves the playlist itself, not just its view.
            Assert.Equal(new[] { "a", "b", "c" }, new AudioPlaylistCollection().Playlists.Single().Select(c => c.Name));

            // One undo reverts only the name sort, back to the duration order.
            Playlists.UndoStack.Undo();
            Assert.Equal(new[] { "c", "a", "b" }, Selected.Select(c => c.Name));
        }

        [Fact]
        public void PlayNextMovesToTheNextTrackWhenOneEnds()
        {
            var cues = Tracks("a", "b", "c");
            Select(cues[0]);
            // Only a is set to play next; b and c keep their default behaviour.
            _vm.UpdateAudioBehaviorCommand.Execute(AudioBehaviorType.PlayNext);

            _vm.TriggerMediaItemCommand.Execute(cues[0]);
            // Sixty-one seconds passes the end of a (60 s), so play moves on to b.
            _manager.ProCore.AdvanceAudio(61);
            Assert.Same(cues[1], _vm.ActiveAudioItem);
            Assert.Equal(cues[1].MediaAction.Media.Path, _manager.ProCore.GetLayerContent(ProLayerIndex.MediaAudio));
            Assert.True(_vm.IsPlaying);

            // Ninety-one seconds passes the end of b (90 s). Because b does not play next, play
            // stops and the layer is emptied.
            _manager.ProCore.AdvanceAudio(91);
            Assert.Null(_vm.ActiveAudioItem);
            Assert.Null(_manager.ProCore.GetLayerContent(ProLayerIndex.MediaAudio));
            Assert.False(_vm.IsPlaying);

            // A sound effect ending at the same time leaves the track's canceled go-next in force.
            Select(cues[2]);
            _vm.SetAudioTypeCommand.Execute(AudioType.SoundEffect);
            _vm.TriggerMediaItemCommand.Execute(cues[2]);
            // Sixty seconds into c (120 s), a (60 s) starts. The next 61 seconds end both tracks
            // at once, a's go-next having been canceled.
            _manager.ProCore.AdvanceAudio(60);
            _vm.TriggerMediaItemCommand.Execute(cues[0]);
            _manager.CancelAudioGotoNext();
            _manager.ProCore.AdvanceAudio(61);
            Assert.Null(_vm.ActiveAudioItem);
        }

        [Fact]
        public void InspectingThePlayingTrackLeavesItPlaying()
        {
            var cue = Tracks("a")[0];
            _vm.TriggerMediaItemCommand.Execute(cue);
            // A cue inspector bound to the playing cue gives the media control whose scrub and
            // play commands are used below.
            var control = (ViewModels.CueInspector.CIMediaControlVM)new CueInspectorVM(_manager, null) { ActiveMediaCue = cue }.CIMediaControlVM;
            control.ScrubCommand.Execute(90.0);
            control.PlayCIMediaCommand.Execute(null);
            _manager.ProCore.AdvanceAudio(10);
            // Scrubbing and playing from the inspector keep the same cue as the active audio item
            // after time passes.
            Assert.Same(cue, _vm.ActiveAudioItem);
        }

        [Fact]
        public void HeaderCountsTracksAndTotalLengthAndShowsTheTracksFile()
        {
            var cues = Tracks("a", "b");
            Assert.Equal("2 Items", _vm.PlaylistVM.ItemCountLabel);
            // The total is 60 + 90 = 150 seconds, shown as 00:02:30.
            Assert.Equal("00:02:30", _vm.PlaylistVM.TotalPlayLength);

            Select(cues[0]);
            // The selected cue's source file resolves to the same path as its media.
            Assert.Equal(cues[0].MediaAction.Media.Path, cues[0].MediaAction.AudioMedia.SourceFile.FullPath);
            File.Delete(cues[0].MediaAction.Media.Path);
            // The file was deleted first, so this checks that the command returns without throwing
            // for a missing file.
            _vm.ShowInFileExplorerCommand.Execute(null);
        }
    }
}

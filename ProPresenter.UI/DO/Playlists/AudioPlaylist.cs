using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using Pro.Common.Components.Reversibility;
using Pro.Common.FileSystem;
using Pro.UI.Components.Reversibility;
using ProPresenter.DO.Actions;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Media;

namespace ProPresenter.DO.Playlists
{
    /// <summary>A playlist of the audio bin: audio tracks in order.</summary>
    public class AudioPlaylist : Playlist<MediaCue>, IDuplicable<MediaCue>
    {
        /// <summary>The undo stack of the audio playlists; set by the collection.</summary>
        [JsonIgnore]
        public UndoStack UndoStack { get; set; }

        public void AddAudioFiles(string[] files)
        {
            InsertAudioFiles(files, Items.Count);
        }

        /// <summary>Adds a track for each audio file at the index (at the end when out of range).</summary>
        public void InsertAudioFiles(string[] files, int index)
        {
            if (index < 0 || index > Items.Count)
            {
                index = Items.Count;
            }
            foreach (var file in files.Where(f => FileFilters.HasExtension(f, FileFilters.AudioExtensions)))
            {
                var media = new AudioMedia();
                media.LoadMetadata(file);
                Items.InsertReversibly(index++, new MediaCue(new MediaAction { Media = media }) { Name = media.Name }, UndoStack);
            }
        }

        /// <summary>Takes the tracks out; with deleteFiles, their files go too.</summary>
        public void RemoveAudioItems(MediaCue[] items, bool deleteFiles)
        {
            foreach (var item in items)
            {
                Items.RemoveReversibly(item, UndoStack);
                var path = item.MediaAction?.Media?.Path;
                if (deleteFiles && File.Exists(path))
                {
                    File.Delete(path);
                }
            }
        }

        /// <summary>Puts the tracks in the order; with undoable, as a change on the undo stack.</summary>
        public void SortAudioPlaylistItems(AudioSortType sortType, bool undoable)
        {
            IEnumerable<MediaCue> sorted;
            switch (sortType)
            {
                case AudioSortType.Name:
                    sorted = Items.OrderBy(c => c.Name, StringComparer.CurrentCultureIgnoreCase);
                    break;
                case AudioSortType.Duration:
                    sorted = Items.OrderBy(c => c.MediaAction?.AudioMedia?.Metadata.Duration ?? TimeSpan.Zero);
                    break;
                default:
                    return;
            }
            Items.ReorderReversibly(sorted.ToList(), undoable ? UndoStack : null);
        }

        public IPlaylist<MediaCue> Duplicate()
        {
            var copy = new AudioPlaylist { Name = Name };
            foreach (var item in Items)
            {
                var cue = JsonSerializer.Deserialize<MediaCue>(JsonSerializer.Serialize(item));
                cue.ID = Guid.NewGuid();
                cue.MediaAction.ID = Guid.NewGuid();
                copy.Items.Add(cue);
            }
            return copy;
        }
    }
}

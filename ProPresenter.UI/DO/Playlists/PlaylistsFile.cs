/*
 * Turns the library's playlists into a tree of plain records for JSON and back. Write serializes
 * the records; Read rebuilds the playlists, looking each presentation up in the library by its
 * path. A failed Read sets a flag that stops later Writes, so a file that could not be read is not
 * overwritten with the empty list Read returned. Copy reuses the same pair of conversions but
 * gives new IDs, so the copy shares no ID with the playlist it came from.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Pro.Common.FileSystem;
using Pro.Common.Logging;
using Pro.Common.Utility;
using ProPresenter.DO.Actions;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Cues.PCO;
using ProPresenter.DO.Media;
using ProPresenter.DO.PCO;
using Pro.DO.Storage;

namespace ProPresenter.DO.Playlists
{
    /// <summary>The file form of the library's playlists: CommonPaths.Playlists/Playlists.json, a tree of plain records.</summary>
    public static class PlaylistsFile
    {
        private static bool _unreadable;

        public static string FilePath => Path.Combine(CommonPaths.Playlists, "Playlists.json");

        public static void Write(IEnumerable<IPlaylist<ProPresenterCue>> playlists)
        {
            // Set by a failed Read and cleared by the next Read, so saving only resumes once a
            // read goes through.
            if (_unreadable)
            {
                return;
            }
            Directory.CreateDirectory(CommonPaths.Playlists);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(playlists.Select(ToRecord).ToList()));
        }

        public static List<IPlaylist<ProPresenterCue>> Read()
        {
            _unreadable = false;
            try
            {
                if (File.Exists(FilePath))
                {
                    // A file holding JSON null makes Select throw; the catch below then treats it
                    // like any other unreadable file.
                    return JsonSerializer.Deserialize<List<PlaylistRecord>>(File.ReadAllText(FilePath)).Select(r => FromRecord(r, true)).ToList();
                }
            }
            catch (Exception ex)
            {
                Log.Warning("Could not read {0}: {1}", FilePath, ex.Message);
                _unreadable = true;
            }
            return new List<IPlaylist<ProPresenterCue>>();
        }

        /// <summary>A copy of the playlist (or folder) with IDs of its own.</summary>
        public static IPlaylist<ProPresenterCue> Copy(IPlaylist<ProPresenterCue> playlist) => FromRecord(ToRecord(playlist), false);

        public class PlaylistRecord
        {
            public Guid ID { get; set; }

            public string Name { get; set; }

            public PlaylistType Type { get; set; }

            public PCOPlan Plan { get; set; }

            public List<PlaylistRecord> Children { get; set; }

            public List<ItemRecord> Items { get; set; }
        }

        public class ItemRecord
        {
            public Guid ID { get; set; }

            public CueType Kind { get; set; }

            public string Name { get; set; }

            public bool IsHidden { get; set; }

            /// <summary>The presentation or media file.</summary>
            public string Path { get; set; }

            public MediaType MediaType { get; set; }

            public ColorValue? Color { get; set; }

            public OutputDestination Destination { get; set; }

            public string PCOItemID { get; set; }

            public string Attachment { get; set; }
        }

        internal static PlaylistRecord ToRecord(IPlaylist<ProPresenterCue> playlist)
        {
            // Only one of Children and Items is filled: Children for a folder, Items for a
            // playlist. The plan is kept only for a PCO playlist.
            return new PlaylistRecord
            {
                ID = playlist.ID,
                Name = playlist.Name,
                Type = playlist.Type,
                Plan = (playlist as PCOPlaylist)?.PCOPlan,
                Children = (playlist as GroupPlaylist<ProPresenterCue>)?.Select(ToRecord).ToList(),
                Items = (playlist as Playlist<ProPresenterCue>)?.Select(ToRecord).ToList()
            };
        }

        /// <summary>
        /// A placeholder has no document or media of its own, so the document and media it links to
        /// stand in for them.
        /// </summary>
        private static ItemRecord ToRecord(ProPresenterCue cue)
        {
            var link = (cue as PlaceholderCue)?.PlaceholderAction;
            var document = (cue as IDocumentCue)?.DocumentAction ?? link?.LinkedDocument?.DocumentAction;
            var media = (cue as IMediaCue)?.MediaAction?.Media ?? link?.LinkedMedia;
            return new ItemRecord
            {
                ID = cue.ID,
                Kind = cue.Type,
                Name = cue.Name,
                IsHidden = cue.IsHidden,
                Path = document?.Presentation?.SourceFile?.Path ?? (cue as UnlinkedDocumentCue)?.DocumentPath.Path ?? media?.Path,
                MediaType = media?.MediaType ?? MediaType.Unknown,
                Color = (cue as IHeaderCue)?.HeaderAction?.Color,
                Destination = document?.Destination ?? OutputDestination.Primary,
                PCOItemID = (cue as PCOCueBase)?.PCOItemID,
                Attachment = (cue as PCOCueBase)?.Attachment
            };
        }

        internal static IPlaylist<ProPresenterCue> FromRecord(PlaylistRecord record, bool keepIDs)
        {
            var id = keepIDs ? record.ID : Guid.NewGuid();
            // Only Folder becomes a folder and only Shared becomes a PCO playlist; any other type
            // is read back as a general playlist.
            if (record.Type == PlaylistType.Folder)
            {
                var folder = new GeneralGroupPlaylist { ID = id, Name = record.Name };
                record.Children?.ForEach(c => folder.InsertChild(folder.Count, FromRecord(c, keepIDs)));
                return folder;
            }
            LibraryPlaylistBase playlist = record.Type == PlaylistType.Shared ? new PCOPlaylist { PCOPlan = record.Plan } : new GeneralPlaylist();
            playlist.ID = id;
            playlist.Name = record.Name;
            // Every item of a PCO playlist is rebuilt as a PCOPlanCue, whatever its kind.
            record.Items?.ForEach(i => playlist.Items.Add(FromRecord(i, keepIDs, playlist is PCOPlaylist)));
            foreach (var cue in playlist.Items.OfType<PCOCueBase>())
            {
                // The plan item is found again by ID; it stays null when the plan or that item is
                // gone.
                cue.PCOItem = record.Plan?.Items.FirstOrDefault(i => i.ID == cue.PCOItemID);
            }
            return playlist;
        }

        private static ProPresenterCue FromRecord(ItemRecord record, bool keepIDs, bool pco)
        {
            // The library is searched only for a document or placeholder with a path and no media
            // type. For example, Document with path "Songs/A.pro" and media type Unknown is looked
            // up, but a Media record never is.
            var document = record.Path == null || record.MediaType != MediaType.Unknown || record.Kind is not (CueType.Document or CueType.Placeholder) ? null : DataVault.LibraryCollection.FindDocument(new RelativePath(record.Path), out _);
            ProPresenterCue cue;
            if (pco)
            {
                cue = new PCOPlanCue
                {
                    PCOItemID = record.PCOItemID,
                    Attachment = record.Attachment,
                    DocumentAction = document == null ? null : new DocumentAction { Presentation = document.DocumentAction.Presentation, Destination = record.Destination },
                    MediaAction = record.Kind == CueType.Media ? new MediaAction { Media = Media(record) } : null,
                    HeaderAction = record.Kind == CueType.Header ? new HeaderAction { Color = record.Color ?? default } : null
                };
            }
            else
            {
                cue = record.Kind switch
                {
                    CueType.Header => new HeaderCue { HeaderAction = { Color = record.Color ?? default } },
                    CueType.Placeholder => Placeholder(document, record),
                    CueType.Media => new MediaCue(new MediaAction { Media = Media(record) }),
                    _ => document != null ? new DocumentCue(document.DocumentAction.Presentation, true, false) { DocumentAction = { Destination = record.Destination } } : new UnlinkedDocumentCue(new RelativePath(record.Path ?? string.Empty))
                };
            }
            // IDs are kept when reading the file and renewed when copying, so two copies never
            // share a cue ID.
            cue.ID = keepIDs ? record.ID : Guid.NewGuid();
            cue.Name = record.Name;
            cue.IsHidden = record.IsHidden;
            return cue;
        }

        private static PlaceholderCue Placeholder(DocumentCue document, ItemRecord record)
        {
            var cue = new PlaceholderCue();
            // A linked document wins over media; with neither, the placeholder stays empty.
            if (document != null)
            {
                cue.PlaceholderAction.LinkDocument(document.DocumentAction.Presentation);
            }
            else if (record.MediaType != MediaType.Unknown)
            {
                cue.PlaceholderAction.LinkMedia(Media(record));
            }
            return cue;
        }

        private static MediaBase Media(ItemRecord record)
        {
            // No path means no media, so the media cue or placeholder is left without any.
            if (record.Path == null)
            {
                return null;
            }
            // Audio becomes AudioMedia; every other media type, Unknown included, becomes
            // VisualMedia.
            MediaBase media = record.MediaType == MediaType.Audio ? new AudioMedia() : new VisualMedia();
            media.MediaType = record.MediaType;
            media.UpdateSource(record.Path);
            return media;
        }
    }
}

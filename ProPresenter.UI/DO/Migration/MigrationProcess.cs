/*
 * Finds folders of .pro6 files and copies their slides into the program's libraries.
 * RefreshFolders fills Libraries so the user can pick entries through ShouldImport. StartMigration
 * lists the chosen files on the calling thread, then reads each file on a background task. It
 * hands each result back to the caller's SynchronizationContext, which adds it to a DataVault
 * library and moves the progress forward. AbortMigration sets a flag that the task checks between
 * files.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Pro.Common.Components;
using Pro.Common.Logging;
using ProPresenter.DO.Librarian;
using ProPresenter.DO.Presentation;
using ProPresenter.DO.Slide.Custom;
using ProPresenterCore.ProCore.Interop;

namespace ProPresenter.DO.Migration
{
    /// <summary>
    /// Brings ProPresenter 6 libraries over: each folder of .pro6 files under the ProPresenter 6 folder
    /// becomes a library of that name, each file a presentation with a slide per ProPresenter 6 slide.
    /// </summary>
    public class MigrationProcess : NotifyPropertyChangedBase
    {
        /// <summary>
        /// Runs from 0 to 100 and is only set inside OnCaller, so bound views see it change on the
        /// caller's thread.
        /// </summary>
        private double _completedPercentage;
        /// <summary>
        /// Volatile because the caller's thread writes it and the background loop reads it. After
        /// an abort, the loop still finishes the file it is on before it stops.
        /// </summary>
        private volatile bool _aborted;

        public MigrationLibraryCollection Libraries { get; } = new MigrationLibraryCollection();

        public bool Pro6Available => Libraries.Count > 0;

        public double CompletedPercentage
        {
            get => _completedPercentage;
            private set => SetValue(nameof(CompletedPercentage), ref _completedPercentage, value);
        }

        /// <summary>Raised once every chosen library is in (not after an abort).</summary>
        public event Action MigrateComplete;

        /// <summary>Looks again for ProPresenter 6 libraries in the folder that the import settings name.</summary>
        public void RefreshFolders()
        {
            Libraries.Clear();
            var root = Preferences.Import.Settings.ProPresenter6Folder;
            if (string.IsNullOrEmpty(root) || !Directory.Exists(root))
            {
                return;
            }
            // The root itself counts as a library if it holds .pro6 files directly. Only a
            // folder's own files count, not those in its subfolders.
            foreach (var folder in new[] { root }.Concat(Directory.GetDirectories(root, "*", SearchOption.AllDirectories)))
            {
                if (Directory.EnumerateFiles(folder, "*.pro6").Any())
                {
                    // The name is only the last folder segment, so two nested folders with the
                    // same name become two entries that later fill the same library.
                    Libraries.Add(new MigrationLibrary(Path.GetFileName(folder.TrimEnd(Path.DirectorySeparatorChar)), folder));
                }
            }
        }

        /// <summary>Migrates the chosen libraries in the background; the library changes happen on the caller's thread.</summary>
        public void StartMigration(bool silent, bool playlists, bool mediaBin, bool audioBin, bool settingsSupportFiles, ProCoreInstance proCore, Controller.OutputConfiguration outputConfiguration)
        {
            _aborted = false;
            CompletedPercentage = 0;
            // Captured before Task.Run. With no context, OnCaller runs actions on the background
            // thread instead.
            var context = SynchronizationContext.Current;
            void OnCaller(Action action)
            {
                if (context == null)
                    action();
                else
                    context.Send(_ => action(), null);
            }

            // Built before the task starts, so the background code never reads Libraries. If
            // nothing is chosen, the list is empty and the task goes straight to completion.
            var files = Libraries.Where(l => l.ShouldImport).SelectMany(l => Directory.GetFiles(l.Folder, "*.pro6").Select(f => (Library: l.Name, File: f))).ToList();
            Task.Run(() =>
            {
                for (var i = 0; i < files.Count && !_aborted; i++)
                {
                    var presentation = Read(files[i].File);
                    // Send blocks until the action has run. That matters because the lambda
                    // captures the loop variable i; an asynchronous post could see a later i.
                    OnCaller(() =>
                    {
                        if (presentation != null)
                        {
                            FindOrAddLibrary(files[i].Library).Add(presentation);
                        }
                        // For example, with 4 files, finishing the second gives 100 * 2 / 4 = 50.
                        // A file that failed to read still advances the progress.
                        CompletedPercentage = 100.0 * (i + 1) / files.Count;
                    });
                }
                if (!_aborted)
                {
                    OnCaller(() =>
                    {
                        // Setting it to 100 here also covers an empty file list, where the loop
                        // never updated it.
                        CompletedPercentage = 100;
                        MigrateComplete?.Invoke();
                    });
                }
            });
        }

        public void AbortMigration()
        {
            _aborted = true;
        }

        private static Library FindOrAddLibrary(string name)
        {
            // Matching is by exact name, so an existing library of that name receives the
            // presentations.
            var library = DataVault.LibraryCollection.FirstOrDefault(l => l.Name == name);
            if (library == null)
            {
                library = new Library(name);
                DataVault.LibraryCollection.Add(library);
            }
            return library;
        }

        /// <summary>A presentation of the .pro6 document: a slide per RVDisplaySlide with its text, named by its label or text.</summary>
        private static PresentationBase Read(string file)
        {
            try
            {
                var presentation = new CustomPresentation { Name = Path.GetFileNameWithoutExtension(file) };
                foreach (var slide in XDocument.Load(file).Descendants("RVDisplaySlide"))
                {
                    // Takes the first non-empty PlainText attribute found anywhere under the
                    // slide. Its value is decoded as base64 of UTF-8 text.
                    var text = slide.Descendants().Select(e => (string)e.Attribute("PlainText")).FirstOrDefault(t => !string.IsNullOrEmpty(t));
                    if (text != null)
                    {
                        text = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(text));
                    }
                    var label = (string)slide.Attribute("label");
                    var cue = presentation.AddCue();
                    // The slide's label is used if present. Otherwise the decoded text, then an
                    // empty string.
                    cue.Name = string.IsNullOrEmpty(label) ? text ?? string.Empty : label;
                    if (text != null)
                    {
                        ((CustomSlide)cue.SlideAction.Slide).SetText(text);
                    }
                }
                return presentation;
            }
            catch (Exception ex) when (ex is System.Xml.XmlException || ex is FormatException || ex is IOException || ex is UnauthorizedAccessException)
            {
                // Returning null makes the caller skip the file. Exceptions of other types are not
                // caught here.
                Log.Warning("Could not migrate {0}: {1}", file, ex.Message);
                return null;
            }
        }
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Pro.Common.Logging;
using ProPresenter.DO.Cues;

namespace ProPresenter.DO.OutputConfiguration
{
    /// <summary>The layout each stage screen shows.</summary>
    public class StageScreenLayoutMap : IEnumerable<KeyValuePair<ScreenArrangementBase, SlideCue>>
    {
        private readonly List<KeyValuePair<ScreenArrangementBase, SlideCue>> _map = new List<KeyValuePair<ScreenArrangementBase, SlideCue>>();

        public void AssignScreen(ScreenArrangementBase screen, SlideCue layout)
        {
            _map.RemoveAll(p => p.Key.ID == screen.ID);
            _map.Add(new KeyValuePair<ScreenArrangementBase, SlideCue>(screen, layout));
            Changed?.Invoke();
        }

        public IEnumerator<KeyValuePair<ScreenArrangementBase, SlideCue>> GetEnumerator() => _map.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>Raised after a screen's layout was set or its entry removed.</summary>
        public event Action Changed;

        /// <summary>Forgets the screen (it was removed from the stage screens).</summary>
        public void RemoveEntry(ScreenArrangementBase screen)
        {
            if (_map.RemoveAll(p => p.Key.ID == screen.ID) > 0)
            {
                Changed?.Invoke();
            }
        }

        public static string FilePath => Path.Combine(CommonPaths.Configuration, "StageScreenLayouts.json");

        /// <summary>
        /// Reads the map from its file; it saves itself on each change. Each screen is the stage screen of that ID
        /// when there is one; a layout no longer there becomes the first layout.
        /// </summary>
        public static StageScreenLayoutMap Load()
        {
            var map = new StageScreenLayoutMap();
            try
            {
                if (File.Exists(FilePath))
                {
                    var layouts = DataVault.StagePresentation.Layouts.ToList();
                    foreach (var entry in JsonSerializer.Deserialize<List<Entry>>(File.ReadAllText(FilePath)))
                    {
                        var screen = OutputVault.StageScreenArrangementCollection.FirstOrDefault(s => s.ID == entry.ScreenID)
                                     ?? new ScreenArrangementBase { ID = entry.ScreenID, Name = entry.ScreenName };
                        map.AssignScreen(screen, layouts.FirstOrDefault(l => l.ID == entry.LayoutID) ?? layouts.FirstOrDefault());
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Warning("Could not read {0}: {1}", FilePath, ex.Message);
            }
            map.Changed += map.Save;
            return map;
        }

        public void Save()
        {
            Directory.CreateDirectory(CommonPaths.Configuration);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(_map.Select(p => new Entry(p.Key.ID, p.Key.Name, p.Value?.ID)).ToList()));
        }

        private record Entry(Guid ScreenID, string ScreenName, Guid? LayoutID);
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Pro.Common.Logging;
using ProPresenter.DO.OutputConfiguration;

namespace ProPresenter.DO.Output
{
    public partial class OutputConfiguration
    {
        private StageScreenLayoutMap _stageScreenLayoutMap;

        public static string StageScreenLayoutMapFile => Path.Combine(CommonPaths.Configuration, "StageScreenLayouts.json");

        /// <summary>The layout each stage screen shows: read from its file on first use, saved on each change.</summary>
        public StageScreenLayoutMap StageScreenLayoutMap => _stageScreenLayoutMap ??= LoadStageScreenLayoutMap();

        public void SaveStageScreenLayoutMap()
        {
            var entries = _stageScreenLayoutMap.Select(p => new StageScreenLayoutEntry(p.Key.ID, p.Key.Name, p.Value?.ID)).ToList();
            Directory.CreateDirectory(CommonPaths.Configuration);
            File.WriteAllText(StageScreenLayoutMapFile, JsonSerializer.Serialize(entries));
        }

        /// <summary>Reads the map: each screen is the stage screen of that ID when there is one; a layout no longer there becomes the first layout.</summary>
        private StageScreenLayoutMap LoadStageScreenLayoutMap()
        {
            var map = new StageScreenLayoutMap();
            try
            {
                if (File.Exists(StageScreenLayoutMapFile))
                {
                    var layouts = DataVault.StagePresentation.Layouts.ToList();
                    foreach (var entry in JsonSerializer.Deserialize<List<StageScreenLayoutEntry>>(File.ReadAllText(StageScreenLayoutMapFile)))
                    {
                        var screen = OutputVault.StageScreenArrangementCollection.FirstOrDefault(s => s.ID == entry.ScreenID)
                                     ?? new ScreenArrangementBase { ID = entry.ScreenID, Name = entry.ScreenName };
                        map.AssignScreen(screen, layouts.FirstOrDefault(l => l.ID == entry.LayoutID) ?? layouts.FirstOrDefault());
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Warning("Could not read {0}: {1}", StageScreenLayoutMapFile, ex.Message);
            }
            _stageScreenLayoutMap = map;
            map.Changed += SaveStageScreenLayoutMap;
            return map;
        }

        private record StageScreenLayoutEntry(Guid ScreenID, string ScreenName, Guid? LayoutID);
    }
}

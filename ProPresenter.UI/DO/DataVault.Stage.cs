using System;
using System.IO;
using System.Text.Json;
using Pro.Common.Logging;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Presentation;
using ProPresenter.DO.Slide.Custom;

namespace ProPresenter.DO
{
    public static partial class DataVault
    {
        private static StagePresentation _stagePresentation;

        public static string StagePresentationFile => Path.Combine(CommonPaths.Stage, "StageLayouts.json");

        /// <summary>The stage layouts, read from their file on first use (one blank layout when there is none) and saved on each change.</summary>
        public static StagePresentation StagePresentation => _stagePresentation ??= LoadStagePresentation();

        public static void SaveStagePresentation()
        {
            Directory.CreateDirectory(CommonPaths.Stage);
            File.WriteAllText(StagePresentationFile, JsonSerializer.Serialize(_stagePresentation));
        }

        private static StagePresentation LoadStagePresentation()
        {
            StagePresentation stage = null;
            var unreadable = false;
            try
            {
                if (File.Exists(StagePresentationFile))
                {
                    stage = JsonSerializer.Deserialize<StagePresentation>(File.ReadAllText(StagePresentationFile));
                }
            }
            catch (Exception ex)
            {
                Log.Warning("Could not read {0}: {1}", StagePresentationFile, ex.Message);
                unreadable = true;
            }
            if (stage == null)
            {
                stage = new StagePresentation { Name = "Stage" };
                var layout = new SlideCue { Name = "Default" };
                // The blank slide takes the new document's size, so the default layout matches it.
                layout.SlideAction.Slide = new CustomSlide { Size = stage.Size };
                stage.ArrangementGroups.Add(new CueGroup { Cues = { layout } });
                // Called by hand because this document was built in code, not deserialized.
                stage.OnDeserialized();
            }
            if (!unreadable)
            {
                stage.UndoStack.Changed += SaveStagePresentation;
            }
            return stage;
        }
    }
}

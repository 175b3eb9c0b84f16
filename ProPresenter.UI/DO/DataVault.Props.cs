/*
 * Loads the props document from Props.json in the props folder on first use and writes it back
 * whenever its undo stack changes. A missing file, or one that holds JSON null, yields a new
 * document named Props that is hooked to saving. When reading throws, that new document is
 * returned without the save hook.
 */
using System;
using System.IO;
using System.Text.Json;
using Pro.Common.Logging;
using ProPresenter.DO.Presentation;

namespace ProPresenter.DO
{
    public static partial class DataVault
    {
        private static PropsPresentation _propsPresentation;

        public static string PropsFile => Path.Combine(CommonPaths.Props, "Props.json");

        /// <summary>The props document, read from its file on first use and saved on each change.</summary>
        public static PropsPresentation PropsPresentation => _propsPresentation ??= LoadPropsPresentation();

        public static void SavePropsPresentation()
        {
            // Creates the folder first so that a first save does not fail.
            Directory.CreateDirectory(CommonPaths.Props);
            File.WriteAllText(PropsFile, JsonSerializer.Serialize(_propsPresentation));
        }

        private static PropsPresentation LoadPropsPresentation()
        {
            var props = new PropsPresentation { Name = "Props" };
            try
            {
                if (File.Exists(PropsFile))
                {
                    props = JsonSerializer.Deserialize<PropsPresentation>(File.ReadAllText(PropsFile)) ?? props;
                }
            }
            catch (Exception ex)
            {
                Log.Warning("Could not read {0}: {1}", PropsFile, ex.Message);
                return props;
            }
            // Saves the whole document on each undo-stack change, so edits last without a separate
            // save.
            props.UndoStack.Changed += SavePropsPresentation;
            return props;
        }
    }
}

using System;
using ProPresenter.DO.Import;

namespace ProPresenter.DO.Export
{
    /// <summary>What exports ask of the views: who shows an export's progress while it runs.</summary>
    public static class ExportPrompt
    {
        private static Action<ExportProcess> _exportStarted;

        /// <summary>Sets who shows an export's progress (the menu layout's export progress window).</summary>
        public static void SetExportStarted(Action<ExportProcess> started) => _exportStarted = started;

        internal static void Run(ExportProcess process, Action export) => ImportPrompt.RunWithProgress(export, _exportStarted == null ? null : () => _exportStarted(process));
    }
}

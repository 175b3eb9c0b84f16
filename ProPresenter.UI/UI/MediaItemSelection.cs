using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using Pro.UI.Components;
using ProPresenter.DO.Cues;
using ProPresenter.DO.InputActionMap;

namespace ProPresenter.UI
{
    /// <summary>The selected items of the media and audio bins' lists: kept in their playlist VM's selection, and inspected.</summary>
    internal static class MediaItemSelection
    {
        /// <summary>Takes the list's change of selection into the selection kept.</summary>
        public static void Update(ObservableCollection<MediaCue> selected, SelectionChangedEventArgs e)
        {
            e.RemovedItems.OfType<MediaCue>().ToList().ForEach(c => selected.Remove(c));
            e.AddedItems.OfType<MediaCue>().ToList().ForEach(selected.Add);
        }

        /// <summary>Opens the media inspector on the items, through the main window's command.</summary>
        public static void Inspect(IEnumerable<MediaCue> items)
        {
            InputActions.Instance.ProCommon.OpenMediaInspector.BindCommand.Execute(new CueInspector.InspectorParameter(items.ToList()));
        }
    }
}

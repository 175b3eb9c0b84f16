using System.Collections.Generic;
using ProPresenter.DO.Actions;

namespace ProPresenter.ViewModels
{
    /// <summary>The media actions of dropped items (media cues, files, a media type).</summary>
    public interface IMediaActionProvider
    {
        IEnumerable<MediaAction> GetActions();

        /// <summary>The actions by group (the folder the files are in).</summary>
        IEnumerable<(string group, IEnumerable<MediaAction> actions)> GetGroupedActions();
    }
}

using System;
using System.Collections.Generic;

namespace ProPresenter.DO.Media
{
    /// <summary>Gets media for the caller: chosen by the user, or from files.</summary>
    public interface IMediaProvider
    {
        void GetMedia(Action<MediaBase> mediaCallback);

        void GetMedia(IEnumerable<string> files, Action<MediaBase> mediaCallback);
    }
}

using System.Collections.Generic;

namespace ProPresenter.ViewModels
{
    /// <summary>The clipboards the editor pastes from: the program's own (items) and the system's (images).</summary>
    public interface IClipboardProvider
    {
        bool ContainsData<T>();

        bool ContainsImage();

        IEnumerable<T> GetData<T>();

        void SetData<T>(T data);

        /// <summary>The clipboard's image saved to a file; null when there is none.</summary>
        string GetImage();
    }
}

using System.ComponentModel;
using Pro.Common.Components.Reversibility;

namespace ProPresenter.DO.Slide.Links
{
    /// <summary>Live content a shape's fill link shows.</summary>
    public interface ILinkedFillObject : INotifyPropertyChanged
    {
        LinkedFillType LinkedFillType { get; }

        UndoStack UndoStack { get; set; }
    }
}

// Placeholders for types other branches own; the lead deletes this file at merge.
// - ProPresenter.ViewModels.ShapeInspectorVM: branch `shape` (src/root/ProPresenter/ViewModels/ShapeInspectorVM.cs)
// Its constructor, SetMediaProvider and the EditMode/SelectedSlide state the editors set do nothing here,
// so that the editors can be built until those land.
using System;
using System.Collections.ObjectModel;
using Pro.Common.Components;
using Pro.Editor;
using ProPresenter.Controller.Outputs;
using ProPresenter.DO;
using ProPresenter.DO.LiveVideo;
using ProPresenter.DO.Media;
using ProPresenter.DO.Slide.Custom;
using ProPresenter.UI.Commands;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.ViewModels
{
    public class ShapeInspectorVM : NotifyPropertyChangedBase, IShapeInspectorVM
    {
        public ShapeInspectorVM(ssAPIOutput output, ObservableCollection<ICanvasElement> selectedElements)
        {
        }

        public CustomSlide SelectedSlide { get; set; }

        public EditMode EditMode { get; set; }

        public event Action<LiveVideoInput> OpenLiveVideoSetup { add => throw new NotImplementedException(); remove => throw new NotImplementedException(); }

        public void SetMediaProvider(IMediaProvider mediaProvider)
        {
        }
    }
}

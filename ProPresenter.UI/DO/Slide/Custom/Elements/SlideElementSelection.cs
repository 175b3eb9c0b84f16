using System.Collections.ObjectModel;
using Pro.Common.Collections;
using Pro.Editor;

namespace ProPresenter.DO.Slide.Custom.Elements
{
    public static class SlideElementSelection
    {
        /// <summary>The selected slide elements of a canvas selection, kept in step with it both ways.</summary>
        public static ObservableCollection<SlideElementBase> ConvertTwoWay(this ObservableCollection<ICanvasElement> selection) =>
            selection.ConvertTwoWay<ICanvasElement, SlideElementBase>();
    }
}

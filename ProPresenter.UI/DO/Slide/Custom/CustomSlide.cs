using System.Collections.ObjectModel;
using ProPresenter.DO.Slide.Custom.Elements;

namespace ProPresenter.DO.Slide.Custom
{
    /// <summary>A slide made of elements the user places.</summary>
    public partial class CustomSlide : SlideBase
    {
        private ObservableCollection<SlideElementBase> _elements;
        public ObservableCollection<SlideElementBase> Elements { get => _elements ??= Track(new ObservableCollection<SlideElementBase>()); set => _elements = Track(value); }

        public void AddElement(SlideElementBase element)
        {
            element.UndoStack = UndoStack;
            Elements.Add(element);
            UndoStack?.Record(() => Elements.Remove(element), () => Elements.Add(element));
        }
    

        private Builds.BuildCollection _builds;

        /// <summary>The builds of the slide's elements, in the order they run.</summary>
        [System.Text.Json.Serialization.JsonIgnore]
        public Builds.BuildCollection Builds => _builds ??= new Builds.BuildCollection(this);

        private ChordChart _chordChart;

        /// <summary>The chord chart shown with the slide: an image, or a page of a PDF.</summary>
        public ChordChart ChordChart
        {
            get => _chordChart;
            set => Change(ref _chordChart, value, v => ChordChart = v);
        }

        public void ChangeChordChart(string filePath, int pageNumber = 0) => ChordChart = new ChordChart(filePath, pageNumber);

        public void RemoveChordChart() => ChordChart = null;
    }
}

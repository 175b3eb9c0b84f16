using System.Collections.ObjectModel;
using System.Linq;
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

        private System.Collections.Generic.List<Builds.SavedBuild> _savedBuilds;

        /// <summary>The builds as saved, in their order: each names its element by ID.</summary>
        public System.Collections.Generic.List<Builds.SavedBuild> SavedBuilds
        {
            get => Builds.OfType<Builds.Build>().Select(b => new Builds.SavedBuild(b.Element.ID, b.IsBuildIn, b.Start, b.Delay, b.SelectedTransition)).ToList();
            set => _savedBuilds = value;
        }

        /// <summary>Once read from a file, the saved builds go to the elements they name again.</summary>
        private void RestoreBuilds()
        {
            foreach (var saved in _savedBuilds ?? new System.Collections.Generic.List<Builds.SavedBuild>())
            {
                if (Elements.FirstOrDefault(e => e.ID == saved.ElementID) is SlideElementBase element)
                {
                    Builds.Attach(new Builds.Build(element, saved.IsBuildIn, saved.SelectedTransition) { Start = saved.Start, Delay = saved.Delay });
                }
            }
            _savedBuilds = null;
        }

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

using System.Linq;
using System.Text.Json.Serialization;
using ProPresenter.DO.Slide.Custom.Elements;

namespace ProPresenter.DO.Slide.Custom
{
    public partial class CustomSlide : IJsonOnDeserialized
    {
        /// <summary>Once read from a file, the element links and the builds find the elements they name.</summary>
        void IJsonOnDeserialized.OnDeserialized()
        {
            Elements.OfType<ClosedBezierPath>().ToList().ForEach(p => p.FindLinkedElements(id => Elements.FirstOrDefault(e => e.ID == id)));
            RestoreBuilds();
        }

        private string _notes = string.Empty;

        /// <summary>The slide's notes, which the notes links show.</summary>
        public string Notes
        {
            get => _notes;
            set => Change(ref _notes, value ?? string.Empty, v => Notes = v);
        }
    }
}

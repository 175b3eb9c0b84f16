using System.IO;

namespace ProPresenter.DO.Slide.Custom
{
    /// <summary>A chord chart file of a slide; PageNumber is the PDF page (0 for an image).</summary>
    public record ChordChart(string FilePath, int PageNumber)
    {
        public bool IsValid => File.Exists(FilePath);
    }
}

using System.IO;
using Microsoft.Office.Interop.PowerPoint;
using ProPresenter.DO.Media;
using ProPresenter.DO.Presentation;
using ProPresenter.DO.Slide.Custom;
using ProPresenter.DO.Slide.Custom.Elements.Fills;
using ProPresenter.DO.Slide.Custom.Elements.Shapes;

namespace ProPresenter.DO.PowerPoint
{
    public static class PowerPointHelper
    {
        /// <summary>Whether PowerPoint is installed, so that PowerPoint files can be imported without the viewer.</summary>
        public static bool IsPowerPointInstalled() => !string.IsNullOrEmpty(PowerPointInstallation.InstalledVersion);

        /// <summary>A presentation of the PowerPoint file: a slide per PowerPoint slide, filled with its image (kept in the imported media).</summary>
        public static CustomPresentation Import(string file, string name)
        {
            var presentation = new CustomPresentation { Name = name };
            var folder = Path.Combine(CommonPaths.Base, "Media", "Imported", name);
            foreach (var image in PresentationImages.SaveAs(file, folder, (int)presentation.Size.X, (int)presentation.Size.Y))
            {
                var slide = (CustomSlide)presentation.AddCue().SlideAction.Slide;
                slide.Elements.Add(new RectangleShape { Size = slide.Size, Fill = new MediaFill { Media = (VisualMedia)MediaHelper.CreateMedia(image) } });
            }
            return presentation;
        }
    }
}

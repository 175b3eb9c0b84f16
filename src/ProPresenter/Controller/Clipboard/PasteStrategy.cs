/*
 * Decides what can be pasted from the clipboard onto a slide and produces the elements to paste.
 * Element data on the clipboard is cloned and filtered through one rule, which depends on the
 * current EditMode. An image path on the clipboard is turned into a rectangle with a media fill.
 * Slide pasting uses the same element rule, applied to every element of every slide, and then
 * passes the paste to ClipboardManagerHelper.
 */
using ProPresenter.DO;
using ProPresenter.DO.Slide.Custom.Elements;
using ProPresenter.DO.Slide.Custom.Elements.Fills;
using ProPresenter.DO.Slide.Custom.Elements.Shapes;
using ProPresenter.DO.Slide.Links;
using Pro.Common.Collections;
using Pro.Common.Components;
using Pro.Common.Components.Reversibility;
using ProPresenter.UI;
using System.Collections.Generic;
using System.Linq;

namespace ProPresenter.ViewModels
{
    public class PasteStrategy : IPasteStrategy
    {
        /// <summary>
        /// Set by the caller before any check runs, because IsPasteable switches on it for linked
        /// bezier paths.
        /// </summary>
        public EditMode EditMode { get; set; }
        private readonly IClipboardProvider _clipboardProvider;

        public PasteStrategy(IClipboardProvider clipboardProvider = null)
        {
            _clipboardProvider = clipboardProvider ?? new ClipboardProvider();
        }

        public bool CanPasteElements()
        {
            // && binds tighter than ||, so this reads provider present AND (pasteable element data
            // OR an image). A single pasteable element is enough here.
            return _clipboardProvider != null &&
                  (_clipboardProvider.ContainsData<SlideElementBase>() &&
                  _clipboardProvider.GetData<SlideElementBase>().CloneItems().Any(IsPasteable) ||
                  _clipboardProvider.ContainsImage());
        }

        public IEnumerable<SlideElementBase> GetPastableItems()
        {
            var fromData = _clipboardProvider?.GetData<SlideElementBase>()
                                             ?.CloneItems()
                                             .Where(IsPasteable);
            // The image is used only when GetData returns null. A non-null result is returned even
            // if filtering leaves it empty.
            return fromData ?? GetClipboardImage();
        }

        /// <summary>
        /// This is an iterator, so the clipboard image is read only when the caller enumerates the
        /// result. It yields nothing when there is no image path.
        /// </summary>
        private IEnumerable<SlideElementBase> GetClipboardImage()
        {
            var image = _clipboardProvider?.GetImage();
            if (string.IsNullOrEmpty(image))
            {
                yield break;
            }

            yield return new RectangleShape
            {
                Fill = new MediaFill
                {
                    Media = new ProPresenter.DO.Media.VisualMedia(new Pro.DO.Storage.RelativePath(image, false)),
                },
            };
        }

        /// <summary>
        /// Any element other than a ClosedBezierPath, and a path with neither a fill nor a text
        /// link object, is always pasteable. Only linked paths depend on the mode.
        /// </summary>
        private bool IsPasteable(SlideElementBase element)
        {
            if (!(element is ClosedBezierPath path) ||
               (path.FillLink.LinkedObject == null &&
                path.TextLink.LinkedObject == null))
            {
                return true;
            }

            switch (EditMode)
            {
                case EditMode.Background:
                case EditMode.Border:
                case EditMode.Custom:
                case EditMode.Stream:
                case EditMode.Text:
                    // In editing modes, a path is refused only when its text link points at the
                    // current CCLI song.
                    return !IsCCLILinked(path.TextLink.LinkedObject);
                case EditMode.Link:
                    return true;
                case EditMode.Behavior:
                    // Behavior mode rejects a path if either of its links is enabled.
                    return !path.TextLink.IsEnabled && !path.FillLink.IsEnabled;
                default:
                    // Any EditMode value not listed here throws. This affects every check that
                    // reaches a linked path.
                    throw new System.Exception("Unknown edit mode");
            }
        }

        private bool IsCCLILinked(ILinkedTextObject linkedObject)
        {
            if (linkedObject == null)
            {
                return false;
            }

            return linkedObject.LinkedTextType == LinkedTextType.CurrentCCLISong;
        }

        public bool CanPasteSlides<I>(System.Func<I, IEnumerable<SlideElementBase>> convert) where I : ICloneable<I>
        {
            // Unlike CanPasteElements, every element of every converted item must pass.
            return ClipboardManagerHelper.CanPasteIntoCollection<I>() && ClipboardManagerHelper.GetPasteableItems<I>().SelectMany(convert).All(IsPasteable);
        }

        public IEnumerable<I> PasteSlides<T, I>(T collection, int index) where T : ICutPasteCollection<I> where I : ICloneable<I>
        {
            return ClipboardManagerHelper.PasteIntoCollection<T, I>(collection, index);
        }
    }
}

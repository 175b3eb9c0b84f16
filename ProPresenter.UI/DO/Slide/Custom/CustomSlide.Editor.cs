using System.Collections.Generic;
using System.Linq;
using Pro.Common.Components.Reversibility;
using Pro.Common.Mathematics;
using Pro.Editor.Canvas.Snapping.Lines;
using ProPresenter.DO.Slide.Custom.Elements;

namespace ProPresenter.DO.Slide.Custom
{
    public partial class CustomSlide
    {
        /// <summary>How far a duplicate is moved from its original, when asked to.</summary>
        private const double DuplicateOffset = 20.0;

        /// <summary>The guides the user placed on the slide.</summary>
        public StaticSLCollection StaticGuides { get; set; } = new StaticSLCollection();

        /// <summary>Adds a copy of each element above the others (moved down and right when offset); one undo step.</summary>
        public IEnumerable<SlideElementBase> DuplicateElements(IEnumerable<SlideElementBase> elements, bool offset)
        {
            var copies = elements.Select(e => e.Clone()).ToList();
            InCommit(UndoActionTypes.Duplicate, () => copies.ForEach(c =>
            {
                if (offset)
                {
                    c.Position += new Vector2<double>(DuplicateOffset);
                }
                AddElement(c);
            }));
            return copies;
        }

        /// <summary>Removes the elements; one undo step, whose undo puts each back where it was.</summary>
        public void RemoveElements(IEnumerable<SlideElementBase> elements, bool keepSelection)
        {
            var removed = elements.Where(Elements.Contains).Select(e => (Element: e, Index: Elements.IndexOf(e))).OrderBy(p => p.Index).ToList();
            InCommit(UndoActionTypes.Delete, () =>
            {
                removed.ForEach(p => Elements.Remove(p.Element));
                UndoStack?.Record(() => removed.ForEach(p => Elements.Insert(p.Index, p.Element)), () => removed.ForEach(p => Elements.Remove(p.Element)));
            });
        }

        /// <summary>A cue that shows the slide, as the editor triggers it.</summary>
        public Cues.SlideCue ToCue()
        {
            var cue = new Cues.SlideCue();
            cue.SlideAction.Slide = this;
            return cue;
        }

        private void InCommit(UndoActionTypes type, System.Action change)
        {
            UndoStack?.BeginCommit(type.ToAction());
            change();
            UndoStack?.EndCommit();
        }
    }
}

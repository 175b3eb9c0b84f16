using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ProPresenter.DO.Slide.Custom.Elements
{
    /// <summary>Orders a slide's elements: the first is drawn at the bottom, the last on top.</summary>
    public static class ElementOrdonnance
    {
        /// <summary>Moves the selected elements one step or all the way up or down, keeping their order among themselves.</summary>
        public static void ChangeElementZOrder(ObservableCollection<SlideElementBase> elements, IEnumerable<SlideElementBase> selected, ZOrderDirection direction)
        {
            var chosen = elements.Where(selected.Contains).ToList();
            switch (direction)
            {
                case ZOrderDirection.BringToTop:
                    chosen.ForEach(e => elements.Move(elements.IndexOf(e), elements.Count - 1));
                    break;
                case ZOrderDirection.MoveToBottom:
                    for (var i = 0; i < chosen.Count; i++)
                    {
                        elements.Move(elements.IndexOf(chosen[i]), i);
                    }
                    break;
                case ZOrderDirection.BringUp:
                    for (var i = chosen.Count - 1; i >= 0; i--)
                    {
                        var index = elements.IndexOf(chosen[i]);
                        if (index < elements.Count - 1 && !chosen.Contains(elements[index + 1]))
                        {
                            elements.Move(index, index + 1);
                        }
                    }
                    break;
                case ZOrderDirection.MoveDown:
                    foreach (var element in chosen)
                    {
                        var index = elements.IndexOf(element);
                        if (index > 0 && !chosen.Contains(elements[index - 1]))
                        {
                            elements.Move(index, index - 1);
                        }
                    }
                    break;
            }
        }
    }
}

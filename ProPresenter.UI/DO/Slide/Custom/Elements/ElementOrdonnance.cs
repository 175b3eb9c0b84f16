/*
 * Reorders and repositions a slide's elements for the editor. Z-order changes move items within
 * the ObservableCollection itself. Align and distribute compute every new position first and then
 * apply them all through Move. The undo stack used is always that of the first affected element,
 * and when it is null the changes still happen but nothing is recorded.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Pro.Common.Components.Reversibility;
using Pro.Common.Mathematics;

namespace ProPresenter.DO.Slide.Custom.Elements
{
    /// <summary>Orders a slide's elements: the first is drawn at the bottom, the last on top.</summary>
    public static class ElementOrdonnance
    {
        /// <summary>Moves the selected elements one step or all the way up or down, keeping their order among themselves.</summary>
        public static void ChangeElementZOrder(ObservableCollection<SlideElementBase> elements, IEnumerable<SlideElementBase> selected, ZOrderDirection direction)
        {
            // Keeps the chosen elements in drawing order rather than selection order; selected
            // items not on the slide are dropped.
            var chosen = elements.Where(selected.Contains).ToList();
            // This snapshot serves both as the undo target and as the test for whether anything
            // moved.
            var before = elements.ToList();
            switch (direction)
            {
                case ZOrderDirection.BringToTop:
                    // Moving bottom-first keeps their order: with [A,B,C,D] and B,C chosen,
                    // [A,C,D,B] becomes [A,D,B,C].
                    chosen.ForEach(e => elements.Move(elements.IndexOf(e), elements.Count - 1));
                    break;
                case ZOrderDirection.MoveToBottom:
                    for (var i = 0; i < chosen.Count; i++)
                    {
                        // Each chosen element takes the next slot from the bottom: with [A,B,C,D]
                        // and C,D chosen, the result is [C,D,A,B].
                        elements.Move(elements.IndexOf(chosen[i]), i);
                    }
                    break;
                case ZOrderDirection.BringUp:
                    // Walks topmost first and skips an element whose upper neighbour is chosen, so
                    // an adjacent block moves as a unit. With [A,B,C,D] and A,B chosen, the result
                    // is [C,A,B,D]. A block already at the top stays put.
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
                    // Mirror of BringUp: bottom first, never stepping under another chosen
                    // element.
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
            var after = elements.ToList();
            // A move that changed nothing, such as bringing the top element up, leaves no undo
            // entry.
            if (!before.SequenceEqual(after))
            {
                var stack = chosen.FirstOrDefault()?.UndoStack;
                stack?.BeginCommit(UndoActionTypes.ChangeElementZOrder.ToAction());
                stack?.Record(() => Reorder(elements, before), () => Reorder(elements, after));
                stack?.EndCommit();
            }
        }

        /// <summary>
        /// Places order's items at indexes 0, 1, 2 and so on; this needs elements to hold exactly
        /// the same items, because a missing item gives IndexOf -1.
        /// </summary>
        private static void Reorder<T>(ObservableCollection<T> elements, List<T> order)
        {
            for (var i = 0; i < order.Count; i++)
            {
                elements.Move(elements.IndexOf(order[i]), i);
            }
        }

        /// <summary>Aligns an element to an edge or the centre of its slide.</summary>
        public static void AlignElement(SlideElement element, AlignmentType alignment)
        {
            // Aligns within a box from (0,0) to the slide's size. On a 1920-wide slide, a 400-wide
            // element centred gets X = (1920-400)/2 = 760.
            var size = element.Slide?.Size ?? throw new InvalidOperationException("The element is on no slide.");
            Move(new[] { element }, UndoActionTypes.AlignElements, e => Aligned(e, alignment, Vector2<double>.Zero, size));
        }

        /// <summary>Aligns the elements to an edge or the centre of the box around them all.</summary>
        public static void AlignElements(IEnumerable<SlideElement> elements, AlignmentType alignment)
        {
            var list = elements.ToList();
            // Bounding box of all the elements; an empty list throws from Min. Elements at X 100
            // (width 200) and X 500 (width 100) give a box from 100 with width 500, so Right puts
            // the first at X 400.
            var min = new Vector2<double>(list.Min(e => e.Position.X), list.Min(e => e.Position.Y));
            var max = new Vector2<double>(list.Max(e => e.Position.X + e.Size.X), list.Max(e => e.Position.Y + e.Size.Y));
            Move(list, UndoActionTypes.AlignElements, e => Aligned(e, alignment, min, max - min));
        }

        /// <summary>Spaces the elements evenly between the first and the last, across or down.</summary>
        public static void DistributeElements(IEnumerable<SlideElement> elements, DistributionType distribution)
        {
            var across = distribution == DistributionType.Horizontal;
            double start(SlideElement e) => across ? e.Position.X : e.Position.Y;
            double length(SlideElement e) => across ? e.Size.X : e.Size.Y;
            var list = elements.OrderBy(start).ToList();
            // Sorted by start, the span runs from the first start to the farthest end, and the
            // last element is placed so that it ends there. Elements at 0 (length 100), 150
            // (length 50) and 400 (length 100) give a span of 500 and a gap of 125, so the starts
            // are 0, 225 and 400. Overlapping elements can give a negative gap, and Math.Max keeps
            // a single element from dividing by zero.
            var span = list.Max(e => start(e) + length(e)) - start(list[0]);
            var gap = (span - list.Sum(length)) / Math.Max(1, list.Count - 1);
            var next = start(list[0]);
            var starts = new Dictionary<SlideElement, double>();
            foreach (var e in list)
            {
                starts[e] = next;
                next += length(e) + gap;
            }
            Move(list, UndoActionTypes.DistributeElements, e => across ? e.Position with { X = starts[e] } : e.Position with { Y = starts[e] });
        }

        /// <summary>
        /// Changes only one axis; every value other than the first five, Bottom included, aligns to
        /// the bottom edge.
        /// </summary>
        private static Vector2<double> Aligned(SlideElement e, AlignmentType alignment, Vector2<double> origin, Vector2<double> box) => alignment switch
        {
            AlignmentType.Left => e.Position with { X = origin.X },
            AlignmentType.Center => e.Position with { X = origin.X + (box.X - e.Size.X) / 2 },
            AlignmentType.Right => e.Position with { X = origin.X + box.X - e.Size.X },
            AlignmentType.Top => e.Position with { Y = origin.Y },
            AlignmentType.Middle => e.Position with { Y = origin.Y + (box.Y - e.Size.Y) / 2 },
            _ => e.Position with { Y = origin.Y + box.Y - e.Size.Y }
        };

        /// <summary>Moves each element to its new position, all in one undo commit.</summary>
        private static void Move(IReadOnlyCollection<SlideElement> elements, UndoActionTypes undoType, Func<SlideElement, Vector2<double>> position)
        {
            // Every target is computed before any element moves, so no position is read after it
            // has already changed; a duplicate element throws here.
            var positions = elements.ToDictionary(e => e, position);
            var stack = elements.FirstOrDefault()?.UndoStack;
            stack?.BeginCommit(undoType.ToAction());
            foreach (var pair in positions)
            {
                pair.Key.Position = pair.Value;
            }
            stack?.EndCommit();
        }
    }
}

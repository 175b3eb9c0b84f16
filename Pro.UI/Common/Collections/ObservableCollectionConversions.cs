/*
 * Builds views of an observable list: a read-only wrapper, or a list of the source's items of
 * another type that stays in step with the source both ways. The two-way view is kept per source
 * in a weak table, so repeat calls share it while the source lives. Apply replays one list's
 * changes on the other, a flag stops each change echoing back, and Merge decides where the view's
 * items go in the source.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Pro.Common.Collections
{
    /// <summary>Views of an observable list: read-only, or of another item type that writes its changes back.</summary>
    public static class ObservableCollectionConversions
    {
        private static readonly ConditionalWeakTable<object, object> TwoWayViews = new ConditionalWeakTable<object, object>();

        public static ImmutableObservableCollection<T> ConvertImmutable<T>(this ObservableCollection<T> items) => new ImmutableObservableCollection<T>(items);

        /// <summary>The items of the list that are TTarget, as a list that follows the source and changes it in turn; one view per source.</summary>
        public static ObservableCollection<TTarget> ConvertTwoWay<TSource, TTarget>(this ObservableCollection<TSource> source)
        {
            lock (TwoWayViews)
            {
                // A stored view of another item type does not match; the new view below replaces
                // it in the table.
                if (TwoWayViews.TryGetValue(source, out var existing) && existing is ObservableCollection<TTarget> view)
                {
                    return view;
                }
                var target = new ObservableCollection<TTarget>(source.OfType<TTarget>());
                // Set while one list is being made to match the other, so the events that change
                // raises are not sent back.
                var syncing = false;
                void Sync(Action change)
                {
                    if (!syncing)
                    {
                        syncing = true;
                        try { change(); } finally { syncing = false; }
                    }
                }
                // A source change reorders the view after the source's TTarget items, in source
                // order.
                source.CollectionChanged += (s, e) => Sync(() => Apply(target, e, source.OfType<TTarget>()));
                // A view change rewrites the source from Merge, which keeps the other items in
                // their places.
                target.CollectionChanged += (s, e) => Sync(() => Apply(source, e, Merge(source, target)));
                TwoWayViews.AddOrUpdate(source, target);
                return target;
            }
        }

        private static void Apply<T>(ObservableCollection<T> list, NotifyCollectionChangedEventArgs e, IEnumerable<T> all)
        {
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                var items = all.ToList();
                list.Clear();
                items.ForEach(i => list.Add(i));
                return;
            }
            // Drops the old items, then walks the wanted order, inserting missing items and moving
            // misplaced ones: list [a, b] with order [b, c, a] moves b to 0, inserts c at 1 and
            // leaves a at 2.
            e.OldItems?.OfType<T>().ToList().ForEach(i => list.Remove(i));
            var order = all.ToList();
            for (var n = 0; n < order.Count; n++)
            {
                var at = list.IndexOf(order[n]);
                if (at < 0) list.Insert(n, order[n]);
                else if (at != n) list.Move(at, n);
            }
        }

        /// <summary>
        /// Source order, with each TTarget slot filled by the view's items in turn and any view
        /// items left over placed at the end: source [1, a, 2, b] with view [b, a, c] gives [1, b,
        /// 2, a, c]; slots beyond the view's count are dropped.
        /// </summary>
        private static IEnumerable<TSource> Merge<TSource, TTarget>(IEnumerable<TSource> source, IEnumerable<TTarget> target)
        {
            var items = target.OfType<TSource>().ToList();
            var next = 0;
            foreach (var i in source.ToList())
            {
                if (i is not TTarget) yield return i;
                else if (next < items.Count) yield return items[next++];
            }
            foreach (var i in items.Skip(next)) yield return i;
        }
    }
}

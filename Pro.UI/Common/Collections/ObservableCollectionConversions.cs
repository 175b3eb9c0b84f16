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
                if (TwoWayViews.TryGetValue(source, out var existing) && existing is ObservableCollection<TTarget> view)
                {
                    return view;
                }
                var target = new ObservableCollection<TTarget>(source.OfType<TTarget>());
                var syncing = false;
                void Sync(Action change)
                {
                    if (!syncing)
                    {
                        syncing = true;
                        try { change(); } finally { syncing = false; }
                    }
                }
                source.CollectionChanged += (s, e) => Sync(() => Apply(target, e, source.OfType<TTarget>()));
                target.CollectionChanged += (s, e) => Sync(() => Apply(source, e, target.OfType<TSource>().Concat(source.Where(i => i is not TTarget))));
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
            e.OldItems?.OfType<T>().ToList().ForEach(i => list.Remove(i));
            e.NewItems?.OfType<T>().Where(i => !list.Contains(i)).ToList().ForEach(i => list.Add(i));
        }
    }
}

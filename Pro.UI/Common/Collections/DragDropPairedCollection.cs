using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace Pro.Common.Collections
{
    /// <summary>
    /// The view models of a collection of models, one per model in the models' order, made by a factory
    /// and kept while their model stays; follows the models when they tell their changes, else on <see cref="Refresh()"/>.
    /// </summary>
    public partial class DragDropPairedCollection<TModel, TViewModel> : INotifyEnumerableChanged<TViewModel>
    {
        private readonly IEnumerable<TModel> _models;
        private readonly Func<TModel, TViewModel> _factory;
        private readonly List<KeyValuePair<TModel, TViewModel>> _pairs = new List<KeyValuePair<TModel, TViewModel>>();

        public DragDropPairedCollection(IEnumerable<TModel> models, Func<TModel, TViewModel> factory)
        {
            _models = models;
            _factory = factory;
            Refresh();
            if (models is INotifyCollectionChanged notifying)
            {
                notifying.CollectionChanged += (s, e) => Refresh();
            }
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public int Count => _pairs.Count;

        /// <summary>Pairs the view models with the models as they are now: keeps those whose model stays, makes those of new models.</summary>
        public void Refresh()
        {
            var old = _pairs.ToList();
            _pairs.Clear();
            foreach (var model in _models)
            {
                var index = old.FindIndex(p => Equals(p.Key, model));
                _pairs.Add(index >= 0 ? old[index] : new KeyValuePair<TModel, TViewModel>(model, _factory(model)));
                if (index >= 0)
                {
                    old.RemoveAt(index);
                }
            }
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        /// <summary>Makes the view model of the model anew.</summary>
        public void Refresh(TModel model)
        {
            var index = _pairs.FindIndex(p => Equals(p.Key, model));
            if (index < 0)
            {
                return;
            }
            var oldViewModel = _pairs[index].Value;
            var newViewModel = _factory(model);
            _pairs[index] = new KeyValuePair<TModel, TViewModel>(model, newViewModel);
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, newViewModel, oldViewModel, index));
        }

        public IEnumerator<TViewModel> GetEnumerator() => _pairs.Select(p => p.Value).ToList().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

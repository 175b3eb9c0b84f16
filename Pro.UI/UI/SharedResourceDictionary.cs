using System;
using System.Collections.Generic;
using System.Windows;

namespace Pro.UI
{
    /// <summary>
    /// A resource dictionary that loads each source once and shares it between everything that merges it.
    /// </summary>
    public class SharedResourceDictionary : ResourceDictionary
    {
        private static readonly Dictionary<Uri, ResourceDictionary> Loaded = new Dictionary<Uri, ResourceDictionary>();
        private Uri _sharedSource;

        public new Uri Source
        {
            get => _sharedSource;
            set
            {
                _sharedSource = value;
                if (!Loaded.TryGetValue(value, out var dictionary))
                {
                    base.Source = value;
                    Loaded[value] = this;
                    return;
                }
                MergedDictionaries.Add(dictionary);
            }
        }
    }
}

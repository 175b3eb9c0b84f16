/*
 * A bindable list of new-feature entries; additions raise change notifications for bound item
 * controls.
 */
using System.Collections.ObjectModel;

namespace ProPresenter.DO.WhatsNew
{
    /// <summary>A new feature: its icon, title and description.</summary>
    public class Feature
    {
        public string Icon { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }
    }

    public class FeatureCollection : ObservableCollection<Feature>
    {
        /// <summary>
        /// Builds the Feature from its three parts and adds it through the base collection's Add.
        /// </summary>
        public void Add(string icon, string title, string description)
        {
            Add(new Feature { Icon = icon, Title = title, Description = description });
        }
    }
}

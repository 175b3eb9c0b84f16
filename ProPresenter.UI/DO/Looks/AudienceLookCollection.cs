using System.Collections.ObjectModel;

namespace ProPresenter.DO.Looks
{
    public class AudienceLookCollection : ObservableCollection<AudienceLook>
    {

        /// <summary>Adds a new look that shows every layer on every screen.</summary>
        public AudienceLook Add(string name)
        {
            var look = new AudienceLook { Name = name };
            Add(look);
            return look;
        }

        /// <summary>A look comes in with an ID of its own (a pasted copy gets a new one).</summary>
        protected override void InsertItem(int index, AudienceLook item)
        {
            if (System.Linq.Enumerable.Any(this, l => l.ID == item.ID))
            {
                item.ID = System.Guid.NewGuid();
            }
            base.InsertItem(index, item);
        }

        public AudienceLook GetPrevious(AudienceLook look) => Pro.Common.Collections.CollectionExtensions.GetPrevious(this, look);

        public AudienceLook GetNext(AudienceLook look) => Pro.Common.Collections.CollectionExtensions.GetNext(this, look);
    }
}

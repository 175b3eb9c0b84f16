using System;

namespace ProPresenter.DO.Actions
{
    /// <summary>Names a document item (a screen, a layout) by its ID, with its name as last seen.</summary>
    public class DocumentReference
    {
        public Guid ID { get; set; }

        public string Name { get; set; }
    }
}

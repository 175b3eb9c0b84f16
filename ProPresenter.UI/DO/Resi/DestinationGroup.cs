/*
 * Settable implementation of IDestinationGroup, with a publicly writable ID and name.
 */
using System;

namespace ProPresenter.DO.Resi
{
    public class DestinationGroup : IDestinationGroup
    {
        public Guid ID { get; set; }

        public string Name { get; set; }
    }
}

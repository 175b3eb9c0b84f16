using System;

namespace ProPresenter.DO.Resi
{
    /// <summary>A group of places (web pages, social sites) a Resi stream goes to.</summary>
    public interface IDestinationGroup
    {
        Guid ID { get; }

        string Name { get; }
    }
}

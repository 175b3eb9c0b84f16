namespace ProPresenter.DO.PCO
{
    /// <summary>An object of Planning Center (a plan, an item), known by its ID.</summary>
    public abstract class PCOObject
    {
        public string ID { get; set; }
    }
}

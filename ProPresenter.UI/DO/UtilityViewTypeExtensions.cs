using ProPresenter.DO.Analytics;

namespace ProPresenter.DO
{
    public static class UtilityViewTypeExtensions
    {
        /// <summary>Publishes the choice of the tab.</summary>
        public static void Publish(this UtilityViewType viewType) => UtilityViewSelectedEvent.Publish(viewType);
    }
}

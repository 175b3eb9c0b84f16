/*
 * What's New feature view model that exposes its FeatureCollection.
 */
using ProPresenter.DO.WhatsNew;

namespace ProPresenter.UI.ViewModels.WhatsNew
{
    public interface IFeatureVM
    {
        FeatureCollection Features { get; }
    }
}

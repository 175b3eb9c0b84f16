/*
 * Supplies the What's New feature list, filled with one fixed entry (icon path, title,
 * description) at construction and never replaced.
 */
using Pro.Reporting.Analytics.DO;
using ProPresenter.DO.WhatsNew;
using ProPresenter.UI.ViewModels;
using ProPresenter.UI.ViewModels.WhatsNew;

namespace ProPresenter.ViewModels.WhatsNew
{
    public class FeatureVM : IFeatureVM
    {
        public FeatureCollection Features { get; }

        public FeatureVM()
        {
            var features = new FeatureCollection();
            features.Add("../Resources/Icons/AppIcon.png", "New Feature 1", "This new feature is really exciting!");

            Features = features;
        }
    }
}

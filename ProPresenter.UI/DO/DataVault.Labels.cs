/*
 * Creates the slide and group label collections, each on first access, and returns the same
 * instance on later calls.
 */
using ProPresenter.DO.Label;

namespace ProPresenter.DO
{
    public static partial class DataVault
    {
        private static SlideLabelCollection _slideLabels;
        private static GroupLabelCollection _groupLabels;

        public static SlideLabelCollection SlideLabels => _slideLabels ??= new SlideLabelCollection();

        public static GroupLabelCollection GroupLabels => _groupLabels ??= new GroupLabelCollection();
    }
}

using System;
using System.Globalization;
using System.Windows.Data;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Presentation;
using ProPresenter.DO.SongSelect;
using ProPresenter.UI.PresentationView;

namespace ProPresenter.UI.LibraryView
{
    /// <summary>A Planning Center item's link parameters from the item and, when a second value is bound, what it is linked to (a presentation, a media item or a SongSelect song).</summary>
    public class LinkParameters : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var link = values.Length > 1 ? values[1] : null;
            return new LinkCommandParameters(values[0] as ProPresenterCue)
            {
                Presentation = link as PresentationBase,
                Media = (link as MediaCue)?.MediaAction?.Media,
                SongSelectResult = link as SongSelectSearchResult
            };
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}

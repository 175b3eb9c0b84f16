/*
 * Backs an inspector for text linked to an RSS feed, exposing its content mode, URL and text
 * delimiter. Each setter opens an undo commit and rewrites all three values onto every selected
 * text link, using the current values plus the one that changed. It then closes the commit and
 * raises change notifications for all three properties. Getters read the base class's current
 * linked object and fall back to Title, an empty URL, or null when it is not an RSS feed.
 */
using System.Collections.ObjectModel;
using Pro.Common.Components.Reversibility;
using Pro.Editor;
using ProPresenter.DO;
using ProPresenter.DO.Slide.Links;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.ViewModels.Editor.Links
{
	public class RssFeedLinkVM : LinkedTextObjectVMBase, IRssFeedLinkVM
	{

		public RssFeedContentMode ContentMode
		{
			get => RssFeedLinkedObject?.ContentMode ?? RssFeedContentMode.Title;
			set
			{
				UndoStack?.BeginCommit(new TaggedUndoAction<UndoActionTypes>(UndoActionTypes.TextInspectorUpdateRssFeedContentmode));
				// The other two values come from the getters, so they keep what the current linked
				// object holds; a selection without an RSS object gets an empty URL and a null
				// delimiter.
				UpdateRssFeed(value, Url, TextDelimiter);
				UndoStack?.EndCommit(null, () => OnPropertyChanged(nameof(ContentMode)), autoFinalize: true);

				NotifyPropertyChanges();
			}
		}
		public string Url
		{
			get => RssFeedLinkedObject?.Url ?? string.Empty;
			set
			{
				UndoStack?.BeginCommit(new TaggedUndoAction<UndoActionTypes>(UndoActionTypes.TextInspectorUpdateRssFeedUrl));
				UpdateRssFeed(ContentMode, value, TextDelimiter);
				UndoStack?.EndCommit(null, () => OnPropertyChanged(nameof(Url)), autoFinalize: false);

				NotifyPropertyChanges();
			}
		}
		public string TextDelimiter
		{
			get => RssFeedLinkedObject?.TextDelimiter;
			set
			{
				UndoStack?.BeginCommit(new TaggedUndoAction<UndoActionTypes>(UndoActionTypes.TextInspectorUpdateRssFeedTextDelimiter));
				UpdateRssFeed(ContentMode, Url, value);
				UndoStack?.EndCommit(null, () => OnPropertyChanged(nameof(TextDelimiter)), autoFinalize: false);

				NotifyPropertyChanges();
			}
		}

		private RssFeedLinkedObject RssFeedLinkedObject => LinkedTextObject as RssFeedLinkedObject;

		public RssFeedLinkVM(ObservableCollection<ICanvasElement> selectedElements) : base(selectedElements)
		{
		}

		protected override void NotifyPropertyChanges()
		{
			OnPropertyChanged(nameof(ContentMode));
			OnPropertyChanged(nameof(Url));
			OnPropertyChanged(nameof(TextDelimiter));
		}

		/// <summary>
		/// Any link not already holding an RSS object is given a new one, so after a set every
		/// selected link carries the same three values.
		/// </summary>
		private void UpdateRssFeed(RssFeedContentMode contentMode, string url, string textDelimiter)
		{
			foreach (var textLink in TextLinks)
			{
				if (textLink.LinkedObject is RssFeedLinkedObject linkedObject)
				{
					linkedObject.ContentMode = contentMode;
					linkedObject.Url = url;
					linkedObject.TextDelimiter = textDelimiter;
				}
				else
				{
					textLink.LinkedObject = new RssFeedLinkedObject
					{
						ContentMode = contentMode,
						Url = url,
						TextDelimiter = textDelimiter
					};
				}
			}
		}
	}
}

/*
 * Imports one media file and, once its metadata loads, turns it into a MediaAction. MediaStrategy
 * passes that action to a callback, while PresentationMediaStrategy adds it to the chosen slides
 * of the selected presentation. Each import uses one FileImportRequest whose callback creates
 * empty media and subscribes two local handlers before UpdateSource starts loading. Both handlers
 * unsubscribe from both events, so a later event does not reach them. A failed metadata load adds
 * nothing.
 */
using ProPresenter.DO.Actions;
using ProPresenter.DO.Arrangements;
using ProPresenter.DO.Import;
using ProPresenter.DO.Import.Requests;
using ProPresenter.DO.Media;
using ProPresenter.DO.Presentation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Pro.Common.Collections;
using Pro.DO.Storage;
using System.Linq;

namespace ProPresenter.ViewModels
{
	public class MediaStrategy : IMediaStrategy
	{
		/// <summary>
		/// If the callback is null, the media still loads but no action is passed on.
		/// </summary>
		private Action<MediaAction> _addAction;

		/// <summary>
		/// This strategy never converts, so ConvertMediaToSlideElement has nothing to do.
		/// </summary>
		public bool CanConvertMediaToSlideElement => false;

		public MediaStrategy(Action<MediaAction> addAction)
		{
			_addAction = addAction;
		}

		public void AddMediaAction(string mediaFile)
		{
			void OnMetadataLoadSuccessful(MediaBase media)
			{
				media.MetadataLoadFailed -= OnMetadataLoadFailed;
				media.MetadataLoadSuccessful -= OnMetadataLoadSuccessful;

				_addAction?.Invoke(new MediaAction(media));
			}

			void OnMetadataLoadFailed(MediaBase media)
			{
				media.MetadataLoadFailed -= OnMetadataLoadFailed;
				media.MetadataLoadSuccessful -= OnMetadataLoadSuccessful;
			}

			var requests = new List<IImportRequest>();

			foreach (var file in new[] { mediaFile })
			{
				// The callback's second argument is both the path the empty media is created from
				// and its source. The first argument is ignored.
				requests.Add(new FileImportRequest(file, (o, n) =>
				{
					var media = MediaHelper.CreateEmptyMedia(n);
					media.MetadataLoadSuccessful += OnMetadataLoadSuccessful;
					media.MetadataLoadFailed += OnMetadataLoadFailed;
					media.UpdateSource(n);
				}));
			}

			var process = new ImportProcess(requests, null, null);
			process.StartImport();
		}

		public void ConvertMediaToSlideElement()
		{
			// NOTE: Nothing to do
		}
	}

	public class PresentationMediaStrategy : IMediaStrategy
	{
		public PresentationBase SelectedPresentation { get; set; }

		public ObservableCollection<ArrangedCue> SelectedSlides { get; }

		public bool CanConvertMediaToSlideElement => true;

		public PresentationMediaStrategy(ObservableCollection<ArrangedCue> selectedSlides)
		{
			SelectedSlides = selectedSlides;
		}

		public void AddMediaAction(string fileName)
		{
			// The cues are copied at call time, so the action goes to the slides selected now,
			// even though loading finishes later.
			var cues = SelectedSlides
				.Select(a => a.Source)
				.ToArray();

			var requests = new[] { fileName }
				.Select(@file => new FileImportRequest(@file, (o, n) =>
				{
					var media = MediaHelper.CreateEmptyMedia(n);
					media.MetadataLoadSuccessful += OnMetadataLoadSuccessful;
					media.MetadataLoadFailed += OnMetadataLoadFailed;
					media.UpdateSource(n);
				}))
				.ToList<IImportRequest>();

			void OnMetadataLoadSuccessful(MediaBase media)
			{
				media.MetadataLoadFailed -= OnMetadataLoadFailed;
				media.MetadataLoadSuccessful -= OnMetadataLoadSuccessful;

				// SelectedPresentation is read when the metadata loads, not when the call was
				// made. If it is null by then, the action is dropped.
				SelectedPresentation?.AddSlideAction(cues, new MediaAction(media));
			}

			void OnMetadataLoadFailed(MediaBase media)
			{
				media.MetadataLoadFailed -= OnMetadataLoadFailed;
				media.MetadataLoadSuccessful -= OnMetadataLoadSuccessful;
			}

			var process = new ImportProcess(requests, null, null);
			process.StartImport();
		}

		public void ConvertMediaToSlideElement()
		{
			// Slides whose Source is null are skipped. Each remaining cue converts its own media
			// action.
			SelectedSlides.Select(arg => arg.Source).NonNull().ForEach(s => s.ConvertMediaActionToSlideElement());
		}
	}
}

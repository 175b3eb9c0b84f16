/*
 * Lets the user pick one file in a dialog, or takes a list of paths, and queues one import request
 * per file with the media root as target folder. When a request reports back, files that pass the
 * optional validator become empty media objects that load from the reported path, and the callback
 * receives each one only after its metadata loads.
 */
using Pro.Common.Collections;
using Pro.DO.Storage;
using Pro.UI.Utility;
using ProPresenter.DO.Import;
using ProPresenter.DO.Import.Requests;
using ProPresenter.DO.Media;
using System;
using System.Collections.Generic;

namespace ProPresenter.ViewModels.Editor
{
	public class FillMediaProvider : IMediaProvider
	{
		private readonly IMediaValidator _mediaValidator;
		private readonly Func<string> _getFileFilter;
		private readonly Func<string> _getMediaRoot;

		public FillMediaProvider(IMediaValidator mediaValidator, Func<string> getFileFilter, Func<string> getMediaRoot)
		{
			_mediaValidator = mediaValidator;
			_getFileFilter = getFileFilter;
			_getMediaRoot = getMediaRoot;
		}

		public void GetMedia(Action<MediaBase> mediaCallback)
		{
			// A cancelled dialog returns without ever calling the callback.
			if (!DialogHelper.SelectFile(out string selectedFile, _getFileFilter()))
				return;
			GetMedia(selectedFile.ToEnumerable(), mediaCallback);
		}
		public void GetMedia(IEnumerable<string> files, Action<MediaBase> mediaCallback)
		{
			List<FileImportRequest> AllFileRequests = new List<FileImportRequest>();
			foreach (string file in files)					//	Setup request to import all the selected files.
				AllFileRequests.Add(new FileImportRequest(file, (o, n) =>
				{
					// A null validator accepts every file; a rejected file is dropped silently.
					if(_mediaValidator != null && !_mediaValidator.IsValid(n))
						return;

					MediaBase media = MediaHelper.CreateEmptyMedia(n);
					// Subscribed before UpdateSource so a load that finishes inside that call is
					// still seen.
					media.MetadataLoadSuccessful += Media_MetadataLoadSuccessful;
					if (media is VisualMedia vm)
						vm.SetThumbnailToFullSize();
					media.UpdateSource(n);

					void Media_MetadataLoadSuccessful(MediaBase loadedMedia)
					{
						// Unsubscribing first means the callback fires once per media, even if
						// metadata loads again later.
						loadedMedia.MetadataLoadSuccessful -= Media_MetadataLoadSuccessful;
						mediaCallback?.Invoke(loadedMedia);
					}
				})
				{
					// The root is read separately for each file.
					TargetFolder = _getMediaRoot(),
				});

			ImportProcess import = new ImportProcess(AllFileRequests);
			import.StartImport();
		}
	}
}

/*
 * Backs an editor inspector for text linked to a file. It exposes the linked file path and writes
 * a new path onto every selected text link inside one undo commit. It also offers commands to
 * browse for a file, show it in the file explorer, or preview its text. Reads go through the base
 * class's current linked object, cast to the file-feed type, while writes go through all text
 * links, so a mixed selection becomes file feeds on the first write.
 */
namespace ProPresenter.ViewModels.Editor.Links
{
	using System.Collections.ObjectModel;
	using System.Windows.Input;
	using Pro.Common.FileSystem;
	using Pro.Common.Utility;
	using Pro.DO.Storage;
	using Pro.Editor;
	using Pro.Localization;
	using Pro.UI.Components;
	using Pro.UI.DialogService;
	using Microsoft.Win32;
	using ProPresenter.DO.Slide.Links;
	using ProPresenter.UI.SlideEditor.Inspectors.Links;
	using System;
	using Pro.Common.Components.Reversibility;
	using ProPresenter.DO;
	using ProPresenter.UI.ViewModels;

	public class FileFeedLinkVM : LinkedTextObjectVMBase, IFileFeedLinkVM
	{
		/// <summary>
		/// The preview helper is only constructed the first time a file is opened for viewing.
		/// </summary>
		private Lazy<PreviewFile> _preview;

		private FileFeedLinkedObject FileFeedLinkedObject => LinkedTextObject as FileFeedLinkedObject;
		private string FileFeedText => FileFeedLinkedObject == null ? string.Empty : FileFeedLinkedObject.GetFileText();

		public RelativePath SourceFile
		{
			// Falls back to an empty path rather than null when no file-feed object is linked, so
			// command checks and bindings always get a value.
			get => FileFeedLinkedObject?.SourceFile ?? new RelativePath();
			set => UpdateSourceFile(value);
		}

		/// <summary>
		/// Enabled only while the path is valid; the handlers repeat the validity check themselves.
		/// </summary>
		public ICommand OpenFileLocationCommand => new RelayCommand(OnOpenFileLocationCommand, () => SourceFile?.IsValid ?? false);
		public ICommand AddFileSourceCommand => new RelayCommand(OnAddFileSourceCommand);
		public ICommand OpenFileCommand => new RelayCommand(OnOpenFileCommand, () => SourceFile?.IsValid ?? false);

		public FileFeedLinkVM(ObservableCollection<ICanvasElement> selectedElements) : base(selectedElements)
		{
			_preview = new Lazy<PreviewFile>(() => new PreviewFile());
		}

		protected override void NotifyPropertyChanges()
		{
			OnPropertyChanged(nameof(SourceFile));
		}

		private void UpdateSourceFile(RelativePath sourceFile)
		{
			UndoStack?.BeginCommit(UndoActionTypes.TextInspectorUpdateFileFeedSource.ToAction());
			foreach (var textLink in TextLinks)
			{
				if (textLink.LinkedObject is FileFeedLinkedObject linkedObject)
				{
					linkedObject.SourceFile = sourceFile;
				}
				else
				{
					// Links holding any other kind of linked object, or none, get a new file-feed
					// object rather than being converted.
					textLink.LinkedObject = new FileFeedLinkedObject { SourceFile = sourceFile };
				}
			}
			// The callback handed to EndCommit raises the notification when the undo stack invokes
			// it; the direct call below updates bindings for this edit.
			UndoStack?.EndCommit(null, () => OnPropertyChanged(nameof(SourceFile)), autoFinalize: true);
			OnPropertyChanged(nameof(SourceFile));
		}

		private void OnOpenFileLocationCommand()
		{
			if (SourceFile?.IsValid ?? false)
			{
				ProcessHelper.ShowFileInExplorer((string)SourceFile);
			}
		}

		private void OnAddFileSourceCommand()
		{
			var dialog = new OpenFileDialog
			{
				Filter = FileFilters.AllTextFilter
			};

			if (dialog.ShowDialog().GetValueOrDefault())
			{
				// Going through the property setter records the choice as one undoable change
				// applied to every link.
				SourceFile = (RelativePath)dialog.FileName;
			}
		}
		private void OnOpenFileCommand()
		{
			if (SourceFile?.IsValid ?? false)
			{
				try
				{
					_preview.Value.ViewContent(SourceFile.Filename, FileFeedText);
				}
				catch
				{
					// Any exception from the preview is reported with the file name instead of
					// propagating.
					MessageDialogService.ShowDialog(string.Empty, LocalizedStrings.Get("EDITOR_PRESENTATION_TEXT_INSPECTOR_LINKED_FILE_OPEN_ERROR_message", SourceFile?.Name ?? string.Empty));
				}
			}
			else
			{
				// An invalid path is reported with the deleted-file message.
				MessageDialogService.ShowDialog(string.Empty, LocalizedStrings.Get("EDITOR_PRESENTATION_TEXT_INSPECTOR_LINKED_FILE_DELETED_ERROR_message", SourceFile?.Name ?? string.Empty));
			}
		}
	}
}

/*
 * Presents one template slide's name and background colour settings for editing, reading and
 * writing them through the selected template and its Slide. Setting SelectedTemplate moves change
 * subscriptions to the new template and re-raises the edited properties so bindings refresh. With
 * nothing selected, getters return defaults and setters do nothing.
 */
using System.Windows.Media;
using Pro.Common.Components;
using Pro.Common.Utility;
using Pro.UI.Components;
using Pro.UI.DialogService;
using ProPresenter.DO;
using ProPresenter.DO.Macros;
using ProPresenter.DO.Slide;
using ProPresenter.DO.Themes;
using ProPresenter.UI;
using ICommand = System.Windows.Input.ICommand;

namespace ProPresenter.ViewModels {
	public class TemplateSlideInspectorVM : LinkedNotifyPropertyChangedBase, UI.ViewModels.ITemplateSlideInspectorVM {
		private EditMode _editMode;
		private TemplateSlide _selectedTemplate;

		public EditMode EditMode {
			get => _editMode;
			set => SetValue(nameof(EditMode), ref _editMode, value);
		}

		public TemplateSlide SelectedTemplate {
			get => _selectedTemplate;
			// Both the template and its Slide are hooked because Name lives on the template while
			// the colour settings live on the Slide; unhooking the old pair stops a deselected
			// template from still raising events here.
			set => SetValue(nameof(SelectedTemplate), ref _selectedTemplate, value, (o, n) => {
				if (o != null) {
					o.PropertyChanged -= RaiseLinkedValues;
					o.Slide.PropertyChanged -= RaiseLinkedValues;
				}

				if (n != null) {
					n.PropertyChanged += RaiseLinkedValues;
					n.Slide.PropertyChanged += RaiseLinkedValues;
				}

				OnPropertyChanged(nameof(Name));
				OnPropertyChanged(nameof(UseBackgroundColor));
				OnPropertyChanged(nameof(BackgroundColor));
			});
		}

		public string Name {
			get => SelectedTemplate?.Name ?? string.Empty;
			set {
				if (SelectedTemplate != null) { SelectedTemplate.Name = value; }
			}
		}

		public bool UseBackgroundColor {
			get => SelectedTemplate?.Slide.UseBackgroundColor ?? false;
			set {
				if (SelectedTemplate != null) { SelectedTemplate.Slide.UseBackgroundColor = value; }
			}
		}

		public Color BackgroundColor {
			get => SelectedTemplate?.Slide.BackgroundColor ?? Colors.Black;
			set {
				if (SelectedTemplate != null) { SelectedTemplate.Slide.BackgroundColor = value; }
			}
		}

		/// <summary>
		/// Each get builds a new command; it runs only when an old colour is present and a template
		/// is selected, passing that old colour to the slide.
		/// </summary>
		public ICommand<ColorPair> ColorChangeFinishedCommand => new RelayCommand<ColorPair>(c => {
			SelectedTemplate.Slide.CompleteColorChange(c.OldColor.Value);
		}, c => c.OldColor.HasValue && SelectedTemplate != null);

		public TemplateSlideInspectorVM() {
			LinkProperties(nameof(Name), nameof(Name));
			LinkProperties(nameof(UseBackgroundColor), nameof(UseBackgroundColor));
			LinkProperties(nameof(BackgroundColor), nameof(BackgroundColor));
		}
	}
}

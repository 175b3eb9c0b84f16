#region Using Directives
using Pro.Common.Components;
using ProPresenter.DO.ClearGroups;
using ProPresenter.UI.ViewModels;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
#endregion //Using Directives

namespace ProPresenter.ViewModels
{
	/// <summary>
	/// Manages interaction between view and model for clear groups
	/// </summary>
	public class ClearGroupItemVM : LinkedNotifyPropertyChangedBase, IClearGroupItemVM
	{
		#region Private Variables

		private StringValueValidationRule _nameValidationRule;

		#endregion //Private Variables

		#region Public Properties

		/// <summary>
		/// Gets the underlying data object
		/// </summary>
		public ClearGroup Item { get; }

		/// <summary>
		/// Gets or sets the value of the group name
		/// </summary>
		public string Name
		{
			get => Item?.Name ?? string.Empty;
			set
			{
				if (Item != null)
				{
					Item.Name = value;
				}
				OnPropertyChanged(BindingReference.Get(() => Name));
			}
		}

		/// <summary>
		/// Gets the icon image source
		/// </summary>
		public BitmapSource Icon => Item.Icon;

		/// <summary>
		/// Gets whether the item is hidden in preview
		/// </summary>
		public bool IsHiddenInPreview => Item?.IsHiddenInPreview ?? false;

		/// <summary>
		/// Gets the color of the item in the clear group editor
		/// </summary>
		public Color IconFill => Item.IconFill;

		/// <summary>
		/// Gets the validation rule for group name edits
		/// </summary>
		public ValidationRule NameValidationRule => _nameValidationRule;

		#endregion //Public Properties

		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="clearGroup">Clear group data item</param>
		/// <param name="nameValidationRule">The validation rule for group names</param>
		public ClearGroupItemVM(ClearGroup clearGroup, StringValueValidationRule nameValidationRule)
		{
			Item = clearGroup;
			_nameValidationRule = nameValidationRule;

			if (Item != null)
			{
				LinkProperties(BindingReference.Get(() => Item.IsHiddenInPreview), BindingReference.Get(() => IsHiddenInPreview));
				LinkProperties(BindingReference.Get(() => Item.Name), BindingReference.Get(() => Name));
				LinkProperties(new[] {
					BindingReference.Get(() => Item.IsIconTinted),
					BindingReference.Get(() => Item.IconTint)
				}, BindingReference.Get(() => IconFill));
				LinkProperties(BindingReference.Get(() => Item.Icon), BindingReference.Get(() => Icon));
				Item.PropertyChanged += RaiseLinkedValues;
			}
		}

		#endregion //Constructor
	}
}

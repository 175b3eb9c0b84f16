using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.UI
{
    /// <summary>
    /// The clear groups window: the list of groups and the editor of the active one; it hides on close and shows again.
    /// </summary>
    public partial class ClearGroupsWindow : Window
    {
        private readonly IClearGroupCollectionVM _viewModel;
        private bool _isSyncing;

        public ClearGroupsWindow(IClearGroupCollectionVM viewModel)
        {
            InitializeComponent();
            _viewModel = viewModel;
            DataContext = viewModel;
            BindingOperations.GetBinding(NameBox, TextBox.TextProperty).ValidationRules.Add(viewModel.NameValidationRule);
            viewModel.SelectedGroups.CollectionChanged += SelectedGroups_CollectionChanged;
            viewModel.PropertyChanged += ViewModel_PropertyChanged;
            SelectedGroups_CollectionChanged(null, null);
        }

        /// <summary>The list follows the selection the VM makes (after add, delete, paste).</summary>
        private void SelectedGroups_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_isSyncing)
            {
                return;
            }
            _isSyncing = true;
            GroupList.SelectedItems.Clear();
            foreach (var group in _viewModel.SelectedGroups.ToList())
            {
                GroupList.SelectedItems.Add(group);
            }
            _isSyncing = false;
        }

        /// <summary>The VM follows the selection the user makes.</summary>
        private void GroupList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_isSyncing)
            {
                return;
            }
            _isSyncing = true;
            _viewModel.SelectedGroups.Clear();
            foreach (var group in GroupList.SelectedItems.OfType<IClearGroupItemVM>())
            {
                _viewModel.SelectedGroups.Add(group);
            }
            if (GroupList.SelectedItem is IClearGroupItemVM active)
            {
                _viewModel.ActiveGroup = active;
            }
            _isSyncing = false;
        }

        /// <summary>The window is kept and shown again: it hides on close.</summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
        }

        /// <summary>Edit menu's undo and redo go to the clear groups while the window is active.</summary>
        protected override void OnActivated(System.EventArgs e)
        {
            base.OnActivated(e);
            _viewModel.GotFocusCommand.Execute(null);
        }

        /// <summary>A new group's name is ready to be typed over.</summary>
        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IClearGroupCollectionVM.RenameNextItem) && _viewModel.RenameNextItem)
            {
                _viewModel.RenameNextItem = false;
                Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    NameBox.Focus();
                    NameBox.SelectAll();
                }));
            }
        }
    }
}

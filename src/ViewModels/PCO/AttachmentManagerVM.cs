/*
 * Lists one attachment group for each non-header item of the active plan, each holding the
 * attachment path the consumer returns for that item. Setting ActivePlan rebuilds the list and
 * selects its first group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pro.Common.Components;
using ProPresenter.DO.PCO;
using ProPresenter.UI.ViewModels.PCO;

namespace ProPresenter.ViewModels.PCO
{
    public class AttachmentManagerVM : NotifyPropertyChangedBase, IAttachmentManagerVM
    {
        private readonly PCOConsumer _consumer;
        private PCOPlan _activePlan;
        private AttachmentGroup _selectedAttachmentGroup;
        /// <summary>
        /// Starts empty rather than null, so bindings and FirstOrDefault work before any plan is
        /// set.
        /// </summary>
        private IReadOnlyList<AttachmentGroup> _allAttachmentGroups = Array.Empty<AttachmentGroup>();

        public AttachmentManagerVM(PCOConsumer consumer)
        {
            _consumer = consumer;
        }

        public PCOPlan ActivePlan
        {
            get => _activePlan;
            set => SetValue(ref _activePlan, value, nameof(ActivePlan), OnActivePlanChanged);
        }

        public AttachmentGroup SelectedAttachmentGroup
        {
            get => _selectedAttachmentGroup;
            set => SetValue(ref _selectedAttachmentGroup, value, nameof(SelectedAttachmentGroup));
        }

        public IReadOnlyList<AttachmentGroup> AllAttachmentGroups
        {
            get => _allAttachmentGroups;
            private set => SetValue(ref _allAttachmentGroups, value, nameof(AllAttachmentGroups));
        }

        private void OnActivePlanChanged()
        {
            // The one-element array, filtered for null, gives each group either one path or none.
            // A null plan gives an empty list.
            AllAttachmentGroups = _activePlan?.Items.Where(i => i.Kind != PCOPlanItemKind.Header)
                .Select(i => new AttachmentGroup(i, new[] { _consumer.AttachmentPath(_activePlan, i) }.Where(p => p != null).ToArray()))
                .ToArray() ?? Array.Empty<AttachmentGroup>();
            // The selection is null when the list is empty.
            SelectedAttachmentGroup = AllAttachmentGroups.FirstOrDefault();
        }
    }
}

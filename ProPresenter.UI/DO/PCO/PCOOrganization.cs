using System;
using System.Collections.Generic;
using System.Linq;
using Pro.Common.Components;

namespace ProPresenter.DO.PCO
{
    /// <summary>The signed-in Planning Center organisation: its name and its plans.</summary>
    public class PCOOrganization : NotifyPropertyChangedBase
    {
        private string _name = string.Empty;
        private IReadOnlyList<PCOPlan> _items = Array.Empty<PCOPlan>();

        public string Name
        {
            get => _name;
            set => SetValue(ref _name, value, nameof(Name));
        }

        public IReadOnlyList<PCOPlan> Items
        {
            get => _items;
            set => SetValue(ref _items, value, nameof(Items));
        }

        /// <summary>Hands the plan to the callback when the organisation has it.</summary>
        public void FindPlan(string serviceTypeID, string planID, Action<PCOPlan> found)
        {
            var plan = Items.FirstOrDefault(p => p.ID == planID && p.ServiceTypeID == serviceTypeID);
            if (plan != null)
            {
                found(plan);
            }
        }
    }
}

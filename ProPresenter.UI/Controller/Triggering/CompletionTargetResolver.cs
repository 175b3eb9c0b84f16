using System;
using System.Collections.Generic;
using System.Linq;
using Pro.DO.Triggering;

namespace ProPresenter.Controller.Triggering
{
    /// <summary>Finds the cue that follows one that ended, as its completion target says.</summary>
    public static class CompletionTargetResolver
    {
        private static readonly Random Random = new Random();

        /// <summary>For a Next target: the item after it (a random other one when shuffled); null after the last or for no target.</summary>
        public static T GetNext<T>(T cue, IList<T> items, bool shuffle) where T : Cue
        {
            if (cue.CompletionTarget.Type != CompletionTargetType.Next || !items.Contains(cue))
            {
                return null;
            }
            if (shuffle && items.Count > 1)
            {
                var others = items.Where(c => c != cue).ToList();
                return others[Random.Next(others.Count)];
            }
            var index = items.IndexOf(cue);
            return index + 1 < items.Count ? items[index + 1] : null;
        }
    }
}

using System.Linq;

namespace Pro.Common.Components
{
    public abstract partial class LinkedNotifyPropertyChangedBase
    {
        /// <summary>Links the source property to several targets, named by strings (generic so that a null third argument still picks the overload with an action).</summary>
        public void LinkProperties<TName>(string sourceProperty, string targetProperty, TName otherTarget, params TName[] moreTargets)
        {
            LinkProperties(new[] { sourceProperty }, new[] { otherTarget }.Concat(moreTargets).Select(t => t.ToString()).Prepend(targetProperty).ToArray(), null);
        }
    }
}

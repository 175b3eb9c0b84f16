using System.Linq;
using Pro.UI.InputActions;

namespace ProPresenter.DO.InputActionMap
{
    /// <summary>The shortcuts of the props: one PropInputAction per prop, following the props.</summary>
    public class PropsGroup : InputActionGroupBase
    {
        public PropsGroup()
            : base("Props")
        {
            var props = DataVault.PropsPresentation.DefaultArrangement.ArrangedCues;
            Follow(props, () => props.Select(a => a.Source), p => p.Name, p => new PropInputAction(p));
        }
    }
}

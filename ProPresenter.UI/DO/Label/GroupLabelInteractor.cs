using System.Linq;

namespace ProPresenter.DO.Label
{
    /// <summary>Adds the new group label to the group labels and makes a group of the context's slides with it.</summary>
    public class GroupLabelInteractor : ILabelInteractor
    {
        private readonly GroupLabelContext _context;

        public GroupLabelInteractor(GroupLabelContext context)
        {
            _context = context;
        }

        public void Apply(string text, string colorCode)
        {
            var label = new GroupLabel(text) { ColorCode = colorCode };
            DataVault.GroupLabels.Add(label);
            _context.Slides.FirstOrDefault()?.Source.ParentPresentation?.AssignGroupLabel(label, _context.Slides);
        }
    }
}

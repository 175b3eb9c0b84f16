// Stand-in for the Planning Center Online server: plans are JSON files (<plan id>.json) in a local folder,
// and uploads are copied next to them. Nothing goes over the network.
using System.IO;
using System.Linq;
using System.Text.Json;
using ProPresenter.DO.PCO;

namespace Stubs.Services.PlanningCenter
{
    public class PlanningCenterService
    {
        private readonly System.Func<string> _folder;

        public PlanningCenterService(System.Func<string> folder)
        {
            _folder = folder;
        }

        /// <summary>The plan as the server has it now; null when there is none.</summary>
        public PCOPlan GetPlan(string planID)
        {
            var file = Path.Combine(_folder(), planID + ".json");
            return File.Exists(file) ? JsonSerializer.Deserialize<PCOPlan>(File.ReadAllText(file)) : null;
        }

        public void SavePlan(PCOPlan plan)
        {
            Directory.CreateDirectory(_folder());
            File.WriteAllText(Path.Combine(_folder(), plan.ID + ".json"), JsonSerializer.Serialize(plan));
        }

        /// <summary>Attaches the file to the plan item.</summary>
        public void Upload(string planID, string itemID, string file)
        {
            var plan = GetPlan(planID);
            var item = plan?.Items.FirstOrDefault(i => i.ID == itemID);
            if (item == null)
            {
                return;
            }
            var folder = Path.Combine(_folder(), planID);
            Directory.CreateDirectory(folder);
            File.Copy(file, Path.Combine(folder, Path.GetFileName(file)), true);
            item.Attachment = Path.GetFileName(file);
            SavePlan(plan);
        }
    }
}

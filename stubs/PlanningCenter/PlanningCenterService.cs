// Stand-in for the Planning Center Online server: plans are JSON files (<plan id>.json) in a local folder,
// and uploads are copied next to them. Nothing goes over the network. Organization.json holds the organisation's
// name, Accounts.json the accounts that may sign in (email -> password): none unless a test writes them.
using System.Collections.Generic;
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

        private const string OrganizationFile = "Organization.json";
        private const string AccountsFile = "Accounts.json";

        /// <summary>Signs in; a session token, or null when the account is not known.</summary>
        public string SignIn(string user, string password)
        {
            var file = Path.Combine(_folder(), AccountsFile);
            var accounts = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
            return user != null && accounts.TryGetValue(user, out var known) && known == password ? System.Guid.NewGuid().ToString("N") : null;
        }

        public string GetOrganizationName()
        {
            var file = Path.Combine(_folder(), OrganizationFile);
            return File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file))["Name"] : string.Empty;
        }

        /// <summary>Every plan of the organisation, by date.</summary>
        public PCOPlan[] GetPlans()
        {
            if (!Directory.Exists(_folder()))
            {
                return new PCOPlan[0];
            }
            return Directory.GetFiles(_folder(), "*.json").Where(f => Path.GetFileName(f) != OrganizationFile && Path.GetFileName(f) != AccountsFile)
                .Select(f => JsonSerializer.Deserialize<PCOPlan>(File.ReadAllText(f))).OrderBy(p => p.Date).ToArray();
        }

        /// <summary>Where the item's attachment is kept.</summary>
        public string AttachmentPath(string planID, string attachment) => Path.Combine(_folder(), planID, attachment);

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

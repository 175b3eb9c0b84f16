/*
 * Loads the user's changed shortcuts from a JSON file keyed by access path. It applies them to
 * each action when the groups are attached or gain actions, and it writes the file again whenever
 * a shortcut is edited. Each action's gesture changes are watched, and the _applying flag marks
 * changes made by this class so they are not recorded as user edits. After loading, resetting,
 * editing or a group change, every action recomputes its conflicts against the full list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text.Json;
using Pro.Common.Collections;
using Pro.Common.Logging;
using Pro.UI.InputActions;

namespace ProPresenter.DO.InputActionMap
{
    /// <summary>
    /// The key mapping: the shortcuts the user changed, kept in &lt;CommonPaths.Preferences&gt;/KeyMapping.json by access path
    /// (null for a cleared one) and given back to the actions on start; the conflicts between the shortcuts.
    /// </summary>
    public partial class InputActions : IEnumerable<InputActionGroupBase>
    {
        private readonly Dictionary<string, VirtualKeyGesture> _customized;
        /// <summary>
        /// While true, Action_PropertyChanged ignores gesture changes, so gestures set by this
        /// class are neither stored nor re-saved.
        /// </summary>
        private bool _applying;

        public InputActions()
        {
            // Read runs first so that the saved gestures are available when Attach looks them up.
            _customized = Read();
            _applying = true;
            foreach (var group in Groups)
            {
                group.ForEach(Attach);
                group.CollectionChanged += Group_CollectionChanged;
            }
            _applying = false;
            // Conflicts are computed once, after every group is attached, rather than once per
            // action.
            UpdateConflicts();
        }

        public static string FilePath => Path.Combine(CommonPaths.Preferences, "KeyMapping.json");

        private IEnumerable<InputAction> AllActions => Groups.SelectMany(g => g);

        /// <summary>Gives every action its default shortcut back.</summary>
        public void ResetAll()
        {
            _applying = true;
            // With _applying set, none of the resets triggers its own save. The dictionary is then
            // cleared and saved a single time.
            AllActions.ForEach(a => a.KeyboardGesture = a.DefaultKeyboardGesture);
            _applying = false;
            _customized.Clear();
            Save();
            UpdateConflicts();
        }

        public IEnumerator<InputActionGroupBase> GetEnumerator() => Groups.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        private void Attach(InputAction action)
        {
            // Only actions with a saved entry change. A stored null value still matches, so it
            // clears the action's gesture, including a default one.
            if (_customized.TryGetValue(action.AccessPath, out var gesture))
            {
                action.KeyboardGesture = gesture;
            }
            action.PropertyChanged += Action_PropertyChanged;
        }

        private void Group_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Removed actions are unhooked so that their later changes no longer write the file.
            e.OldItems?.OfType<InputAction>().ForEach(a => a.PropertyChanged -= Action_PropertyChanged);
            _applying = true;
            e.NewItems?.OfType<InputAction>().ForEach(Attach);
            _applying = false;
            UpdateConflicts();
        }

        private void Action_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes to other properties, and changes made while applying, are ignored.
            if (e.PropertyName != nameof(InputAction.KeyboardGesture) || _applying)
            {
                return;
            }
            var action = (InputAction)sender;
            // A customized action stores its current gesture, which may be null. An action that is
            // not customized loses its entry.
            if (action.IsCustomized)
            {
                _customized[action.AccessPath] = action.KeyboardGesture;
            }
            else
            {
                _customized.Remove(action.AccessPath);
            }
            Save();
            UpdateConflicts();
        }

        private void UpdateConflicts()
        {
            var all = AllActions.ToList();
            all.ForEach(a => a.UpdateConflicts(all));
        }

        /// <summary>
        /// A missing or unreadable file gives an empty map, so startup goes on with the defaults.
        /// Read errors are logged rather than thrown.
        /// </summary>
        private static Dictionary<string, VirtualKeyGesture> Read()
        {
            try
            {
                if (File.Exists(FilePath))
                {
                    return JsonSerializer.Deserialize<Dictionary<string, VirtualKeyGesture>>(File.ReadAllText(FilePath));
                }
            }
            catch (Exception ex)
            {
                Log.Warning("Could not read {0}: {1}", FilePath, ex.Message);
            }
            return new Dictionary<string, VirtualKeyGesture>();
        }

        private void Save()
        {
            // The preferences folder is created first because WriteAllText fails when the
            // directory does not exist.
            Directory.CreateDirectory(CommonPaths.Preferences);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(_customized));
        }
    }
}

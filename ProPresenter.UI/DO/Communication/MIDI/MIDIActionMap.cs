using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ProPresenter.DO.Preferences;

namespace ProPresenter.DO.Communication.MIDI
{
    /// <summary>The note number of each MIDI action, kept in the Communications settings.</summary>
    public class MIDIActionMap : ObservableCollection<KeyValuePair<MIDIAction, int>>
    {
        public MIDIActionMap()
        {
            foreach (var action in Enum.GetValues<MIDIAction>())
            {
                Add(new KeyValuePair<MIDIAction, int>(action, Communications.Settings.MIDIMap.TryGetValue(action, out var note) ? note : -1));
            }
        }

        public void AssignNumberToMIDIAction(MIDIAction action, int number)
        {
            var index = this.ToList().FindIndex(p => p.Key == action);
            this[index] = new KeyValuePair<MIDIAction, int>(action, number);
            Communications.Settings.MIDIMap = this.Where(p => p.Value >= 0).ToDictionary(p => p.Key, p => p.Value);
        }

        /// <summary>Gives the actions one note each, in order, from the start note.</summary>
        public void AutoFill(int start)
        {
            var actions = this.Select(p => p.Key).ToList();
            for (var i = 0; i < actions.Count; i++)
            {
                AssignNumberToMIDIAction(actions[i], start + i);
            }
        }

        /// <summary>Gives each block of actions its own octave: block n starts at note 12 * n.</summary>
        public void AutoFillBlocks()
        {
            foreach (var action in this.Select(p => p.Key).ToList())
            {
                AssignNumberToMIDIAction(action, (int)action / 100 * 12 + (int)action % 100);
            }
        }
    }
}

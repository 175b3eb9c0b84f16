// Stand-in for the native core's audio inputs: keeps which inputs are on (heard on the outputs); plays nothing.
using System;
using System.Collections.Generic;

namespace ProPresenterCore.ProCore.Interop
{
    public partial class ProCoreInstance
    {
        /// <summary>The audio inputs that are on.</summary>
        public HashSet<Guid> ActiveAudioInputs { get; } = new HashSet<Guid>();

        public void SetAudioInputActive(Guid inputId, bool active)
        {
            if (active)
            {
                ActiveAudioInputs.Add(inputId);
            }
            else
            {
                ActiveAudioInputs.Remove(inputId);
            }
        }
    }
}

using System;
using System.Text.Json;
using Pro.Common.Logging;

namespace Pro.DO.Transitions
{
    public static class TransitionHelper
    {
        /// <summary>The transition that Serialize wrote; null when the text is not one.</summary>
        public static TransitionParameters ToTransition(this string serialized)
        {
            try
            {
                return JsonSerializer.Deserialize<TransitionParameters>(serialized);
            }
            catch (Exception ex)
            {
                Log.Warning("Could not read transition {0}: {1}", serialized, ex.Message);
                return null;
            }
        }
    }
}

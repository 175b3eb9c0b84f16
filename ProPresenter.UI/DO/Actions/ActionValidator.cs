/*
 * Checks a list of actions and joins the messages of the invalid ones, one per line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pro.DO.Triggering;

namespace ProPresenter.DO.Actions
{
    public class ActionValidator : IActionValidator
    {
        public bool Validate(IEnumerable<ActionBase> actions, out string message)
        {
            var messages = new List<string>();
            foreach (var action in actions ?? Enumerable.Empty<ActionBase>())
            {
                // An action that fails with no message is not counted, so the result can still be
                // true.
                if (!action.Validate(out var actionMessage) && !string.IsNullOrEmpty(actionMessage))
                {
                    messages.Add(actionMessage);
                }
            }
            // Two failures saying "A" and "B" give "A", a newline, "B" and false; no failures, or
            // a null list, give null and true.
            message = messages.Count == 0 ? null : string.Join(Environment.NewLine, messages);
            return messages.Count == 0;
        }
    }
}

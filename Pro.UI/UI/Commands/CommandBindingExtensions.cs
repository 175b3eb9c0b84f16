using System;
using System.Linq;
using System.Windows.Input;
using Pro.UI.Components;

namespace Pro.UI.Commands
{
    /// <summary>Binds a routed command (an input action's) to a VM command or to a delegate.</summary>
    public static class CommandBindingExtensions
    {
        public static void Add(this CommandBindingCollection bindings, ICommand routed, ICommand command)
        {
            bindings.Add(new CommandBinding(routed, (s, e) => command.Execute(e.Parameter), (s, e) => e.CanExecute = command.CanExecute(e.Parameter)));
        }

        public static void Add<T>(this CommandBindingCollection bindings, ICommand routed, ICommand<T> command)
        {
            bindings.Add(routed, (ICommand)command);
        }

        /// <summary>Binds the action; while continueRouting says so, the key goes on to the focused control instead.</summary>
        public static void Add(this CommandBindingCollection bindings, ICommand routed, Action execute, Func<bool> canExecute = null, Func<bool> continueRouting = null)
        {
            bindings.Add(new CommandBinding(routed, (s, e) => execute(), (s, e) =>
            {
                e.CanExecute = canExecute?.Invoke() ?? true;
                e.ContinueRouting = continueRouting?.Invoke() ?? false;
            }));
        }

        /// <summary>Binds an action that gets the sender and the command's parameter.</summary>
        public static void Add<T>(this CommandBindingCollection bindings, ICommand routed, Action<object, T> execute)
        {
            bindings.Add(new CommandBinding(routed, (s, e) => execute(s, e.Parameter is T p ? p : default)));
        }

        public static void Add<T>(this CommandBindingCollection bindings, ICommand routed, Action<T> execute, Func<T, bool> canExecute = null)
        {
            bindings.Add(new CommandBinding(routed, (s, e) => execute(e.Parameter is T p ? p : default),
                (s, e) => e.CanExecute = canExecute?.Invoke(e.Parameter is T p ? p : default) ?? true));
        }

        /// <summary>Removes the bindings of the routed command.</summary>
        public static void Remove(this CommandBindingCollection bindings, ICommand routed)
        {
            foreach (var binding in bindings.Cast<CommandBinding>().Where(b => b.Command == routed).ToArray())
            {
                bindings.Remove(binding);
            }
        }
    }
}

/*
 * ICommand implementation that wraps an action and an optional predicate in WeakAction and
 * WeakFunc. keepTargetAlive is passed through to both wrappers, and their IsStatic and IsAlive
 * flags decide whether they still run. CanExecuteChanged subscriptions are forwarded to
 * CommandManager.RequerySuggested, so WPF's own requery events update bound controls.
 * RaiseCanExecuteChanged forces such a requery.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using PDFCombiner.MVVM.Helpers;

namespace PDFCombiner.MVVM.Command
{
    public class RelayCommand : ICommand
    {
        private readonly WeakAction execute;
        private readonly WeakFunc<bool> canExecute;
        /// <summary>
        /// Keeps strong references to the subscribed handlers, because
        /// CommandManager.RequerySuggested holds its subscribers only weakly.
        /// </summary>
        private EventHandler requerySuggestedLocal;

        public RelayCommand(Action execute, bool keepTargetAlive = false) : this(execute, null, keepTargetAlive)
        {
        }

        public RelayCommand(Action execute, Func<bool> canExecute, bool keepTargetAlive = false)
        {
            this.execute = new WeakAction(execute ?? throw new ArgumentNullException("execute"), keepTargetAlive);
            if (canExecute != null)
            {
                this.canExecute = new WeakFunc<bool>(canExecute, keepTargetAlive);
            }
        }

        public event EventHandler CanExecuteChanged
        {
            add
            {
                // Without a predicate CanExecute is always true, so subscriptions are dropped here
                // and in remove.
                if (canExecute != null)
                {
                    EventHandler expectedHandler;
                    EventHandler seenHandler = this.requerySuggestedLocal;
                    do
                    {
                        expectedHandler = seenHandler;
                        EventHandler newHandler = (EventHandler)Delegate.Combine(expectedHandler, value);
                        // The compare-exchange loop retries when another thread changed the field
                        // between the read and the swap, so concurrent subscriptions are not lost.
                        seenHandler = Interlocked.CompareExchange(ref this.requerySuggestedLocal, newHandler, expectedHandler);
                    }
                    while (seenHandler != expectedHandler);
                    CommandManager.RequerySuggested += value;
                }
            }
            remove
            {
                if (canExecute != null)
                {
                    EventHandler expectedHandler;
                    EventHandler seenHandler = this.requerySuggestedLocal;
                    do
                    {
                        expectedHandler = seenHandler;
                        EventHandler newHandler = (EventHandler)Delegate.Remove(expectedHandler, value);
                        seenHandler = Interlocked.CompareExchange(ref this.requerySuggestedLocal, newHandler, expectedHandler);
                    }
                    while (seenHandler != expectedHandler);
                    CommandManager.RequerySuggested -= value;
                }
            }
        }

        public bool CanExecute(object parameter)
        {
            // With no predicate the result is true. A predicate whose non-static target has been
            // collected gives false, which disables the command.
            return canExecute == null || ((canExecute.IsStatic || canExecute.IsAlive) && canExecute.Execute());
        }

        public virtual void Execute(object parameter)
        {
            // Execute checks CanExecute again, so a direct call while the command is disabled does
            // nothing; the parameter is ignored.
            if (CanExecute(parameter))
            {
                if (execute != null && (execute.IsStatic || execute.IsAlive))
                {
                    execute.Execute();
                }
            }
        }

        public void RaiseCanExecuteChanged()
        {
            // Invalidation asks WPF to requery every command, not only this one.
            CommandManager.InvalidateRequerySuggested();
        }
    }
}

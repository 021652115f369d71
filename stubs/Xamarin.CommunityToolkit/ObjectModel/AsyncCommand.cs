// Stand-in for Xamarin.CommunityToolkit's AsyncCommand and AsyncCommand<T>, written for this
// project. Each has exactly one constructor, so calls like `new AsyncCommand(f, null, null)` bind
// without ambiguity.
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Xamarin.CommunityToolkit.ObjectModel
{
    /// <summary>
    /// Command that starts a Task and does not wait for it. The delegate runs on the caller's thread
    /// up to its first await; an exception goes to onException, or escapes like any async void.
    /// </summary>
    public class AsyncCommand : ICommand
    {
        readonly Func<Task> execute;
        readonly Func<object, bool> canExecute;
        readonly Action<Exception> onException;

        public AsyncCommand(Func<Task> execute, Func<object, bool> canExecute = null, Action<Exception> onException = null)
        {
            this.execute = execute ?? throw new ArgumentNullException(nameof(execute));
            this.canExecute = canExecute;
            this.onException = onException;
        }

        // The command never changes whether it can run, so there is nothing to raise.
        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter) => canExecute?.Invoke(parameter) ?? true;

        /// <summary>
        /// The parameter is ignored.
        /// </summary>
        public void Execute(object parameter) => Run();

        // async void: a SynchronizationContext sees the operation start and complete.
        async void Run()
        {
            try
            {
                await execute();
            }
            catch (Exception ex) when (onException != null)
            {
                onException(ex);
            }
        }
    }

    /// <summary>
    /// AsyncCommand whose delegate takes the command parameter cast to T (null allowed for
    /// reference types; a parameter of another type throws InvalidCastException).
    /// </summary>
    public class AsyncCommand<T> : ICommand
    {
        readonly Func<T, Task> execute;
        readonly Func<object, bool> canExecute;
        readonly Action<Exception> onException;

        public AsyncCommand(Func<T, Task> execute, Func<object, bool> canExecute = null, Action<Exception> onException = null)
        {
            this.execute = execute ?? throw new ArgumentNullException(nameof(execute));
            this.canExecute = canExecute;
            this.onException = onException;
        }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter) => canExecute?.Invoke(parameter) ?? true;

        public void Execute(object parameter) => Run((T)parameter);

        async void Run(T parameter)
        {
            try
            {
                await execute(parameter);
            }
            catch (Exception ex) when (onException != null)
            {
                onException(ex);
            }
        }
    }
}

/*
 * An ICommand that runs an async delegate behind a busy flag. While a run is in progress,
 * CanExecute is false and further Execute calls return at once. CanExecuteChanged fires at the
 * start and at the end of each run, so bound controls disable and then enable again. The command
 * parameter is ignored.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace performance.Helpers
{
    /// <summary>
    /// Command over an async method. A tap while the previous run is still going is ignored.
    /// </summary>
    public class CommandExtended : ICommand
    {
        readonly Func<Task> _execute;
        bool _isRunning;

        public event EventHandler CanExecuteChanged;

        public CommandExtended(Func<Task> execute)
        {
            _execute = execute;
        }

        public bool CanExecute(object parameter) => !_isRunning;

        /// <summary>
        /// This is async void, so callers cannot await it. Exceptions from the delegate are caught
        /// and written to the console, and never reach the caller.
        /// </summary>
        public async void Execute(object parameter)
        {
            if (_isRunning)
                return;

            _isRunning = true;
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
            try
            {
                await _execute();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
            finally
            {
                // Because this runs in finally, the flag is cleared even after a failure.
                // Otherwise the command would stay disabled for good.
                _isRunning = false;
                CanExecuteChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}

using System;
using System.Threading;
using System.Threading.Tasks;

namespace GarreVex.Windows.Classes
{
    public static class PeriodicTask
    {
        /// <summary>
        /// Executes the given action in a specified inverval
        /// </summary>
        /// <param name="action">The action is to be executed in the given interval</param>
        /// <param name="period">The interval</param>
        /// <param name="cancellationToken">The token to cance the task</param>
        public static async Task Run(Action action, TimeSpan period, CancellationToken cancellationToken)
        {
            // The first run happens one period after the start, not immediately. An exception from
            // the action ends the loop and faults the returned task.
            while (!cancellationToken.IsCancellationRequested)
            {
                // A cancel during the wait makes Task.Delay throw, so the returned task ends
                // canceled rather than completed.
                await Task.Delay(period, cancellationToken);

                // Checked again so that a cancel arriving just as the delay ends skips the action.
                if (!cancellationToken.IsCancellationRequested)
                    action();
            }
        }
        
        /// <summary>
        /// Executes the given action in a specified inverval
        /// </summary>
        /// <param name="action">The action is to be executed in the given interval</param>
        /// <param name="period">The interval</param>
        public static Task Run(Action action, TimeSpan period)
        {
            // Without a token, the loop only ends if the action throws.
            return Run(action, period, CancellationToken.None);
        }
    }
}

/*
 * Blocks the caller until an async delegate finishes. The delegate is started on the default
 * thread-pool scheduler, so its awaits do not depend on the caller's context. Unwrap turns the
 * nested task into the delegate's own task, and GetResult rethrows its first exception without
 * wrapping it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CalriRia.Helper
{
    public class AsyncHelper
    {
        private static readonly TaskFactory CustomTaskFactory = new
            TaskFactory(
                        CancellationToken.None,
                        TaskCreationOptions.None,
                        TaskContinuationOptions.None,
                        TaskScheduler.Default);

        public static TResult RunSync<TResult>(Func<Task<TResult>> func) =>
            CustomTaskFactory
              .StartNew(func)
              .Unwrap()
              .GetAwaiter()
              .GetResult();

        public static void RunSync(Func<Task> func) =>
            CustomTaskFactory
              .StartNew(func)
              .Unwrap()
              .GetAwaiter()
              .GetResult();
    }
}

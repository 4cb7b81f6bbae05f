/*
 * Startup action that logs five trace entries with the current managed thread id, waiting 500 ms
 * after each, for about 2.5 seconds in total.
 */
using Foundatio.Extensions.Hosting.Startup;
using Microsoft.Extensions.Logging;
using System.Threading;
using System.Threading.Tasks;

namespace GALREVAN.Framework.ApiUtils.StartupActions
{
    public class DefaultStartupAction : IStartupAction
    {
        private readonly ILogger _logger;

        public DefaultStartupAction(ILogger<DefaultStartupAction> logger)
        {
            _logger = logger;
        }

        public async Task RunAsync(CancellationToken cancellationToken = default)
        {
            for (int i = 0; i < 5; i++)
            {
                _logger.LogTrace("MyStartupAction Run Thread={ManagedThreadId}", Thread.CurrentThread.ManagedThreadId);
                // Passing the token means a cancellation throws from the delay and ends the loop
                // early.
                await Task.Delay(500, cancellationToken);
            }
        }
    }
}

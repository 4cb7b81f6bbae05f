// Stand-in for Foundatio.Extensions.Hosting's startup actions (the package is not served here):
// only the members this library calls. Added actions run once, lowest priority first, when the host starts.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace Foundatio.Extensions.Hosting.Startup
{
    public interface IStartupAction
    {
        Task RunAsync(CancellationToken shutdownToken = default);
    }

    public static class StartupActionServiceCollectionExtensions
    {
        public static IServiceCollection AddStartupAction<T>(this IServiceCollection services, int? priority = null) where T : class, IStartupAction
        {
            services.AddTransient<T>();
            services.AddSingleton(new StartupActionRegistration(typeof(T), priority ?? 0));
            // AddHostedService adds the runner once, however many actions are added.
            return services.AddHostedService<StartupActionsHostedService>();
        }
    }

    public record StartupActionRegistration(Type ActionType, int Priority);

    public class StartupActionsHostedService : IHostedService
    {
        private readonly IServiceProvider _serviceProvider;
        private readonly IEnumerable<StartupActionRegistration> _registrations;

        public StartupActionsHostedService(IServiceProvider serviceProvider, IEnumerable<StartupActionRegistration> registrations)
        {
            _serviceProvider = serviceProvider;
            _registrations = registrations;
        }

        public async Task StartAsync(CancellationToken cancellationToken)
        {
            using var scope = _serviceProvider.CreateScope();
            foreach (var registration in _registrations.OrderBy(x => x.Priority))
            {
                var action = (IStartupAction)scope.ServiceProvider.GetRequiredService(registration.ActionType);
                await action.RunAsync(cancellationToken);
            }
        }

        public Task StopAsync(CancellationToken cancellationToken) => Task.CompletedTask;
    }
}

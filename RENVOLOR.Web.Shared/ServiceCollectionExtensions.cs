using Microsoft.Extensions.DependencyInjection;
using RENVOLOR.Web.Shared.Components.Toast;

namespace RENVOLOR.Web.Shared;

/// <summary>
/// Registrations of the shared services.
/// </summary>
public static class ServiceCollectionExtensions
{
    /// <summary>
    /// Adds the <see cref="IToastService"/> which the <see cref="ToastContainer"/> shows, one per circuit.
    /// </summary>
    /// <param name="services">The services.</param>
    /// <returns>The services.</returns>
    public static IServiceCollection AddToasts(this IServiceCollection services)
    {
        return services.AddScoped<IToastService, ToastService>();
    }
}

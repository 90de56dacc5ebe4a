using RENVOLOR.Web.AdminPanel.API;

namespace RENVOLOR.Web.AdminPanel;

/// <summary>
/// Registers the API controllers of the panel.
/// </summary>
public static class AdminPanelControllerExtensions
{
    /// <summary>
    /// Adds the controllers of this assembly, with the operation errors mapped to status codes and
    /// the account and configuration downloads behind their policies.
    /// </summary>
    public static IServiceCollection AddAdminPanelControllers(this IServiceCollection services)
    {
        services.AddControllers(options =>
            {
                options.Filters.Add<AdminOperationExceptionFilter>();
                options.Conventions.Add(new AccountDownloadAuthorizationConvention());
            })
            .AddApplicationPart(typeof(AdminPanelControllerExtensions).Assembly);
        return services;
    }
}

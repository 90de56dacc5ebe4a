/*
 * Adds an authorization policy to every selector of every action on closed
 * JsonDownloadController<,> types, chosen by the first type argument. Account downloads need
 * "RENVOLOR.Operator" and GameConfiguration downloads need "RENVOLOR.Administrator". Any other
 * type argument or controller is left unchanged.
 */
using System.Linq;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc.ApplicationModels;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.DataModel.Configuration;

namespace RENVOLOR.Web.AdminPanel.API;

internal sealed class AccountDownloadAuthorizationConvention : IControllerModelConvention
{
    public void Apply(ControllerModel controller)
    {
        var type = controller.ControllerType;
        if (!type.IsGenericType || type.GetGenericTypeDefinition() != typeof(RENVOLOR.Web.Shared.Services.JsonDownloadController<,>)) return;
        string? policy = type.GenericTypeArguments[0] == typeof(Account) ? "RENVOLOR.Operator" :
            type.GenericTypeArguments[0] == typeof(GameConfiguration) ? "RENVOLOR.Administrator" : null;
        if (policy is null) return;
        foreach (var selector in controller.Actions.SelectMany(action => action.Selectors))
            selector.EndpointMetadata.Add(new AuthorizeAttribute(policy));
    }
}

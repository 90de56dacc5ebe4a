/*
 * Turns an AdminOperationException into a JSON body holding its message and kind name. The status
 * is 403, 400 or 503 for Forbidden, ValidationFailed and Unavailable, and 409 for any other kind.
 * Other exceptions are left unhandled.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using RENVOLOR.Web.AdminPanel.Operations;

namespace RENVOLOR.Web.AdminPanel.API;

public sealed class AdminOperationExceptionFilter : IExceptionFilter
{
    public void OnException(ExceptionContext context)
    {
        if (context.Exception is not AdminOperationException operation) return;
        context.Result = new ObjectResult(new { error = operation.Message, kind = operation.Kind.ToString() })
        {
            StatusCode = operation.Kind switch
            {
                AdminOperationErrorKind.Forbidden => 403,
                AdminOperationErrorKind.ValidationFailed => 400,
                AdminOperationErrorKind.Unavailable => 503,
                _ => 409,
            },
        };
        context.ExceptionHandled = true;
    }
}

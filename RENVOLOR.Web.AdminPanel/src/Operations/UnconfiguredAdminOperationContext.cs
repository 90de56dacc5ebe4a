using System.Threading;
using System.Threading.Tasks;

namespace RENVOLOR.Web.AdminPanel.Operations;

/// <summary>The conservative default — fail closed rather than act with no actor.</summary>
internal sealed class UnconfiguredAdminOperationContext : IAdminOperationContext
{
    public ValueTask<AdminActor> GetActorAsync(CancellationToken cancellationToken) => throw new AdminOperationException(
        message: "This host has no authenticated admin operation context.", kind: AdminOperationErrorKind.Conflict);
}

/*
 * Attribute linking a tool method to the operations service type and method it exposes;
 * repeatable.
 */
namespace RENVOLOR.Web.AdminPanel.Mcp;

[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
public sealed class ExposesOperationAttribute(Type serviceType, string methodName) : Attribute
{
    public Type ServiceType { get; } = serviceType;
    public string MethodName { get; } = methodName;
}

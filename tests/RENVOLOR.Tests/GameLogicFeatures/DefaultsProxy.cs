namespace RENVOLOR.Tests.GameLogicFeatures;

using System.Reflection;

/// <summary>
/// A persistence that holds nothing: every call answers the default of its type, and a context is another such proxy.
/// </summary>
public class DefaultsProxy : DispatchProxy
{
    protected override object? Invoke(MethodInfo? targetMethod, object?[]? args)
    {
        var type = targetMethod!.ReturnType;
        return type.IsInterface ? Create(type, typeof(DefaultsProxy))
            : type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type)
            : null;
    }
}

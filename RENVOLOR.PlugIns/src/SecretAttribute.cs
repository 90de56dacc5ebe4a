namespace RENVOLOR.PlugIns;

/// <summary>
/// Marks a configuration property which holds a secret (password, token, key); it is neither shown nor logged.
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
public sealed class SecretAttribute : Attribute
{
}

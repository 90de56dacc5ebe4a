namespace RENVOLOR.PlugIns;

/// <summary>
/// Marks a class as a plug-in. Its name and description come from its <see cref="System.ComponentModel.DataAnnotations.DisplayAttribute"/>,
/// its identity from its <see cref="System.Runtime.InteropServices.GuidAttribute"/>.
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public sealed class PlugInAttribute : Attribute
{
}

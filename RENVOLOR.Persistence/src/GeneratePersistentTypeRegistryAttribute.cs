/*
 * The constructor stores the namespace text unchanged and Namespace only returns it; an assembly
 * may carry this attribute once.
 */
using System;

namespace RENVOLOR.Persistence;

/// <summary>
/// アセンブリに付与し、対象とする名前空間を指定します。
/// </summary>
[AttributeUsage(AttributeTargets.Assembly)]
public sealed class GeneratePersistentTypeRegistryAttribute : Attribute
{
	public GeneratePersistentTypeRegistryAttribute(string @namespace)
	{
		Namespace = @namespace;
	}

	public string Namespace { get; }
}

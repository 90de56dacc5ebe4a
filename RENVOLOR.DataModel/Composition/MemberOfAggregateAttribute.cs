namespace RENVOLOR.DataModel.Composition;

/// <summary>
/// Marks a property whose objects are owned by the declaring object: they belong to its aggregate,
/// are cloned with it and can't exist without it.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public sealed class MemberOfAggregateAttribute : Attribute
{
}

/*
 * Checks that each compiled EF Core model finalizes and that its metadata matches the entity
 * classes. It compares the entity type count, checks that properties and navigations are backed by
 * members of the class or a base class, that navigation element types accept their targets, and
 * that foreign key types fit the principal keys. Faults are collected in a list rather than
 * asserted one by one, so a single run reports all of them. The list is then compared, ignoring
 * order, with the expected faults, which are empty unless passed through the params array.
 */
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using RENVOLOR.Persistence.EntityFramework.CompiledModels.ForAccountContext;
using RENVOLOR.Persistence.EntityFramework.CompiledModels.ForTradeContext;

namespace RENVOLOR.Tests.Persistence;

public class AccountAndTradeCompiledModelTests
{
    [Theory]
    [InlineData(typeof(AccountContextModel), 51)]
    [InlineData(typeof(TradeContextModel), 50)]
    public void CompiledModelFinalizesAndEveryMemberIsBackedByTheEntityClass(Type modelType, int entityTypeCount, params string[] givenFaults)
    {
        // Reading Instance runs the static constructor: Initialize and FinalizeModel.
        var model = (IModel)modelType.GetProperty("Instance")!.GetValue(null)!;
        var entityTypes = model.GetEntityTypes().ToList();

        // Distinct CLR types are counted, so two entity types mapped to the same class count once.
        Assert.Equal(entityTypeCount, entityTypes.Select(e => e.ClrType).Distinct().Count());
        var faults = new List<string>();
        foreach (var entityType in entityTypes)
        {
            // A member name the class lacks leaves the property without a member, so it turns into a
            // shadow property; only foreign keys may be shadow properties.
            foreach (var property in entityType.GetProperties().Where(p => !p.IsIndexerProperty()))
            {
                if (property.IsShadowProperty() && !property.IsForeignKey())
                {
                    faults.Add($"{entityType.ShortName()}.{property.Name} has no member");
                }

                CheckMemberOf(entityType, property, faults);
            }

            foreach (var navigation in entityType.GetNavigations())
            {
                CheckMemberOf(entityType, navigation, faults);
                // A navigation without a property is mapped to a field, so its type comes from
                // FieldInfo instead.
                var memberType = navigation.PropertyInfo?.PropertyType ?? navigation.FieldInfo!.FieldType;
                // For a collection such as ICollection<Item>, the single generic argument gives
                // Item; Single throws if the collection type does not have exactly one type
                // argument.
                var elementType = navigation.IsCollection ? memberType.GetGenericArguments().Single() : memberType;
                if (!elementType.IsAssignableFrom(navigation.TargetEntityType.ClrType))
                {
                    faults.Add($"{entityType.ShortName()}.{navigation.Name} leads to {navigation.TargetEntityType.ShortName()}");
                }
            }

            foreach (var foreignKey in entityType.GetForeignKeys())
            {
                // Nullable is stripped on the foreign key side only, so a Guid? foreign key fits a
                // Guid key, but a string foreign key does not.
                if (!foreignKey.PrincipalKey.Properties.Select(p => p.ClrType).SequenceEqual(foreignKey.Properties.Select(p => Nullable.GetUnderlyingType(p.ClrType) ?? p.ClrType)))
                {
                    faults.Add($"{entityType.ShortName()}: the key of {foreignKey.PrincipalEntityType.ShortName()} does not fit {string.Join(", ", foreignKey.Properties.Select(p => p.Name))}");
                }
            }
        }

        // Both sides are ordered, so the order in which faults were found does not matter.
        Assert.Equal(givenFaults.Order(), faults.Order());
    }

    /// <summary>
    /// Shadow properties are skipped here because the caller has already reported them, or they are
    /// allowed foreign keys.
    /// </summary>
    private static void CheckMemberOf(IReadOnlyEntityType entityType, IReadOnlyPropertyBase property, List<string> faults)
    {
        if (property.IsShadowProperty())
        {
            return;
        }

        // A backing field of an auto-property without that property: the property lookup missed.
        if (property.PropertyInfo is null && property.FieldInfo!.Name.EndsWith(">k__BackingField", StringComparison.Ordinal))
        {
            faults.Add($"{entityType.ShortName()}.{property.Name} has no property");
        }

        // The cast to MemberInfo? lets ?? choose between a PropertyInfo and a FieldInfo.
        MemberInfo member = (MemberInfo?)property.PropertyInfo ?? property.FieldInfo!;
        // The member must be declared on the entity class or one of its base types; a member of an
        // unrelated type is reported with that type.
        if (!member.DeclaringType!.IsAssignableFrom(entityType.ClrType))
        {
            faults.Add($"{entityType.ShortName()}.{property.Name} is a member of {member.DeclaringType}");
        }
    }
}

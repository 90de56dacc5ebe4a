/*
 * Checks how the attribute system computes values: a stat feeding another attribute through a
 * relationship, and the combining of several elements with different aggregate types, including a
 * cap at the attribute's maximum value.
 */
using RENVOLOR.AttributeSystem;

namespace RENVOLOR.Tests.DataModel;

public class AttributeSystemTests
{
    /// <summary>
    /// Each test run builds new definitions with random GUIDs; the attributes are looked up by
    /// these instances.
    /// </summary>
    private static readonly AttributeDefinition Strength = new(Guid.NewGuid(), "Strength", string.Empty);
    private static readonly AttributeDefinition MaximumDamage = new(Guid.NewGuid(), "Maximum Damage", string.Empty);

    [Fact]
    public void StatFromBaseValuePlusRelationshipFollowsTheInput()
    {
        var strength = new StatAttribute(Strength, 20);
        var system = new RENVOLOR.AttributeSystem.AttributeSystem(
            [strength],
            [new ConstValueAttribute(10, MaximumDamage)],
            [new AttributeRelationship(MaximumDamage, 0.25f, Strength)]);

        // Maximum damage is the constant 10 plus 0.25 × 20 strength, which is 15.
        Assert.Equal(15, system[MaximumDamage]);

        // Setting the value through the system changes the stat attribute itself, and the
        // relationship follows: 10 + 0.25 × 40 = 20.
        system[Strength] = 40;
        Assert.Equal(40, strength.Value);
        Assert.Equal(20, system[MaximumDamage]);
    }

    [Fact]
    public void AggregateOfSeveralElementsAppliesRawMultiplierFinalAndMaximum()
    {
        var system = new RENVOLOR.AttributeSystem.AttributeSystem([], [], []);
        var raw = new SimpleElement(10);
        system.AddElement(raw, MaximumDamage);
        system.AddElement(new ConstantElement(5), MaximumDamage);
        system.AddElement(new ConstantElement(2, AggregateType.Multiplicate), MaximumDamage);
        system.AddElement(new ConstantElement(3, AggregateType.AddFinal), MaximumDamage);
        // The raw elements add up to 10 + 5 = 15; multiplying by 2 gives 30, and the AddFinal 3
        // comes after that, which makes 33.
        Assert.Equal(33, system[MaximumDamage]);

        system.RemoveElement(raw, MaximumDamage);
        // Without the raw 10 it is 5 × 2 + 3 = 13.
        Assert.Equal(13, system[MaximumDamage]);

        var capped = new AttributeDefinition(Guid.NewGuid(), "Capped", string.Empty) { MaximumValue = 12 };
        system.AddElement(new ConstantElement(20), capped);
        // The constant 20 is held at the definition's MaximumValue of 12.
        Assert.Equal(12, system[capped]);
    }
}

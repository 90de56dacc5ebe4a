/*
 * Checks that the item-aware attribute system adds a class's base value to a value derived from a
 * character attribute. It also checks that the derived value follows later changes of its source.
 * The three test subclasses only give the entity collections concrete lists to fill.
 */
using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Attributes;

namespace RENVOLOR.Tests.GameLogic;

public class StatsTests
{
    [Fact]
    public void TotalStrengthFollowsTheBaseStrengthOfTheCharacter()
    {
        var characterClass = new TestCharacterClass();
        // TotalStrength takes 1 times BaseStrength.
        characterClass.AttributeCombinations.Add(new AttributeRelationship(Stats.TotalStrength, 1, Stats.BaseStrength));
        characterClass.BaseAttributeValues.Add(new ConstValueAttribute(5, Stats.TotalStrength));
        var character = new TestCharacter { CharacterClass = characterClass };
        character.Attributes.Add(new StatAttribute(Stats.BaseStrength, 20));

        using var attributes = new ItemAwareAttributeSystem(new TestAccount(), character);
        // 5 from the class plus 1 * 20 from the character gives 25.
        Assert.Equal(25, attributes[Stats.TotalStrength]);

        attributes[Stats.BaseStrength] = 30;
        // Raising BaseStrength to 30 gives 5 + 30 = 35, so the derived value is not fixed at
        // construction.
        Assert.Equal(35, attributes[Stats.TotalStrength]);
    }

    private sealed class TestCharacterClass : CharacterClass
    {
        public TestCharacterClass()
        {
            // Concrete lists are set so the test can add relationships and base values.
            this.AttributeCombinations = new List<AttributeRelationship>();
            this.BaseAttributeValues = new List<ConstValueAttribute>();
        }
    }

    private sealed class TestCharacter : Character
    {
        public TestCharacter() => this.Attributes = new List<StatAttribute>();
    }

    private sealed class TestAccount : Account
    {
        public TestAccount() => this.Attributes = new List<StatAttribute>();
    }
}

using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;

namespace RENVOLOR.GameLogic;

/// <summary>
/// The skills a player's selected character has learned; changes go to the character and its persistence context.
/// </summary>
public class SkillList
{
    private readonly Player player;

    private readonly Character character;

    /// <summary>
    /// Initializes a new instance of the <see cref="SkillList"/> class.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <param name="character">The selected character of the player.</param>
    public SkillList(Player player, Character character)
    {
        this.player = player;
        this.character = character;
    }

    /// <summary>
    /// Gets the learned skill with the number.
    /// </summary>
    /// <param name="skillId">The number of the skill.</param>
    /// <returns>The skill entry, or <c>null</c> if the character didn't learn it.</returns>
    public SkillEntry? GetSkill(ushort skillId) =>
        this.character.LearnedSkills.FirstOrDefault(s => s.Skill is { } skill && (ushort)skill.Number == skillId);

    /// <summary>
    /// Determines whether the character learned the skill.
    /// </summary>
    /// <param name="skillId">The number of the skill.</param>
    /// <returns><c>true</c> if the skill is learned.</returns>
    public bool ContainsSkill(ushort skillId) => this.GetSkill(skillId) is not null;

    /// <summary>
    /// Adds the skill to the learned skills of the character.
    /// </summary>
    /// <param name="skill">The skill.</param>
    /// <returns>The task.</returns>
    public ValueTask AddLearnedSkillAsync(Skill skill)
    {
        if (this.ContainsSkill((ushort)skill.Number))
        {
            return ValueTask.CompletedTask;
        }

        var entry = this.player.PersistenceContext.CreateNew<SkillEntry>();
        entry.Skill = skill;
        entry.Level = 0;
        this.character.LearnedSkills.Add(entry);
        return ValueTask.CompletedTask;
    }

    /// <summary>
    /// Removes the learned skill from the character.
    /// </summary>
    /// <param name="skillId">The number of the skill.</param>
    /// <returns>The task.</returns>
    public async ValueTask RemoveLearnedSkillAsync(ushort skillId)
    {
        if (this.GetSkill(skillId) is { } entry)
        {
            this.character.LearnedSkills.Remove(entry);
            await this.player.PersistenceContext.DeleteAsync(entry).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Takes a snapshot of the learned master skills and the master level-up points, for <see cref="RestoreMasterSkillsAsync"/>.
    /// </summary>
    /// <returns>The master skills with their levels, and the master level-up points.</returns>
    public (IReadOnlyList<(Skill Skill, int Level)> Skills, int MasterLevelUpPoints) SnapshotMasterSkills() =>
        (this.character.LearnedSkills.Where(s => s.Skill?.MasterDefinition is not null).Select(s => (s.Skill!, s.Level)).ToList(),
            this.character.MasterLevelUpPoints);

    /// <summary>
    /// Removes all learned master skills and gives their levels back as master level-up points.
    /// </summary>
    /// <returns>The refunded master level-up points.</returns>
    public async ValueTask<int> ClearMasterSkillsAsync()
    {
        var master = this.character.LearnedSkills.Where(s => s.Skill?.MasterDefinition is not null).ToList();
        var refunded = master.Sum(e => Math.Max(0, e.Level));
        foreach (var entry in master)
        {
            this.character.LearnedSkills.Remove(entry);
            await this.player.PersistenceContext.DeleteAsync(entry).ConfigureAwait(false);
        }

        this.character.MasterLevelUpPoints = (int)Math.Min((long)this.character.MasterLevelUpPoints + refunded, int.MaxValue);
        return refunded;
    }

    /// <summary>
    /// Restores the master skills and master level-up points of a snapshot of <see cref="SnapshotMasterSkills"/>.
    /// </summary>
    /// <param name="snapshot">The snapshot.</param>
    /// <returns>The task.</returns>
    public ValueTask RestoreMasterSkillsAsync((IReadOnlyList<(Skill Skill, int Level)> Skills, int MasterLevelUpPoints) snapshot)
    {
        foreach (var (skill, level) in snapshot.Skills)
        {
            if (this.GetSkill((ushort)skill.Number) is { } existing)
            {
                existing.Level = level;
                continue;
            }

            var entry = this.player.PersistenceContext.CreateNew<SkillEntry>();
            entry.Skill = skill;
            entry.Level = level;
            this.character.LearnedSkills.Add(entry);
        }

        this.character.MasterLevelUpPoints = snapshot.MasterLevelUpPoints;
        return ValueTask.CompletedTask;
    }
}

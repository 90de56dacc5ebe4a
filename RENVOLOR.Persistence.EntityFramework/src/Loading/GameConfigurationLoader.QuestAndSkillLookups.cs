/*
 * Provides get-or-create lookups that map a Guid to one shared instance per entity type, for quest
 * kill requirements, quest rewards, plug-in configurations, skills, area skill settings, master
 * skill definitions and warp infos. Each method reads and fills a map field of this partial class,
 * so repeated calls with one id return the same object.
 */
#pragma warning disable 1591

namespace RENVOLOR.Persistence.EntityFramework.Loading
{
    using System;
    using RENVOLOR.Persistence.EntityFramework.Model;
    using Microsoft.EntityFrameworkCore;
    using Microsoft.EntityFrameworkCore.ChangeTracking;
    using Microsoft.EntityFrameworkCore.Infrastructure;
    using Microsoft.EntityFrameworkCore.Metadata;

    internal sealed partial class GameConfigurationLoader
    {
        /// <summary>
        /// On a miss, the new object holds only its Id, and the caller must fill in any other
        /// values. Later calls with the same id get this same object and so see those values.
        /// </summary>
        private QuestMonsterKillRequirement GetQuestMonsterKillRequirement(System.Guid id)
        {
            QuestMonsterKillRequirement entry;
            if (!_QuestMonsterKillRequirement.TryGetValue(id, out entry))
            {
                entry = new QuestMonsterKillRequirement { Id = id };
                // Add only runs after TryGetValue has found no entry, so it cannot hit an existing
                // key.
                _QuestMonsterKillRequirement.Add(id, entry);
            }
            return entry;
        }

        private QuestReward GetQuestReward(System.Guid id)
        {
            QuestReward entry;
            if (!_QuestReward.TryGetValue(id, out entry))
            {
                entry = new QuestReward { Id = id };
                _QuestReward.Add(id, entry);
            }
            return entry;
        }

        private PlugInConfiguration GetPlugInConfiguration(System.Guid id)
        {
            PlugInConfiguration entry;
            if (!_PlugInConfiguration.TryGetValue(id, out entry))
            {
                entry = new PlugInConfiguration { Id = id };
                _PlugInConfiguration.Add(id, entry);
            }
            return entry;
        }

        private Skill GetSkill(System.Guid id)
        {
            Skill entry;
            if (!_Skill.TryGetValue(id, out entry))
            {
                entry = new Skill { Id = id };
                // For example, calling GetSkill(g) twice yields one Skill and one map entry, while
                // a different Guid creates a second Skill.
                _Skill.Add(id, entry);
            }
            return entry;
        }

        private AreaSkillSettings GetAreaSkillSettings(System.Guid id)
        {
            AreaSkillSettings entry;
            if (!_AreaSkillSettings.TryGetValue(id, out entry))
            {
                entry = new AreaSkillSettings { Id = id };
                _AreaSkillSettings.Add(id, entry);
            }
            return entry;
        }

        private MasterSkillDefinition GetMasterSkillDefinition(System.Guid id)
        {
            MasterSkillDefinition entry;
            if (!_MasterSkillDefinition.TryGetValue(id, out entry))
            {
                entry = new MasterSkillDefinition { Id = id };
                _MasterSkillDefinition.Add(id, entry);
            }
            return entry;
        }

        private WarpInfo GetWarpInfo(System.Guid id)
        {
            WarpInfo entry;
            if (!_WarpInfo.TryGetValue(id, out entry))
            {
                entry = new WarpInfo { Id = id };
                // Like the other lookups here, the map only grows, and nothing in these methods
                // removes or replaces an entry.
                _WarpInfo.Add(id, entry);
            }
            return entry;
        }
    }
}

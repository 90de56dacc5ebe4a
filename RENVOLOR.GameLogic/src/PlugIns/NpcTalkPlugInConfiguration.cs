/*
 * Holds the one setting for the NPC talk plugins, the NPC they apply to, with its display name and
 * description taken from localized plugin resources.
 */
using System.ComponentModel.DataAnnotations;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.Properties;

namespace RENVOLOR.GameLogic.PlugIns
{
    /// <summary>
    /// Represents the configuration for the npc talk plugins.
    /// </summary>
    public class NpcTalkPlugInConfiguration
    {
        /// <summary>
        /// May be null, since no NPC has to be set.
        /// </summary>
        [Display(ResourceType = typeof(PlugInResources), Name = nameof(PlugInResources.NpcTalkPlugInConfiguration_Npc_Name), Description = nameof(PlugInResources.NpcTalkPlugInConfiguration_Npc_Description))]
        public MonsterDefinition? Npc { get; set; }
    }
}

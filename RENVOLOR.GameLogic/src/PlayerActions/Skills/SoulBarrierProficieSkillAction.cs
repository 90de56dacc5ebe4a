namespace RENVOLOR.GameLogic.PlayerActions.Skills
{
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.InteropServices;
    using RENVOLOR.GameLogic.PlugIns;
    using RENVOLOR.PlugIns;
    using Properties;

    /// <summary>
    /// Soul Barrier (Proficient) plugin.
    /// </summary>
    [PlugIn]
    [Display(Name = nameof(PlugInResources.SoulBarrierProficieSkillAction_Name), Description = nameof(PlugInResources.SoulBarrierProficieSkillAction_Description), ResourceType = typeof(PlugInResources))]
    [Guid("9c56073f-1719-423c-8397-30d94793f929")]
    public class SoulBarrierProficieSkillAction : SoulBarrierStrengSkillAction
    {
        /// <inheritdoc />
        public override short Key => 404;
    }
}

/*
 * Checks that a stored plug-in configuration can name its NPC by a JSON reference that is resolved
 * through a data source. A proxy data source answers only for the one NPC. The test expects the
 * registered talk plug-in to report that NPC's number.
 */
using System.Reflection;
using Microsoft.Extensions.Logging.Abstractions;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;
using BasicModel = RENVOLOR.Persistence.BasicModel;

namespace RENVOLOR.Tests.GameLogic;

public class NpcTalkConfigurationTests
{
    [Fact]
    public void AnNpcTalkPlugInHandlesTheNpcItsStoredConfigurationReferences()
    {
        var npc = new BasicModel.MonsterDefinition { Number = 500 };
        var typeId = typeof(IllusionTempleAllianceStorageTalkPlugIn).GUID;
        // The custom configuration points at the NPC by its Id with a "$ref" entry instead of
        // embedding it.
        var stored = new PlugInConfiguration { TypeId = typeId, IsActive = true, CustomConfiguration = $"{{\"NpcDefinition\":{{\"$ref\":\"{npc.Id}\"}}}}" };
        // DispatchProxy builds an IDataSource at run time, so only Invoke below has to be written.
        var dataSource = DispatchProxy.Create<IDataSource, SingleObjectSource>();
        ((SingleObjectSource)dataSource).Object = npc;
        // The stored configuration is given to the manager before registration, so the plug-in
        // created at registration takes its active flag and custom settings.
        var plugIns = new PlugInManager([stored], NullLoggerFactory.Instance, null) { CustomConfigReferenceHandler = new ByDataSourceReferenceHandler(dataSource) };

        plugIns.RegisterPlugIn<IPlayerTalkToNpcPlugIn, IllusionTempleAllianceStorageTalkPlugIn>();

        // The NpcNumber 500 can come only from the definition the reference handler resolved
        // through the data source.
        Assert.Equal(500, plugIns.GetActivePlugInsOf<IPlayerTalkToNpcPlugIn>().OfType<IllusionTempleAllianceStorageTalkPlugIn>().Single().NpcNumber);
    }

    internal class SingleObjectSource : DispatchProxy
    {
        public BasicModel.MonsterDefinition? Object { get; set; }

        /// <summary>
        /// Answers the object only for a Get call whose first argument is the object's Id; every
        /// other call, and any other id, gets null.
        /// </summary>
        protected override object? Invoke(MethodInfo? targetMethod, object?[]? args)
            => targetMethod?.Name == nameof(IDataSource.Get) && (Guid)args![0]! == this.Object?.Id ? this.Object : null;
    }
}

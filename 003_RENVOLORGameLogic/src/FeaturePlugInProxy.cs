using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic;

/// <summary>
/// Auto-generated strongly-typed proxy for <see cref="IFeaturePlugIn"/>.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCode("RENVOLOR.PlugIns.Generators.PlugInProxyGenerator", "1.0")]
internal sealed class FeaturePlugInProxy : PlugInContainerBase<global::RENVOLOR.GameLogic.IFeaturePlugIn>, RENVOLOR.GameLogic.IFeaturePlugIn
{
    public FeaturePlugInProxy(PlugInManager manager)
        : base(manager)
    {
    }

    /// <summary>
    /// Runs once at module load, so the factory is registered before it can be requested.
    /// </summary>
    [global::System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Register()
    {
        // Each factory call builds a new proxy over the given manager.
        PlugInProxyRegistry.Register<global::RENVOLOR.GameLogic.IFeaturePlugIn>(
            (manager) => new global::RENVOLOR.GameLogic.FeaturePlugInProxy(manager));
    }
}

using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic;

/// <summary>
/// A feature plug-in: a plug-in which is not called at a point, but which a feature looks up by its type
/// (<c>FeaturePlugIns.GetPlugIn&lt;T&gt;()</c>), to learn whether the feature is active and how it is configured.
/// </summary>
[PlugInPoint("Feature plug-ins", "Features which are looked up by their type to learn whether they are active and how they are configured.")]
[global::System.Runtime.InteropServices.Guid("E8ED576D-FD38-4D13-9F5D-6B38F197D3F0")]
public interface IFeaturePlugIn
{
}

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

/*
 * Drives PlugInManager through a small greeting plug-in point. It covers registration through a
 * registry, calls through the point's proxy, deactivation, custom configuration, and activation of
 * a disabled-by-default plug-in. The proxy registers its factory with PlugInProxyRegistry from a
 * module initializer, which runs when the module is loaded, so GetPlugInPoint can build the proxy
 * before any test runs.
 */
namespace RENVOLOR.Tests.PlugIns;

using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.Extensions.Logging.Abstractions;
using RENVOLOR.PlugIns;

public class PlugInManagerTests
{
    [Fact]
    public void ActivePlugInIsCalledThroughItsPointsProxy()
    {
        var manager = CreateManager();

        manager.GetPlugInPoint<IGreetingPlugIn>()!.Greet("hello");

        // No configuration is given, so Prefix is null and the stored greeting is the name alone.
        Assert.Equal(["hello"], manager.GetActivePlugInsOf<GreetingPlugIn>().Single().Greetings);
    }

    [Fact]
    public void DeactivatedPlugInIsNotCalled()
    {
        var manager = CreateManager();
        var plugIn = manager.GetActivePlugInsOf<GreetingPlugIn>().Single();
        // The point is fetched before deactivating; the proxy reads ActivePlugIns on each call, so
        // the change still applies to it.
        var point = manager.GetPlugInPoint<IGreetingPlugIn>()!;

        // Plug-ins are addressed by the GUID from their Guid attribute.
        manager.DeactivatePlugIn(typeof(GreetingPlugIn).GUID);
        point.Greet("hello");

        Assert.Empty(plugIn.Greetings);
    }

    [Fact]
    public void CustomConfigurationReachesThePlugIn()
    {
        var configuration = new PlugInConfiguration { TypeId = typeof(GreetingPlugIn).GUID, IsActive = true };
        // With prefix "Dear ", Greet("player") stores "Dear player".
        configuration.SetConfiguration(new GreetingConfiguration { Prefix = "Dear " });
        var manager = CreateManager(configuration);

        manager.GetPlugInPoint<IGreetingPlugIn>()!.Greet("player");

        Assert.Equal(["Dear player"], manager.GetActivePlugInsOf<GreetingPlugIn>().Single().Greetings);
    }

    [Fact]
    public void DisabledByDefaultPlugInIsActiveOnlyWhenConfiguredActive()
    {
        var configured = CreateManager(new PlugInConfiguration { TypeId = typeof(QuietGreetingPlugIn).GUID, IsActive = true });

        Assert.False(CreateManager().IsPlugInActive(typeof(QuietGreetingPlugIn)));
        Assert.True(configured.IsPlugInActive(typeof(QuietGreetingPlugIn)));
    }

    /// <summary>
    /// Both plug-ins are registered on every manager; the configurations passed in decide which of
    /// them are active.
    /// </summary>
    private static PlugInManager CreateManager(params PlugInConfiguration[] configurations)
    {
        var manager = new PlugInManager(configurations, NullLoggerFactory.Instance, null);
        foreach (var registration in new GreetingPlugInRegistry().PlugIns)
        {
            registration.Register(manager);
        }

        return manager;
    }

    [PlugInPoint("Greetings", "Greets someone.")]
    [Guid("0B7E3E59-3F5E-4B79-9C55-3A4F0D2E8A11")]
    public interface IGreetingPlugIn
    {
        void Greet(string name);
    }

    public class GreetingConfiguration
    {
        public string Prefix { get; set; } = string.Empty;
    }

    [PlugIn]
    [Guid("5D0C6A55-1F8B-4E0D-A6D4-0C9E2B7B61F3")]
    public class GreetingPlugIn : IGreetingPlugIn, ISupportCustomConfiguration<GreetingConfiguration>
    {
        public List<string> Greetings { get; } = new();

        public GreetingConfiguration? Configuration { get; set; }

        /// <summary>
        /// A null Configuration gives a null prefix, which string concatenation treats as empty.
        /// </summary>
        public void Greet(string name) => this.Greetings.Add(this.Configuration?.Prefix + name);
    }

    [PlugIn]
    [Guid("9A1F4C2E-7B3D-4E5A-8C6F-2D1E0B9A7C54")]
    public class QuietGreetingPlugIn : GreetingPlugIn, IDisabledByDefault
    {
    }

    private sealed class GreetingPlugInRegistry : IPlugInRegistry
    {
        /// <summary>
        /// Each entry pairs a plug-in type with a static lambda that registers it under the
        /// IGreetingPlugIn point.
        /// </summary>
        public IReadOnlyList<PlugInRegistration> PlugIns { get; } =
        [
            new PlugInRegistration(typeof(GreetingPlugIn), static manager => manager.RegisterPlugIn<IGreetingPlugIn, GreetingPlugIn>()),
            new PlugInRegistration(typeof(QuietGreetingPlugIn), static manager => manager.RegisterPlugIn<IGreetingPlugIn, QuietGreetingPlugIn>()),
        ];
    }

    /// <summary>
    /// The point's proxy: each call is passed on to every active plug-in in turn.
    /// </summary>
    internal sealed class GreetingPlugInProxy(PlugInManager manager) : PlugInContainerBase<IGreetingPlugIn>(manager), IGreetingPlugIn
    {
        /// <summary>
        /// Runs when the module loads, before any test asks the manager for the point.
        /// </summary>
        [ModuleInitializer]
        internal static void Register() => PlugInProxyRegistry.Register<IGreetingPlugIn>(manager => new GreetingPlugInProxy(manager));

        public void Greet(string name)
        {
            // The reader lock is held for the whole loop, so ActivePlugIns stays steady against
            // anything that takes the writer side of the same lock.
            using (this.Lock.ReaderLock())
            {
                foreach (var plugIn in this.ActivePlugIns)
                {
                    plugIn.Greet(name);
                }
            }
        }
    }
}

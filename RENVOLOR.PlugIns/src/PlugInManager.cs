namespace RENVOLOR.PlugIns;

using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

/// <summary>
/// Finds the plug-ins, activates and deactivates them as their <see cref="PlugInConfiguration"/>s say,
/// and hands out the active ones, their strategies and the proxies of the plug-in points.
/// </summary>
public class PlugInManager
{
    private readonly object _sync = new();
    private readonly List<Type> _knownPlugIns = new();
    private readonly Dictionary<Type, object> _instances = new();
    private readonly HashSet<Type> _activePlugIns = new();
    private readonly Dictionary<Guid, PlugInConfiguration> _configurations = new();
    private readonly Dictionary<Type, object?> _plugInPoints = new();
    private readonly ILogger<PlugInManager> _logger;
    private readonly IServiceProvider? _serviceProvider;

    /// <summary>
    /// Initializes a new instance of the <see cref="PlugInManager"/> class.
    /// </summary>
    /// <param name="configurations">The configurations of the plug-ins, by their <see cref="PlugInConfiguration.TypeId"/>.</param>
    /// <param name="loggerFactory">The logger factory.</param>
    /// <param name="serviceProvider">The service provider which resolves the constructor parameters of plug-ins; may be <c>null</c>.</param>
    public PlugInManager(ICollection<PlugInConfiguration>? configurations, ILoggerFactory loggerFactory, IServiceProvider? serviceProvider)
    {
        this._logger = loggerFactory.CreateLogger<PlugInManager>();
        this._serviceProvider = serviceProvider;
        foreach (var configuration in configurations ?? [])
        {
            this._configurations[configuration.TypeId] = configuration;
        }
    }

    /// <summary>
    /// Occurs when a plug-in got activated.
    /// </summary>
    public event EventHandler<PlugInEventArgs>? PlugInActivated;

    /// <summary>
    /// Occurs when a plug-in got deactivated.
    /// </summary>
    public event EventHandler<PlugInEventArgs>? PlugInDeactivated;

    /// <summary>
    /// Occurs when the configuration of a plug-in changed.
    /// </summary>
    public event EventHandler<PlugInConfigurationChangedEventArgs>? PlugInConfigurationChanged;

    /// <summary>
    /// Gets or sets the reference handler which resolves references of the custom configurations to other objects.
    /// </summary>
    public ReferenceHandler? CustomConfigReferenceHandler { get; set; }

    /// <summary>
    /// Gets the types of all registered plug-ins.
    /// </summary>
    public IEnumerable<Type> KnownPlugInTypes
    {
        get
        {
            lock (this._sync)
            {
                return this._knownPlugIns.ToArray();
            }
        }
    }

    /// <summary>
    /// Finds the <see cref="IPlugInRegistry"/>s of the loaded assemblies (and of the assemblies the program references)
    /// and registers their plug-ins.
    /// </summary>
    public void DiscoverAndRegisterPlugIns()
    {
        var registries = LoadAssemblies()
            .SelectMany(GetLoadableTypes)
            .Where(t => t is { IsClass: true, IsAbstract: false } && typeof(IPlugInRegistry).IsAssignableFrom(t))
            .Select(t => (IPlugInRegistry)Activator.CreateInstance(t, nonPublic: true)!);
        foreach (var registration in registries.SelectMany(r => r.PlugIns))
        {
            registration.Register(this);
        }
    }

    /// <summary>
    /// Registers a plug-in at a plug-in point. It becomes active if its configuration says so, or,
    /// without configuration, if it isn't <see cref="IDisabledByDefault"/>.
    /// </summary>
    /// <typeparam name="TPlugInPoint">The interface of the plug-in point.</typeparam>
    /// <typeparam name="TPlugIn">The type of the plug-in.</typeparam>
    public void RegisterPlugIn<TPlugInPoint, TPlugIn>()
        where TPlugIn : class, TPlugInPoint
    {
        bool active;
        lock (this._sync)
        {
            if (this._knownPlugIns.Contains(typeof(TPlugIn)))
            {
                return;
            }

            this._knownPlugIns.Add(typeof(TPlugIn));
            active = this._configurations.TryGetValue(typeof(TPlugIn).GUID, out var configuration)
                ? configuration.IsActive
                : !typeof(IDisabledByDefault).IsAssignableFrom(typeof(TPlugIn));
        }

        if (active)
        {
            this.ActivatePlugIn(typeof(TPlugIn).GUID);
        }
    }

    /// <summary>
    /// Activates a registered plug-in; it is created with its custom configuration when it's activated the first time.
    /// </summary>
    /// <param name="plugInId">The id (<see cref="Type.GUID"/>) of the plug-in type.</param>
    public void ActivatePlugIn(Guid plugInId)
    {
        Type? type;
        lock (this._sync)
        {
            type = this._knownPlugIns.FirstOrDefault(t => t.GUID == plugInId);
            if (type is null || this._activePlugIns.Contains(type))
            {
                return;
            }

            if (!this._instances.ContainsKey(type))
            {
                var plugIn = this._serviceProvider is null
                    ? Activator.CreateInstance(type, nonPublic: true)!
                    : ActivatorUtilities.CreateInstance(this._serviceProvider, type);
                if (this._configurations.TryGetValue(plugInId, out var configuration))
                {
                    this.ApplyCustomConfiguration(plugIn, configuration);
                }

                this._instances[type] = plugIn;
            }

            this._activePlugIns.Add(type);
        }

        this.PlugInActivated?.Invoke(this, new PlugInEventArgs(type));
    }

    /// <summary>
    /// Deactivates a registered plug-in.
    /// </summary>
    /// <param name="plugInId">The id (<see cref="Type.GUID"/>) of the plug-in type.</param>
    public void DeactivatePlugIn(Guid plugInId)
    {
        Type? type;
        lock (this._sync)
        {
            type = this._activePlugIns.FirstOrDefault(t => t.GUID == plugInId);
            if (type is null)
            {
                return;
            }

            this._activePlugIns.Remove(type);
        }

        this.PlugInDeactivated?.Invoke(this, new PlugInEventArgs(type));
    }

    /// <summary>
    /// Applies a new or changed configuration of a plug-in: its custom configuration is set, and it is activated or deactivated.
    /// </summary>
    /// <param name="plugInId">The id (<see cref="Type.GUID"/>) of the plug-in type.</param>
    /// <param name="configuration">The configuration.</param>
    public void ConfigurePlugIn(Guid plugInId, PlugInConfiguration configuration)
    {
        Type? type;
        lock (this._sync)
        {
            this._configurations[plugInId] = configuration;
            type = this._knownPlugIns.FirstOrDefault(t => t.GUID == plugInId);
            if (type is not null && this._instances.TryGetValue(type, out var plugIn))
            {
                this.ApplyCustomConfiguration(plugIn, configuration);
            }
        }

        if (type is null)
        {
            return;
        }

        if (configuration.IsActive)
        {
            this.ActivatePlugIn(plugInId);
        }
        else
        {
            this.DeactivatePlugIn(plugInId);
        }

        this.PlugInConfigurationChanged?.Invoke(this, new PlugInConfigurationChangedEventArgs(type, configuration));
    }

    /// <summary>
    /// Determines whether the plug-in of the given type is active.
    /// </summary>
    /// <param name="plugInType">The type of the plug-in.</param>
    /// <returns><c>true</c>, if the plug-in is active.</returns>
    public bool IsPlugInActive(Type plugInType)
    {
        lock (this._sync)
        {
            return this._activePlugIns.Contains(plugInType);
        }
    }

    /// <summary>
    /// Gets the active plug-ins of the given type, in the order of their registration.
    /// </summary>
    /// <typeparam name="T">The type of the plug-ins, usually the interface of a plug-in point.</typeparam>
    /// <returns>The active plug-ins.</returns>
    public IEnumerable<T> GetActivePlugInsOf<T>()
        where T : class
    {
        lock (this._sync)
        {
            return this._knownPlugIns.Where(this._activePlugIns.Contains).Select(t => this._instances[t]).OfType<T>().ToArray();
        }
    }

    /// <summary>
    /// Gets the types of the registered plug-ins of the given type, whether active or not.
    /// </summary>
    /// <typeparam name="T">The type of the plug-ins, usually the interface of a plug-in point.</typeparam>
    /// <returns>The types of the plug-ins.</returns>
    public IEnumerable<Type> GetKnownPlugInsOf<T>()
    {
        lock (this._sync)
        {
            return this._knownPlugIns.Where(typeof(T).IsAssignableFrom).ToArray();
        }
    }

    /// <summary>
    /// Gets the proxy of a plug-in point, which calls all active plug-ins of the point.
    /// </summary>
    /// <typeparam name="T">The interface of the plug-in point.</typeparam>
    /// <returns>The proxy; <c>null</c>, if no proxy is registered for the point.</returns>
    public T? GetPlugInPoint<T>()
        where T : class
    {
        lock (this._sync)
        {
            if (this._plugInPoints.TryGetValue(typeof(T), out var point))
            {
                return (T?)point;
            }
        }

        // The proxy is created outside the lock, because it reads the active plug-ins.
        var proxy = PlugInProxyRegistry.CreateProxy<T>(this);
        lock (this._sync)
        {
            return (T?)(this._plugInPoints.TryAdd(typeof(T), proxy) ? proxy : this._plugInPoints[typeof(T)]);
        }
    }

    /// <summary>
    /// Gets the active strategy plug-in of the given key.
    /// </summary>
    /// <typeparam name="TKey">The type of the key.</typeparam>
    /// <typeparam name="TPlugIn">The type of the strategy plug-in.</typeparam>
    /// <param name="key">The key.</param>
    /// <returns>The strategy plug-in; <c>null</c>, if no active plug-in has the key.</returns>
    public TPlugIn? GetStrategy<TKey, TPlugIn>(TKey key)
        where TPlugIn : class, IStrategyPlugIn<TKey>
    {
        return this.GetActivePlugInsOf<TPlugIn>().FirstOrDefault(p => EqualityComparer<TKey>.Default.Equals(p.Key, key));
    }

    /// <summary>
    /// Gets the instance of the plug-in of the given type, if it is active.
    /// </summary>
    /// <param name="plugInType">The type of the plug-in.</param>
    /// <returns>The plug-in; <c>null</c>, if it isn't active.</returns>
    internal object? GetActivePlugIn(Type plugInType)
    {
        lock (this._sync)
        {
            return this._activePlugIns.Contains(plugInType) ? this._instances[plugInType] : null;
        }
    }

    private static IEnumerable<Assembly> LoadAssemblies()
    {
        var assemblies = new Dictionary<string, Assembly>();
        foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
        {
            assemblies.TryAdd(assembly.GetName().Name ?? assembly.FullName!, assembly);
        }

        var pending = new Queue<Assembly>(assemblies.Values);
        while (pending.TryDequeue(out var assembly))
        {
            foreach (var reference in assembly.GetReferencedAssemblies().Where(r => r.Name is { } name && !assemblies.ContainsKey(name)))
            {
                if (reference.Name!.StartsWith("System", StringComparison.Ordinal) || reference.Name.StartsWith("Microsoft", StringComparison.Ordinal))
                {
                    continue;
                }

                try
                {
                    var loaded = Assembly.Load(reference);
                    assemblies[reference.Name] = loaded;
                    pending.Enqueue(loaded);
                }
                catch (FileNotFoundException)
                {
                    // A reference which isn't deployed holds no plug-ins which could run.
                }
            }
        }

        // Only assemblies referencing this one can hold a plug-in registry.
        var plugInsAssembly = typeof(IPlugInRegistry).Assembly.GetName().Name;
        return assemblies.Values.Where(a => a.GetReferencedAssemblies().Any(r => r.Name == plugInsAssembly));
    }

    private static IEnumerable<Type> GetLoadableTypes(Assembly assembly)
    {
        try
        {
            return assembly.GetTypes();
        }
        catch (ReflectionTypeLoadException ex)
        {
            return ex.Types.OfType<Type>();
        }
    }

    private void ApplyCustomConfiguration(object plugIn, PlugInConfiguration configuration)
    {
        var configurationType = plugIn.GetType().GetCustomConfigurationType();
        if (configurationType is null)
        {
            return;
        }

        object? value;
        try
        {
            value = configuration.GetConfiguration(configurationType, this.CustomConfigReferenceHandler);
        }
        catch (JsonException ex)
        {
            this._logger.LogError(ex, "The custom configuration of plug-in {PlugInType} can't be read; it keeps its previous configuration.", plugIn.GetType());
            return;
        }

        typeof(ISupportCustomConfiguration<>).MakeGenericType(configurationType)
            .GetProperty(nameof(ISupportCustomConfiguration<object>.Configuration))!
            .SetValue(plugIn, value);
    }
}

/*
 * Gives each NPC talk plug-in found in the assembly of NpcTalkPlugInBase a plug-in configuration
 * holding its default config, as long as that default config names an NPC. The configuration is
 * looked up by the plug-in type's GUID. A missing one is created as active and added to the game
 * configuration, and an existing one gets its stored config replaced. The config is serialized
 * with IdReferenceHandler, so identifiable objects in it are written as their ids.
 */
using System.Reflection;
using System.Text.Json.Serialization;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.Persistence.Initialization.Properties;
using RENVOLOR.PlugIns;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// Configures the NPC talk plug-ins (<see cref="NpcTalkPlugInBase"/>) whose NPC the game configuration holds:
/// each gets an active plug-in configuration with its default configuration.
/// </summary>
public abstract class ConfigureNpcTalkPlugInsPlugInBase : UpdatePlugInBase
{
    /// <inheritdoc/>
    public override string Name => PlugInResources.ConfigureNpcTalkPlugInsPlugIn_Name;

    /// <inheritdoc/>
    public override string Description => PlugInResources.ConfigureNpcTalkPlugInsPlugIn_Description;

    /// <inheritdoc/>
    public override bool IsMandatory => true;

    /// <inheritdoc/>
    public override DateTime CreatedAt => new(2026, 10, 20, 12, 0, 0, DateTimeKind.Utc);

    /// <inheritdoc/>
    protected override ValueTask ApplyAsync(IContext context, GameConfiguration gameConfiguration)
    {
        // Only concrete subclasses that carry a PlugInAttribute and have a parameterless
        // constructor are instantiated, since Activator.CreateInstance needs that constructor.
        var plugIns = typeof(NpcTalkPlugInBase).Assembly.GetTypes()
            .Where(type => !type.IsAbstract && type.IsSubclassOf(typeof(NpcTalkPlugInBase)) && type.GetCustomAttribute<PlugInAttribute>() is not null && type.GetConstructor(Type.EmptyTypes) is not null)
            .Select(type => (NpcTalkPlugInBase)Activator.CreateInstance(type)!);
        foreach (var plugIn in plugIns)
        {
            var defaultConfig = plugIn.CreateDefaultConfig(gameConfiguration);
            // Without an NPC definition there is nothing for the plug-in to talk for, so it gets
            // no configuration.
            if (defaultConfig.NpcDefinition is null)
            {
                continue;
            }

            var typeId = plugIn.GetType().GUID;
            var configuration = gameConfiguration.PlugInConfigurations.FirstOrDefault(c => c.TypeId == typeId);
            // An existing configuration keeps its IsActive value; only its stored config is
            // overwritten below.
            if (configuration is null)
            {
                configuration = context.CreateNew<PlugInConfiguration>();
                GuidHelper.SetGuid(configuration, typeId);
                configuration.TypeId = typeId;
                configuration.IsActive = true;
                gameConfiguration.PlugInConfigurations.Add(configuration);
            }

            // Each call gets a new handler, so the numbering of objects without an id starts again
            // at "1" for every plug-in.
            configuration.SetConfiguration(defaultConfig, new IdReferenceHandler());
        }

        return ValueTask.CompletedTask;
    }

    /// <summary>
    /// A reference handler which writes the objects of the configuration that have an id (e.g. the NPC definition)
    /// as a reference to that id, so that the plug-in configuration points at the stored objects instead of copying them.
    /// </summary>
    public sealed class IdReferenceHandler : ReferenceHandler
    {
        /// <summary>
        /// The same resolver is returned by every CreateResolver call, so references stay
        /// consistent for the handler's lifetime.
        /// </summary>
        private readonly Resolver _resolver = new();

        /// <inheritdoc/>
        public override ReferenceResolver CreateResolver() => this._resolver;

        private sealed class Resolver : ReferenceResolver
        {
            private readonly Dictionary<string, object> _objectsById = new();
            /// <summary>
            /// Reference equality keeps distinct objects apart even when their type overrides
            /// Equals.
            /// </summary>
            private readonly Dictionary<object, string> _idsByObject = new(ReferenceEqualityComparer.Instance);

            public override void AddReference(string referenceId, object value) => this._objectsById[referenceId] = value;

            public override string GetReference(object value, out bool alreadyExists)
            {
                // An object with a non-empty Id is reported as existing, so only its id is written
                // and its content never is.
                if (value is IIdentifiable { Id: var id } && id != Guid.Empty)
                {
                    alreadyExists = true;
                    return id.ToString();
                }

                alreadyExists = this._idsByObject.TryGetValue(value, out var reference);
                if (!alreadyExists)
                {
                    // The first unknown object gets "1" and the next gets "2". A repeated object
                    // returns its earlier id with alreadyExists set to true.
                    reference = (this._idsByObject.Count + 1).ToString(System.Globalization.CultureInfo.InvariantCulture);
                    this._idsByObject.Add(value, reference);
                }

                return reference!;
            }

            /// <summary>
            /// Only ids registered through AddReference resolve; any other id makes the indexer
            /// throw KeyNotFoundException.
            /// </summary>
            public override object ResolveReference(string referenceId) => this._objectsById[referenceId];
        }
    }
}

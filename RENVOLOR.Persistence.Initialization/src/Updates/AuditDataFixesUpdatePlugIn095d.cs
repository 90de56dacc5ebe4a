using RENVOLOR.Persistence.Initialization.Properties;
using RENVOLOR.Persistence.Initialization.Version095d;
using RENVOLOR.PlugIns;

using Microsoft.Extensions.Logging.Abstractions;

using System.ComponentModel.DataAnnotations;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// Plug-in update that applies the server-side data corrections to the <see cref="Version095d"/> data.
/// </summary>
    [PlugIn]
    [Display(Name = nameof(PlugInResources.AuditDataFixesUpdatePlugIn_Name),
             Description = nameof(PlugInResources.AuditDataFixesUpdatePlugIn_Description),
             ResourceType = typeof(PlugInResources))]
    [System.Runtime.InteropServices.Guid("B4D17E28-6C3A-4E95-A2F1-7D8C0B5E3A16")]
    public class AuditDataFixesUpdatePlugIn095d : AuditDataFixesUpdatePlugInBase
    {
    /// <inheritdoc />
        public override string Name => PlugInResources.AuditDataFixesUpdatePlugIn_Name;

    /// <inheritdoc />
        public override string Description => PlugInResources.AuditDataFixesUpdatePlugIn_Description;

    /// <inheritdoc />
        public override string DataInitializationKey => Version095d.DataInitialization.Id;
    }

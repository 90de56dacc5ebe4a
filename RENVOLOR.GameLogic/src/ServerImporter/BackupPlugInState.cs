/*
 * Stores a plug-in type id, whether it existed, its earlier active flag and optional earlier JSON.
 */
namespace RENVOLOR.GameLogic.ServerImporter;

public sealed class BackupPlugInState
{
    public Guid TypeId { get; set; }
    public bool Existed { get; set; }
    public bool PreviousIsActive { get; set; }
    /// <summary>
    /// Nullable, so it may carry no JSON at all.
    /// </summary>
    public string? PreviousJson { get; set; }
}

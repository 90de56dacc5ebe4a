namespace RENVOLOR.GameLogic.PlugIns.AccountSafety;

/// <summary>
/// Datos de AccountSafety de todas las cuentas, por nombre de cuenta.
/// </summary>
public sealed class AccountSafetyStoreData
{
    /// <summary>
    /// Keys compare ordinally, so account names that differ only in case get separate records.
    /// </summary>
    public Dictionary<string, SafetyAccountRecord> Accounts { get; set; }
        = new(StringComparer.Ordinal);
}

/// <summary>
/// Todo lo que se guarda de una cuenta: los registros de sus entradas, de sus
/// intercambios y de sus piezas bloqueadas, y el estado de sus intentos de PIN.
/// </summary>
public sealed class SafetyAccountRecord
{
    /// <summary>Dirección y hora de la primera entrada registrada.</summary>
    public SafetyLoginEntry? Baseline { get; set; }

    /// <summary>
    /// Holds failed attempts as well as successful ones. Baseline stays on the first entry.
    /// </summary>
    public List<SafetyLoginEntry> Logins { get; set; } = new();

    public List<SafetyTradeEntry> Trades { get; set; } = new();

    /// <summary>Piezas bloqueadas para que no puedan venderse, enseñarse ni intercambiarse.</summary>
    public List<SafetyItemLock> Locks { get; set; } = new();

    /// <summary>Intentos de PIN fallidos acumulados desde el último acierto.</summary>
    public int WrongTries { get; set; }

    /// <summary>Hasta cuándo está la cuenta bloqueada por adivinar PINs (hora UTC), o <c>null</c>.</summary>
    public DateTime? LockedOutUntilUtc { get; set; }

    /// <summary>Cuándo se cambió el PIN por última vez (hora UTC), o <c>null</c> si nunca se ha cambiado.</summary>
    public DateTime? PinChangedAtUtc { get; set; }
}

/// <summary>
/// Un bloqueo de pieza: un ítem concreto —la instancia, no su código de catálogo— que
/// no puede venderse, enseñarse ni intercambiarse hasta que el bloqueo caduque o se
/// desbloquee manualmente.
/// </summary>
public sealed class SafetyItemLock
{
    public Guid ItemId { get; set; }

    /// <summary>Descripción del ítem, para reconocer la pieza en el listado.</summary>
    public string Description { get; set; } = string.Empty;

    /// <summary>Personaje que la tenía cuando se bloqueó.</summary>
    public string Character { get; set; } = string.Empty;

    /// <summary>
    /// UTC, like every other time in these records.
    /// </summary>
    public DateTime LockedAtUtc { get; set; }

    /// <summary>Hasta cuándo está bloqueada (hora UTC), o <c>null</c> si no caduca.</summary>
    public DateTime? UnlockAtUtc { get; set; }
}

/// <summary>Una entrada al servidor.</summary>
public sealed class SafetyLoginEntry
{
    /// <summary>
    /// UTC time of the attempt.
    /// </summary>
    public DateTime AtUtc { get; set; }

    /// <summary>Dirección remota desde la que entró. Puede estar vacía.</summary>
    public string Address { get; set; } = string.Empty;

    /// <summary>Por dónde entró.</summary>
    public string Source { get; set; } = string.Empty;

    /// <summary>
    /// False marks a failed attempt.
    /// </summary>
    public bool Success { get; set; }
}

/// <summary>
/// Un intercambio entre dos jugadores: lo que cada uno dio y lo que recibió.
/// </summary>
public sealed class SafetyTradeEntry
{
    public DateTime AtUtc { get; set; }

    /// <summary>trade, gift...</summary>
    public string Kind { get; set; } = "trade";

    /// <summary>Personaje del interesado.</summary>
    public string Character { get; set; } = string.Empty;

    /// <summary>Personaje de la otra parte.</summary>
    public string Partner { get; set; } = string.Empty;

    /// <summary>Cuenta de la otra parte.</summary>
    public string PartnerLogin { get; set; } = string.Empty;

    /// <summary>
    /// Plain strings rather than item references, so the entry stays readable after the items
    /// change hands.
    /// </summary>
    public List<string> Gave { get; set; } = new();

    public List<string> Got { get; set; } = new();

    /// <summary>
    /// Zen that Character handed over. ZenGot is what came back from Partner.
    /// </summary>
    public long ZenGave { get; set; }

    public long ZenGot { get; set; }
}

/// <summary>Resultado de comparar un PIN recién introducido con el que hay guardado.</summary>
public readonly record struct PinCheck(
    PinCheckResult Result, int TriesLeft, DateTime? LockedOutUntilUtc);

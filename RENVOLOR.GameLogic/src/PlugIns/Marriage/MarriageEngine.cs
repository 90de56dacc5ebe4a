using System.Collections.Concurrent;

namespace RENVOLOR.GameLogic.PlugIns.Marriage;

/// <summary>
/// Gerencia propostas pendentes (em memória — expiram em minutos) e o estado
/// persistido de casamentos/cooldowns.
/// </summary>
public sealed class MarriageEngine
{
    /// <summary>Janela mínima entre duas propostas do mesmo personagem.</summary>
    public static readonly TimeSpan ProposalInterval = TimeSpan.FromSeconds(30);

    /// <summary>
    /// One pending offer per target, matched ignoring case. A new accepted proposal to the same
    /// target replaces the stored one and restarts its two-minute expiry.
    /// </summary>
    private readonly ConcurrentDictionary<string, PendingMarriageProposal> _pendingByTarget = new(
        StringComparer.OrdinalIgnoreCase);

    // personagem → última vez que ele propôs (controle de taxa)
    private readonly ConcurrentDictionary<string, DateTime> _lastProposalUtc = new(
        StringComparer.OrdinalIgnoreCase);

    public MarriageEngine(MarriageConfiguration configuration, MarriageStore store, bool enabled)
    {
        Configuration = configuration;
        Store = store;
        Enabled = enabled;
    }

    public MarriageConfiguration Configuration { get; }
    public MarriageStore Store { get; }
    public bool Enabled { get; }

    /// <summary>Se o personagem está dentro do raio do "balcão de casamento".</summary>
    public bool IsAtCeremonySpot(short mapNumber, byte x, byte y)
    {
        if (!Configuration.RequireCeremonyLocation)
        {
            return true;
        }

        if (mapNumber != Configuration.CeremonyMapNumber)
        {
            return false;
        }

        int dx = x - Configuration.CeremonyX;
        int dy = y - Configuration.CeremonyY;
        // A radius below 1 is treated as 1, so a zero or negative setting still admits the exact
        // spot and its neighbours. Squared distances avoid a square root. For example, with the
        // spot at (100,100) and radius 3, (102,102) gives 4+4=8 <= 9 and is inside, while
        // (103,101) gives 9+1=10 and is outside.
        int radius = Math.Max(1, Configuration.CeremonyRadius);
        return (dx * dx) + (dy * dy) <= radius * radius;
    }

    /// <summary>
    /// Registra uma proposta. Não aceita auto-proposta, alvo com outra proposta
    /// pendente, personagens já casados, nem quem está em cooldown de novo casamento.
    /// </summary>
    public MarriageActionResult Propose(
        string proposerName,
        string proposerLogin,
        int proposerLevel,
        string targetName,
        int targetLevel,
        DateTime utcNow)
    {
        if (!Enabled)
        {
            return MarriageActionResult.Disabled;
        }

        if (string.IsNullOrWhiteSpace(targetName)
            || string.Equals(proposerName, targetName, StringComparison.OrdinalIgnoreCase))
        {
            return MarriageActionResult.InvalidTarget;
        }

        if (proposerLevel < Configuration.MinimumLevel || targetLevel < Configuration.MinimumLevel)
        {
            return MarriageActionResult.LevelTooLow;
        }

        // Taxa — evita alguém spammar proposta em todo mundo.
        if (_lastProposalUtc.TryGetValue(proposerName.Trim(), out DateTime last)
            && (utcNow - last) < ProposalInterval)
        {
            return MarriageActionResult.ProposalTooSoon;
        }

        // Alvo já tem proposta pendente (não expirada) de outro personagem?
        if (_pendingByTarget.TryGetValue(targetName.Trim(), out PendingMarriageProposal? existing)
            && existing.ExpiresAtUtc > utcNow
            && !string.Equals(existing.ProposerName, proposerName.Trim(), StringComparison.OrdinalIgnoreCase))
        {
            return MarriageActionResult.TargetHasProposal;
        }

        // Multiplo-casamento: nenhum dos dois pode já estar casado.
        var presult = Store.Read(data =>
        {
            if (FindCoupleLocked(data, proposerName) != null)
            {
                return MarriageActionResult.AlreadyMarried;
            }

            if (FindCoupleLocked(data, targetName) != null)
            {
                return MarriageActionResult.AlreadyMarried;
            }

            if (data.RemarryCooldownUntilUtc.TryGetValue(proposerName, out DateTime cdP)
                && utcNow < cdP)
            {
                return MarriageActionResult.CooldownActive;
            }

            if (data.RemarryCooldownUntilUtc.TryGetValue(targetName, out DateTime cdT)
                && utcNow < cdT)
            {
                return MarriageActionResult.CooldownActive;
            }

            return MarriageActionResult.Success;
        });

        if (presult != MarriageActionResult.Success)
        {
            return presult;
        }

        // The rate stamp is written only after every check passes, so a rejected proposal does not
        // start the 30-second window.
        _lastProposalUtc[proposerName.Trim()] = utcNow;
        // SpecifyKind only relabels the kind and does not convert, so utcNow must already be UTC.
        _pendingByTarget[targetName.Trim()] = new PendingMarriageProposal(
            ProposerName: proposerName.Trim(),
            ProposerLogin: proposerLogin,
            TargetName: targetName.Trim(),
            ExpiresAtUtc: DateTime.SpecifyKind(utcNow, DateTimeKind.Utc).AddMinutes(2));
        return MarriageActionResult.Success;
    }

    /// <summary>Consulta (sem consumir) se o personagem tem proposta pendente não expirada.</summary>
    public PendingMarriageProposal? GetIncomingProposal(string characterName, DateTime utcNow)
    {
        if (!_pendingByTarget.TryGetValue(characterName, out PendingMarriageProposal? p))
        {
            return null;
        }

        // Expired offers are dropped lazily here when looked up.
        if (utcNow >= p.ExpiresAtUtc)
        {
            _pendingByTarget.TryRemove(characterName, out _);
            return null;
        }

        return p;
    }

    /// <summary>Proposta enviada por este personagem ainda não respondida.</summary>
    public PendingMarriageProposal? GetOutgoingProposal(string proposerName, DateTime utcNow)
    {
        // A proposer can hold unexpired offers to several targets. Only the first one found is
        // returned, and dictionary enumeration order is not defined.
        return _pendingByTarget.Values.FirstOrDefault(p =>
            string.Equals(p.ProposerName, proposerName, StringComparison.OrdinalIgnoreCase)
            && utcNow < p.ExpiresAtUtc);
    }

    /// <summary>
    /// Concretiza o casamento. <paramref name="bothAtCeremonySpot"/> deve ser
    /// computado pelo host (os dois dentro do raio do balcão) sempre que
    /// <see cref="MarriageConfiguration.RequireCeremonyLocation"/> estiver ligado;
    /// se o ritual não for exigido, qualquer valor é aceito.
    /// </summary>
    public MarriageActionResult AcceptCeremony(
        string accepterName,
        string accepterLogin,
        int accepterLevel,
        int proposerLevel,
        bool bothAtCeremonySpot,
        DateTime utcNow,
        out MarriageCoupleEntry? couple)
    {
        couple = null;

        if (!Enabled)
        {
            return MarriageActionResult.Disabled;
        }

        // This call also discards the offer if it has expired.
        PendingMarriageProposal? pending = GetIncomingProposal(accepterName, utcNow);
        if (pending == null)
        {
            return MarriageActionResult.NoPendingProposal;
        }

        // Levels are passed in again at acceptance and are not stored with the offer, so they are
        // rechecked.
        if (accepterLevel < Configuration.MinimumLevel || proposerLevel < Configuration.MinimumLevel)
        {
            return MarriageActionResult.LevelTooLow;
        }

        if (Configuration.RequireCeremonyLocation && !bothAtCeremonySpot)
        {
            return MarriageActionResult.NotAtCeremonyLocation;
        }

        // Confere e casa sob lock — evita condição de corrida com
        // outras operações que mexem no mesmo set.
        var (result, createdCouple) = Store.Mutate(data =>
        {
            if (FindCoupleLocked(data, accepterName) != null)
            {
                return (false, (MarriageActionResult.AlreadyMarried, null));
            }

            // The proposer may have married someone else since proposing, so both names are
            // checked under the same call that inserts the couple.
            if (FindCoupleLocked(data, pending!.ProposerName) != null)
            {
                return (false, (MarriageActionResult.AlreadyMarried, null));
            }

            var created = new MarriageCoupleEntry
            {
                Id = Guid.NewGuid().ToString("N")[..12],
                PartnerAName = pending.ProposerName,
                PartnerALogin = pending.ProposerLogin,
                PartnerBName = accepterName.Trim(),
                PartnerBLogin = accepterLogin,
                CustomTitle = string.Empty,
                MarriedAtUtc = DateTime.SpecifyKind(utcNow, DateTimeKind.Utc),
            };
            data.Couples.Add(created);
            return (true, (MarriageActionResult.Success, created));
        });

        if (result == MarriageActionResult.Success)
        {
            // The offer is removed only on success. After a failure it stays until it expires or
            // is declined.
            _pendingByTarget.TryRemove(accepterName, out _);
        }

        couple = createdCouple;
        return result;
    }

    /// <summary>Recusa a proposta do alvo e descarta-a.</summary>
    public bool DeclineProposal(string accepterName, out string? proposerName)
    {
        proposerName = null;

        if (!_pendingByTarget.TryRemove(accepterName, out PendingMarriageProposal? p))
        {
            return false;
        }

        proposerName = p.ProposerName;
        return true;
    }

    /// <summary>Troca o título customizado. Retorna InvalidTitle se proibido em config.</summary>
    public MarriageActionResult SetCustomTitle(string characterName, string title)
    {
        if (!Enabled)
        {
            return MarriageActionResult.Disabled;
        }

        if (!Configuration.AllowCustomTitle)
        {
            return MarriageActionResult.InvalidTitle;
        }

        // A null title counts as empty, and an empty title clears the current one.
        string cleaned = (title ?? string.Empty).Trim();
        // The limits apply after trimming: at most 32 characters, with no angle brackets or line
        // breaks.
        if (cleaned.Length > 32 || cleaned.IndexOfAny(new[] { '<', '>', '\r', '\n' }) >= 0)
        {
            return MarriageActionResult.InvalidTitle;
        }

        return Store.Mutate(data =>
        {
            MarriageCoupleEntry? couple = FindCoupleLocked(data, characterName);
            if (couple == null)
            {
                return (false, MarriageActionResult.NotMarried);
            }
            couple.CustomTitle = cleaned;
            return (true, MarriageActionResult.Success);
        });
    }

    /// <summary>
    /// Remove todo o rastro do personagem (ao reiniciar/apagar
    /// personagem) — casamento, propostas pendentes e cooldown. Retorna o
    /// ex-parceiro (para notificá-lo), ou null se o
    /// personagem não estava casado.
    /// </summary>
    public string? ForgetCharacter(string characterName)
    {
        string name = characterName.Trim();

        // ToList takes a snapshot before removing. This drops both offers made to the character
        // and offers made by it.
        foreach (var kv in _pendingByTarget.Where(p =>
            string.Equals(p.Key, name, StringComparison.OrdinalIgnoreCase)
            || string.Equals(p.Value.ProposerName, name, StringComparison.OrdinalIgnoreCase)).ToList())
        {
            _pendingByTarget.TryRemove(kv.Key, out _);
        }

        _lastProposalUtc.TryRemove(name, out _);

        string? spouseRemoved = Store.Mutate(data =>
        {
            // The cooldown is removed even when the character is unmarried, and that removal alone
            // counts as a change.
            bool cooldownRemoved = data.RemarryCooldownUntilUtc.Remove(name);

            MarriageCoupleEntry? couple = FindCoupleLocked(data, name);
            if (couple == null)
            {
                return (cooldownRemoved, null);
            }

            data.Couples.Remove(couple);
            string other = string.Equals(couple.PartnerAName, name, StringComparison.OrdinalIgnoreCase)
                ? couple.PartnerBName
                : couple.PartnerAName;
            return (true, (string?)other);
        });

        return spouseRemoved;
    }

    /// <summary>
    /// Divórcio — remove o casamento, inclusive do parceiro desconectado
    /// (a mudança é persistida). Inicia cooldown dos dois.
    /// </summary>
    public MarriageActionResult Divorce(string characterName, DateTime utcNow, out string? exSpouseName)
    {
        exSpouseName = null;

        // A negative setting clamps to zero, and zero writes no cooldown at all. With 24 hours, a
        // divorce at 10:00 UTC lets both propose again from 10:00 UTC the next day.
        TimeSpan cooldown = TimeSpan.FromHours(Math.Max(0, Configuration.RemarryCooldownHours));
        (MarriageActionResult result, string? exName) = Store.Mutate(data =>
        {
            MarriageCoupleEntry? couple = FindCoupleLocked(data, characterName);
            if (couple == null)
            {
                return (false, (MarriageActionResult.NotMarried, (string?)null));
            }

            string other = string.Equals(couple.PartnerAName, characterName, StringComparison.OrdinalIgnoreCase)
                ? couple.PartnerBName
                : couple.PartnerAName;

            data.Couples.Remove(couple);
            if (cooldown > TimeSpan.Zero)
            {
                DateTime until = DateTime.SpecifyKind(utcNow, DateTimeKind.Utc) + cooldown;
                // The keys use the names stored in the couple, not the caller's spelling. Any
                // earlier deadline for either name is overwritten.
                data.RemarryCooldownUntilUtc[couple.PartnerAName] = until;
                data.RemarryCooldownUntilUtc[couple.PartnerBName] = until;
            }
            return (true, (MarriageActionResult.Success, other));
        });

        exSpouseName = exName;
        return result;
    }

    /// <summary>Dados do casamento do personagem (ou null se solteiro).</summary>
    public MarriageCoupleEntry? GetCoupleOf(string characterName)
    {
        return Store.Read(data =>
        {
            MarriageCoupleEntry? couple = FindCoupleLocked(data, characterName);
            // A copy is returned so callers cannot change the stored entry outside the store's
            // callback.
            return couple == null ? null : Copy(couple);
        });
    }

    /// <summary>Nome do cônjuge (ou null se o personagem não está casado).</summary>
    public string? GetSpouseName(string characterName)
    {
        MarriageCoupleEntry? couple = GetCoupleOf(characterName);
        if (couple == null)
        {
            return null;
        }
        return string.Equals(couple.PartnerAName, characterName, StringComparison.OrdinalIgnoreCase)
            ? couple.PartnerBName
            : couple.PartnerAName;
    }
    private static MarriageCoupleEntry Copy(MarriageCoupleEntry c)
    {
        return new MarriageCoupleEntry
        {
            Id = c.Id,
            PartnerAName = c.PartnerAName,
            PartnerALogin = c.PartnerALogin,
            PartnerBName = c.PartnerBName,
            PartnerBLogin = c.PartnerBLogin,
            CustomTitle = c.CustomTitle,
            MarriedAtUtc = DateTime.SpecifyKind(c.MarriedAtUtc, DateTimeKind.Utc),
        };
    }

    /// <summary>Todos os casamentos ativos (para o CMD).</summary>
    public IReadOnlyList<MarriageCoupleEntry> AllCouples()
    {
        // Returns copies, newest marriage first.
        return Store.Read(data => data.Couples
            .OrderByDescending(c => c.MarriedAtUtc)
            .Select(Copy)
            .ToList());
    }

    /// <summary>
    /// Call only inside a Store.Read or Store.Mutate callback. Matches either partner ignoring case
    /// and returns the first couple found.
    /// </summary>
    private static MarriageCoupleEntry? FindCoupleLocked(MarriageStoreData data, string characterName)
    {
        return data.Couples.FirstOrDefault(c =>
            string.Equals(c.PartnerAName, characterName, StringComparison.OrdinalIgnoreCase)
            || string.Equals(c.PartnerBName, characterName, StringComparison.OrdinalIgnoreCase));
    }
}

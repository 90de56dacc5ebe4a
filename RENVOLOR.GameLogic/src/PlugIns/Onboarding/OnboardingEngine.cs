/*
 * Tracks each character's progress through an ordered list of guide steps, and turns finished
 * steps, the starter kit and the end of the guide into owed rewards kept in a shared store. A
 * character is registered first through CharacterCreated or See. Progress then arrives either as
 * direct reports (Report) or as snapshots of game facts (Check), and both paths finish the current
 * step through Complete, which queues step and final rewards keyed by a reference string. Rewards
 * wait in the store's owed lists until TakeOwed removes them, and ReturnOwed puts back any that
 * could not be delivered. Each public method that touches store data holds Store.Lock for its
 * whole body, and the private helpers are called only under that lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using RENVOLOR.GameLogic.PlugIns.Missions;

namespace RENVOLOR.GameLogic.PlugIns.Onboarding;

/// <summary>
/// Conduz o guia do iniciante: o progresso de cada personagem nas etapas, a
/// entrega do kit inicial e as recompensas devidas de cada etapa e do final.
///
/// A ordem e fixa: uma etapa so e cobrada depois de todas as anteriores
/// estarem cumpridas ou puladas.
/// </summary>
public sealed class OnboardingEngine(OnboardingConfiguration configuration, OnboardingStore store)
{
    public const string GrantedBy = "RENVOLOR onboarding";

    public OnboardingConfiguration Configuration { get; } = configuration;
    public OnboardingStore Store { get; } = store;

    /// <summary>Quais etapas contam no progresso (as que medem progressao de personagem).</summary>
    public static bool IsCounted(OnboardingStepKind kind) => kind is
        OnboardingStepKind.ReachLevel
        or OnboardingStepKind.AddStatPoints
        or OnboardingStepKind.LearnSkill
        or OnboardingStepKind.OpenMissions;

    /// <summary>Itens do kit para a classe pedida: filtra pela classe e descarta itens vazios.</summary>
    public static List<StarterKitItem> KitItemsOf(StarterKitConfiguration kit, int classNumber)
          => [.. kit.Items.Where(i => i.Count > 0 && (i.ClassNumber < 0 || i.ClassNumber == classNumber)).Select(Copy)];

    /// <summary>
    /// Registra quem nasceu agora e devolve a quantidade de pontos a creditar,
    /// quando o kit esta ligado e pode ser reservado para este personagem.
    /// </summary>
    public int CharacterCreated(string characterId, string login, string name, DateTime nowUtc)
    {
        lock (Store.Lock)
        {
            // For a character already in the store, the existing state comes back unchanged. Only
            // a first sighting creates it, and isNew: true makes that new state Active.
            OnboardingCharacterState state = GetOrCreate(characterId, login, name, nowUtc, isNew: true);
            // Set even when the kit is off or cannot be reserved.
            state.CreatedHere = true;
            StarterKitConfiguration kit = Configuration.StarterKit;
            // Returns 0 when the kit is off or, with one kit per account, another character of the
            // same login already holds the reservation.
            if (!kit.Enabled || !Reserve(state, characterId, login))
                return 0;
            Store.Changed();
            // Points are reported only when PointsEnabled, and a negative LevelUpPoints is floored
            // to 0.
            return kit.PointsEnabled ? Math.Max(0, kit.LevelUpPoints) : 0;
        }
    }

    /// <summary>
    /// Marca que o personagem foi visto. Quem passou do nivel maximo de iniciante
    /// sem ter concluido nenhuma etapa fica de fora.
    /// </summary>
    public OnboardingStatus See(string characterId, string login, string name, DateTime createdUtc, int level, DateTime nowUtc)
    {
        lock (Store.Lock)
        {
            int maxLevel = Configuration.NewCharacterMaxLevel;
            // A maxLevel of 0 or less means no level limit; for example, with maxLevel 10 a level
            // 12 character does not fit.
            bool levelFits = maxLevel <= 0 || level <= maxLevel;
            // Quem nasceu antes de ativar a lista so entra quando ha limite de nivel.
            bool eligible = levelFits && (createdUtc >= Store.Data.ActivatedAtUtc || maxLevel > 0);
            // eligible only matters when the character is first seen; an existing state keeps its
            // status, apart from the demotion below.
            OnboardingCharacterState state = GetOrCreate(characterId, login, name, nowUtc, eligible);
            // A character who outgrew the limit is dropped only while nothing is completed; one
            // with any completed step stays Active whatever its level.
            if (!levelFits && state.Status == OnboardingStatus.Active && state.Completed.Count == 0)
            {
                state.Status = OnboardingStatus.NotEligible;
                Store.Changed();
            }
            // The stored name follows the name passed in, so renames are picked up.
            if (state.Name != name)
            {
                state.Name = name;
                Store.Changed();
            }
            return state.Status;
        }
    }

    public OnboardingStatus StatusOf(string characterId)
    {
        // Unknown characters read as NotEligible, the same as excluded ones.
        lock (Store.Lock)
            return Store.Data.Characters.TryGetValue(characterId, out OnboardingCharacterState? state)
                ? state.Status
                : OnboardingStatus.NotEligible;
    }

    /// <summary>A etapa atual do personagem. Null quando nao há progresso.</summary>
    public OnboardingStep? CurrentStep(string characterId)
    {
        lock (Store.Lock)
        {
            // Null also covers known characters that are not Active, a disabled guide, or a list
            // whose enabled steps are all completed.
            return Store.Data.Characters.TryGetValue(characterId, out OnboardingCharacterState? state)
                ? CurrentOf(state)
                : null;
        }
    }

    /// <summary>Objetivo e progresso da etapa atual.</summary>
    public (OnboardingStep Step, int Value, int Target)? Progress(string characterId, OnboardingFacts? facts = null)
    {
        lock (Store.Lock)
        {
            if (!Store.Data.Characters.TryGetValue(characterId, out OnboardingCharacterState? state))
                return null;
            OnboardingStep? step = CurrentOf(state);
            if (step == null)
                return null;
            // Targets below 1 count as 1, matching IsDone and Report.
            int target = Math.Max(1, step.Target);
            int value;
            switch (step.Kind)
            {
                case OnboardingStepKind.ReachLevel:
                    // Level counts directly; for example, target 10 and level 7 gives (step, 7,
                    // 10).
                    value = facts?.Level ?? 0;
                    break;
                case OnboardingStepKind.AddStatPoints:
                    // Progress is the gain over the baseline that Check captured, and only while
                    // this step is the tracked one; before that it reads 0.
                    value = facts is not null && state.StepId == step.Id && state.Baseline is int b0
                        ? facts.StatPoints - b0 : 0;
                    break;
                case OnboardingStepKind.LearnSkill:
                    value = facts is not null && state.StepId == step.Id && state.Baseline is int b1
                        ? facts.LearnedSkills - b1 : 0;
                    break;
                case OnboardingStepKind.EnterMap:
                case OnboardingStepKind.WalkTo:
                case OnboardingStepKind.JoinParty:
                case OnboardingStepKind.OpenCashShop:
                    // These kinds are decided from facts in IsDone, not counted, so here they
                    // always show 0 of 1.
                    value = 0;
                    break;
                default:
                    // Other kinds, such as those advanced through Report, use the stored counter,
                    // which is valid only when it belongs to this step.
                    value = state.StepId == step.Id ? state.Value : 0;
                    break;
            }
            // Etapas de sim ou nao tem objetivo unico.
            if (step.Kind is OnboardingStepKind.EnterMap or OnboardingStepKind.WalkTo
                or OnboardingStepKind.JoinParty or OnboardingStepKind.OpenCashShop)
                target = 1;
            // Clamping hides overshoot and negative gains; for example, 5 stat points over a
            // target of 3 shows 3 of 3.
            return (step, Math.Clamp(value, 0, target), target);
        }
    }

    /// <summary>Etapa avancada por aviso direto do jogo. Entrega a recompensa e devolve o andamento.</summary>
    public OnboardingAdvance Report(string characterId, OnboardingStepKind kind, int amount, Func<OnboardingStep, bool>? matches, DateTime nowUtc)
    {
        // Zero or negative amounts never move a step.
        if (amount <= 0)
            return OnboardingAdvance.None;
        lock (Store.Lock)
        {
            if (!Store.Data.Characters.TryGetValue(characterId, out OnboardingCharacterState? state))
                return OnboardingAdvance.None;
            OnboardingStep? step = CurrentOf(state);
            // Reports only count for the current step, so a report for a later step of the same
            // kind is ignored, and matches can narrow the test further.
            if (step == null || step.Kind != kind || (matches != null && !matches(step)))
                return OnboardingAdvance.None;

            // Switching to a new step resets the counter, so earlier reports for another step
            // don't carry over.
            Follow(state, step);
            // The sum is done in long and capped at int.MaxValue, so a large amount cannot wrap
            // negative.
            state.Value = (int)Math.Min((long)state.Value + amount, int.MaxValue);
            Store.Changed();
            // For example, with target 3, reports of 1 and then 2 reach 3 and complete the step on
            // the second call.
            if (state.Value < Math.Max(1, step.Target))
                return OnboardingAdvance.None;

            List<OnboardingStep> steps = [];
            // Only this one step completes here; later steps wait for their own report or a Check.
            bool finished = Complete(state, characterId, step, nowUtc, steps, rewarded: true);
            return new OnboardingAdvance(steps, finished);
        }
    }

    /// <summary>
    /// Olhada no personagem pelos fatos lidos do jogo. Etapas de nivel ja cumpridas
    /// sao concluidas de uma vez; as demais seguem a ordem da lista.
    /// </summary>
    public OnboardingAdvance Check(string characterId, OnboardingFacts facts, DateTime nowUtc)
    {
        lock (Store.Lock)
        {
            if (!Store.Data.Characters.TryGetValue(characterId, out OnboardingCharacterState? state))
                return OnboardingAdvance.None;

            List<OnboardingStep> steps = [];
            bool finished = false;
            // Level steps are matched first and out of order, so a character who jumped past
            // several level targets clears all of them in one call, rewards included.
            if (state.Status == OnboardingStatus.Active && Configuration.GuideEnabled)
            {
                foreach (OnboardingStep rule in Configuration.EnabledSteps().Where(s =>
                    s.Kind == OnboardingStepKind.ReachLevel
                    && !state.Completed.Contains(s.Id)
                    && !state.SkippedSteps.Contains(s.Id)
                    && facts.Level >= Math.Max(1, s.Target)))
                {
                    // Stops as soon as Complete reports the whole guide finished, so no further
                    // steps are touched.
                    if (Complete(state, characterId, rule, nowUtc, steps, rewarded: true))
                    {
                        finished = true;
                        break;
                    }
                }
            }

            // Each pass either completes the current step or breaks, and the cap of 200 passes
            // bounds the work done in one call.
            for (int guard = 0; !finished && guard < 200; guard++)
            {
                OnboardingStep? step = CurrentOf(state);
                if (step == null)
                    break;

                Follow(state, step);
                // The baseline is taken the first time Check sees the step, so points or skills
                // gained before it became current do not count.
                if (step.Kind is OnboardingStepKind.LearnSkill or OnboardingStepKind.AddStatPoints && state.Baseline == null)
                {
                    // For example, 40 stat points at that moment make 40 the baseline, and a
                    // target of 5 is met at 45.
                    state.Baseline = step.Kind == OnboardingStepKind.AddStatPoints ? facts.StatPoints : facts.LearnedSkills;
                    Store.Changed();
                }
                // The loop stops at the first unmet step, which keeps the order: no later step is
                // checked past it.
                if (!IsDone(step, state, facts))
                    break;

                finished = Complete(state, characterId, step, nowUtc, steps, rewarded: true);
                if (finished)
                    break;
            }
            return new OnboardingAdvance(steps, finished);
        }
    }

    /// <summary>Pula a etapa atual (so permitido se ela for opcional), sem recompensa.</summary>
    public OnboardingAdvance SkipStep(string characterId, DateTime nowUtc)
    {
        lock (Store.Lock)
        {
            if (!Store.Data.Characters.TryGetValue(characterId, out OnboardingCharacterState? state))
                return OnboardingAdvance.None;
            OnboardingStep? step = CurrentOf(state);
            // Only optional steps can be skipped; a mandatory one returns None.
            if (step == null || !step.Optional)
                return OnboardingAdvance.None;

            // The id goes to SkippedSteps and, through Complete, also to Completed, so CurrentOf
            // moves past it.
            state.SkippedSteps.Add(step.Id);
            List<OnboardingStep> steps = [];
            // rewarded: false leaves steps empty and queues no step reward, but finishing the
            // guide this way still queues the final reward.
            bool finished = Complete(state, characterId, step, nowUtc, steps, rewarded: false);
            return new OnboardingAdvance([], finished);
        }
    }

    /// <summary>Abandona o guia inteiro.</summary>
    public bool Skip(string characterId, DateTime nowUtc)
    {
        lock (Store.Lock)
        {
            // Only an Active guide can be abandoned; Done, NotEligible or already Skipped returns
            // false.
            if (!Store.Data.Characters.TryGetValue(characterId, out OnboardingCharacterState? state)
                || state.Status != OnboardingStatus.Active)
                return false;
            // Once the status is no longer Active, CurrentOf returns null, so Report, Check and
            // SkipStep stop advancing this character.
            state.Status = OnboardingStatus.Skipped;
            state.EndedUtc = nowUtc;
            Store.Changed();
            return true;
        }
    }

    /// <summary>
    /// Entrega o kit inicial do personagem uma unica vez.
    /// Se "dinheiro por conta" esta ligado, so o primeiro personagem da conta ganha o
    /// dinheiro; os demais recebem so os itens.
    /// </summary>
    public OnboardingOwedReward? TakeStarterKit(string characterId, string login, int classNumber, DateTime nowUtc)
    {
        StarterKitConfiguration kit = Configuration.StarterKit;
        lock (Store.Lock)
        {
            // Returns null for NotEligible characters, for characters already given the kit, and
            // for characters that lose the per-account reservation.
            if (!kit.Enabled || !Store.Data.Characters.TryGetValue(characterId, out OnboardingCharacterState? state)
                || state.Status == OnboardingStatus.NotEligible
                || state.KitGiven
                || !Reserve(state, characterId, login))
                return null;

            // Money goes out unless MoneyPerAccount is on, PerAccount is off, and another
            // character with the same login (compared case-insensitively) already got the kit. In
            // that case a second character on the login receives items but 0 zen and 0 coins.
            bool givesMoney = !kit.MoneyPerAccount || kit.PerAccount || !Store.Data.Characters.Any(
                c => c.Key != characterId && c.Value.KitGiven
                     && string.Equals(c.Value.Account, login, StringComparison.OrdinalIgnoreCase));

            // Marked as given before the empty check below, so an empty kit is not retried on
            // later calls.
            state.KitGiven = true;
            OnboardingOwedReward reward = new()
            {
                Reference = "onboarding:" + characterId + ":kit",
                Kind = "kit",
                TitleEn = "Starter kit",
                TitleVi = "Quà tân thủ",
                Reason = "Starter kit",
                Login = login,
                Zen = givesMoney && kit.ZenEnabled ? Math.Max(0, kit.Zen) : 0,
                Coins = givesMoney && kit.CoinsEnabled ? Math.Max(0, kit.Coins) : 0,
                CoinType = kit.CoinType,
                Items = kit.ItemsEnabled ? KitItemsOf(kit, classNumber) : [],
                BuffMinutes = kit.ExperienceBuff.Enabled ? Math.Max(0, kit.ExperienceBuff.Minutes) : 0,
                BuffItemGroup = kit.ExperienceBuff.ItemGroup,
                BuffItemNumber = kit.ExperienceBuff.ItemNumber,
                EarnedAtUtc = nowUtc
            };
            Store.Changed();
            // A kit with no coins and no goods is recorded as given but queues nothing.
            if (reward.Coins <= 0 && !reward.HasGoods)
                return null;

            // Queued under the fixed reference ending in :kit, so adding it again cannot create a
            // duplicate.
            AddOwed(characterId, reward);
            return reward;
        }
    }

    /// <summary>Explica que o kit chegou, uma unica vez.</summary>
    public bool TakeKitNotice(string characterId)
    {
        lock (Store.Lock)
        {
            // Returns true only on the first call after the kit was given; every later call
            // returns false.
            if (!Store.Data.Characters.TryGetValue(characterId, out OnboardingCharacterState? state)
                || !state.KitGiven || state.KitShown)
                return false;
            state.KitShown = true;
            Store.Changed();
            return true;
        }
    }

    /// <summary>Copia das recompensas ainda a receber.</summary>
    public IReadOnlyList<OnboardingOwedReward> Owed(string characterId)
    {
        // A shallow copy of the list: callers can't change the queue itself, but the reward
        // objects are shared.
        lock (Store.Lock)
            return Store.Data.Owed.TryGetValue(characterId, out List<OnboardingOwedReward>? owed)
                ? owed.ToList()
                : [];
    }

    /// <summary>Tira da fila todas as recompensas devidas ao personagem.</summary>
    public List<OnboardingOwedReward> TakeOwed(string characterId)
    {
        lock (Store.Lock)
        {
            // The whole list leaves the store and the caller owns it; anything not delivered has
            // to come back through ReturnOwed, or it is no longer queued.
            if (!Store.Data.Owed.Remove(characterId, out List<OnboardingOwedReward>? owed))
                return [];
            Store.Changed();
            return owed;
        }
    }

    /// <summary>Devolve a fila recompensas que nao puderam ser entregues.</summary>
    public void ReturnOwed(string characterId, IEnumerable<OnboardingOwedReward> rewards)
    {
        lock (Store.Lock)
        {
            // AddOwed skips rewards whose reference is already queued, so returning the same
            // reward twice leaves one entry.
            foreach (OnboardingOwedReward reward in rewards)
                AddOwed(characterId, reward);
            Store.Changed();
        }
    }

    /// <summary>Etapas concluidas e puladas do personagem.</summary>
    public (IReadOnlyList<string>, IReadOnlyList<string>) StepsOf(string characterId)
    {
        // Returns copies; a skipped step appears in both lists, because SkipStep also completes
        // it.
        lock (Store.Lock)
        {
            (List<string> completed, List<string> skipped) = Store.Data.Characters.TryGetValue(characterId, out OnboardingCharacterState? state)
                ? (state.Completed.ToList(), state.SkippedSteps.ToList())
                : (new List<string>(), new List<string>());
            return (completed, skipped);
        }
    }

    /// <summary>
    /// A fresh instance keeps the returned kit lists from sharing objects with the configuration.
    /// </summary>
    private static StarterKitItem Copy(StarterKitItem i) => new()
    {
        Group = i.Group,
        Number = i.Number,
        Level = i.Level,
        Count = i.Count,
        Durability = i.Durability,
        Skill = i.Skill,
        Luck = i.Luck,
        OptionLevel = i.OptionLevel,
        ExcellentOptions = i.ExcellentOptions,
        ClassNumber = i.ClassNumber
    };

    /// <summary>
    /// Only group, number, level and count are carried over, and items with a count of 0 or less
    /// are dropped.
    /// </summary>
    private static List<StarterKitItem> ItemsOf(MissionReward reward)
        => [.. reward.Items.Where(i => i.Count > 0).Select(i => new StarterKitItem
        {
            Group = i.Group,
            Number = i.Number,
            Level = i.Level,
            Count = i.Count
        })];

    /// <summary>
    /// Tests one step against a fact snapshot. A MapNumber below 0 accepts any map. WalkTo uses the
    /// larger of the x and y gaps, so a target at (100,100) with radius 3 is met at (102,97).
    /// </summary>
    private static bool IsDone(OnboardingStep step, OnboardingCharacterState state, OnboardingFacts facts)
        => step.Kind switch
        {
            OnboardingStepKind.ReachLevel => facts.Level >= Math.Max(1, step.Target),
            OnboardingStepKind.EnterMap => step.MapNumber < 0 || facts.Map == step.MapNumber,
            OnboardingStepKind.WalkTo => (step.MapNumber < 0 || facts.Map == step.MapNumber)
                && Math.Max(Math.Abs(facts.X - step.X), Math.Abs(facts.Y - step.Y)) <= step.Radius,
            OnboardingStepKind.JoinParty => facts.InParty,
            OnboardingStepKind.OpenCashShop => facts.CashShopOpen,
            // Tambem vale quem ja distribuiu todos os pontos livres.
            OnboardingStepKind.AddStatPoints => (state.Baseline is int b0 && facts.StatPoints - b0 >= Math.Max(1, step.Target))
                || (facts.RemainingStatPoints == 0 && facts.Level > 1),
            OnboardingStepKind.LearnSkill => state.Baseline is int b1 && facts.LearnedSkills - b1 >= Math.Max(1, step.Target),
            _ => false
        };

    /// <summary>
    /// Only a first sighting creates state, Active when isNew and NotEligible otherwise; later
    /// calls return the stored state untouched.
    /// </summary>
    private OnboardingCharacterState GetOrCreate(string characterId, string login, string name, DateTime nowUtc, bool isNew)
    {
        if (!Store.Data.Characters.TryGetValue(characterId, out OnboardingCharacterState? state))
        {
            state = new OnboardingCharacterState
            {
                Name = name,
                Account = login,
                FirstSeenUtc = nowUtc,
                Status = isNew ? OnboardingStatus.Active : OnboardingStatus.NotEligible
            };
            Store.Data.Characters[characterId] = state;
            Store.Changed();
        }
        return state;
    }

    /// <summary>Reserva o kit para o personagem; com "uma vez por conta", so um personagem da conta o recebe.</summary>
    private bool Reserve(OnboardingCharacterState state, string characterId, string login)
    {
        // Once reserved, the answer stays true even if the per-account setting changes later.
        if (state.KitReserved)
            return true;
        if (Configuration.StarterKit.PerAccount)
        {
            if (!Store.Data.Accounts.TryGetValue(login, out OnboardingAccountState? account))
            {
                account = new OnboardingAccountState();
                Store.Data.Accounts[login] = account;
            }
            // The first character of a login to reserve keeps the kit, and every other character
            // of that login gets false.
            if (account.KitCharacter != null && account.KitCharacter != characterId)
                return false;
            account.KitCharacter = characterId;
        }
        state.KitReserved = true;
        Store.Changed();
        return true;
    }

    private OnboardingStep? CurrentOf(OnboardingCharacterState state)
    {
        // Null when the character is not Active or the guide is off; otherwise the current step is
        // the first enabled step not yet in Completed.
        if (state.Status != OnboardingStatus.Active || !Configuration.GuideEnabled)
            return null;
        return Configuration.EnabledSteps().FirstOrDefault(s => !state.Completed.Contains(s.Id, StringComparer.Ordinal));
    }

    private void Follow(OnboardingCharacterState state, OnboardingStep step)
    {
        // Calling again for the step already tracked keeps its counter and baseline.
        if (state.StepId == step.Id)
            return;
        state.StepId = step.Id;
        state.Value = 0;
        state.Baseline = null;
        Store.Changed();
    }

    /// <summary>Conclui a etapa; devolve true quando o guia inteiro terminou.</summary>
    private bool Complete(OnboardingCharacterState state, string characterId, OnboardingStep step, DateTime nowUtc, List<OnboardingStep> completed, bool rewarded)
    {
        state.Completed.Add(step.Id);
        // Tracking is cleared only when the finished step is the tracked one, so a level step
        // completed out of order leaves the tracked step's progress in place.
        if (state.StepId == step.Id)
        {
            state.StepId = null;
            state.Value = 0;
            state.Baseline = null;
        }
        Store.Changed();
        if (rewarded)
        {
            completed.Add(step);
            if (!step.Reward.IsEmpty)
            {
                // Step rewards use a per-step reference, so completing the same step again cannot
                // queue a second copy.
                AddOwed(characterId, new OnboardingOwedReward
                {
                    Reference = "onboarding:" + characterId + ":" + step.Id,
                    Kind = "step",
                    StepId = step.Id,
                    TitleEn = step.TitleEn,
                    TitleVi = step.TitleVi,
                    Reason = "New-player guide: \"" + step.TitleEn + "\"",
                    Login = state.Account ?? string.Empty,
                    Zen = Math.Max(0, step.Reward.Zen),
                    Coins = Math.Max(0, step.Reward.Coins),
                    CoinType = step.Reward.CoinType,
                    Items = ItemsOf(step.Reward),
                    EarnedAtUtc = nowUtc
                });
            }
        }
        // The guide goes on while any enabled step remains uncompleted.
        if (CurrentOf(state) != null)
            return false;

        // Done stops further calls to Complete through Report, Check and SkipStep, and the :final
        // reference keeps the final reward single in the queue.
        state.Status = OnboardingStatus.Done;
        state.EndedUtc = nowUtc;
        MissionReward final = Configuration.FinalReward;
        if (!final.IsEmpty)
        {
            AddOwed(characterId, new OnboardingOwedReward
            {
                Reference = "onboarding:" + characterId + ":final",
                Kind = "final",
                TitleEn = "New-player guide finished",
                TitleVi = "Hoàn thành hướng dẫn tân thủ",
                Reason = "New-player guide finished",
                Login = state.Account ?? string.Empty,
                Zen = Math.Max(0, final.Zen),
                Coins = Math.Max(0, final.Coins),
                CoinType = final.CoinType,
                Items = ItemsOf(final),
                EarnedAtUtc = nowUtc
            });
        }
        return true;
    }

    /// <summary>
    /// Deduplicates by Reference within the character's queue, creating the list on first use.
    /// </summary>
    private void AddOwed(string characterId, OnboardingOwedReward reward)
    {
        if (!Store.Data.Owed.TryGetValue(characterId, out List<OnboardingOwedReward>? owed))
        {
            owed = [];
            Store.Data.Owed[characterId] = owed;
        }
        if (owed.All(r => r.Reference != reward.Reference))
            owed.Add(reward);
        Store.Changed();
    }
}

/// <summary>
/// RemainingStatPoints defaults to -1, which never equals 0, so the shortcut in IsDone for having
/// spent all free points only applies when the caller supplies the value.
/// </summary>
public sealed record OnboardingFacts(
    int Level, int Map, int X, int Y, bool InParty, int StatPoints, int LearnedSkills, bool CashShopOpen,
    int RemainingStatPoints = -1);

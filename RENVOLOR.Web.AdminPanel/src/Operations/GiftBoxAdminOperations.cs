/*
 * Previews and applies an administrator's gift box send. SendAsync validates and snapshots the
 * draft, then takes the confirmation gate lock. It reuses a queue already frozen for the send
 * identifier, or else resolves recipients from account data. It hashes the draft, reason and
 * recipients into a digest carried in both the preview and the confirmation subject. With apply
 * false it returns that preview. Otherwise it consumes the confirmation token and queues the gift
 * inside the executor, logging activity before and after queuing.
 */
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.PlugIns.ActivityLog;
using RENVOLOR.GameLogic.PlugIns.GiftBox;
using RENVOLOR.GameLogic.PlugIns.GiftCodes;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using RENVOLOR.Persistence.AdminAuth;

namespace RENVOLOR.Web.AdminPanel.Operations;

/// <summary>Exposes the reviewed gift box send workflow to administrators.</summary>
public sealed class GiftBoxAdminOperations(IPersistenceContextProvider persistence,
	IDataSource<GameConfiguration> configurations, ILoginServer login,
	AdminOperationExecutor executor, AdminChangeConfirmation confirmations, AdminWriteSettings settings,
	TimeProvider clock, IRenvolorPlayerStateRowBackend rows = null, Action<ActivityLogEntry> activity = null)
{
	/// <summary>
	/// When no backend was injected, the state file under the base directory's save folder is
	/// opened on first use and cached in _rows.
	/// </summary>
	private IRenvolorPlayerStateRowBackend Rows => _rows ??= RenvolorPlayerStateRowStoreRegistry.GetBackend(System.IO.Path.Combine(AppContext.BaseDirectory, "save", "renvolor-state.json"));
	private IRenvolorPlayerStateRowBackend _rows = rows;

	[AdminOperation(AdminRole.Administrator, ReadOnly = false), NotExposedToAgents("Gift sends require the interactive host confirmation page.")]
	public async ValueTask<JsonObject> SendAsync(GiftBoxSendDraft draft, string reason, bool apply, string? confirmationToken, CancellationToken cancellationToken)
	{
		// This actor is compared against the executor's verified identity before anything is
		// queued.
		var actor = await AdminChangeExecution.RequireAsync(executor, settings, AdminRoles.Administrator, cancellationToken).ConfigureAwait(false);
		// Validation runs before trimming, so the 500-character reason limit applies to the
		// untrimmed text.
		Validate(draft, reason);
		// Freeze the exact reviewed gift, including dynamic audience inputs.
		draft = JsonSerializer.Deserialize<GiftBoxSendDraft>(JsonSerializer.Serialize(draft))!;
		// The trimmed reason is what enters the digest, the subject and the activity log.
		reason = reason.Trim();
		using var deadline = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
		// The 30-second cap bounds the lock wait, configuration load, audience resolution and the
		// queuing step, since all of them use this token.
		deadline.CancelAfter(TimeSpan.FromSeconds(30));
		var token = deadline.Token;
		// The gate stays held until the method returns, so concurrent previews and sends are
		// serialized.
		using var review = await confirmations.Gate.LockAsync(token).ConfigureAwait(false);
		var game = await configurations.GetOwnerAsync(Guid.Empty, token).ConfigureAwait(false);
		var dispatch = new GiftBoxDispatch(Rows);
		// Once this exact queue exists, later delivery legitimately changes both account state and live sessions.
		var frozen = dispatch.ReadFrozenAudience(draft.SendId);
		// Item packing and the expiry check below apply only to new sends; an already frozen queue
		// skips both.
		if (frozen is null) await ValidateItemsAsync(game, draft).ConfigureAwait(false);
		var now = clock.GetUtcNow().UtcDateTime;
		if (frozen is null && draft.ExpiresAtUtc <= now) throw new AdminOperationException("The gift collection deadline must be in the future.", AdminOperationErrorKind.InvalidInput);
		using var context = persistence.CreateNewPlayerContext(game);
		// Frozen recipients win, so a retry with the same SendId reuses the stored audience
		// instead of resolving it again.
		var recipients = frozen ?? await ResolveAsync(context, draft, now, token).ConfigureAwait(false);
		if (recipients.Count == 0) throw new AdminOperationException("No accounts match the reviewed gift audience.", AdminOperationErrorKind.InvalidInput);
		// The digest is a hex SHA-256 of the serialized draft, reason and recipient list, so
		// adding, removing or reordering recipients produces a different digest.
		var digest = Convert.ToHexString(System.Security.Cryptography.SHA256.HashData(Encoding.UTF8.GetBytes(JsonSerializer.Serialize(new { draft, reason, recipients }))));
		var subject = new { sendId = draft.SendId, reason, digest, count = recipients.Count };
		var preview = new JsonObject { ["count"] = recipients.Count, ["digest"] = digest, ["alreadyQueued"] = frozen is not null };
		token.ThrowIfCancellationRequested();
		if (!apply) return confirmations.Preview(actor, "gift_box_send", subject, preview);
		confirmations.Consume(actor, "gift_box_send", subject, preview, confirmationToken);
		return await executor.ExecuteAsync(AdminRoles.Administrator, "gift_box_send", subject, async verified =>
		{
			// Rejects the callback if the verified identity or frontend differs from the actor who
			// reached the confirmation step.
			if (verified.Id != actor.Id || verified.Frontend != actor.Frontend) throw new AdminOperationException("The authenticated host changed; review the gift again.", AdminOperationErrorKind.Forbidden);
			var delivery = clock.GetUtcNow().UtcDateTime;
			// Expiry is checked again at delivery time because time has passed since the preview.
			if (frozen is null && draft.ExpiresAtUtc <= delivery) throw new AdminOperationException("The gift collection deadline expired before queuing.", AdminOperationErrorKind.InvalidInput);
			// Logged before dispatch with the planned count, so a failed attempt still leaves a
			// record.
			Record(verified, draft.SendId, reason, recipients.Count, "Requested");
			try
			{
				token.ThrowIfCancellationRequested();
				// The queued count returned here, not recipients.Count, is what gets logged and
				// returned.
				var queued = dispatch.Send(draft.SendId, verified.Id, reason, recipients, draft.TitleEn, draft.TitleVi, draft.MessageEn, draft.MessageVi, draft.Reward, delivery, draft.ExpiresAtUtc);
				Record(verified, draft.SendId, reason, queued, frozen is null ? "Queued" : "AlreadyQueued");
				return new JsonObject { ["status"] = frozen is null ? "Queued" : "AlreadyQueued", ["count"] = queued, ["sendId"] = draft.SendId.ToString("D") };
			}
			catch (Exception exception)
			{
				// Any failure, including cancellation, is reported as Uncertain because the queue
				// may already have been written. Retrying with the same SendId reuses the frozen
				// audience.
				throw new AdminOperationException("The gift send needs confirmation. Keep its original identifier and retry the same reviewed input.", AdminOperationErrorKind.Uncertain, exception);
			}
		}, token).ConfigureAwait(false);
	}

	private static void Validate(GiftBoxSendDraft draft, string reason)
	{
		// Logins must be non-null even for audiences that never read it, and is capped at 200,000
		// characters. An expiry whose Kind is Local or Unspecified is rejected.
		if (draft is null || draft.SendId == Guid.Empty || !Enum.IsDefined(draft.Audience) || draft.ActiveDays is < 1 or > 3650 ||
			!Text(reason, 500) || !Text(draft.TitleEn, 100) || !Text(draft.TitleVi, 100) || !Text(draft.MessageEn, 2000) ||
			!Text(draft.MessageVi, 2000) || draft.Logins is null || draft.Logins.Length > 200_000 || draft.ExpiresAtUtc is { Kind: not DateTimeKind.Utc })
			throw new AdminOperationException("Supply a bounded bilingual gift, valid audience and operational reason.", AdminOperationErrorKind.InvalidInput);
		// Item counts are limited both per item and in total. For example, items of 30 and 25 each
		// pass the 1 to 50 check, but their sum of 55 fails.
		if (draft.Reward is null || !Enum.IsDefined(draft.Reward.CoinType) || draft.Reward.Coins is < 0 or > 1000000 ||
			draft.Reward.Zen is < 0 or > 2000000000 || draft.Reward.Items is null || draft.Reward.Items.Count > 50 || draft.Reward.IsEmpty ||
			draft.Reward.Items.Any(item => item is null || item.Count is < 1 or > 50 || item.Group is < 0 or > 15 || item.Number is < 0 or > 511 || item.Level > 15 || item.OptionLevel > 7 || item.ExcellentOptions > 63) ||
			draft.Reward.Items.Sum(item => item.Count) > 50)
			throw new AdminOperationException("The gift reward is invalid or empty.", AdminOperationErrorKind.InvalidInput);
	}

	/// <summary>Fails before confirmation when the promised items cannot fit in one empty bag.</summary>
	private static async ValueTask ValidateItemsAsync(GameConfiguration game, GiftBoxSendDraft draft)
	{
		// Planning against an empty bag with a zero second argument tests whether the reward fits
		// on its own.
		var (status, _) = await GiftBoxPacking.PlanAsync(game, [], 0, draft.Reward).ConfigureAwait(false);
		if (status != GiftBoxPackingStatus.Ok)
			throw new AdminOperationException("The promised items are unsupported or cannot fit in one empty bag. Split a large gift into separate sends.", AdminOperationErrorKind.InvalidInput);
	}

	/// <summary>
	/// Text must be non-blank and within the limit, and may contain no control characters except
	/// CR, LF and tab.
	/// </summary>
	private static bool Text(string value, int limit) => !string.IsNullOrWhiteSpace(value) && value.Length <= limit && !value.Any(character => char.IsControl(character) && character is not ('\r' or '\n' or '\t'));

	private async ValueTask<IReadOnlyList<Guid>> ResolveAsync(IPlayerContext context, GiftBoxSendDraft draft, DateTime now, CancellationToken token)
	{
		// Resolve the signed-in population once; attempting to look up a session for every account would be quadratic.
		var online = draft.ActiveDays is null ? new Dictionary<string, byte>() : await login.GetSnapshotAsync().AsTask().WaitAsync(token).ConfigureAwait(false);
		var observed = draft.ActiveDays is null ? new Dictionary<Guid, DateTime>() : new GiftBoxActivity(Rows).Read();
		var accounts = new List<GiftBoxRecipient>();
		void Add(RENVOLOR.DataModel.Entities.Account account) =>
			accounts.Add(new(account.GetId(), account.LoginName, observed.TryGetValue(account.GetId(), out var active) ? active : null, online.ContainsKey(account.LoginName)));
		if (draft.Audience is GiftBoxAudienceKind.Single or GiftBoxAudienceKind.List)
		{
			// Single uses the whole trimmed Logins value. List splits on CR and LF, trims each
			// entry and removes duplicates case-sensitively, so "Abc" and "abc" are both kept.
			var names = draft.Audience is GiftBoxAudienceKind.Single ? [draft.Logins.Trim()] :
				draft.Logins.Split(['\r', '\n'], StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).Distinct(StringComparer.Ordinal).ToArray();
			// Each login must be 1 to 10 printable ASCII characters with no space, and there must
			// be 1 to 10,000 of them.
			if (names.Length is < 1 or > 10000 || names.Any(name => name.Length is < 1 or > 10 || name.Any(character => character is < '!' or > '~')))
				throw new AdminOperationException("Supply exact account logins, one per line for a list.", AdminOperationErrorKind.InvalidInput);
			// The first login without an account aborts the whole resolution.
			foreach (var loginName in names) Add(await context.GetAccountByLoginNameAsync(loginName, token).ConfigureAwait(false) ?? throw new AdminOperationException("An account in the reviewed gift audience does not exist.", AdminOperationErrorKind.InvalidInput));
		}
		else for (var offset = 0; ; offset += 100)
		{
			// Loads pages of 100. With a total of 250, pages start at offsets 0, 100 and 200, and
			// the third page's 50 accounts reach 250, which ends the loop.
			var (page, total) = await context.SearchAccountPageAsync(string.Empty, null, offset, 100, token).ConfigureAwait(false);
			foreach (var account in page) Add(account);
			if (page.Count == 0 || offset + page.Count >= total) break;
		}
		// Filtering by ActiveDays relative to now happens inside Resolve. Only the account
		// identifiers are returned.
		return GiftBoxAudience.Resolve(accounts, null, draft.ActiveDays, now).Select(account => account.AccountId).ToArray();
	}

	private void Record(AdminActor actor, Guid sendId, string reason, int count, string status)
	{
		var entry = new ActivityLogEntry
		{
			TimestampUtc = clock.GetUtcNow().UtcDateTime,
			Kind = ActivityKind.Administration,
			Account = actor.Name,
			Details = JsonSerializer.Serialize(new { operation = "gift-box-send", sendId, actor = actor.Name, reason, count, status })
		};
		// An injected sink replaces the file-backed store, which is opened at the same state path
		// as Rows.
		if (activity is not null) activity(entry); else ActivityLogStore.Open(System.IO.Path.Combine(AppContext.BaseDirectory, "save", "renvolor-state.json")).Append(entry, 30);
	}
}

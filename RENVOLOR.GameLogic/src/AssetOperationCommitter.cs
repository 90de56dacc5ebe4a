using System;
using System.Buffers;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Persistence;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.GameLogic;

/// <summary>
/// Операции над активами игрока: отпечаток payload, маркеры неоднозначного исхода по аккаунтам
/// и чтение квитков операций из постоянного хранилища.
/// </summary>
public static class AssetOperationCommitter
{
	private const int MaxAttempts = 6;

	/// <summary>
	/// Maps an account id to its uncertain operation id, so each account holds at most one marker.
	/// </summary>
	private static readonly ConcurrentDictionary<Guid, Guid> s_uncertain = new ConcurrentDictionary<Guid, Guid>();

	private static TimeSpan s_reconciliationRetryInterval = TimeSpan.FromSeconds(2.0);

	/// <summary>
	/// Отпечаток payload в том виде, в котором его хранит и сравнивает квиток: SHA-256 от байтов UTF-8
	/// в шестнадцатеричном виде в верхнем регистре.
	/// </summary>
	public static string PayloadHash(string payload)
	{
		// The hex is uppercase with two characters per byte, so every hash is 64 characters long.
		// The same string always gives the same hash.
		return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(payload)));
	}

	/// <summary>
	/// Возвращает, помечена ли для аккаунта операция с неоднозначным исходом.
	/// </summary>
	public static bool IsUncertain(Guid accountId)
	{
		// This checks the account only, so it is true whichever operation set the marker.
		return s_uncertain.ContainsKey(accountId);
	}

	/// <summary>
	/// Читает квиток операции из постоянного хранилища. Ошибки чтения (кроме отмены) записываются в лог,
	/// и тогда возвращается результат без прочитанной записи.
	/// </summary>
	public static async ValueTask<(bool RecordRead, AssetOperation? Receipt)> TryReadReceiptAsync(Player player, Guid operationId)
	{
		// Cancellation reaches the caller. Any other failure returns (false, null). That differs
		// from (true, null), where the read succeeded but found no receipt.
		try
		{
			// A new context is created for each read and disposed when the block exits, including
			// on failure.
			using var context = player.GameContext.PersistenceContextProvider.CreateNewPlayerContext(player.GameContext.Configuration);
			var receipt = await context.GetAssetOperationAsync(operationId, default).ConfigureAwait(false);
			return (true, receipt);
		}
		catch (Exception ex) when (ex is not OperationCanceledException)
		{
			player.Logger.LogWarning(ex, "Asset operation {Operation}: the receipt couldn't be read.", operationId);
			return (false, null);
		}
	}

	internal static TimeSpan ReconciliationRetryInterval
	{
		get
		{
			return s_reconciliationRetryInterval;
		}
		set
		{
			s_reconciliationRetryInterval = value;
		}
	}

	/// <summary>
	/// Снимает маркер неоднозначности аккаунта, если он установлен для указанной операции.
	/// </summary>
	public static void ClearUncertain(Guid accountId, Guid operationId)
	{
		if (s_uncertain.TryGetValue(accountId, out var value) && value == operationId)
		{
			s_uncertain.TryRemove(accountId, out var _);
		}
	}

	/// <summary>
	/// Saves the player's pending changes together with the asset operation in one transaction. When the commit
	/// fails without an answer, its outcome is unknown: the account is marked uncertain and the outcome is read back
	/// from the operation's receipt, up to <see cref="MaxAttempts"/> times.
	/// </summary>
	/// <param name="player">The player whose changes are saved.</param>
	/// <param name="request">The asset operation.</param>
	/// <param name="beforeCommit">Called before the commit.</param>
	/// <param name="afterCommit">Called after the commit answered.</param>
	/// <returns>The status of the commit; <c>null</c> while its outcome is still unknown.</returns>
	public static async ValueTask<AssetCommitStatus?> CommitAsync(Player player, AssetOperationRequest request,
		Func<AssetOperationRequest, ValueTask>? beforeCommit = null, Func<AssetOperationRequest, ValueTask>? afterCommit = null)
	{
		if (beforeCommit is not null)
		{
			await beforeCommit(request).ConfigureAwait(false);
		}

		AssetCommitStatus status;
		try
		{
			status = await player.PersistenceContext.SaveChangesWithAssetOperationAsync(request).ConfigureAwait(false);
		}
		catch (Exception ex) when (ex is not OperationCanceledException)
		{
			player.Logger.LogWarning(ex, "Asset operation {Operation}: the commit gave no answer; its receipt is read back.", request.OperationId);
			s_uncertain[request.AccountId] = request.OperationId;
			return await ReconcileAsync(player, request).ConfigureAwait(false);
		}

		if (afterCommit is not null)
		{
			await afterCommit(request).ConfigureAwait(false);
		}

		return status;
	}

	/// <summary>
	/// Reads the receipt of an operation whose commit gave no answer: a receipt with the same payload means it was
	/// committed, one with another payload is a conflict, and none means nothing was saved.
	/// </summary>
	private static async ValueTask<AssetCommitStatus?> ReconcileAsync(Player player, AssetOperationRequest request)
	{
		for (var attempt = 1; attempt <= MaxAttempts; attempt++)
		{
			var (recordRead, receipt) = await TryReadReceiptAsync(player, request.OperationId).ConfigureAwait(false);
			if (recordRead)
			{
				ClearUncertain(request.AccountId, request.OperationId);
				if (receipt is null)
				{
					return AssetCommitStatus.Refused;
				}

				if (!string.Equals(receipt.PayloadHash, request.PayloadHash, StringComparison.OrdinalIgnoreCase))
				{
					return AssetCommitStatus.Conflict;
				}

				player.PersistenceContext.AcceptChangesOfCommittedOperation();
				return AssetCommitStatus.Committed;
			}

			if (attempt < MaxAttempts)
			{
				await Task.Delay(ReconciliationRetryInterval).ConfigureAwait(false);
			}
		}

		// The marker stays, so nothing more is committed for the account until the outcome is known.
		return null;
	}
}

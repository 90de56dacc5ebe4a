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
}

/*
 * Turns a realm id into a safe lowercase token and uses it to build, check and parse operation
 * gids of the form prefix:realm:32-hex. It also derives 64-bit lock keys by hashing tagged
 * strings. Resolve caps the realm at 48 characters, which matches the gid regex's realm group.
 */
using RENVOLOR.DataModel.Entities;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace RENVOLOR.Persistence;

/// <summary>
/// <c>RENVOLOR_REALM_ID</c> 환경 변수 또는 현재 시즌 인스턴스로부터 영역 식별자를 정규화합니다.
/// </summary>
public static partial class SharedCoinRealm
{
	public const string EnvironmentVariableName = "RENVOLOR_REALM_ID";

	public static string Current => Resolve(System.Environment.GetEnvironmentVariable(EnvironmentVariableName));

	public static string Resolve(string? realmId = null)
	{
		string value = (string.IsNullOrWhiteSpace(realmId) ? Interfaces.RenvolorSeasonInstance.Current : realmId.Trim()).ToLowerInvariant();
		// Example: " My Realm! " becomes "my realm!", then "my-realm-", then "my-realm".
		string safe = Regex.Replace(value, "[^a-z0-9_-]", "-").Trim('-');
		if (safe.Length == 0) safe = Interfaces.RenvolorSeasonInstance.Current;
		return safe.Length <= 48 ? safe : safe[..48];
	}
}

/// <summary>
/// <c>renvolor:{realm}:{32-hex}</c> 형식의 X-gid를 만들고 파싱/검증합니다.
/// </summary>
public static partial class SharedCoinGid
{
	private const string Prefix = "renvolor";

	[GeneratedRegex("^renvolor:[a-z0-9_-]{1,48}:[0-9a-f]{32}$", RegexOptions.CultureInvariant)]
	private static partial Regex GidRegex();

	public static string Build(string realmId, Guid operationId)
	{
		string realm = SharedCoinRealm.Resolve(realmId);
		return $"{Prefix}:{realm}:{operationId:N}";
	}

	/// <summary>영역의 X-gid에 일치하는 LIKE 패턴을 만듭니다. 이스케이프 문자는 <c>!</c>입니다.</summary>
	public static string LikePatternForRealm(string realmId)
	{
		// '!' is doubled first so the escapes added next are not escaped again; '_' is a LIKE
		// single-character wildcard but is legal in realm names.
		string realm = SharedCoinRealm.Resolve(realmId)
			.Replace("!", "!!", StringComparison.Ordinal)
			.Replace("%", "!%", StringComparison.Ordinal)
			.Replace("_", "!_", StringComparison.Ordinal);
		return $"{Prefix}:{realm}:%";
	}

	public static bool IsValid(string? gid) => gid is not null && GidRegex().IsMatch(gid);

	public static bool TryParse(string? gid, out string realmId, out Guid operationId)
	{
		realmId = string.Empty;
		operationId = Guid.Empty;
		if (!IsValid(gid)) return false;
		string[] parts = gid!.Split(':');
		// The regex permits exactly two colons, so this split always gives three parts when
		// IsValid passes.
		if (parts.Length != 3 || !Guid.TryParseExact(parts[2], "N", out operationId)) return false;
		realmId = parts[1];
		return true;
	}

	/// <summary>
	/// The "op:" and "recover:" tags keep operation keys and recovery keys apart even for identical
	/// text.
	/// </summary>
	public static long OperationLockKey(string gid) => StableLockId("op:" + gid);

	public static long RecoveryLockKey(string realmId) => StableLockId("recover:" + SharedCoinRealm.Resolve(realmId));

	private static long StableLockId(string value)
	{
		Span<byte> hash = stackalloc byte[32];
		SHA256.HashData(Encoding.UTF8.GetBytes(value), hash);
		// The key is the first 8 of the 32 SHA-256 bytes.
		return BitConverter.ToInt64(hash[..8]);
	}
}

using System.Diagnostics;
using System.Security.Cryptography;
using System.Text;

namespace RENVOLOR.Interfaces;

/// <summary>
/// Dinh danh phan cung lay tu OS; gia tri xuat ra luon duoc hash.
/// </summary>
public static class HostMachineIdentity
{
	/// <summary>
	/// The OS is queried once per process, and the result is cached, including the name-based
	/// fallback.
	/// </summary>
	private static readonly Lazy<string> RealMachineId = new(ReadMachineId);

	public static string MachineId => RealMachineId.Value;

	/// <summary>
	/// Gia tri cu dua tren ten may, dung khi khong doc duoc system id.
	/// </summary>
	public static string LegacyMachineId
	{
		get
		{
			// The name is upper-cased first so its casing does not change the id.
			var bytes = SHA256.HashData(Encoding.UTF8.GetBytes(Environment.MachineName.ToUpperInvariant()));
			// The id is the first 16 hex characters (8 bytes) of the SHA-256, in lower case.
			return Convert.ToHexString(bytes)[..16].ToLowerInvariant();
		}
	}

	/// <summary>
	/// Hash machine-id de log/status khong lo format. Tra null neu system id rong hoac toan 0.
	/// </summary>
	public static string MachineIdOf(string systemId)
	{
		// Dashes, case and outer whitespace are removed, so the same GUID written in different
		// formats gives one id.
		var normalized = systemId?.Trim().Replace("-", string.Empty, StringComparison.Ordinal).ToLowerInvariant();
		if (string.IsNullOrEmpty(normalized) || normalized.All(static c => c == '0'))
			return null;
		// The prefix makes this hash differ from a plain SHA-256 of the system id.
		var bytes = SHA256.HashData(Encoding.UTF8.GetBytes("renvolor-machine|" + normalized));
		return Convert.ToHexString(bytes)[..16].ToLowerInvariant();
	}

	private static string ReadMachineId()
	{
		try
		{
			string systemId = null;
			if (OperatingSystem.IsWindows())
				systemId = Microsoft.Win32.Registry.GetValue(
					@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Cryptography",
					"MachineGuid",
					null) as string;
			else if (OperatingSystem.IsMacOS())
				systemId = ReadMacPlatformUuid();
			else
			{
				// 2 duong dan dinh danh cua Linux theo systemd/dbus.
				foreach (var candidate in new[] { "/etc/machine-id", "/var/lib/dbus/machine-id" })
				{
					// /etc/machine-id is used first when both files exist.
					if (!File.Exists(candidate)) continue;
					systemId = File.ReadAllText(candidate);
					break;
				}
			}

			// Khong doc duoc system id thi dung gia tri cu theo ten may.
			return MachineIdOf(systemId) ?? LegacyMachineId;
		}
		catch (Exception ex) when (ex is IOException or
			UnauthorizedAccessException or System.Security.SecurityException or
			InvalidOperationException or System.ComponentModel.Win32Exception or
			System.Runtime.InteropServices.ExternalException)
		{
			// Only the listed OS and IO failures fall back here; any other exception propagates.
			return LegacyMachineId;
		}
	}

	private static string ReadMacPlatformUuid()
	{
		using var process = Process.Start(new ProcessStartInfo("ioreg")
		{
			ArgumentList = { "-rd1", "-c", "IOPlatformExpertDevice" },
			RedirectStandardOutput = true,
			UseShellExecute = false
		});
		if (process == null) return null;
		// All output is read before waiting, so a full pipe cannot block the child process.
		var output = process.StandardOutput.ReadToEnd();
		// Waits at most 5 seconds; parsing goes ahead even if ioreg has not exited.
		process.WaitForExit(5000);
		var parts = output.Split('\n')
			.FirstOrDefault(line => line.Contains("IOPlatformUUID", StringComparison.Ordinal))?
			.Split('"');
		// The matching line has the form "IOPlatformUUID" = "value", so splitting on quotes puts
		// the value at index 3.
		return parts is { Length: >= 4 } ? parts[3] : null;
	}
}

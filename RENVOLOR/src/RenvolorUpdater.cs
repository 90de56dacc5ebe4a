/*
 * Checks an update hub for a newer release of this installed folder, decides whether the offer can
 * be taken, stages the changed files, and hands the install over to a separate runner process.
 * CheckAsync posts machine and licence details to the hub and checks every offered path, the
 * download address and, when one is sent, the signed manifest; it then stores the accepted offer
 * under _gate. Start claims that offer, and RunAsync runs in the background: it diffs the offer
 * against the installed manifest.json, reuses intact local copies or downloads each file by hash
 * into a staging folder, backs up the save game and writes plan.json. It then copies the running
 * binaries to a runner folder, starts the runner and stops the server. StatusAsync reads the
 * progress fields that these steps update under the same lock.
 */
using System.Diagnostics;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

using RENVOLOR.Integrity;
using RENVOLOR.Interfaces;
using Microsoft.Extensions.Logging;

/// <summary>
/// Keeps RENVOLOR current: asks the update hub what is newest, downloads only what changed, and hands the
/// installation to a runner that applies the staged plan.
/// </summary>
internal sealed class RenvolorUpdater
{
	/// <summary>
	/// Named HttpClient used for file downloads and the backup call; the hub check in CheckAsync
	/// uses the default client instead.
	/// </summary>
	public const string DownloadClientName = "renvolor-updates";
	/// <summary>
	/// A file with this name in the root is enough to make RequiresSignedUpdates true, and
	/// StagePlanAsync writes the offer's signature under this name next to the staged manifest.
	/// </summary>
	public const string SignatureFileName = "manifest.json.sig";

	private readonly string _root;
	private readonly UpdateTrust _trust;
	private readonly string _saveDir;
	private readonly int _webPort;
	private readonly int _adminPort;
	private readonly IHttpClientFactory _clients;
	private readonly ILogger _logger;
	/// <summary>
	/// When these providers are null, HostMachineIdentity supplies the machine ids for the hub
	/// check and the download header.
	/// </summary>
	private readonly Func<string>? _machineIdProvider;
	private readonly Func<string>? _legacyMachineIdProvider;
	/// <summary>
	/// Guards every mutable offer and progress field below, because StatusAsync reads them while
	/// RunAsync updates them on another thread.
	/// </summary>
	private readonly object _gate = new object();

	/// <summary>
	/// Set here to "downloading", "installing" and "failed"; ReadLastResult can load any other
	/// value from last.json. StatusAsync only checks the hub again in "idle", "failed", "done" and
	/// "rolled-back".
	/// </summary>
	private string _state = "idle";
	/// <summary>
	/// The offer fields are set together at the end of CheckAsync and cleared together in
	/// ClearAuthorizedOffer. _offerProblem keeps a refusal message for StatusAsync to report.
	/// </summary>
	private string? _latest, _notes, _filesUrl, _updateToken, _offerProblem;
	/// <summary>
	/// For a signed offer this is the signed manifest's file list, not the hub's list.
	/// </summary>
	private List<UpdateFile>? _authorizedFiles;
	private PackageBuildInfo? _availableBuild;
	private ParsedManifest? _signedOffer;
	private byte[]? _signedOfferSignature;
	/// <summary>
	/// Runs from 0 to 90 while staging and is set to 95 once the runner is about to start.
	/// </summary>
	private int _percent;
	private string? _message;
	/// <summary>
	/// Counts only the bytes that must come over the network; files that can be copied from the
	/// installed folder are not included.
	/// </summary>
	private long _downloadBytes;
	private int _changedFiles;
	/// <summary>
	/// Indented output, used only when writing plan.json.
	/// </summary>
	private static readonly JsonSerializerOptions Json = new() { WriteIndented = true };

	public RenvolorUpdater(string root, string saveDir, int webPort, int adminPort, IHttpClientFactory clients,
		ILogger logger, Func<string>? machineIdProvider = null, Func<string>? legacyMachineIdProvider = null,
		UpdateTrust? trust = null)
	{
		_root = root;
		_trust = trust ?? UpdateTrust.Embedded;
		_saveDir = saveDir;
		_webPort = webPort;
		_adminPort = adminPort;
		_clients = clients;
		_logger = logger;
		_machineIdProvider = machineIdProvider;
		_legacyMachineIdProvider = legacyMachineIdProvider;
		// Loads the state and message from updates/last.json, so a result recorded there is shown
		// after a restart instead of "idle".
		ReadLastResult();
	}

	/// <summary>What is running now: this folder's version.json, or the build if there is none.</summary>
	public string CurrentVersion
	{
		get
		{
			return ReadVersion(_root) ?? typeof(RenvolorUpdater).Assembly.GetName().Version?.ToString(3) ?? "0.0.0";
		}
	}

	/// <summary>Only a folder with a manifest.json can update itself in place.</summary>
	public bool CanUpdate
	{
		get
		{
			return File.Exists(Path.Combine(_root, "manifest.json"));
		}
	}

	/// <summary>
	/// True when this folder has a signature file or was installed from the official channel: such a folder
	/// only takes signed updates.
	/// </summary>
	public bool RequiresSignedUpdates
	{
		get
		{
			// The signature file alone is enough; without it, the folder's manifest must name the
			// "official" channel.
			if (File.Exists(Path.Combine(_root, SignatureFileName)))
				return true;
			try
			{
				using var document = JsonDocument.Parse(File.ReadAllBytes(Path.Combine(_root, "manifest.json")));
				return document.RootElement.TryGetProperty("channel", out var channel)
				    && channel.ValueKind == JsonValueKind.String && channel.GetString() == "official";
			}
			catch (Exception ex) when (ex is IOException or JsonException or UnauthorizedAccessException)
			{
				// A missing or unreadable manifest counts as not requiring signed updates.
				return false;
			}
		}
	}

	/// <summary>The version named by a folder's version.json, or null when it has none or can't be read.</summary>
	public static string? ReadVersion(string root)
	{
		try
		{
			string file = Path.Combine(root, "version.json");
			if (!File.Exists(file))
				return null;
			using var document = JsonDocument.Parse(File.ReadAllText(file));
			// Returns null when the property is absent.
			return document.RootElement.TryGetProperty("version", out var version) ? version.GetString() : null;
		}
		catch (Exception ex) when (ex is IOException or JsonException)
		{
			return null;
		}
	}

	public static bool IsNewer(string candidate, string current)
	{
		// Both strings must parse as System.Version (two to four numeric parts). "1.10.0" against
		// "1.9.5" is newer because 10 > 9. Equal versions, a null string or text such as "v1.2"
		// give false.
		return Version.TryParse(candidate, out var next) && Version.TryParse(current, out var now) && next > now;
	}

	/// <summary>
	/// What to fetch (new or changed content) and what to take away (files the new version no longer has).
	/// </summary>
	public static (List<UpdateFile> Copies, List<string> Removes) Diff(UpdateManifest installed, UpdateManifest next)
	{
		// When the installed manifest lists a path twice, the last entry is the one compared.
		var have = installed.Files.GroupBy(f => f.Path, StringComparer.Ordinal).ToDictionary(g => g.Key, g => g.Last(), StringComparer.Ordinal);
		// A file is fetched when it is new, or when its hash (ignoring case), size or exec flag
		// differs. A file whose only change is exec going from false to true is still copied.
		var copies = next.Files.Where(f =>
			!have.TryGetValue(f.Path, out var old) || !string.Equals(old.Sha256, f.Sha256, StringComparison.OrdinalIgnoreCase)
			|| old.Size != f.Size || old.Exec != f.Exec).ToList();
		var wanted = next.Files.Select(f => f.Path).ToHashSet(StringComparer.Ordinal);
		// A removal is any installed path that the next manifest no longer lists.
		var removes = installed.Files.Select(f => f.Path).Where(p => !wanted.Contains(p)).ToList();
		return (copies, removes);
	}

	/// <summary>
	/// The full path of a manifest-relative path, or null when it isn't one: part of the program, not the
	/// save folder, and not climbing out of its place.
	/// </summary>
	public static string? SafePath(string root, string relative)
	{
		// Rejects blank paths, paths that UpdatePaths.Problem objects to, and rooted paths before
		// anything is combined.
		if (string.IsNullOrWhiteSpace(relative) || UpdatePaths.Problem(relative) != null || Path.IsPathRooted(relative))
			return null;
		// GetFullPath resolves ".." segments, so "bin/../../x" ends up outside the root and then
		// fails the prefix test below.
		string full = Path.GetFullPath(Path.Combine(root, relative));
		// The trailing separator keeps a sibling folder from passing as inside. With root
		// "C:\renvolor", "C:\renvolor2\x" does not start with "C:\renvolor\".
		string rootFull = Path.GetFullPath(root).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
		// The save folder is root\save\ and is matched ignoring case, so "Save\x" is refused too.
		// The root prefix itself is compared ordinally.
		string saveFull = rootFull + "save" + Path.DirectorySeparatorChar;
		return full.StartsWith(rootFull, StringComparison.Ordinal) && !full.StartsWith(saveFull, StringComparison.OrdinalIgnoreCase)
			? full : null;
	}

	public async Task<UpdateStatus> StatusAsync(bool check, CancellationToken cancellationToken)
	{
		// The hub is checked only in resting states, so status polls made during a download don't
		// replace the offer being used.
		if (check && _state is "idle" or "failed" or "done" or "rolled-back")
			await CheckAsync(cancellationToken).ConfigureAwait(false);
		lock (_gate)
		{
			// IsNewer returns false while _latest is null. The last argument is true only when
			// there is an offer and it came with a valid signature.
			return new UpdateStatus(CurrentVersion, _latest, _notes, IsNewer(_latest!, CurrentVersion), _state, _percent, _message,
				_downloadBytes, _changedFiles, PackageBuildInfo.Read(_root), PackageBuildInfo.Running,
				_latest == null ? null : _availableBuild, _offerProblem, _latest != null && _signedOffer != null);
		}
	}

	/// <summary>
	/// Checks and the switch to "downloading" happen inside one lock, so two concurrent calls can't
	/// both start an update.
	/// </summary>
	public (bool Ok, string Message) Start(Func<Task> stopRenvolor)
	{
		lock (_gate)
		{
			if (!CanUpdate)
				return (false, "This RENVOLOR folder can't update itself (no manifest.json): download the whole folder.");
			if (_state is "downloading" or "installing")
				return (false, "An update is already running.");
			// An offer needs a newer version, at least one file, a download address and a token;
			// ClearAuthorizedOffer empties all of them together.
			if (!IsNewer(_latest!, CurrentVersion) || _authorizedFiles is not { Count: > 0 } || _filesUrl == null || string.IsNullOrEmpty(_updateToken))
				return (false, "No newer version is offered.");
			_state = "downloading";
			_percent = 0;
			_message = null;
		}
		// Not awaited: RunAsync catches its own failures and records them as the "failed" state.
		_ = Task.Run(() => RunAsync(stopRenvolor));
		return (true, "The update started.");
	}

	/// <summary>Forget the last offer, optionally remembering why.</summary>
	private void ClearAuthorizedOffer(string? problem = null)
	{
		lock (_gate)
		{
			_latest = null;
			_notes = null;
			_filesUrl = null;
			_updateToken = null;
			_authorizedFiles = null;
			_availableBuild = null;
			_signedOffer = null;
			_signedOfferSignature = null;
			_offerProblem = problem;
		}
	}

	/// <summary>
	/// Unlike a plain clear, a refusal keeps its message in _offerProblem so StatusAsync can show
	/// why the offer was dropped.
	/// </summary>
	private void RefuseOffer(string problem)
	{
		string message = $"The offered update was refused: {problem}. RENVOLOR stays on the installed version.";
		ClearAuthorizedOffer(message);
		_logger.LogWarning("RENVOLOR update check: {Message}", message);
	}

	/// <summary>
	/// The signed manifest sent with an offer, when its signature, version, target, platform and file list
	/// all agree with the offer and this folder; otherwise null and the problem.
	/// </summary>
	private ParsedManifest? CheckSignedOffer(byte[] manifest, byte[] signature, string manifestVersion,
		List<UpdateFile> hubFiles, JsonElement root, out string? problem)
	{
		// The signature is checked over the raw bytes before the content is parsed or trusted.
		problem = _trust.CheckSignature(manifest, signature);
		if (problem != null)
			return null;
		var signed = ParsedManifest.TryParse(manifest, out problem);
		if (signed == null)
			return null;
		// The version the hub advertises must be exactly the version that was signed.
		if (signed.Version != manifestVersion)
		{
			problem = $"the hub offers {manifestVersion} but the signed manifest is for {signed.Version}";
			return null;
		}
		// Refusing anything that is not newer stops an older, validly signed manifest from being
		// sent again to move the folder backwards.
		if (!IsNewer(signed.Version, CurrentVersion))
		{
			problem = $"the signed release {signed.Version} is not newer than the installed {CurrentVersion} (no downgrade or replay)";
			return null;
		}
		if (signed.PackageTarget == null || signed.Platform == null || signed.Architecture == null)
		{
			problem = "the signed manifest names no package target";
			return null;
		}
		string? installedTarget = PackageBuildInfo.Read(_root).PackageTarget;
		// Enforced only when the installed folder records a package target; a folder without one
		// accepts any target.
		if (installedTarget != null && !string.Equals(installedTarget, signed.PackageTarget, StringComparison.Ordinal))
		{
			problem = $"the signed release is for {signed.PackageTarget}, this folder is {installedTarget}";
			return null;
		}
		if (!UpdatePaths.FitsThisComputer(signed.Platform, signed.Architecture))
		{
			problem = $"the signed release is for {signed.Platform} {signed.Architecture}, not this computer";
			return null;
		}
		// A release from another channel is refused only when signed updates are required and the
		// installed manifest names the "official" channel.
		if (RequiresSignedUpdates && signed.Channel != "official" && ReadInstalledChannel(_root) == "official")
		{
			problem = "an official installation only takes official releases";
			return null;
		}
		var bySigned = signed.Files.ToDictionary(file => file.Path, StringComparer.Ordinal);
		// The lists agree only when their counts match and every hub entry has a signed entry with
		// the same path, hash (ignoring case), size and exec flag.
		bool differs = hubFiles.Count != signed.Files.Count || hubFiles.Any(file =>
		    !bySigned.TryGetValue(file.Path, out var signedFile) || !string.Equals(signedFile.Sha256, file.Sha256, StringComparison.OrdinalIgnoreCase)
		    || signedFile.Size != file.Size || signedFile.Exec != file.Exec);
		if (differs)
		{
			problem = "the hub's file list differs from the signed manifest";
			return null;
		}
		// Checked only when the hub sent buildMetadata, and compared as JSON trees, so formatting
		// and whitespace don't matter.
		if (root.TryGetProperty("buildMetadata", out var metadata)
		    && !JsonNode.DeepEquals(JsonNode.Parse(metadata.GetRawText()), signed.BuildMetadata))
		{
			problem = "the hub's build information differs from the signed manifest";
			return null;
		}
		return signed;
	}

	private static string? ReadInstalledChannel(string root)
	{
		try
		{
			using var document = JsonDocument.Parse(File.ReadAllBytes(Path.Combine(root, "manifest.json")));
			return document.RootElement.TryGetProperty("channel", out var channel) && channel.ValueKind == JsonValueKind.String
				? channel.GetString() : null;
		}
		catch (Exception ex) when (ex is IOException or JsonException or UnauthorizedAccessException)
		{
			return null;
		}
	}

	/// <summary>The hub may hand out an arbitrary HTTPS server; plaintext is accepted only for loopback.</summary>
	internal static bool IsAllowedDownloadBase(string address)
	{
		return Uri.TryCreate(address, UriKind.Absolute, out var uri) && string.IsNullOrEmpty(uri.UserInfo)
		    && (uri.Scheme == Uri.UriSchemeHttps || (uri.Scheme == Uri.UriSchemeHttp && uri.IsLoopback));
	}

	private string? ReadLicenceText()
	{
		// The settings file is looked up under the "server" subfolder when it exists, and
		// otherwise under the root.
		string saveFolder = Path.Combine(_root, "server");
		string home = Directory.Exists(saveFolder) ? saveFolder : _root;
		var settings = HostSettingsStore.TryLoad(HostSettingsStore.ResolveDefaultPath(home));
		var paths = new List<string>();
		if (settings != null && !string.IsNullOrWhiteSpace(settings.LicenseFilePath))
		{
			if (Path.IsPathRooted(settings.LicenseFilePath))
				paths.Add(settings.LicenseFilePath);
			else
			{
				paths.Add(Path.Combine(_root, settings.LicenseFilePath));
				paths.Add(Path.Combine(saveFolder, settings.LicenseFilePath));
			}
		}
		paths.Add(Path.Combine(_root, "license.renvolor"));
		paths.Add(Path.Combine(saveFolder, "license.renvolor"));
		// The first existing file wins: settings path (as given, or under the root and then
		// "server"), then license.renvolor in the root, then in "server".
		string? licencePath = paths.FirstOrDefault(File.Exists);
		// With no licence file found, CheckAsync sends only the machine ids and the build stamp.
		if (licencePath != null)
			return File.ReadAllText(licencePath);
		return null;
	}

	/// <summary>
	/// Uses the manifest's non-empty "build" string first, then the trimmed contents of
	/// web/wwwroot/.renvolor-build, and otherwise an empty string.
	/// </summary>
	private string ReadBuildStamp()
	{
		try
		{
			string manifest = Path.Combine(_root, "manifest.json");
			if (File.Exists(manifest))
			{
				using var document = JsonDocument.Parse(File.ReadAllText(manifest));
				if (document.RootElement.TryGetProperty("build", out var build) && build.ValueKind == JsonValueKind.String)
				{
					string? value = build.GetString();
					if (value is { Length: > 0 })
						return value;
				}
			}
		}
		catch (Exception ex) when (ex is IOException or JsonException)
		{
		}
		string file = Path.Combine(_root, "web", "wwwroot", ".renvolor-build");
		return File.Exists(file) ? File.ReadAllText(file).Trim() : string.Empty;
	}

	/// <summary>
	/// The licence is JSON whose "payload" property is Base64 of another JSON object; its string
	/// "id" is returned. Any parse or shape failure gives an empty string.
	/// </summary>
	private static string ReadLicenceId(string licenceText)
	{
		try
		{
			using var document = JsonDocument.Parse(licenceText);
			using var payload = JsonDocument.Parse(Convert.FromBase64String(document.RootElement.GetProperty("payload").GetString() ?? string.Empty));
			return payload.RootElement.TryGetProperty("id", out var id) && id.ValueKind == JsonValueKind.String ? id.GetString() ?? string.Empty : string.Empty;
		}
		catch (Exception ex) when (ex is JsonException or FormatException or KeyNotFoundException or InvalidOperationException)
		{
			return string.Empty;
		}
	}

	/// <summary>Remember the hub's folder-limit recommendation when its answer can be taken.</summary>
	private void RememberFolderLimits(System.Net.HttpStatusCode status, string? answer)
	{
		// Stays null when the answer isn't a JSON object, for example an HTML error page.
		bool? recommended = null;
		try
		{
			using var document = JsonDocument.Parse(answer ?? string.Empty);
			if (document.RootElement.ValueKind == JsonValueKind.Object)
				recommended = HubFolderLimits.EnforceOf(document.RootElement);
		}
		catch (JsonException)
		{
		}

		// Any 2xx answer is remembered. A 403 or 404 is remembered only when its body held a JSON
		// object, so a 404 HTML page is ignored, and a 500 is never remembered.
		bool accepted = status is >= System.Net.HttpStatusCode.OK and < System.Net.HttpStatusCode.MultipleChoices
		    || (recommended.HasValue && status is System.Net.HttpStatusCode.Forbidden or System.Net.HttpStatusCode.NotFound);
		if (accepted)
			HubFolderLimits.Remember(Path.Combine(_saveDir, "developer-hub.json"), recommended == true, DateTime.UtcNow);
	}

	private async Task CheckAsync(CancellationToken cancellationToken)
	{
		// An empty hub address turns checking off; any earlier offer is dropped.
		string address = DeveloperHubAddress.UpdateCheck;
		if (address.Length == 0)
		{
			ClearAuthorizedOffer();
			return;
		}
		string? licenceText = ReadLicenceText();
		bool hasLicence = !string.IsNullOrWhiteSpace(licenceText);
		string machineId = (_machineIdProvider ?? (() => HostMachineIdentity.MachineId)).Invoke();
		string legacyMachineId = (_legacyMachineIdProvider ?? (() => HostMachineIdentity.LegacyMachineId)).Invoke();
		// With a licence, both its id and its full text (UTF-8, then Base64) are sent. Without
		// one, only the machine ids and the build stamp go.
		object body = hasLicence
			? new
			{
				licenceId = ReadLicenceId(licenceText!),
				machineId,
				legacyMachineId,
				renvolorBuild = ReadBuildStamp(),
				licenceText = Convert.ToBase64String(Encoding.UTF8.GetBytes(licenceText!)),
			}
			: new
			{
				machineId,
				legacyMachineId,
				renvolorBuild = ReadBuildStamp(),
			};
		try
		{
			// The 10-second limit is linked to the caller's token; when it runs out, the
			// OperationCanceledException is caught below and the offer is cleared.
			using var timeout = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
			timeout.CancelAfter(TimeSpan.FromSeconds(10));
			var http = _clients.CreateClient();
			using var response = await http.PostAsJsonAsync(address, body, timeout.Token).ConfigureAwait(false);
			string answer = await response.Content.ReadAsStringAsync(timeout.Token).ConfigureAwait(false);
			// Folder limits are recorded before the status is examined, so a 403 or 404 can still
			// update them.
			RememberFolderLimits(response.StatusCode, answer);
			// The hub answers 403 or 404 when there is nothing for this machine; this is treated
			// as "no offer", not as an error.
			if (response.StatusCode is System.Net.HttpStatusCode.Forbidden or System.Net.HttpStatusCode.NotFound)
			{
				ClearAuthorizedOffer();
				return;
			}
			// Any other failing status throws HttpRequestException, which the catch below turns
			// into a cleared offer.
			response.EnsureSuccessStatusCode();
			using var document = JsonDocument.Parse(answer);
			var root = document.RootElement;
			static string? Text(string name, JsonElement element)
			{
				return element.TryGetProperty(name, out var value) && value.ValueKind == JsonValueKind.String ? value.GetString() : null;
			}
			string? latest = Text("manifestVersion", root);
			string? downloadBase = Text("downloadBase", root);
			string? token = Text("token", root);
			// A response that lacks a required field simply means no offer; it is not a refusal
			// and leaves no problem message.
			if (string.IsNullOrWhiteSpace(latest) || string.IsNullOrWhiteSpace(downloadBase) || string.IsNullOrWhiteSpace(token)
				|| !root.TryGetProperty("files", out var filesElement) || filesElement.ValueKind != JsonValueKind.Array)
			{
				ClearAuthorizedOffer();
				return;
			}
			var files = new List<UpdateFile>();
			foreach (var item in filesElement.EnumerateArray())
			{
				string? path = item.TryGetProperty("path", out var p) && p.ValueKind == JsonValueKind.String ? p.GetString() : null;
				string? sha256 = item.TryGetProperty("sha256", out var h) && h.ValueKind == JsonValueKind.String ? h.GetString() : null;
				// One entry with no path, no hash, or a path that SafePath rejects refuses the
				// whole offer.
				if (string.IsNullOrWhiteSpace(path) || string.IsNullOrWhiteSpace(sha256) || SafePath(_root, path!) == null)
				{
					RefuseOffer("the offer names an unsafe file path (" + (UpdatePaths.Problem(path) ?? "outside the folder") + ")");
					return;
				}
				// A missing size becomes 0, which IsExpectedFileAsync treats as unknown. For an
				// unsigned offer, DownloadAsync then skips its size checks too.
				long size = item.TryGetProperty("size", out var s) && s.ValueKind == JsonValueKind.Number ? s.GetInt64() : 0;
				bool exec = item.TryGetProperty("exec", out var e) && e.ValueKind == JsonValueKind.True;
				files.Add(new UpdateFile(path!, size, sha256!, exec));
			}
			if (files.Count == 0)
			{
				ClearAuthorizedOffer();
				return;
			}
			string? unsafePath = UpdatePaths.CheckFiles(files);
			if (unsafePath != null)
			{
				RefuseOffer(unsafePath);
				return;
			}
			if (!IsAllowedDownloadBase(downloadBase!))
			{
				RefuseOffer("the download address is not HTTPS");
				return;
			}
			// Trailing slashes are trimmed so that later URLs add exactly one.
			string? filesUrl = downloadBase!.TrimEnd('/');
			string? signedManifest = Text("signedManifest", root);
			string? signature = Text("manifestSignature", root);
			ParsedManifest? signed = null;
			byte[]? signatureBytes = null;
			// Either field alone starts the signed path; the missing one decodes as empty bytes
			// and then fails the signature or parse check.
			if (signedManifest != null || signature != null)
			{
				byte[] manifestBytes;
				try
				{
					manifestBytes = Convert.FromBase64String(signedManifest ?? string.Empty);
					signatureBytes = Convert.FromBase64String(signature ?? string.Empty);
				}
				catch (FormatException)
				{
					RefuseOffer("the signed manifest can't be read");
					return;
				}
				signed = CheckSignedOffer(manifestBytes, signatureBytes, latest!, files, root, out string? signatureProblem);
				if (signed == null)
				{
					RefuseOffer(signatureProblem ?? "the signed manifest is invalid");
					return;
				}
				// From here on, the signed file list replaces the hub's list.
				files = signed.Files;
			}
			else if (RequiresSignedUpdates)
			{
				RefuseOffer("it is not signed, and this RENVOLOR was installed from a signed release");
				return;
			}
			PackageBuildInfo? availableBuild = null;
			// Build details come from the signed metadata when the offer is signed; the hub's
			// unsigned metadata is used only for an unsigned offer.
			if (signed?.BuildMetadata != null)
			{
				using var signedBuild = JsonDocument.Parse(signed.BuildMetadata.ToJsonString());
				availableBuild = PackageBuildInfo.FromMetadata(signedBuild.RootElement, latest!, signed.Build);
			}
			else if (signed == null && root.TryGetProperty("buildMetadata", out var unsignedBuild))
				availableBuild = PackageBuildInfo.FromMetadata(unsignedBuild, latest!, null);
			// All offer fields are replaced in one lock, so TakeOffer never sees a mix of the old
			// and the new offer.
			lock (_gate)
			{
				_availableBuild = availableBuild;
				_latest = latest;
				_notes = Text("notes", root);
				_filesUrl = filesUrl;
				_updateToken = token;
				_authorizedFiles = files;
				_signedOffer = signed;
				_signedOfferSignature = signatureBytes;
				_offerProblem = null;
			}
		}
		catch (Exception ex) when (ex is HttpRequestException or OperationCanceledException or JsonException)
		{
			// The hub is unreachable or its answer can't be read: either way, stay on the files we have.
			ClearAuthorizedOffer();
			_logger.LogInformation("RENVOLOR update check: the hub can't be reached ({Message}); staying on current files.", ex.Message);
		}
	}

	/// <summary>Download and stage the already authorized update, without backing up the save game.</summary>
	internal async Task<UpdatePlan?> StageAuthorizedUpdateForTestAsync(CancellationToken cancellationToken = default)
	{
		// Uses the same offer, client and staging path as RunAsync, but never calls the backup
		// endpoint or starts the runner.
		var offer = TakeOffer();
		if (offer == null) return null;
		var http = _clients.CreateClient(DownloadClientName);
		http.Timeout = TimeSpan.FromMinutes(30);
		return await StagePlanAsync(http, offer.Value, skipBackup: true, cancellationToken).ConfigureAwait(false);
	}

	/// <summary>
	/// Takes a snapshot under the lock; the file list is copied so that a later CheckAsync can't
	/// change it while staging runs.
	/// </summary>
	private (UpdateManifest Next, string FilesUrl, string UpdateToken, ParsedManifest? SignedNext, byte[]? SignedManifest)? TakeOffer()
	{
		lock (_gate)
		{
			if (_authorizedFiles is not { Count: > 0 } || string.IsNullOrWhiteSpace(_latest) || string.IsNullOrWhiteSpace(_filesUrl) || string.IsNullOrWhiteSpace(_updateToken))
				return null;
			// The build label is the signed manifest's build when there is one, and otherwise this
			// folder's own build stamp.
			return (new UpdateManifest(_latest, _signedOffer?.Build ?? ReadBuildStamp(), _authorizedFiles.ToList()),
				_filesUrl, _updateToken, _signedOffer, _signedOfferSignature);
		}
	}

	private async Task<UpdatePlan> StagePlanAsync(HttpClient http, (UpdateManifest Next, string FilesUrl, string UpdateToken, ParsedManifest? SignedNext, byte[]? SignedManifest) offer,
		bool skipBackup, CancellationToken cancellationToken)
	{
		var (next, filesUrl, bearerToken, signed, signature) = offer;
		var installed = JsonSerializer.Deserialize<UpdateManifest>(await File.ReadAllTextAsync(Path.Combine(_root, "manifest.json"), cancellationToken).ConfigureAwait(false))
			?? throw new InvalidDataException("This folder's manifest.json can't be read.");
		// The installed manifest is read from disk here, so its paths are checked again just like
		// the offered ones.
		if (next.Files.Any(f => SafePath(_root, f.Path) == null) || installed.Files.Any(f => SafePath(_root, f.Path) == null))
			throw new InvalidDataException("A manifest names a file outside the RENVOLOR folder or in the save folder.");
		string? unsafePath = UpdatePaths.CheckFiles(next.Files);
		if (unsafePath != null)
			throw new InvalidDataException("The offered manifest is invalid: " + unsafePath + ".");
		lock (_gate)
			_message = "Checking the installed files";
		// Diff compares only the manifests. The loop below also checks the files on disk: a file
		// listed as unchanged but edited since install fails the hash check and is added to
		// copies.
		var (copies, removes) = Diff(installed, next);
		var copyPaths = copies.Select(c => c.Path).ToHashSet(StringComparer.Ordinal);
		var localByHash = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		var installedByPath = installed.Files.GroupBy(f => f.Path, StringComparer.Ordinal).ToDictionary(g => g.Key, g => g.Last(), StringComparer.Ordinal);
		foreach (var file in next.Files)
		{
			bool exists = installedByPath.TryGetValue(file.Path, out var old);
			// The file is already being copied and its content hash is the same, so only its size
			// or exec flag changed; there is nothing on disk to verify.
			if (exists && copyPaths.Contains(file.Path) && string.Equals(old!.Sha256, file.Sha256, StringComparison.OrdinalIgnoreCase)) continue;
			// Host-mutable files that already exist are left as they are, even when they differ on
			// disk.
			if (exists && UpdatePaths.IsHostMutable(file.Path)) continue;
			string full = SafePath(_root, file.Path)!;
			// A file is reused only when it exists, is not reached through a link according to
			// UpdatePaths.GoesThroughLink, and matches the installed record in length and hash.
			bool currentInstalledCopy = exists && File.Exists(full) && !UpdatePaths.GoesThroughLink(_root, full)
			    && new FileInfo(full).Length == old!.Size && string.Equals(await HashAsync(full).ConfigureAwait(false), old.Sha256, StringComparison.OrdinalIgnoreCase);
			if (currentInstalledCopy)
				localByHash.TryAdd(old!.Sha256, full);
			else if (copyPaths.Add(file.Path))
				copies.Add(file);
		}

		// Staged files go under updates/<version>/files in the save directory, each named by its
		// lowercase hash.
		string staging = Path.Combine(_saveDir, "updates", next.Version, "files");
		Directory.CreateDirectory(staging);
		// One fetch per distinct hash: two paths with identical content share one staged file.
		var toFetch = copies.DistinctBy(c => c.Sha256, StringComparer.OrdinalIgnoreCase).ToList();
		// At least 1 so the percentage below never divides by zero when every size is 0.
		long total = Math.Max(1, toFetch.Sum(c => c.Size));
		long done = 0;
		lock (_gate)
		{
			_changedFiles = copies.Count;
			_downloadBytes = toFetch.Where(c => !localByHash.ContainsKey(c.Sha256)).Sum(c => c.Size);
			_message = null;
		}
		_logger.LogInformation("RENVOLOR update {From} → {To}: {Files} files to put in place ({Mb} MB), {Removed} to take away{Signed}.",
			installed.Version, next.Version, copies.Count, total / 1048576, removes.Count, signed == null ? " (unsigned offer)" : " (signed)");

		string machineId = (_machineIdProvider ?? (() => HostMachineIdentity.MachineId)).Invoke();
		foreach (var file in toFetch)
		{
			// Because names are hashes, a rerun after an interrupted attempt finds finished files
			// that IsExpectedFileAsync accepts and skips them.
			string target = Path.Combine(staging, file.Sha256.ToLowerInvariant());
			if (!await IsExpectedFileAsync(target, file).ConfigureAwait(false))
			{
				File.Delete(target);
				// A local copy goes through ".part" and is checked again, so a file that changed
				// while it was being copied is never staged.
				if (localByHash.TryGetValue(file.Sha256, out var local))
				{
					File.Copy(local, target + ".part", true);
					if (!await IsExpectedFileAsync(target + ".part", file).ConfigureAwait(false))
						throw new InvalidDataException($"The installed copy of {file.Path} changed while it was read.");
					File.Move(target + ".part", target, true);
				}
				else
				{
					// An address ending in /api/update-file takes the path as a query with forward
					// slashes, for example "?path=bin%2Fa.dll". Any other base gets the hash
					// appended as a path segment.
					string fileUrl = filesUrl.EndsWith("/api/update-file", StringComparison.OrdinalIgnoreCase)
					    ? $"{filesUrl}?path={Uri.EscapeDataString(file.Path.Replace('\\', '/'))}"
					    : $"{filesUrl}/{file.Sha256.ToLowerInvariant()}";
					// A signed offer always enforces its stated size, even 0. An unsigned entry
					// with size 0 passes -1, which means the size is unknown.
					await DownloadAsync(http, fileUrl, target, file.Sha256, signed != null || file.Size > 0 ? file.Size : -1, bearerToken, machineId, cancellationToken).ConfigureAwait(false);
				}
			}
			done += file.Size;
			lock (_gate)
				_percent = (int)(done * 90 / total);
		}

		string? backupZip = null;
		if (!skipBackup)
		{
			lock (_gate)
				_message = "Backing up the save game";
			// The backup runs only after every file is staged, so a failed download does not
			// create a backup.
			backupZip = await BackupAsync(http).ConfigureAwait(false);
		}

		string updateFolder = Path.Combine(_saveDir, "updates", next.Version);
		string newManifest = Path.Combine(updateFolder, "manifest.json");
		string? newSignature = null;
		Directory.CreateDirectory(updateFolder);
		// A signed offer stores the exact signed bytes plus the signature, so the applier can
		// check them again; an unsigned offer stores the serialized manifest.
		if (signed != null && signature != null)
		{
			await File.WriteAllBytesAsync(newManifest, signed.Bytes, cancellationToken).ConfigureAwait(false);
			newSignature = Path.Combine(updateFolder, SignatureFileName);
			await File.WriteAllBytesAsync(newSignature, signature, cancellationToken).ConfigureAwait(false);
		}
		else
			await File.WriteAllTextAsync(newManifest, JsonSerializer.Serialize(next), cancellationToken).ConfigureAwait(false);
		var plan = new UpdatePlan(_root, installed.Version, next.Version, staging, Path.Combine(updateFolder, "backup"),
			copies, removes, backupZip, _webPort, _adminPort, NewManifest: newManifest, NewManifestSignature: newSignature);
		// Preflight runs before plan.json is written; if it throws, no plan file is left for the
		// runner.
		UpdateApplier.Preflight(plan, _trust);
		await File.WriteAllTextAsync(Path.Combine(updateFolder, "plan.json"), JsonSerializer.Serialize(plan, Json), cancellationToken).ConfigureAwait(false);
		return plan;
	}

	private async Task RunAsync(Func<Task> stopRenvolor)
	{
		try
		{
			// Every failure here is reported as "failed". Nothing has been applied yet, because
			// the runner starts only at the end.
			var offer = TakeOffer() ?? throw new InvalidOperationException("No authorized update from the hub.");
			var http = _clients.CreateClient(DownloadClientName);
			http.Timeout = TimeSpan.FromMinutes(30);
			var plan = await StagePlanAsync(http, offer, false, CancellationToken.None).ConfigureAwait(false);
			string planFile = Path.Combine(_saveDir, "updates", plan.ToVersion, "plan.json");

			// Copy the runner out of the folder it will replace, then hand over and stop the server.
			string runner = Path.Combine(_saveDir, "updates", "runner");
			// A runner left from an earlier update is removed, so no stale files stay among the
			// copied binaries.
			if (Directory.Exists(runner))
				Directory.Delete(runner, true);
			CopyFolder(AppContext.BaseDirectory, runner);
			lock (_gate)
			{
				_state = "installing";
				_percent = 95;
				_message = "Installing: RENVOLOR restarts in a moment";
			}
			// The runner gets this process id so it can wait for the exit; it is started before
			// stopRenvolor is awaited.
			StartRunner(runner, planFile, Environment.ProcessId);
			_logger.LogInformation("RENVOLOR update {To}: installing; RENVOLOR stops and starts again.", plan.ToVersion);
			await stopRenvolor().ConfigureAwait(false);
		}
		catch (Exception ex)
		{
			_logger.LogError(ex, "RENVOLOR update failed before installing; nothing was changed.");
			lock (_gate)
			{
				_state = "failed";
				_message = ex.Message;
			}
		}
	}

	/// <summary>Ask the running RENVOLOR to back up the save game; returns the backup's file name.</summary>
	private async Task<string?> BackupAsync(HttpClient http)
	{
		try
		{
			// The backup is requested from the program's own web port on loopback, with the token
			// that UpdaterHostToken adds.
			using var request = new HttpRequestMessage(HttpMethod.Post, $"http://127.0.0.1:{_webPort}/api/control/backup");
			UpdaterHostToken.Add(request, _saveDir);
			using var response = await http.SendAsync(request).ConfigureAwait(false);
			string body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
			if (!response.IsSuccessStatusCode)
				throw new InvalidOperationException("The save game couldn't be backed up: " + body);
			using var document = JsonDocument.Parse(body);
			// Returns null when the answer has no backup.fileName.
			return document.RootElement.TryGetProperty("backup", out var entry) && entry.TryGetProperty("fileName", out var file) ? file.GetString() : null;
		}
		catch (HttpRequestException ex)
		{
			throw new InvalidOperationException("The save game couldn't be backed up: " + ex.Message, ex);
		}
	}

	/// <summary>True when the file already on disk is the one the manifest asks for.</summary>
	internal static async Task<bool> IsExpectedFileAsync(string path, UpdateFile file)
	{
		// A size of 0 means unknown, so only the hash is compared.
		if (!File.Exists(path) || (file.Size > 0 && new FileInfo(path).Length != file.Size))
			return false;
		return string.Equals(await HashAsync(path).ConfigureAwait(false), file.Sha256, StringComparison.OrdinalIgnoreCase);
	}

	/// <summary>Download to target + ".part", check the hash and length, and only then put it in place.</summary>
	private static async Task DownloadAsync(HttpClient http, string url, string target, string sha256, long expectedSize,
		string? bearerToken, string machineId, CancellationToken cancellationToken)
	{
		string part = target + ".part";
		// The origin (scheme, host and port) is kept so that a redirect which was followed can be
		// spotted from the final request URI.
		string origin = new Uri(url).GetLeftPart(UriPartial.Authority);
		// Up to three attempts, waiting 2 seconds after the first failure and 4 seconds after the
		// second.
		for (int attempt = 1; ; attempt++)
		{
			try
			{
				using var request = new HttpRequestMessage(HttpMethod.Get, url);
				if (!string.IsNullOrWhiteSpace(bearerToken))
					request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", bearerToken);
				if (!string.IsNullOrWhiteSpace(machineId))
					request.Headers.TryAddWithoutValidation("X-RENVOLOR-Machine", machineId);
				using var response = await http.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
				int status = (int)response.StatusCode;
				// A 3xx status is refused outright when redirects reach this code unfollowed; the
				// URI check below catches the case where the client already followed one.
				if (status is >= 300 and < 400)
					throw new UpdateRefusedException("The update download was redirected to " + (response.Headers.Location?.GetLeftPart(UriPartial.Authority) ?? "another address") + "; redirects are refused.");
				var responseUri = response.RequestMessage?.RequestUri;
				if (responseUri != null && responseUri.GetLeftPart(UriPartial.Authority) != origin)
					throw new UpdateRefusedException("The update download ended at another address; refused.");
				response.EnsureSuccessStatusCode();
				if (expectedSize >= 0)
				{
					// A reported Content-Length that differs is rejected before the body is read;
					// a missing header is checked after the download instead.
					long? length = response.Content.Headers.ContentLength;
					if (length is { } reported && reported != expectedSize)
						throw new InvalidDataException($"A downloaded file has the wrong size ({reported}, expected {expectedSize}).");
				}
				await using (var source = await response.Content.ReadAsStreamAsync(cancellationToken).ConfigureAwait(false))
				await using (var destination = File.Create(part))
					await source.CopyToAsync(destination, cancellationToken).ConfigureAwait(false);
				if (expectedSize >= 0 && new FileInfo(part).Length != expectedSize)
					throw new InvalidDataException($"A downloaded file has the wrong size ({new FileInfo(part).Length}, expected {expectedSize}).");
				if (!string.Equals(await HashAsync(part).ConfigureAwait(false), sha256, StringComparison.OrdinalIgnoreCase))
					throw new InvalidDataException($"A downloaded file doesn't match its hash ({sha256}).");
				File.Move(part, target, true);
				return;
			}
			catch (Exception ex) when (ex is not UpdateRefusedException && attempt < 3 && !cancellationToken.IsCancellationRequested)
			{
				await Task.Delay(TimeSpan.FromSeconds(2 * attempt), cancellationToken).ConfigureAwait(false);
			}
			catch
			{
				File.Delete(part);
				throw;
			}
		}
	}

	/// <summary>
	/// Lowercase hex, the form used for staged file names; manifest hashes are compared ignoring
	/// case.
	/// </summary>
	public static async Task<string> HashAsync(string path)
	{
		await using var stream = File.OpenRead(path);
		var hash = await SHA256.HashDataAsync(stream).ConfigureAwait(false);
		return Convert.ToHexString(hash).ToLowerInvariant();
	}

	private static void CopyFolder(string from, string to)
	{
		foreach (string file in Directory.EnumerateFiles(from, "*", SearchOption.AllDirectories))
		{
			string relative = Path.GetRelativePath(from, file);
			// The runner needs neither the web content nor the vendor folder.
			if (relative.StartsWith("wwwroot", StringComparison.OrdinalIgnoreCase) || relative.StartsWith("vendor", StringComparison.OrdinalIgnoreCase))
				continue;
			string target = Path.Combine(to, relative);
			Directory.CreateDirectory(Path.GetDirectoryName(target)!);
			File.Copy(file, target, true);
		}
	}

	private static void StartRunner(string runner, string planFile, int processId)
	{
		// When ProcessPath is null, the "dotnet" host is assumed.
		string host = Environment.ProcessPath ?? "dotnet";
		// Under the dotnet host, the copied RENVOLOR.dll is passed to dotnet. Otherwise the copied
		// executable with the same file name as this process is started.
		var start = Path.GetFileNameWithoutExtension(host).Equals("dotnet", StringComparison.OrdinalIgnoreCase)
			? new ProcessStartInfo(host)
			: new ProcessStartInfo(Path.Combine(runner, Path.GetFileName(host)));
		if (Path.GetFileNameWithoutExtension(host).Equals("dotnet", StringComparison.OrdinalIgnoreCase))
			start.ArgumentList.Add(Path.Combine(runner, "RENVOLOR.dll"));
		// The runner receives the plan path and the process id to wait for.
		start.ArgumentList.Add("--apply-update");
		start.ArgumentList.Add(planFile);
		start.ArgumentList.Add("--wait-pid");
		start.ArgumentList.Add(processId.ToString(System.Globalization.CultureInfo.InvariantCulture));
		start.WorkingDirectory = runner;
		start.UseShellExecute = false;
		start.CreateNoWindow = true;
		Process.Start(start);
	}

	/// <summary>
	/// Missing or unreadable results keep the defaults "idle" and no message.
	/// </summary>
	private void ReadLastResult()
	{
		try
		{
			string file = Path.Combine(_saveDir, "updates", "last.json");
			if (!File.Exists(file))
				return;
			using var document = JsonDocument.Parse(File.ReadAllText(file));
			// A missing or null "state" falls back to "idle".
			_state = document.RootElement.TryGetProperty("state", out var s) ? s.GetString() ?? "idle" : "idle";
			_message = document.RootElement.TryGetProperty("message", out var m) ? m.GetString() : null;
		}
		catch (Exception ex) when (ex is IOException or JsonException)
		{
		}
	}
}

using System.Net;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;

/// <summary>The "--create-admin"/"--reset-admin-password" arguments, parsed with plain
/// string scans. Returns null unless exactly one of the two commands was asked for, so a
/// normal start-up is never taken over by this mode by accident.</summary>
internal sealed record HostAccountCliArguments(
    bool Create, bool Reset, string Name, string Email, string SaveDir)
{
    public static HostAccountCliArguments Parse(string[] args)
    {
        bool create = args.Contains("--create-admin", StringComparer.OrdinalIgnoreCase);
        bool reset = args.Contains("--reset-admin-password", StringComparer.OrdinalIgnoreCase);
        // True when neither flag or both flags were given, so neither case enters this mode.
        if (create == reset)
        {
            return null;
        }

        // Only the literal next argument counts as a value, whatever it looks like:
        // an address may start with a dash.
        static string Value(string option, string[] args)
        {
            // FindIndex takes the first match, so a repeated option keeps its first value. Given
            // "--name --email x", the name is "--email".
            int index = Array.FindIndex(args, a => string.Equals(a, option, StringComparison.OrdinalIgnoreCase));
            // An option given as the last argument has no value and yields null.
            return index < 0 || index + 1 >= args.Length ? null : args[index + 1];
        }

        return new HostAccountCliArguments(
            Create: create,
            Reset: reset,
            Name: Value("--name", args) ?? (create ? "admin" : string.Empty),
            Email: Value("--email", args),
            SaveDir: Value("--save", args));
    }

    /// <summary>
    /// Only args[0] is checked here, while Parse accepts the flags anywhere. "--save d
    /// --create-admin" therefore parses but is not taken as a command here.
    /// </summary>
    public static bool IsHostAccountCommand(string[] args)
        => args.Length > 0 && (string.Equals(args[0], "--create-admin", StringComparison.OrdinalIgnoreCase)
            || string.Equals(args[0], "--reset-admin-password", StringComparison.OrdinalIgnoreCase));
}

/// <summary>Runs the two one-shot password commands by POSTing to RENVOLOR's loopback
/// host-account endpoints.</summary>
internal static class HostAccountCli
{
    /// <summary>Returns 0 on success, 1 on an operational failure (already reported),
    /// 2 on a usage error.</summary>
    public static async Task<int> RunAsync(string[] args, TextReader input, TextWriter output,
        Func<string> readPassword = null)
    {
        HostAccountCliArguments parsed = HostAccountCliArguments.Parse(args);
        if (parsed is null)
        {
            await output.WriteLineAsync(
                "Use --create-admin --email <address> [--name <login>], " +
                "or --reset-admin-password [--name <login>].").ConfigureAwait(false);
            return 2;
        }

        // Refusing up front is kinder than a 400 from the server.
        if (parsed.Create && !IsEmail(parsed.Email))
        {
            await output.WriteLineAsync(
                "--create-admin needs --email <address> (private; only for password resets, never sent anywhere).")
                .ConfigureAwait(false);
            return 2;
        }

        // With a BaseDirectory of /opt/s/bin/, the default is /opt/s/bin/../save, which
        // GetFullPath turns into /opt/s/save.
        string saveDir = Path.GetFullPath(parsed.SaveDir
            ?? Path.Combine(AppContext.BaseDirectory, "..", "save"));
        int port = ReadWebPort(Path.Combine(saveDir, "renvolor-settings.json"));
        // A literal loopback address, so the request never goes to another machine.
        string baseUrl = $"http://127.0.0.1:{port}";

        // The host setup token, written by RENVOLOR when it last started, proves that this
        // command runs on the same machine as the same user.
        string hostSetupToken = Path.Combine(saveDir, "host-setup.token");
        // Only a reset demands the token file. A create goes ahead without it and sends no header.
        if (parsed.Reset && !File.Exists(hostSetupToken))
        {
            await output.WriteLineAsync(
                $"Can't find {hostSetupToken}. Run this command on the computer RENVOLOR runs on, as the same user that starts it.")
                .ConfigureAwait(false);
            return 1;
        }

        // Trim drops a trailing newline. An empty token means the header is left out.
        string hostToken = File.Exists(hostSetupToken)
            ? (await File.ReadAllTextAsync(hostSetupToken).ConfigureAwait(false)).Trim()
            : string.Empty;

        // The 30-second timeout applies to every probe in WaitForDatabaseAsync as well as to the
        // final POST.
        using var http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        (bool Ready, bool Needed)? state = await WaitForDatabaseAsync(http, baseUrl, hostToken, output)
            .ConfigureAwait(false);
        if (state is null)
        {
            await output.WriteLineAsync(
                $"RENVOLOR isn't answering on {baseUrl}. Start it first (start-renvolor.sh), wait until it is ready, then run this command again.")
                .ConfigureAwait(false);
            return 1;
        }

        // The endpoint refuses this anyway, but saying so before asking for a password
        // is kinder.
        if (parsed.Create && !state.Value.Needed)
        {
            await output.WriteLineAsync("An admin account exists already. If its password is lost, use --reset-admin-password.")
                .ConfigureAwait(false);
            return 1;
        }

        string password = Environment.GetEnvironmentVariable("RENVOLOR_ADMIN_PASSWORD");
        string confirmation;
        // An empty variable counts as unset. When set, the confirmation is the same string, so
        // "PasswordsDiffer" cannot come back.
        if (!string.IsNullOrEmpty(password))
        {
            // Not trimmed: the password is sent exactly as given.
            confirmation = password;
        }
        else
        {
            await output.WriteAsync("Password (12 or more characters; not shown): ").ConfigureAwait(false);
            // Not trimmed either, for the same reason as RENVOLOR_ADMIN_PASSWORD above.
            password = (readPassword ?? (() => input.ReadLine()))();
            await output.WriteAsync("Password again: ").ConfigureAwait(false);
            confirmation = (readPassword ?? (() => input.ReadLine()))();
            await output.WriteLineAsync().ConfigureAwait(false);
        }

        string route = parsed.Reset ? "/api/control/host-account/reset" : "/api/control/host-account";
        using var request = new HttpRequestMessage(HttpMethod.Post, baseUrl + route)
        {
            Content = new StringContent(
                JsonSerializer.Serialize(new { Name = parsed.Name, Email = parsed.Email, Password = password, Confirmation = confirmation }),
                Encoding.UTF8, "application/json"),
        };
        // The header is added only when a token was read. A create without the file reaches the
        // server with no header.
        if (hostToken.Length > 0)
        {
            request.Headers.TryAddWithoutValidation("X-RENVOLOR-Host-Token", hostToken);
        }

        try
        {
            using HttpResponseMessage response = await http.SendAsync(request).ConfigureAwait(false);
            string body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

            // Any status that cannot be read stays "Failed", which Describe has no case for, so
            // the message falls back to quoting the HTTP code.
            string status = "Failed";
            string connection = string.Empty;
            try
            {
                using JsonDocument document = JsonDocument.Parse(body);
                status = document.RootElement.TryGetProperty("status", out JsonElement statusElement)
                    ? statusElement.GetString() ?? status
                    : status;
                connection = document.RootElement.TryGetProperty("websiteConnection", out JsonElement connectionElement)
                    ? connectionElement.GetString() ?? string.Empty
                    : string.Empty;
            }
            catch (JsonException)
            {
                // A body that is not JSON falls through to the HTTP code below instead of
                // reporting a JSON error.
            }

            await output.WriteLineAsync(Describe(status, parsed, response.StatusCode, connection))
                .ConfigureAwait(false);
            // The exit code follows the HTTP status, not the status field.
            return response.IsSuccessStatusCode ? 0 : 1;
        }
        catch (HttpRequestException exception)
        {
            await output.WriteLineAsync($"RENVOLOR didn't answer: {exception.Message}").ConfigureAwait(false);
            return 1;
        }
    }

    public static string Describe(string status, HostAccountCliArguments parsed, HttpStatusCode code,
        string websiteConnection = "")
        => status switch
        {
            "Done" => parsed.Reset
                ? "The password was changed. Sign in to the admin panel with it. / Đã đổi mật khẩu."
                : $"The admin account '{parsed.Name}' was created. Open the admin panel and sign in. / Đã tạo tài khoản quản trị '{parsed.Name}'."
                  + (websiteConnection switch
                  {
                      // "created": the website's key file was written, so players can
                      // register and sign in on the website at once.
                      "created" => " The website connection was made too: players can register and sign in at once. / Đã tự tạo kết nối cho trang web: người chơi đăng ký và đăng nhập được ngay.",
                      "kept" => " The website connection file (save/api-key.txt) already had a key and was kept. / Tệp kết nối trang web (save/api-key.txt) đã có khóa và được giữ nguyên.",
                      _ => " The website still needs a key: in the admin panel, API keys, create an Operator + CashShop key and paste it at localhost:8080/account.html on this computer. / Trang web còn cần một khóa: trong trang quản trị, mục API keys, tạo khóa Administrator rồi dán tại localhost:8080/account.html trên máy này.",
                  }),
            "NotAllowed" => parsed.Reset
                ? "No such Administrator (give --name <login>)."
                : "An admin account exists already.",
            "DatabaseNotReady" => "The database isn't ready yet. Wait a minute and try again.",
            "InvalidName" => "The name needs 3 to 100 characters.",
            "InvalidEmail" => "The e-mail address doesn't look like an address.",
            "WeakPassword" => "The password needs 12 to 100 characters.",
            "PasswordsDiffer" => "The two passwords differ.",
            "RateLimited" => "Too many tries. Wait a minute.",
            _ => $"It didn't work (HTTP {(int)code}). The server log says why.",
        };

    /// <summary>Reads a password from the console without echoing it. A piped stdin
    /// (script, CI) gets a plain line; an interactive terminal gets real masking.</summary>
    public static string ReadHidden()
    {
        // Console.ReadKey throws when input is redirected, so a pipe must be read line by line.
        if (Console.IsInputRedirected)
        {
            return Console.ReadLine();
        }

        var buffer = new StringBuilder();
        while (true)
        {
            ConsoleKeyInfo key = Console.ReadKey(intercept: true);
            if (key.Key == ConsoleKey.Enter)
            {
                break;
            }

            if (key.Key == ConsoleKey.Backspace)
            {
                // Backspace on an empty buffer is ignored rather than failing.
                if (buffer.Length > 0)
                {
                    buffer.Length--;
                }
            }
            else if (!char.IsControl(key.KeyChar))
            {
                buffer.Append(key.KeyChar);
            }
        }

        return buffer.ToString();
    }

    /// <summary>A loose check - one @ and no spaces - because the server re-checks the
    /// address; the goal here is only to refuse an obvious mistake before asking for a
    /// password.</summary>
    public static bool IsEmail(string email)
        => !string.IsNullOrWhiteSpace(email) && email.Length <= 254 && email.Contains('@') && !email.Any(char.IsWhiteSpace);

    /// <summary>RENVOLOR's WebPort from its settings file, default 8080.</summary>
    public static int ReadWebPort(string settingsFile)
    {
        try
        {
            if (File.Exists(settingsFile))
            {
                using JsonDocument document = JsonDocument.Parse(File.ReadAllText(settingsFile));
                // WebPort must be a JSON integer from 1 to 65535. Values such as 0, 70000 or 80.5
                // keep the default 8080.
                if (document.RootElement.TryGetProperty("WebPort", out JsonElement port)
                    && port.TryGetInt32(out int value) && value is > 0 and < 65536)
                {
                    return value;
                }
            }
        }
        catch (Exception exception) when (exception is JsonException or IOException)
        {
            // A corrupt or unreadable settings file keeps the default.
        }

        return 8080;
    }

    /// <summary>Retries until RENVOLOR reports its database ready, or until it fails to answer
    /// six times in a row, which means the process was never started or already stopped.
    /// Returns null when it gives up.</summary>
    private static async Task<(bool Ready, bool Needed)?> WaitForDatabaseAsync(
        HttpClient http, string baseUrl, string hostToken, TextWriter output)
    {
        // Counts consecutive failures only. Any answer that parses resets it.
        int refused = 0;
        bool announced = false;
        // Waits at most 6 × 2 s + 234 × 10 s = 2352 s, about 39 minutes, plus request time. A
        // server that is down from the start gives up after five 2-second pauses.
        for (int attempt = 0; attempt < 240; attempt++)
        {
            try
            {
                using var probe = new HttpRequestMessage(HttpMethod.Get, baseUrl + "/api/control/host-account");
                if (hostToken.Length > 0)
                {
                    probe.Headers.TryAddWithoutValidation("X-RENVOLOR-Host-Token", hostToken);
                }

                using HttpResponseMessage response = await http.SendAsync(probe).ConfigureAwait(false);
                // A non-success answer, such as a rejected token, throws HttpRequestException and
                // counts as a failure. After six of these the caller reports that RENVOLOR isn't
                // answering.
                response.EnsureSuccessStatusCode();
                string body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                using JsonDocument document = JsonDocument.Parse(body);
                if (document.RootElement.GetProperty("databaseReady").GetBoolean())
                {
                    return (true, document.RootElement.GetProperty("needsFirstAccount").GetBoolean());
                }

                // RENVOLOR answered, but its database is not ready yet.
                refused = 0;
                if (!announced)
                {
                    announced = true;
                    await output.WriteLineAsync("RENVOLOR is starting; waiting for its database (the first start takes minutes)...")
                        .ConfigureAwait(false);
                }
            }
            catch (Exception exception) when (exception is HttpRequestException
                or TaskCanceledException or JsonException)
            {
                // Connection refused (nothing listening yet), a timeout or an answer that
                // is not JSON. Only repeated failures prove the process is gone.
                if (++refused >= 6)
                {
                    return null;
                }
            }

            // Short pauses for the first six tries, then 10 seconds, to match a slow first start.
            await Task.Delay(TimeSpan.FromSeconds(attempt < 6 ? 2 : 10)).ConfigureAwait(false);
        }

        return null;
    }
}

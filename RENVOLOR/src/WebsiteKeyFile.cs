using System.Text;
using System.Text.Json;

/// <summary>Keeps RENVOLOR.Website signed in across restarts, without the operator typing
/// anything: one small plain-text key file, written the first time RENVOLOR says "Done",
/// and kept on every later start.</summary>
internal static class WebsiteKeyFile
{
    public enum Outcome
    {
        Created,
        /// <summary>A real key was already there (nothing written).</summary>
        Kept,
        /// <summary>Could not be written (path taken by a folder, locked, or unsafe);
        /// start-up continues without the file.</summary>
        Failed
    }

    /// <summary>A credential value that can safely travel in an HTTP header.</summary>
    public static bool IsHeaderSafe(string key)
    {
        if (string.IsNullOrWhiteSpace(key))
        {
            return false;
        }

        // Printable ASCII only: no control characters, no white space.
        foreach (char character in key)
        {
            // Rejects DEL as a control character, spaces, and anything above '~', such as 'é' or
            // U+FEFF.
            if (char.IsControl(character) || char.IsWhiteSpace(character) || character > '~')
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>True for a path that is a symlink (even one whose target does not exist)
    /// or a reparse point. File.Exists answers false for a dangling symlink: writing
    /// "if missing" through such a path would create whatever its target names.</summary>
    public static bool IsLinkOrReparsePoint(string path)
    {
        try
        {
            // Non-null for any link, even a dangling one. Null for a regular file.
            if (File.ResolveLinkTarget(path, returnFinalTarget: false) is not null)
            {
                return true;
            }

            if (File.Exists(path))
            {
                return (File.GetAttributes(path) & FileAttributes.ReparsePoint) != 0;
            }

            return false;
        }
        catch (FileNotFoundException)
        {
            return false;
        }
        catch (DirectoryNotFoundException)
        {
            return false;
        }
        catch (Exception exception) when (exception is IOException or UnauthorizedAccessException or NotSupportedException)
        {
            // Failing to inspect the path is not proof it is ordinary; refuse rather than open it.
            return true;
        }
    }

    /// <summary>Writes the content so no reader can ever catch a truncated or half-written
    /// file: a same-directory temp file with a fresh name per call, the bytes flushed
    /// BEFORE the rename, then a rename over the target. A crash mid-write leaves the old
    /// file whole or no file at all.</summary>
    public static bool TryWriteAtomic(string path, string content)
    {
        try
        {
            if (IsLinkOrReparsePoint(path))
            {
                return false;
            }

            string directory = Path.GetDirectoryName(path);
            // A bare file name such as "key.txt" has an empty directory part and is refused.
            if (string.IsNullOrEmpty(directory))
            {
                return false;
            }

            Directory.CreateDirectory(directory);
            // The temp file sits in the same directory, so the move is a rename on one volume.
            // "api-key.txt" becomes ".api-key.txt.<32 hex>.tmp".
            string temporary = Path.Combine(directory, $".{Path.GetFileName(path)}.{Guid.NewGuid():N}.tmp");
            try
            {
                // CreateNew fails if the name already exists, so an existing file is never written
                // into.
                using (var stream = new FileStream(temporary, FileMode.CreateNew, FileAccess.Write, FileShare.None))
                {
                    if (!OperatingSystem.IsWindows())
                    {
                        // Owner-only on Unix: the key is a password-equivalent.
                        File.SetUnixFileMode(temporary, UnixFileMode.UserRead | UnixFileMode.UserWrite);
                    }

                    // No BOM is written. A leading U+FEFF is above '~' and would make IsHeaderSafe
                    // reject the key on the next read.
                    byte[] bytes = new UTF8Encoding(encoderShouldEmitUTF8Identifier: false).GetBytes(content);
                    stream.Write(bytes, 0, bytes.Length);
                    stream.Flush(flushToDisk: true);
                }

                File.Move(temporary, path, overwrite: true);
                return true;
            }
            catch
            {
                try
                {
                    File.Delete(temporary);
                }
                catch
                {
                }

                throw;
            }
        }
        catch (Exception exception) when (exception is IOException or UnauthorizedAccessException or NotSupportedException)
        {
            return false;
        }
    }

    /// <summary>Writes <paramref name="key"/> to <paramref name="path"/>, unless an
    /// accepted key is already there. A key RENVOLOR.Website was rebound to survives the
    /// restart even though it differs from the one minted earlier.</summary>
    public static Outcome SaveIfMissing(string path, string key, Func<string, bool> isKeyAccepted = null)
    {
        try
        {
            // A symlinked or reparse-point path is never "kept" and never written.
            if (IsLinkOrReparsePoint(path))
            {
                return Outcome.Failed;
            }

            if (File.Exists(path))
            {
                // Trim accepts a file whose key was hand-edited with a trailing newline.
                string existing = File.ReadAllText(path).Trim();
                // A key that is unsafe or not accepted is overwritten below rather than kept.
                if (IsHeaderSafe(existing) && (isKeyAccepted is null || isKeyAccepted(existing)))
                {
                    return Outcome.Kept;
                }
            }

            // A key that cannot ride in an HTTP header would leave the website locked out
            // invisibly: say so instead.
            string value = key?.Trim();
            if (!IsHeaderSafe(value))
            {
                return Outcome.Failed;
            }

            // Atomic: a truncated or empty key file would have to be retyped.
            return TryWriteAtomic(path, value) ? Outcome.Created : Outcome.Failed;
        }
        catch (Exception exception) when (exception is IOException or UnauthorizedAccessException or NotSupportedException)
        {
            // Not worth stopping the host over - the operator can still bind
            // RENVOLOR.Website by hand.
            return Outcome.Failed;
        }
    }

    /// <summary>1 to 128 ASCII letters, digits, dashes or underscores.</summary>
    private static bool IsSignInToken(string token)
        => token is { Length: > 0 and <= 128 } && token.All(c => char.IsAsciiLetterOrDigit(c) || c is '-' or '_');

    /// <summary>Applies websiteKey in an admin-account response, and returns the body to
    /// relay to the caller together with what happened to the key file. A signInToken in
    /// the response is relayed as well.</summary>
    public static (string ResponseText, Outcome? Outcome) Handle(string path, string responseText, int statusCode,
        Func<string, bool> isKeyAccepted = null)
    {
        try
        {
            using JsonDocument document = JsonDocument.Parse(responseText);
            JsonElement root = document.RootElement;
            // An array, string or number root is relayed unchanged, with no file write.
            if (root.ValueKind != JsonValueKind.Object)
            {
                return (responseText, null);
            }

            bool present = root.TryGetProperty("websiteKey", out JsonElement keyElement);

            // Only an HTTP 200 answer whose status field is the string "Done" saves a key.
            if (statusCode == (int)System.Net.HttpStatusCode.OK
                && root.TryGetProperty("status", out JsonElement statusElement)
                && statusElement.ValueKind == JsonValueKind.String && statusElement.GetString() == "Done")
            {
                // A missing or non-string websiteKey becomes null. That still yields Kept when an
                // accepted key is already on disk, otherwise Failed.
                string key = present && keyElement.ValueKind == JsonValueKind.String ? keyElement.GetString() : null;
                Outcome outcome = SaveIfMissing(path, key, isKeyAccepted);
                // Produces "created", "kept" or "failed".
                string wire = outcome.ToString().ToLowerInvariant();

                // Relayed onward untouched when it looks like a sign-in token and is not
                // the key itself.
                string signInToken;
                if (root.TryGetProperty("signInToken", out JsonElement tokenElement)
                    && tokenElement.ValueKind == JsonValueKind.String)
                {
                    signInToken = tokenElement.GetString();
                }
                else
                {
                    signInToken = null;
                }

                // A token equal to the key is dropped, so the key never reaches the caller through
                // this field.
                if (IsSignInToken(signInToken) && !string.Equals(signInToken, key, StringComparison.Ordinal))
                {
                    // The body is rebuilt from scratch: every other field of the answer, including
                    // websiteKey, is left out.
                    return (JsonSerializer.Serialize(new { status = "Done", websiteConnection = wire, signInToken }), outcome);
                }

                return (JsonSerializer.Serialize(new { status = "Done", websiteConnection = wire }), outcome);
            }

            // Only non-"Done" answers reach here. Their fields are kept, minus the key.
            if (present)
            {
                // Strip the key: it is a password-equivalent. The caller gets the rest
                // of the answer, not the bytes.
                var relayed = new Dictionary<string, JsonElement>();
                foreach (JsonProperty property in root.EnumerateObject())
                {
                    if (!string.Equals(property.Name, "websiteKey", StringComparison.Ordinal))
                    {
                        relayed[property.Name] = property.Value;
                    }
                }

                // Serialised while the document is still open, since the JsonElement values become
                // invalid once it is disposed.
                return (JsonSerializer.Serialize(relayed), null);
            }

            return (responseText, null);
        }
        catch (Exception exception) when (exception is JsonException or InvalidOperationException)
        {
            // An unparseable body is relayed as received and no key file is written.
            return (responseText, null);
        }
    }
}

/*
 * JSON record for one file: its path, byte size, SHA-256 text and an exec flag that defaults to
 * false. JSON names are fixed in lowercase.
 */
using System.Security.Cryptography;
using System.Text.Json;

internal sealed record UpdateFile(
    [property: System.Text.Json.Serialization.JsonPropertyName("path")] string Path,
    [property: System.Text.Json.Serialization.JsonPropertyName("size")] long Size,
    [property: System.Text.Json.Serialization.JsonPropertyName("sha256")] string Sha256,
    [property: System.Text.Json.Serialization.JsonPropertyName("exec")] bool Exec = false);

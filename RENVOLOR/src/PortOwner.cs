using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;

/// <summary>
/// Names the process behind a TCP port — best effort. Used to say what's
/// already listening when binding the listener fails.
/// </summary>
static class PortOwner
{
    /// <summary>"notepad.exe (PID 1234)", or null when it can't be named.</summary>
    public static string? Describe(int port)
    {
        try
        {
            // A missing netstat or lsof makes Process.Start throw Win32Exception, which is caught
            // below as null. lsof -t prints bare PIDs, so only the first is used, and empty output
            // gives null.
            var pid = OperatingSystem.IsWindows() ? ListeningPidFromNetstat(Run("netstat", "-ano -p TCP"), port)
                : OperatingSystem.IsLinux() ? ListeningPidFromProc(port)
                // macOS (and the rest): lsof names the listener itself.
                : Run("lsof", $"-nP -iTCP:{port} -sTCP:LISTEN -t").Split('\n')[0].Trim() is var t &&
                  int.TryParse(t, out var p) ? p : null;
            if (pid is not { } id) return null;

            // Throws ArgumentException if the process exited after the lookup; the outer catch
            // turns that into null.
            using var process = Process.GetProcessById(id);
            string? image = null;
            try
            {
                image = process.MainModule?.FileName;
            }
            catch (Exception ex) when (ex is Win32Exception or InvalidOperationException or NotSupportedException)
            {
                // The image path can't always be read (a 64-bit process seen from a 32-bit one, for instance).
            }
            return image is null ? $"{process.ProcessName} (PID {id})" : $"{process.ProcessName} (PID {id}, {image})";
        }
        catch (Exception ex) when (ex is Win32Exception or InvalidOperationException or ArgumentException or IOException)
        {
            return null;  // couldn't look
        }
    }

    /// <summary>The pid LISTENING on <paramref name="port"/> in <c>netstat -ano -p TCP</c> output.</summary>
    internal static int? ListeningPidFromNetstat(string netstat, int port)
    {
        // "  TCP    127.0.0.1:1080    0.0.0.0:0    LISTENING    4096"
        foreach (var line in netstat.Split('\n'))
        {
            var cols = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // The leading colon keeps port 1080 from matching ":11080", while "[::]:1080" still
            // matches.
            if (cols.Length >= 5 && cols[0].Equals("TCP", StringComparison.OrdinalIgnoreCase)
                && cols[1].EndsWith(":" + port.ToString(CultureInfo.InvariantCulture), StringComparison.Ordinal)
                && cols[3].Equals("LISTENING", StringComparison.OrdinalIgnoreCase)
                && int.TryParse(cols[4], NumberStyles.Integer, CultureInfo.InvariantCulture, out var pid))
                return pid;
        }
        return null;
    }

    /// <summary>The socket inode LISTENING on <paramref name="port"/> in a /proc/net/tcp table (0A is LISTEN).</summary>
    internal static string? ListeningInode(string procNetTcp, int port)
    {
        // local_address is ADDR:PORT in hex (port zero-padded to 4) — IPv4 and
        // v6 tables both.
        var localPort = $":{port.ToString("X4", CultureInfo.InvariantCulture)}";
        foreach (var line in procNetTcp.Split('\n'))
        {
            var cols = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);  // sl local rem st ...
            // Columns are sl, local, remote, state, and the inode sits at index 9; the header row
            // fails the "0A" check. Port 1080 becomes ":0438", and ignoring case also accepts
            // lower-case hex.
            if (cols.Length >= 10 && cols[1].EndsWith(localPort, StringComparison.OrdinalIgnoreCase) && cols[3] == "0A")
                return cols[9];
        }
        return null;
    }

    // Listening socket -> inode -> the process holding a descriptor to it.
    static int? ListeningPidFromProc(int port)
    {
        // The IPv4 table is read first, and the first table with a listener wins.
        var inode = new[] { "/proc/net/tcp", "/proc/net/tcp6" }.Where(File.Exists)
            .Select(f => ListeningInode(File.ReadAllText(f), port)).FirstOrDefault(i => i is not null);
        if (inode is null) return null;
        // Descriptor links to sockets read like "socket:[12345]".
        var socket = $"socket:[{inode}]";
        foreach (var dir in Directory.EnumerateDirectories("/proc"))
        {
            // Only numeric /proc entries are processes.
            if (!int.TryParse(Path.GetFileName(dir), out var pid)) continue;
            try
            {
                // /proc/PID/fd read-level — the same answer lsof gives.
                if (Directory.EnumerateFiles(Path.Combine(dir, "fd"))
                    .Any(fd => new FileInfo(fd).LinkTarget == socket)) return pid;
            }
            catch (Exception ex) when (ex is UnauthorizedAccessException or IOException) { }  // not ours to read / gone
        }
        return null;
    }

    static string Run(string fileName, string arguments)
    {
        var startInfo = new ProcessStartInfo(fileName, arguments)
        {
            RedirectStandardOutput = true, UseShellExecute = false, CreateNoWindow = true,
        };
        using var process = Process.Start(startInfo) ?? throw new InvalidOperationException(fileName + " didn't start.");
        // Read stdout to the end before waiting, or a full pipe can block the child. The wait's
        // result is unused because the output is already complete.
        var output = process.StandardOutput.ReadToEnd();
        process.WaitForExit(5_000);
        return output;
    }
}

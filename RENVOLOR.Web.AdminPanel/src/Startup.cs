/*
 * Configures the admin panel web host: it registers the services, orders the request pipeline, and
 * maps the item icon routes. Icons come from a zip whose entries are stored uncompressed. The zip
 * is indexed once into a table of data offsets, and each request reads its bytes with a positioned
 * read and gets an ETag. When the zip is missing, icons come from loose files in the web root with
 * a one-day cache instead. Two routes, a short one and the legacy static-content path, run the
 * same checks against one shared archive, which is disposed when the application stops.
 */
using RENVOLOR.Web.AdminPanel.Auth;
using RENVOLOR.Web.AdminPanel.Services;
using Microsoft.AspNetCore.Localization;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.AspNetCore.ResponseCompression;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.FileProviders;
using Microsoft.Win32.SafeHandles;
using RENVOLOR.Web.Shared;
using RENVOLOR.Web.Shared.Services;
using System.IO.Compression;
using RENVOLOR.Web.AdminPanel.Components;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.AdminPanel;

namespace RENVOLOR.Web.AdminPanel
{
  /// <summary>
  /// Maps the icon routes on a WebApplication and holds the archive reader that both routes share.
  /// </summary>
  internal static class ItemIconEndpoint
  {
    /// <summary>
    /// Relative path of loose icons under the web root; with a leading slash it is also the legacy
    /// route prefix.
    /// </summary>
    private const string ItemContentPrefix = "_content/RENVOLOR.Web.ItemEditor/img/items/";

    public static void MapItemIconEndpoints(
        this WebApplication app)
    {
      // WebRootPath is null when the host has no web root, so the path falls back to a wwwroot
      // folder beside the binaries.
      var webRoot = app.Environment.WebRootPath
          ?? Path.Combine(AppContext.BaseDirectory, "wwwroot");
      var zipPath = Path.Combine(
          webRoot, "_content", "RENVOLOR.Web.ItemEditor", "img",
          "items.zip"
      );
      // The zip is checked and indexed only once, when the routes are mapped; if it is absent at
      // that moment, every later request uses the loose-file branch even if the zip appears
      // afterwards.
      var archive = File.Exists(zipPath)
          ? ItemIconArchive.Load(zipPath)
          : null;

      if (archive is not null)
      {
        // Release the archive handle cleanly when the app stops.
        app.Lifetime.ApplicationStopping.Register(archive.Dispose);
      }

      app.MapGet(
          "/item-icons/{fileName}",
          async (
              HttpContext context,
              string fileName
          ) =>
          {
            // Rejects empty names and any name containing a slash, a backslash or "..", so
            // "sword.png" passes while "../x.png" and "a/b.png" get 404 before any lookup.
            if (string.IsNullOrWhiteSpace(fileName)
                || fileName.Contains('/')
                || fileName.Contains('\\')
                || fileName.Contains(
                    "..",
                    StringComparison.Ordinal
                ))
            {
              context.Response.StatusCode
                  = StatusCodes.Status404NotFound;
              return;
            }

            // The archive path answers 404, 304 or the bytes itself, so nothing after it runs.
            if (archive is not null)
            {
              await archive.ServeAsync(context, fileName)
                  .ConfigureAwait(false);
              return;
            }

            // Validation has removed separators, so the lookup stays directly inside the icon
            // folder.
            var file = app.Environment.WebRootFileProvider
                .GetFileInfo(
                    ItemContentPrefix + fileName
                );

            // extra check to prevent 'None' request files and block them with 404.
            if (!file.Exists)
            {
              context.Response.StatusCode
                  = StatusCodes.Status404NotFound;
              return;
            }

            // Loose files get no ETag and a one-day cache. Archive entries are revalidated by
            // ETag on each use.
            context.Response.ContentType = "image/png";
            // fallback if items.zip not in folder properly.
            context.Response.Headers.CacheControl =
                "public, max-age=86400";
            // The read stream is disposed when the handler returns; a client disconnect cancels
            // the copy through RequestAborted.
            await using var stream =
                file.CreateReadStream();
            await stream.CopyToAsync(
                context.Response.Body,
                context.RequestAborted
            ).ConfigureAwait(false);
          }
      ).AllowAnonymous();

      // backward compatibility so from old build +old cache it still app can run.
      app.MapGet(
          "/" + ItemContentPrefix + "{fileName}",
          async (
              HttpContext context,
              string fileName
          ) =>
          {
            // Same checks and branches as the short route, so old cached pages that still request
            // the static-content path keep getting icons.
            if (string.IsNullOrWhiteSpace(fileName)
                || fileName.Contains('/')
                || fileName.Contains('\\')
                || fileName.Contains(
                    "..",
                    StringComparison.Ordinal
                ))
            {
              context.Response.StatusCode
                  = StatusCodes.Status404NotFound;
              return;
            }

            if (archive is not null)
            {
              await archive.ServeAsync(context, fileName)
                  .ConfigureAwait(false);
              return;
            }

            var file = app.Environment.WebRootFileProvider
                .GetFileInfo(
                    ItemContentPrefix + fileName
                );

            // extra check to prevent 'None' request files and block them with 404.
            if (!file.Exists)
            {
              context.Response.StatusCode
                  = StatusCodes.Status404NotFound;
              return;
            }

            context.Response.ContentType = "image/png";
            // fallback if items.zip not in folder properly.
            context.Response.Headers.CacheControl =
                "public, max-age=86400";
            await using var stream =
                file.CreateReadStream();
            await stream.CopyToAsync(
                context.Response.Body,
                context.RequestAborted
            ).ConfigureAwait(false);
          }
      ).AllowAnonymous();
    }

    // Reads zip entry bytes directly from their on-disk location
    // through a random-access file handle and read offsets.
    private sealed class ItemIconArchive : IDisposable
    {
      /// <summary>
      /// Kept open for the archive's lifetime; positional reads don't move a shared file position,
      /// so concurrent requests can all read through this one handle.
      /// </summary>
      private readonly SafeFileHandle _handle;

      // file name > (data offset, size, etag) — built once at startup.
      private readonly Dictionary<
          string,
          (long Offset, long Length, string ETag)
      > _entries;

      /// <summary>
      /// Private, so instances come only from Load, which fills the table before the handle is
      /// stored.
      /// </summary>
      private ItemIconArchive(
          SafeFileHandle handle,
          Dictionary<
              string,
              (long Offset, long Length, string ETag)
          > entries)
      {
        _handle = handle;
        _entries = entries;
      }

      /// <summary>
      /// Opens the zip three times in sequence: once to hash it, once to parse the central
      /// directory and find data offsets, and once for the long-lived read handle returned to the
      /// caller.
      /// </summary>
      public static ItemIconArchive Load(string zipPath)
      {
        // One hash of the whole zip gives every entry a
        // cheap build-wide ETag (browsers re-validate without re-downloading).
        byte[] zipHash;
        using (var hashStream = File.OpenRead(zipPath))
        {
          zipHash = System.Security.Cryptography.SHA256.HashData(
              hashStream
          );
        }

        // The first 8 hash bytes become 16 lowercase hex characters, so every ETag changes
        // whenever any byte of the zip changes.
        var buildHash = System.Convert.ToHexString(
            zipHash.AsSpan(0, 8)).ToLowerInvariant();

        // Lookup ignores case, so a request for "Sword.PNG" finds an entry named "sword.png";
        // entries in different folders with the same file name collapse to the last one seen.
        var entries = new Dictionary<
            string,
            (long Offset, long Length, string ETag)
        >(StringComparer.OrdinalIgnoreCase);

        using (var zipStream = new FileStream(
            zipPath,
            FileMode.Open,
            FileAccess.Read,
            FileShare.Read
        ))
        using (var archive = new ZipArchive(
            zipStream,
            ZipArchiveMode.Read,
            leaveOpen: false
        ))
        {
          // The counter advances only for kept entries, so the third kept entry gets the ETag
          // "<hash>-2", quotes included.
          var i = 0;
          foreach (var entry in archive.Entries)
          {
            // Only named, STORED (uncompressed) entries can be
            // served straight off disk.
            if (string.IsNullOrEmpty(entry.Name)
                || entry.Length != entry.CompressedLength)
              continue;

            // The offset is computed while zipStream is still open, because GetDataOffset reads
            // its position.
            entries[entry.Name] = (
                GetDataOffset(zipStream, entry),
                entry.Length,
                $"\"{buildHash}-{i}\""
            );
            i++;
          }
        }

        // Opened with FileShare.Read so other readers of the zip are not blocked while the app
        // runs.
        return new ItemIconArchive(
            File.OpenHandle(
                zipPath,
                FileMode.Open,
                FileAccess.Read,
                FileShare.Read,
                FileOptions.RandomAccess
            ),
            entries
        );
      }

      // Opening the entry positions the archive stream at the entry's data;
      // after reading one byte, the data offset is one byte behind the position.
      private static long GetDataOffset(
          Stream zipStream,
          ZipArchiveEntry entry
      )
      {
        using var entryStream = entry.Open();
        Span<byte> first = stackalloc byte[1];
        entryStream.Read(first);
        return zipStream.Position - 1;
      }

      /// <summary>
      /// Registered on ApplicationStopping; it closes only the handle, since the index is plain
      /// memory.
      /// </summary>
      public void Dispose() => _handle.Dispose();

      /// <summary>
      /// Resolves a name to its indexed entry, answers a conditional request with 304, and
      /// otherwise sends the stored bytes with one positioned read loop and one write.
      /// </summary>
      public async Task ServeAsync(
          HttpContext context,
          string fileName
      )
      {
        // Unknown names get 404 with no ETag or cache headers.
        if (!_entries.TryGetValue(
            fileName,
            out var entry))
        {
          context.Response.StatusCode
              = StatusCodes.Status404NotFound;
          return;
        }

        // Headers are set before the conditional check, so a 304 also carries the ETag and
        // no-cache policy. "public, no-cache" lets caches keep the image but makes them revalidate
        // on every use.
        context.Response.Headers.ETag = entry.ETag;
        context.Response.Headers.CacheControl =
            "public, no-cache";

        var ifNoneMatch = context.Request.Headers.IfNoneMatch;
        // Each If-None-Match value is trimmed and compared whole; "*" or an exact match ends the
        // request with 304 and no body.
        for (var i = 0; i < ifNoneMatch.Count; i++)
        {
          var candidate = ifNoneMatch[i]?.Trim();
          if (candidate == "*"
              || string.Equals(
                  candidate,
                  entry.ETag,
                  StringComparison.Ordinal
              ))
          {
            context.Response.StatusCode
                = StatusCodes.Status304NotModified;
            return;
          }
        }

        context.Response.ContentType = "image/png";
        context.Response.ContentLength = entry.Length;

        // A HEAD request gets the same headers and Content-Length without a body; a zero-length
        // entry has nothing to read.
        if (HttpMethods.IsHead(context.Request.Method)
            || entry.Length == 0)
          return;

        var size = (int)entry.Length;
        // The pool may return a larger array than requested, so every slice below is bounded by
        // size or by read.
        var buffer = System.Buffers.ArrayPool<byte>.Shared.Rent(size);
        try
        {
          var read = 0;
          // A read may return fewer bytes than asked. With a 5000-byte entry, a first read of 4096
          // makes the next read start at Offset + 4096 for the remaining 904 bytes.
          while (read < size)
          {
            var n = await RandomAccess.ReadAsync(
                _handle,
                buffer.AsMemory(read, size - read),
                entry.Offset + read,
                context.RequestAborted
            ).ConfigureAwait(false);
            // A zero-byte read means end of file, which stops the loop instead of spinning.
            if (n == 0)
              break;
            read += n;
          }
          // One write of the exact bytes — no Stream.CopyTo inflation.
          await context.Response.Body.WriteAsync(
              buffer.AsMemory(0, read),
              context.RequestAborted
          ).ConfigureAwait(false);
        }
        finally
        {
          // Runs even when the client aborts mid-read, so the rented array always goes back to the
          // pool.
          System.Buffers.ArrayPool<byte>.Shared.Return(buffer);
        }
      }
    }
  }

  /// <summary>
  /// Host setup split into service registration and pipeline configuration; the host calls
  /// ConfigureServices before Configure.
  /// </summary>
  public class Startup
  {
    public Startup(IConfiguration configuration)
    {
      // Kept for the auth and Discord registrations that read settings from it.
      Configuration = configuration;
    }

    public IConfiguration Configuration { get; }

    // Add services to the container.
    public void ConfigureServices(
        IServiceCollection services
    )
    {
      // Razor components with server-side interactivity, served through the App component mapped
      // in Configure.
      services.AddRazorComponents()
          .AddInteractiveServerComponents();

      // Adds the TimeSpan converter to the hub's JSON options, so hub messages that carry TimeSpan
      // values go through it.
      services.AddSignalR()
          .AddJsonProtocol(
              o => o.PayloadSerializerOptions.Converters.Add(
                  new TimeSpanConverter())
          );

      services.AddAdminPanelControllers();
      // The public website endpoints keep their snapshots in the memory cache.
      services.AddMemoryCache();
      services.AddToasts();
      services.AddScoped<RENVOLOR.Web.Shared.Services.ModalService>();
      // Resolves the interface to the same scoped ModalService instance, so code using either type
      // shares one modal state per scope.
      services.AddScoped<RENVOLOR.Web.Shared.Components.Modal
          .IModalService>(
              sp => sp
                  .GetRequiredService<RENVOLOR.Web.Shared.Services
                      .ModalService>()
          );
      services.AddSingleton<ConfigurationSearchIndexCache>();
      services.AddSingleton<OnlinePlayerHistory>();
      // The factory hands the already registered singleton to the host, so the running background
      // service and injected consumers are one instance.
      services.AddHostedService(sp => sp.GetRequiredService<OnlinePlayerHistory>());
      services.AddScoped<IAdminReadModel, AdminReadModel>();
      services.AddAdminReadOperations();
      services.AddScoped<AccountService>();
      services.AddScoped<RENVOLOR.Web.Shared.Services.IDataService<
          RENVOLOR.DataModel.Entities.Account
      >>(
          serviceProvider =>
              serviceProvider.GetService<AccountService>()
      );
      services.AddScoped<GuildService>();
      // Both this interface and the grid data-service interface below resolve to the single
      // GuildService of the scope.
      services.AddScoped<RENVOLOR.Web.Shared.Services.IGuildService>(
          serviceProvider =>
              serviceProvider
                  .GetRequiredService<GuildService>()
      );
      services.AddScoped<RENVOLOR.Web.Shared.Services.IDataService<
          RENVOLOR.Web.Shared.Models.GuildListItem
      >>(
          serviceProvider =>
              serviceProvider
                  .GetRequiredService<GuildService>()
      );
      services.AddScoped<PlugInController>();
      services.AddScoped<RENVOLOR.Web.Shared.Services.IDataService<
          RENVOLOR.Web.Shared.Models.PlugInConfigurationViewItem
      >>(
          serviceProvider =>
              serviceProvider.GetService<PlugInController>()
      );
      // The configuration grids list any type which has no data service of its own.
      services.AddScoped(typeof(RENVOLOR.Web.Shared.Services.IDataService<>), typeof(ConfigurationDataService<>));
      // Closed IDataService registrations like this one take precedence over the open generic
      // fallback registered just above.
      services.AddScoped<ChatCommandController>();
      services.AddScoped<RENVOLOR.Web.Shared.Services.IDataService<
          RENVOLOR.Web.Shared.Models.ChatCommandViewItem
      >>(
          serviceProvider =>
              serviceProvider.GetService<ChatCommandController>()
      );
      services.AddScoped<CreationPanelService>();
      services.AddScoped<LoggedInAccountService>();
      services.AddScoped<RENVOLOR.Web.Shared.Services.IDataService<LoggedInAccount>>(serviceProvider => serviceProvider.GetRequiredService<LoggedInAccountService>());
      services.AddScoped<OfflineAccountService>();
      services.AddScoped<RENVOLOR.Web.Shared.Services.IDataService<OfflineAccount>>(serviceProvider => serviceProvider.GetRequiredService<OfflineAccountService>());
      services.AddScoped<BotAccountService>();
      services.AddScoped<RENVOLOR.Web.Shared.Services.IDataService<BotAccount>>(serviceProvider => serviceProvider.GetRequiredService<BotAccountService>());
      services.AddScoped<ApiKeyManagementService>();
      services.AddScoped<AdminNavigationPreferences>();
      services.AddLocalization();
      services.AddScoped<RENVOLOR.Web.Shared.Services.IChangeNotificationService,
          RENVOLOR.Web.Shared.Services.ChangeNotificationService>();
      services.AddScoped<AdminUserManagementService>();
      services.AddScoped<CastleSiegeManagementService>();
      // TryAdd keeps any earlier registration of the same service type instead of adding a second
      // one.
      services.TryAddSingleton<WorldEditorDataService>();
      services.TryAddSingleton<IHostSettingsService, HostSettingsService>();
      services.AddHttpClient();
      services.TryAddSingleton<HostOverviewService>();
      // Resolve runs lazily on first request of the singleton, not during registration.
      services.TryAddSingleton<WebsiteThemePictures>(
          _ => WebsiteThemePictures.Resolve()
      );
      services.AddAdminPanelAuth(Configuration);
      services.AddWebsiteAccountMail();
      services.AddWebsiteTestTopUps();
      services.AddDiscordSetup(Configuration);
    }

    // Configure the HTTP request pipeline.
    public void Configure(IApplicationBuilder app,
        IWebHostEnvironment env)
    {
      // Development shows full exception details; elsewhere errors go to the /Error page, which
      // gets its own service scope.
      if (env.IsDevelopment())
      {
        app.UseDeveloperExceptionPage();
      }
      else
      {
        app.UseExceptionHandler("/Error", createScopeForErrors: true);
        app.UseBadRequestStatus();
        // The default HSTS value is 30 days. You may want to change this for production scenarios,
        // see https://aka.ms/aspnetcore-hsts.
        app.UseHsts();
      }

      app.UseHttpsRedirection();
      // Web-root files are served here, before routing and authentication, so they need no login.
      app.UseStaticFiles();
      app.UseWebsiteThemePictures();

      // Routing runs before auth so the auth middleware can see the selected endpoint and its
      // metadata.
      app.UseRouting();

      app.UseAdminPanelAuth();

      // Placed ahead of the /logs file server so this check sees /logs requests before any file is
      // served.
      app.UseAuthorizedPath("/logs", "RENVOLOR.Administrator");
      // The logs folder beside the host settings file (save/logs).
      app.UseStaticFiles(new StaticFileOptions
      {
        FileProvider = new PhysicalFileProvider(Pages.ServerLog.LogDirectory),
        RequestPath = "/logs",
        // A .log file has no content type of its own, and files of unknown types aren't served.
        ContentTypeProvider = new FileExtensionContentTypeProvider { Mappings = { [".log"] = "text/plain" } },
      });

      // Antiforgery must come after authentication and before the endpoints that validate tokens.
      app.UseAntiforgery();

      // Controllers demand an authorized user; the Razor components and the auth endpoints carry
      // their own rules.
      app.UseEndpoints(endpoints =>
      {
        endpoints.MapRazorComponents<App>()
            .AddInteractiveServerRenderMode();
        endpoints.MapControllers()
            .RequireAuthorization();
        endpoints.MapAdminPanelAuthEndpoints();
      });
    }
  }
}

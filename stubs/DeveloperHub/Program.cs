// Stand-in for the developer hub: run it, then point RENVOLOR at it with RENVOLOR_DEVELOPER_HUB.
var app = DeveloperHub.DeveloperHubApp.Build(args, Environment.GetEnvironmentVariable("DEVELOPER_HUB_RELEASES")
    ?? Path.Combine(AppContext.BaseDirectory, "releases"));
await app.RunAsync();

/*
 * Renders the Blazor sign-in page with bUnit while a full server from WithServerAsync serves the
 * real sign-in endpoint. The page's JavaScript call is faked: the test waits until the page
 * invokes signIn, posts the captured request to the endpoint itself and feeds the endpoint's
 * answer back as the script's result. A wrong password must show the refusal text; the right one
 * must navigate to the ReturnUrl and leave a session under which /team answers 200.
 */
using System.Net;
using System.Net.Http.Json;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using RENVOLOR.Tests.EntityFramework;
using RENVOLOR.Web.AdminPanel.Auth;
using RENVOLOR.Web.AdminPanel.Pages;
using RENVOLOR.Web.AdminPanel.Properties;

namespace RENVOLOR.Tests.AdminPanel;

/// <summary>The panel's sign-in page, against the sign-in endpoint of the server which hosts the panel.</summary>
[Collection(nameof(Server.ServerStartTests))]
public class AdminSignInPageTests : BunitContext
{
    [DatabaseFact]
    public async Task TheSignInPageRefusesAWrongPasswordAndReturnsToTheAskedPageOnceSignedIn()
    {
        Environment.SetEnvironmentVariable("AdminPanel__Auth__BootstrapUser__LoginName", "host");
        Environment.SetEnvironmentVariable("AdminPanel__Auth__BootstrapUser__Password", "Correct-Horse-1");
        try
        {
            await AdminPanelHostTests.WithServerAsync(async (http, _) =>
            {
                // The admin auth script is the browser's part: it posts the page's request to the endpoint.
                var script = this.JSInterop.SetupModule(AdminAuthenticationDefaults.AuthScriptPath);
                // Two handlers on the same module function, told apart by the password in the
                // request the page passes.
                var wrong = script.Setup<Login.SignInAnswer>("signIn", i => ((AdminPanelAuthExtensions.LoginRequest)i.Arguments[0]!).Password == "wrong-password");
                var right = script.Setup<Login.SignInAnswer>("signIn", i => ((AdminPanelAuthExtensions.LoginRequest)i.Arguments[0]!).Password == "Correct-Horse-1");
                // Marks the render as interactive under the Server renderer, so the page acts as
                // in a live server circuit.
                this.SetRendererInfo(new RendererInfo("Server", true));
                var navigation = this.Services.GetRequiredService<NavigationManager>();
                // %2Fteam decodes to /team, where the page must send the user after a successful
                // sign-in.
                navigation.NavigateTo("login?ReturnUrl=%2Fteam");
                var page = this.Render<Login>();

                async Task SignInAsync(JSRuntimeInvocationHandler<Login.SignInAnswer> answer, string password)
                {
                    page.Find("#login-name").Input("host");
                    page.Find("#login-password").Input(password);
                    var submitted = page.Find("#login-form").SubmitAsync();
                    // Polls every 50 ms, at most 200 times (about 10 s), until the submit has
                    // reached the script call; the submit task stays pending until SetResult
                    // answers it.
                    for (var wait = 0; answer.Invocations.Count == 0 && wait < 200; wait++)
                    {
                        await Task.Delay(50);
                    }

                    // The client's default handler keeps cookies, so the cookie set by this post
                    // is what lets the later GET of team succeed.
                    var response = await http.PostAsJsonAsync(AdminAuthenticationDefaults.SignInPath, answer.Invocations.Single().Arguments[0]);
                    answer.SetResult((await response.Content.ReadFromJsonAsync<Login.SignInAnswer>())!);
                    await submitted;
                }

                await SignInAsync(wrong, "wrong-password");
                Assert.Equal(Resources.InvalidCredentials, page.Find("#login-refusal").TextContent);

                await SignInAsync(right, "Correct-Horse-1");
                Assert.Equal("http://localhost/team", navigation.Uri);
                // The relative "team" resolves against the admin base address.
                Assert.Equal(HttpStatusCode.OK, (await http.GetAsync("team")).StatusCode);
            });
        }
        finally
        {
            Environment.SetEnvironmentVariable("AdminPanel__Auth__BootstrapUser__LoginName", null);
            Environment.SetEnvironmentVariable("AdminPanel__Auth__BootstrapUser__Password", null);
        }
    }
}

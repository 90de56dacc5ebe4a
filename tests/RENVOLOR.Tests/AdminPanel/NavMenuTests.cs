/*
 * Renders the side menu with bUnit and checks which links show before and after the shared group
 * is opened.
 */
using Bunit;
using RENVOLOR.Web.AdminPanel.Components.Layout;

namespace RENVOLOR.Tests.AdminPanel;

/// <summary>The side menu of the panel.</summary>
public class NavMenuTests : BunitContext
{
    [Fact]
    public void TheSideMenuOffersThePagesOfAGroupWhichTheAdminMayOpen()
    {
        var cut = this.Render<NavMenu>();
        // Queried again on each call, so the check after the click sees the re-rendered links.
        string?[] Links() => cut.FindAll("#side-menu a").Select(a => a.GetAttribute("href")).ToArray();

        Assert.Contains("logged-in", Links());
        Assert.DoesNotContain("server-control", Links());
        Assert.DoesNotContain("accounts", Links());

        cut.Find("#nav-group-shared").Click();

        Assert.Contains("accounts", Links());
    }
}

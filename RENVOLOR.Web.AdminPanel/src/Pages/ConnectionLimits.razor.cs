/*
 * Renders an administrator page that puts two plug-in settings editors under a shared title,
 * breadcrumb and help text. One editor is for the per-IP connection cap plug-in and the other for
 * the login timeout plug-in. Every string the page builds itself goes through L, so the page shows
 * Vietnamese or English depending on the current UI culture at render time. Each editor is handed
 * both language variants of its own title and description.
 */
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.Web.AdminPanel.Components;
using RENVOLOR.Web.Shared.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>
/// Administration page "Connection limits" – both guards of a server
/// go together: with how many open connections one IP address may
/// come in, and how soon a connection must log in before it is
/// closed. Each is edited on its own card.
/// </summary>
[Route("/connection-limits")]
[Authorize]
[Authorize(Policy = "RENVOLOR.Administrator")]
public class ConnectionLimits : ComponentBase
{
    /// <summary>
    /// Recomputed on each access, so the tab title, breadcrumb and heading that show it all use the
    /// culture active during that render.
    /// </summary>
    private static string Title => L("Connection limits", "Giới hạn kết nối");

    private static string HelpText =>
        L(
            "Two guards of this season's game server. Connections per IP address: how many game clients one IP address may have open at once. Login timeout: a client that has not logged in this long after connecting is disconnected. Each has its own switch; Save each card.",
            "Hai lớp bảo vệ của máy chủ game mùa này. Kết nối mỗi địa chỉ IP: một địa chỉ IP được mở cùng lúc bao nhiêu client game. Thời gian chờ đăng nhập: client kết nối mà không đăng nhập trong khoảng này sẽ bị ngắt. Mỗi mục có công tắc riêng; Lưu từng thẻ.");

    /// <summary>
    /// Returns vi only when the UI culture's two-letter language name is "vi" in any letter case.
    /// For example, "vi-VN" yields "vi" and picks the Vietnamese text, while every other culture,
    /// including the invariant one, falls back to English.
    /// </summary>
    private static string L(
        string en,
        string vi) =>
        System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase)
            ? vi
            : en;

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The sequence numbers are fixed constants rather than counters, because Blazor's diff
        // matches frames between renders by them. They keep rising through the nested title
        // fragment as well.
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(titleBuilder =>
        {
            titleBuilder.AddContent(2, "RENVOLOR: ");
            // The "RENVOLOR: " prefix and the title are two separate text frames, so only the
            // localized part changes when the culture does.
            titleBuilder.AddContent(3, Title);
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(4, "\n");

        builder.OpenComponent<Breadcrumb>(5);
        builder.AddComponentParameter(6, "IsFirstFromRoot", true);
        builder.AddComponentParameter(7, "Caption", Title);
        builder.CloseComponent();
        builder.AddMarkupContent(8, "\n");

        builder.OpenElement(9, "h1");
        builder.AddContent(10, Title);
        builder.CloseElement();
        builder.AddMarkupContent(11, "\n");

        builder.OpenComponent<PageHelp>(12);
        builder.AddComponentParameter(13, "Text", HelpText);
        builder.CloseComponent();
        builder.AddMarkupContent(14, "\n");

        // Both cards use the same component type and differ only in parameters. The distinct Id
        // values keep the per-IP card and the login-timeout card apart. Titles and descriptions
        // are passed in both languages here instead of being picked with L.
        builder.OpenComponent<PlugInSettingsEditor>(15);
        builder.AddComponentParameter(16, "PlugInType", typeof(MaximumConnectionsPerIpPlugIn));
        builder.AddComponentParameter(17, "Id", "connection-limits-per-ip");
        builder.AddComponentParameter(18, "TitleEn", "Connections per IP address");
        builder.AddComponentParameter(19, "TitleVi", "Kết nối mỗi địa chỉ IP");
        builder.AddComponentParameter(20, "DescriptionEn", "Players with several accounts on one network (a family, an internet cafe) need a higher number.");
        builder.AddComponentParameter(21, "DescriptionVi", "Người chơi có nhiều tài khoản trên cùng một mạng (gia đình, quán net) cần số lớn hơn.");
        builder.CloseComponent();
        builder.AddMarkupContent(22, "\n");

        builder.OpenComponent<PlugInSettingsEditor>(23);
        builder.AddComponentParameter(24, "PlugInType", typeof(LoginTimeoutPlugIn));
        builder.AddComponentParameter(25, "Id", "connection-limits-login-timeout");
        builder.AddComponentParameter(26, "TitleEn", "Login timeout");
        builder.AddComponentParameter(27, "TitleVi", "Thời gian chờ đăng nhập");
        builder.AddComponentParameter(28, "DescriptionEn", "Frees connections which were opened but never logged in.");
        builder.AddComponentParameter(29, "DescriptionVi", "Giải phóng các kết nối đã mở nhưng không bao giờ đăng nhập.");
        builder.CloseComponent();
    }
}

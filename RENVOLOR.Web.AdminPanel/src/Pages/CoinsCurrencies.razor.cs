/*
 * Renders a stateless Blazor page about account coins: the title, a breadcrumb, localized help, a
 * line of links to three related pages, and two PlugInSettingsEditor cards. Each card gets a
 * plug-in type, an element id, and English and Vietnamese titles and descriptions. Editing and
 * saving happen inside PlugInSettingsEditor, not here. Title, HelpText and the inline labels go
 * through L, so they follow the current UI culture on each render.
 */
using System;
using System.Globalization;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

using RENVOLOR.GameLogic.CashShop;
using RENVOLOR.GameLogic.PlayerShopCurrencies;
using RENVOLOR.Web.AdminPanel.Components;
using RENVOLOR.Web.Shared.Components;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>
/// Account coins are WCoin (C), WCoin (P) and Goblin Points; this page lists the plug-ins for Goblin Points earned
/// by play time and for the player shop currencies, each with its own Save button, and links to the new players'
/// starter coins, to the bank top-ups and to the cash shop's coin prices.
/// </summary>
[Authorize]
[Authorize(Policy = "RENVOLOR.Administrator")]
[Route("/coins-currencies")]
public class CoinsCurrencies: ComponentBase
{
	/// <summary>
	/// Computed on each read, so the page title, breadcrumb caption and heading all follow the
	/// culture current at render time.
	/// </summary>
	private static string Title => L("Coins & currencies", "Xu & tiền tệ");

	/// <summary>
	/// The help text names the related pages. It must stay in step with the link labels rendered
	/// below.
	/// </summary>
	private static string HelpText => L(
		"The account coins are WCoin (C), WCoin (P) and Goblin Points. Here: Goblin Points which players earn for their play time, and which coins and items players may ask as price in their personal store. Each has its own switch; Save each card. Coins for new players are part of the starter kit (Onboarding & Starter Kit); coins for money come from Bank top-ups.",
		"Coin tài khoản gồm WCoin (C), WCoin (P) và Goblin Point. Ở đây: Goblin Point người chơi nhận theo thời gian chơi, và loại coin, vật phẩm người chơi được dùng làm giá trong cửa hàng cá nhân. Mỗi mục có công tắc riêng; Lưu từng thẻ. Coin cho người chơi mới nằm trong quà khởi đầu (Tân thủ & Quà khởi đầu); coin bằng tiền đến từ Nạp qua ngân hàng.");

	/// <summary>
	/// Returns the Vietnamese text when the current UI culture's two-letter language name is "vi"
	/// in any letter case. Any other culture gets English.
	/// </summary>
	private static string L(string en, string vi)
	{
		if (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase))
			return vi;
		return en;
	}

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		// Sequence numbers are fixed literals, so Blazor can match each frame to its source
		// position when it compares renders.
		builder.OpenComponent<PageTitle>(0);
		builder.AddAttribute(1, "ChildContent", (RenderFragment)(title =>
		{
			title.AddContent(2, "RENVOLOR: ");
			title.AddContent(3, Title);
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

		// Links to the related pages
		builder.OpenElement(15, "p");
		builder.AddAttribute(16, "class", "small");
		// This id lets the links line be found in the markup.
		builder.AddAttribute(17, "id", "coins-currencies-links");
		builder.AddContent(18, L("Coins for new players:", "Coin cho người chơi mới:"));
		builder.AddContent(19, " ");
		builder.OpenElement(20, "a");
		// The hrefs have no leading slash, so the browser resolves them against the document's
		// base URI, not against this page's own path.
		builder.AddAttribute(21, "href", "onboarding-starter-kit");
		builder.AddContent(22, L("Onboarding & Starter Kit", "Tân thủ & Quà khởi đầu"));
		builder.CloseElement();
		// Raw markup is used here so the middle-dot separator is emitted as it is between the link
		// groups.
		builder.AddMarkupContent(23, " · ");
		builder.AddContent(24, L("Coins for money:", "Coin bằng tiền:"));
		builder.AddContent(25, " ");
		builder.OpenElement(26, "a");
		builder.AddAttribute(27, "href", "bank-topups");
		builder.AddContent(28, L("Bank Top-ups", "Nạp qua ngân hàng"));
		builder.CloseElement();
		builder.AddMarkupContent(29, " · ");
		builder.AddContent(30, L("Coin prices of the cash shop:", "Giá coin của cash shop:"));
		builder.AddContent(31, " ");
		builder.OpenElement(32, "a");
		builder.AddAttribute(33, "href", "cash-shop-catalog");
		builder.AddContent(34, L("Cash Shop Catalog", "Danh mục Cash Shop"));
		builder.CloseElement();
		builder.CloseElement();
		builder.AddMarkupContent(35, "\n");

		// Plug-in settings cards
		builder.OpenComponent<PlugInSettingsEditor>(36);
		// The two cards are set up the same way and differ only in plug-in type, id and texts.
		// Each id ("coins-goblin-points", "coins-player-shop") is distinct.
		builder.AddComponentParameter(37, "PlugInType", typeof(GoblinPointsForPlayTimePlugIn));
		builder.AddComponentParameter(38, "Id", "coins-goblin-points");
		// Both language versions are passed as separate parameters, not chosen through L, so this
		// page does not decide which title or description the card shows.
		builder.AddComponentParameter(39, "TitleEn", "Goblin Points for play time");
		builder.AddComponentParameter(40, "TitleVi", "Goblin Point theo thời gian chơi");
		builder.AddComponentParameter(41, "DescriptionEn", "Every interval of play time, each character of at least the minimum level gets the points.");
		builder.AddComponentParameter(42, "DescriptionVi", "Mỗi khoảng thời gian chơi, mỗi nhân vật từ cấp tối thiểu trở lên nhận số điểm này.");
		builder.CloseComponent();
		builder.AddMarkupContent(43, "\n");
		builder.OpenComponent<PlugInSettingsEditor>(44);
		builder.AddComponentParameter(45, "PlugInType", typeof(PlayerShopCurrenciesFeaturePlugIn));
		builder.AddComponentParameter(46, "Id", "coins-player-shop");
		builder.AddComponentParameter(47, "TitleEn", "Player shop currencies");
		builder.AddComponentParameter(48, "TitleVi", "Tiền tệ cửa hàng cá nhân");
		// The description warns that some game clients do not show these prices. It should change
		// if the supported ways of setting prices change.
		builder.AddComponentParameter(49, "DescriptionEn", "Prices in items (for example jewels) or account coins. Not every game client shows these prices; where it does not, players set them by chat command.");
		builder.AddComponentParameter(50, "DescriptionVi", "Giá bằng vật phẩm (ví dụ ngọc) hoặc coin tài khoản. Không phải client game nào cũng hiển thị các giá này; khi không có, người chơi đặt bằng lệnh chat.");
		builder.CloseComponent();
	}
}

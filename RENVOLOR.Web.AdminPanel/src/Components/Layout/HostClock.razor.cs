/*
 * Displays the host's current time, converted into a configured timezone, together with a short
 * UTC offset label. OnInitialized resolves the time source and timezone from the service provider
 * and takes a first reading, so even a non-interactive first render shows a time. After the first
 * interactive render a timer re-reads the clock and re-renders. All timing goes through a
 * TimeProvider, so a registered provider replaces the system clock.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text.Json;
using System.Threading;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using RENVOLOR.Web.AdminPanel.Services;
using RENVOLOR.Interfaces;

namespace RENVOLOR.Web.AdminPanel.Components.Layout
{
	/// <summary>
	/// The host's current wall clock in the <see cref="HostSettings"/> timezone, refreshed every
	/// 20 seconds while the component is interactive.
	/// </summary>
	[Authorize]
	public class HostClock
		:ComponentBase, IDisposable
	{
		DateTimeOffset _now;
		Timer _timer;
		/// <summary>
		/// Holds the default zone until OnInitialized resolves the configured one.
		/// </summary>
		TimeZoneInfo _zone = HostSettings.ResolveTimeZone(null);
		TimeProvider _time = TimeProvider.System;

		[Inject]
		IServiceProvider Services { get; set; }

		/// <summary>
		/// Tooltip text in Vietnamese or English by UI language, naming the zone id so the timezone
		/// in use is visible.
		/// </summary>
		string Title =>
			CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "vi"
				? "Giờ của máy chủ (" + _zone.Id + "). Mọi giờ trong trang quản trị dùng múi giờ này."
				: "Host time (" + _zone.Id + "). Every time in the admin panel uses this timezone.";

		/// <summary>"T5, 5/2 23:14" (vi) / "Thu 5 Feb 23:14" (en, any other language) in the display culture.</summary>
		internal static string Format(DateTimeOffset time, CultureInfo culture) =>
			time.ToString(
				culture.TwoLetterISOLanguageName == "vi" ? "ddd, d/M HH:mm" : "ddd d MMM HH:mm",
				culture);

		/// <summary>"Asia/Ho_Chi_Minh" is 25200 s -> "UTC+7"; half-hour zones keep their ":30".</summary>
		internal static string OffsetLabel(TimeSpan offset)
		{
			// Worked cases: +05:30 gives "UTC+5:30" and -03:00 gives "UTC-3"; Duration drops the
			// sign, so hours and minutes come from the absolute value.
			if (offset == TimeSpan.Zero)
				return "UTC";

			string sign = offset < TimeSpan.Zero ? "-" : "+";
			TimeSpan hours = offset.Duration();

			return hours.Minutes == 0
				? "UTC" + sign + hours.Hours
				: "UTC" + sign + hours.Hours + ":" + hours.Minutes.ToString("00");
		}

		public void Dispose()
		{
			_timer?.Dispose();
			_timer = null;
		}

		protected override void OnInitialized()
		{
			_time = Services.GetService(typeof(TimeProvider)) as TimeProvider
				?? TimeProvider.System;

			string zoneId = null;
			try
			{
				// A missing service leaves zoneId null, which resolves to the default zone just as
				// a read failure does; exception types other than the three listed still
				// propagate.
				zoneId = (Services.GetService(typeof(IHostSettingsService)) as IHostSettingsService)
					?.Load().TimeZoneId;
			}
			catch (Exception e) when (e is IOException or UnauthorizedAccessException or JsonException)
			{
				// Host settings unreadable: fall back to the default zone rather than fail the page.
			}

			_zone = HostSettings.ResolveTimeZone(zoneId);
			Tick();
		}

		/// <summary>
		/// Only the first render starts a timer, so later re-renders never create a second one; the
		/// first tick fires 20 seconds after that render and then every 20 seconds, each run
		/// marshalled through InvokeAsync.
		/// </summary>
		protected override void OnAfterRender(bool firstRender)
		{
			// Timers only run in interactive components.
			if (firstRender && RendererInfo.IsInteractive)
				_timer = new Timer(
					_ => InvokeAsync(() =>
					{
						Tick();
						StateHasChanged();
					}),
					null, TimeSpan.FromSeconds(20), TimeSpan.FromSeconds(20));
		}

		void Tick()
		{
			// GetUtcNow followed by ConvertTime yields a value carrying the zone's offset, which
			// feeds both the datetime attribute and the offset label.
			_now = TimeZoneInfo.ConvertTime(_time.GetUtcNow(), _zone);
		}

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenElement(0, "span");
			builder.AddAttribute(1, "class", "hn-host-clock");
			builder.AddAttribute(2, "id", "host-clock");
			builder.AddAttribute(3, "title", Title);
			builder.AddMarkupContent(4, "<span class=\"oi oi-clock\" aria-hidden=\"true\"></span>\n    ");

			builder.OpenElement(5, "time");
			// Invariant culture keeps the machine-readable attribute independent of the UI
			// language; zzz writes the offset in a form such as +07:00.
			builder.AddAttribute(6, "datetime", _now.ToString("yyyy-MM-ddTHH:mmzzz", CultureInfo.InvariantCulture));
			builder.AddContent(7, Format(_now, CultureInfo.CurrentUICulture));
			builder.CloseElement();
			builder.AddMarkupContent(8, "\n    ");

			builder.OpenElement(9, "span");
			builder.AddAttribute(10, "class", "hn-host-clock__zone");
			builder.AddContent(11, OffsetLabel(_now.Offset));
			builder.CloseElement();

			builder.CloseElement();
		}
	}
}

using RENVOLOR.DataModel.Configuration;
using System;

namespace RENVOLOR.Web.AdminPanel.Operations
{
	/// <summary>
	/// Read-only list row describing whether a piece of versioned content is
	/// active for the current install's Game Version.
	/// </summary>
	/// <param name="Type">Which kind of versioned content this row is.</param>
	/// <param name="Id">The content's own identifier.</param>
	/// <param name="Key">Stable lookup key of the content.</param>
	/// <param name="Name">Human-readable display name.</param>
	/// <param name="IntroducedIn">The Game Version the content first appears in.</param>
	/// <param name="IsActive"><c>true</c> when the content is active for the install version.</param>
	public sealed record ContentActivationEntry(ContentActivationType Type, Guid Id, string Key, string Name, GameVersion IntroducedIn, bool IsActive);
}

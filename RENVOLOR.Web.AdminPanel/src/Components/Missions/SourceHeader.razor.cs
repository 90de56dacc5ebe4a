using Microsoft.AspNetCore.Authorization;

namespace RENVOLOR.Web.AdminPanel.Components.Missions;

[Authorize]
public partial class SourceHeader
{
}

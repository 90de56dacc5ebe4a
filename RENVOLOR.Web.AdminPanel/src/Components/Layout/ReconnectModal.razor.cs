using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace RENVOLOR.Web.AdminPanel.Components.Layout;

[Authorize]
public partial class ReconnectModal : ComponentBase
{
    // Nothing here. Reconnect logic is in ReconnectModal.razor.js
}

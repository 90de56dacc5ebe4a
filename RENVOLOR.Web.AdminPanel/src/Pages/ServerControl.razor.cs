/*
 * Administrator-only Blazor page at /server-control with an injected NavigationManager.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Http;
using RENVOLOR.Web.AdminPanel.Components;
using RENVOLOR.Web.AdminPanel.Services;
using RENVOLOR.Web.Shared.Components;

namespace RENVOLOR.Web.AdminPanel.Pages
{
    [Authorize]
    [Authorize(Policy = "RENVOLOR.Administrator")]
    [Route("/server-control")]
    public partial class ServerControl : ComponentBase
    {
        /// <summary>
        /// Set by Blazor's injection after construction, so it is null inside a constructor.
        /// </summary>
        [Inject] private NavigationManager Navigation { get; set; }
    }
}

using RENVOLOR.Web.AdminPanel.Components;
using RENVOLOR.Web.AdminPanel.Components.Layout;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace RENVOLOR.Web.AdminPanel.Pages;

[Authorize]
[AllowAnonymous]
[Layout(typeof(MainLayout))]
[Route("/not-found")]
public partial class NotFound : ComponentBase
{ }

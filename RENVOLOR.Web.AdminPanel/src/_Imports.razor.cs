/*
 * Marks _Imports with ASP.NET Core's Authorize attribute, which by default requires authenticated
 * users.
 */
using Microsoft.AspNetCore.Authorization;

namespace RENVOLOR.Web.AdminPanel;

[Authorize]
public class _Imports;

/*
 * Turns a comma-separated role list into localized captions joined by ", ", trimming each entry.
 * For example "Viewer, Foo" becomes the Viewer resource text followed by "Foo", because unknown
 * names are kept as written.
 */
using System.Linq;
using RENVOLOR.Web.AdminPanel.Properties;

namespace RENVOLOR.Web.AdminPanel.Auth;

public static class RoleCaption
{
    public static string Get(string roles) =>
        string.Join(", ", roles.Split(',').Select(role =>
        {
            string name = role.Trim();
            return name switch
            {
                "Administrator" => Resources.RoleAdministrator,
                "Operator" => Resources.RoleOperator,
                "Viewer" => Resources.RoleViewer,
                "CashShop" => Resources.RoleCashShop,
                _ => name,
            };
        }));
}

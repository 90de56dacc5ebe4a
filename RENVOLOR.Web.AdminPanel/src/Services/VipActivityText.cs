/*
 * Turns currency activity entries that record a VIP grant or removal into localized audit text
 * built from the JSON in the entry's details. Any other entry is returned as its raw details, and
 * so is any entry whose details fail to parse or lack the expected properties.
 */
using System.Globalization;
using System.Text.Json;
using RENVOLOR.GameLogic.PlugIns.ActivityLog;
using RENVOLOR.Web.AdminPanel.Properties;

namespace RENVOLOR.Web.AdminPanel.Services;

public static class VipActivityText
{
    public static string Format(ActivityLogEntry entry)
    {
        if (entry.Kind != ActivityKind.Currency)
            return entry.Details;
        try
        {
            using var document = JsonDocument.Parse(entry.Details);
            var root = document.RootElement;
            if (!root.TryGetProperty("operation", out var operation)
                || (operation.GetString() != "vip_grant" && operation.GetString() != "vip_remove"))
                return entry.Details;
            string name = operation.GetString() == "vip_remove"
                ? Resources.VipAuditRemove
                : Resources.VipAuditGrant;
            // An unknown or missing status value maps to the unavailable text rather than failing.
            string status = root.GetProperty("status").GetString() switch
            {
                "Requested" => Resources.VipAuditRequested,
                "Applied" => Resources.VipAuditApplied,
                "Pending" => Resources.VipAuditPending,
                "Conflict" => Resources.VipAuditConflict,
                "Refused" => Resources.VipAuditRefused,
                _ => Resources.VipManagerUnavailable
            };
            return string.Format(
                CultureInfo.CurrentUICulture,
                Resources.VipAuditDetails,
                name,
                status,
                entry.PartnerAccount,
                root.GetProperty("reason").GetString(),
                root.GetProperty("operationId").GetString());
        }
        catch (Exception exception) when (
            exception is JsonException
                or InvalidOperationException
                or KeyNotFoundException)
        {
            // GetProperty throws KeyNotFoundException for absent properties. GetString and
            // TryGetProperty throw InvalidOperationException for a wrong JSON kind. Each of these
            // cases falls back to the raw details.
            return entry.Details;
        }
    }
}

using RENVOLOR.Persistence.AdminAuth;

namespace RENVOLOR.Web.AdminPanel.Operations;

/// <summary>Discoverable metadata for distributed operation registration and frontend capability advertising.</summary>
[AttributeUsage(AttributeTargets.Method)]
public sealed class AdminOperationAttribute : Attribute
{
    /// <summary>
    /// Stored as given; the enum overload stores the enum member name.
    /// </summary>
    public AdminOperationAttribute(string role) => Role = role;

    /// <summary>A read operation open to every operator (<see cref="AdminRole.Viewer"/>).</summary>
    public AdminOperationAttribute() : this(AdminRole.Viewer) { }

    /// <summary>Minimum role required to execute.</summary>
    public AdminOperationAttribute(AdminRole role) : this(role.ToString()) { }

    public string Role { get; }

    /// <summary>
    /// Defaults to true, so mutating operations must set it to false.
    /// </summary>
    public bool ReadOnly { get; set; } = true;
}

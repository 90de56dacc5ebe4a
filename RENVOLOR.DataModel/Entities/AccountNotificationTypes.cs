namespace RENVOLOR.DataModel.Entities;

/// <summary>
/// The AccountNotificationTypes values.
/// </summary>
[Flags]
public enum AccountNotificationTypes
{

}

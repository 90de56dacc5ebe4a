namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The ClientLanguage values.
/// </summary>
public enum ClientLanguage
{

}

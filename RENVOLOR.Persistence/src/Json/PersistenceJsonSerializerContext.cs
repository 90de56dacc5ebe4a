namespace RENVOLOR.Persistence.Json
{
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::RENVOLOR.AttributeSystem.SimpleElement))]
    internal partial class PersistenceJsonSerializerContext : global::System.Text.Json.Serialization.JsonSerializerContext
    {
    }
}

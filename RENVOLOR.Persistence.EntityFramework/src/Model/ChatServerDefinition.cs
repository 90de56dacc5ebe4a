/*
 * Lets the persistence ChatServerDefinition and the configuration ChatServerDefinition convert
 * implicitly both ways by delegating to AsDatabaseModel and AsPersistanceFrameworkModel.
 */
using RENVOLOR.DataModel.Configuration;
namespace RENVOLOR.Persistence.EntityFramework.Model;
public sealed partial class ChatServerDefinition : RENVOLOR.Persistence.EntityFramework.Interfaces.IModelTypeResolver<ChatServerDefinition, DataModel.Configuration.ChatServerDefinition>
{
	/// <summary>
	/// The result is declared nullable, unlike the reverse conversion.
	/// </summary>
	public static implicit operator DataModel.Configuration.ChatServerDefinition?(Model.ChatServerDefinition Value) => Value.AsDatabaseModel();
	public static implicit operator Model.ChatServerDefinition(DataModel.Configuration.ChatServerDefinition Value) => Value.AsPersistanceFrameworkModel();
}

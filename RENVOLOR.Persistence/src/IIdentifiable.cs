/*
 * Gives an object a Guid identity that can be both read and set.
 */
namespace RENVOLOR.Persistence;

public interface IIdentifiable
{
    Guid Id { get; set; }
}

/*
 * Plain mutable row linking a character to another by id, with two flags.
 */
namespace RENVOLOR.Interfaces;

using System;

public class Friend
{
    public Guid Id { get; set; }
    public Guid CharacterId { get; set; }
    public Guid FriendId { get; set; }
    public bool Accepted { get; set; }
    public bool RequestOpen { get; set; }
}

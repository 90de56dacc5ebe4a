/*
 * Carries a typed board event whose other fields default to null, zero or false.
 */
namespace RENVOLOR.GameLogic.PlugIns.WorldBosses;

public sealed record WorldBossBoardEvent(
    string Type,
    string? Result = null,
    string? BossId = null,
    string? TextEn = null,
    string? TextVi = null,
    int Count = 0,
    bool InGame = false);

/*
 * Declares the abstract base for server events, serialized polymorphically with System.Text.Json
 * so an event written through a GameEvent reference reads back as its concrete type.
 */
namespace RENVOLOR.Interfaces;

using System;
using System.Text.Json.Serialization;

// Each derived type is written with a "$type" property holding its class name through nameof, so
// renaming a derived class changes the JSON it emits and stops earlier payloads from mapping to
// it. A derived type missing from this list fails serialization through a GameEvent reference
// under System.Text.Json's default handling. ServerId and TimestampUtc come from the base
// positional record.
[JsonPolymorphic(TypeDiscriminatorPropertyName = "$type")]
[JsonDerivedType(typeof(MiniGameEntranceOpenedEvent), typeDiscriminator: nameof(MiniGameEntranceOpenedEvent))]
[JsonDerivedType(typeof(MiniGameStartedEvent), typeDiscriminator: nameof(MiniGameStartedEvent))]
[JsonDerivedType(typeof(MiniGameEndedEvent), typeDiscriminator: nameof(MiniGameEndedEvent))]
[JsonDerivedType(typeof(InvasionStartedEvent), typeDiscriminator: nameof(InvasionStartedEvent))]
[JsonDerivedType(typeof(InvasionEndedEvent), typeDiscriminator: nameof(InvasionEndedEvent))]
[JsonDerivedType(typeof(CastleSiegeStateChangedEvent), typeDiscriminator: nameof(CastleSiegeStateChangedEvent))]
[JsonDerivedType(typeof(MonsterItemDroppedEvent), typeDiscriminator: nameof(MonsterItemDroppedEvent))]
[JsonDerivedType(typeof(GlobalNoticeEvent), typeDiscriminator: nameof(GlobalNoticeEvent))]
[JsonDerivedType(typeof(BossKilledEvent), typeDiscriminator: nameof(BossKilledEvent))]
[JsonDerivedType(typeof(CharacterLevelMilestoneEvent), typeDiscriminator: nameof(CharacterLevelMilestoneEvent))]
[JsonDerivedType(typeof(AccountUnlinkedEvent), typeDiscriminator: nameof(AccountUnlinkedEvent))]
[JsonDerivedType(typeof(ChatMessageEvent), typeDiscriminator: nameof(ChatMessageEvent))]
[JsonDerivedType(typeof(AccountLoginBlockedEvent), typeDiscriminator: nameof(AccountLoginBlockedEvent))]
[JsonDerivedType(typeof(LetterReceivedEvent), typeDiscriminator: nameof(LetterReceivedEvent))]
[JsonDerivedType(typeof(PlayerEnteredGameEvent), typeDiscriminator: nameof(PlayerEnteredGameEvent))]
[JsonDerivedType(typeof(WorldBossAnnouncedEvent), typeDiscriminator: nameof(WorldBossAnnouncedEvent))]
[JsonDerivedType(typeof(CommunityHighlightEvent), typeDiscriminator: nameof(CommunityHighlightEvent))]
public abstract record GameEvent(byte ServerId, DateTime TimestampUtc);

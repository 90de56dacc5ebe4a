namespace RENVOLOR.GameLogic.Properties {
    /// <summary>
    ///   Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    // Diese Klasse wurde von der StronglyTypedResourceBuilder automatisch generiert
    // -Klasse über ein Tool wie ResGen oder Visual Studio automatisch generiert.
    // Um einen Member hinzuzufügen oder zu entfernen, bearbeiten Sie die .ResX-Datei und führen Sie dann ResGen
    // mit der /str-Option erneut aus, oder Sie erstellen Ihr VS-Projekt neu.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "18.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class PlayerMessage {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal PlayerMessage() {
        }
        
        /// <summary>
        ///   Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("RENVOLOR.GameLogic.Properties.PlayerMessage", typeof(PlayerMessage).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Überschreibt die CurrentUICulture-Eigenschaft des aktuellen Threads für alle
        ///   Ressourcenzuordnungen, die diese stark typisierte Ressourcenklasse verwenden.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string AccountChatBannedResult {
            get {
                return ResourceManager.GetString("AccountChatBannedResult", resourceCulture);
            }
        }
        
        public static string AccountHasBeenBanned {
            get {
                return ResourceManager.GetString("AccountHasBeenBanned", resourceCulture);
            }
        }
        
        public static string AccountNotFound {
            get {
                return ResourceManager.GetString("AccountNotFound", resourceCulture);
            }
        }
        
        public static string AccountOfHasBeenBanned {
            get {
                return ResourceManager.GetString("AccountOfHasBeenBanned", resourceCulture);
            }
        }
        
        public static string AccountPropertyNotFound {
            get {
                return ResourceManager.GetString("AccountPropertyNotFound", resourceCulture);
            }
        }
        
        public static string AddingMultiplePointsWhileMiniGameNotAllowed {
            get {
                return ResourceManager.GetString("AddingMultiplePointsWhileMiniGameNotAllowed", resourceCulture);
            }
        }
        
        public static string AllianceChatMirrored {
            get {
                return ResourceManager.GetString("AllianceChatMirrored", resourceCulture);
            }
        }
        
        public static string AlreadyInDuel {
            get {
                return ResourceManager.GetString("AlreadyInDuel", resourceCulture);
            }
        }
        
        public static string ArgumentInvalidType {
            get {
                return ResourceManager.GetString("ArgumentInvalidType", resourceCulture);
            }
        }
        
        public static string AttributeNotAvailable {
            get {
                return ResourceManager.GetString("AttributeNotAvailable", resourceCulture);
            }
        }
        
        public static string AvailableLanguagesCaption {
            get {
                return ResourceManager.GetString("AvailableLanguagesCaption", resourceCulture);
            }
        }
        
        public static string AwardMoneyFailByFullInventory {
            get {
                return ResourceManager.GetString("AwardMoneyFailByFullInventory", resourceCulture);
            }
        }
        
        public static string TradeMoneyExceedsMaximum {
            get {
                return ResourceManager.GetString("TradeMoneyExceedsMaximum", resourceCulture);
            }
        }
        
        public static string BloodCastleArchangelAquiredMessageFormat {
            get {
                return ResourceManager.GetString("BloodCastleArchangelAquiredMessageFormat", resourceCulture);
            }
        }
        
        public static string BloodCastleCrystalStatusDestroyed {
            get {
                return ResourceManager.GetString("BloodCastleCrystalStatusDestroyed", resourceCulture);
            }
        }
        
        public static string CashShopCharacterClassUnlocked {
            get {
                return ResourceManager.GetString("CashShopCharacterClassUnlocked", resourceCulture);
            }
        }
        
        public static string CashShopInventoryExtended {
            get {
                return ResourceManager.GetString("CashShopInventoryExtended", resourceCulture);
            }
        }
        
        public static string PentagramReloadPage {
            get {
                return ResourceManager.GetString("PentagramReloadPage", resourceCulture);
            }
        }
        
        public static string CashShopVaultExtended {
            get {
                return ResourceManager.GetString("CashShopVaultExtended", resourceCulture);
            }
        }
        
        public static string CharacterInfoAccountNameFormat {
            get {
                return ResourceManager.GetString("CharacterInfoAccountNameFormat", resourceCulture);
            }
        }
        
        public static string CharacterInfoFormat {
            get {
                return ResourceManager.GetString("CharacterInfoFormat", resourceCulture);
            }
        }
        
        public static string CrywolfAltarCooldown {
            get {
                return ResourceManager.GetString("CrywolfAltarCooldown", resourceCulture);
            }
        }
        
        public static string CrywolfAltarNotAvailable {
            get {
                return ResourceManager.GetString("CrywolfAltarNotAvailable", resourceCulture);
            }
        }
        
        public static string CrywolfAttackStartsInMinutes {
            get {
                return ResourceManager.GetString("CrywolfAttackStartsInMinutes", resourceCulture);
            }
        }
        
        public static string CrywolfAttackStartsInSeconds {
            get {
                return ResourceManager.GetString("CrywolfAttackStartsInSeconds", resourceCulture);
            }
        }
        
        public static string CrywolfBalgassAlive {
            get {
                return ResourceManager.GetString("CrywolfBalgassAlive", resourceCulture);
            }
        }
        
        public static string CrywolfBalgassAppeared {
            get {
                return ResourceManager.GetString("CrywolfBalgassAppeared", resourceCulture);
            }
        }
        
        public static string CrywolfBalgassDefeated {
            get {
                return ResourceManager.GetString("CrywolfBalgassDefeated", resourceCulture);
            }
        }
        
        public static string CrywolfBalgassKilled {
            get {
                return ResourceManager.GetString("CrywolfBalgassKilled", resourceCulture);
            }
        }
        
        public static string CrywolfBarrierCreated {
            get {
                return ResourceManager.GetString("CrywolfBarrierCreated", resourceCulture);
            }
        }
        
        public static string CrywolfBarrierDisappeared {
            get {
                return ResourceManager.GetString("CrywolfBarrierDisappeared", resourceCulture);
            }
        }
        
        public static string CrywolfBarrierStatus {
            get {
                return ResourceManager.GetString("CrywolfBarrierStatus", resourceCulture);
            }
        }
        
        public static string CrywolfBattleOnOtherServer {
            get {
                return ResourceManager.GetString("CrywolfBattleOnOtherServer", resourceCulture);
            }
        }
        
        public static string CrywolfContractAttempt {
            get {
                return ResourceManager.GetString("CrywolfContractAttempt", resourceCulture);
            }
        }
        
        public static string CrywolfContractAttemptInfo {
            get {
                return ResourceManager.GetString("CrywolfContractAttemptInfo", resourceCulture);
            }
        }
        
        public static string CrywolfContractCancelled {
            get {
                return ResourceManager.GetString("CrywolfContractCancelled", resourceCulture);
            }
        }
        
        public static string CrywolfContractMounted {
            get {
                return ResourceManager.GetString("CrywolfContractMounted", resourceCulture);
            }
        }
        
        public static string CrywolfContractRequirement {
            get {
                return ResourceManager.GetString("CrywolfContractRequirement", resourceCulture);
            }
        }
        
        public static string CrywolfContractsStartInMinutes {
            get {
                return ResourceManager.GetString("CrywolfContractsStartInMinutes", resourceCulture);
            }
        }
        
        public static string CrywolfContractsStartInSeconds {
            get {
                return ResourceManager.GetString("CrywolfContractsStartInSeconds", resourceCulture);
            }
        }
        
        public static string CrywolfContractValid {
            get {
                return ResourceManager.GetString("CrywolfContractValid", resourceCulture);
            }
        }
        
        public static string CrywolfContractValidToOthers {
            get {
                return ResourceManager.GetString("CrywolfContractValidToOthers", resourceCulture);
            }
        }
        
        public static string CrywolfContractWrongPosition {
            get {
                return ResourceManager.GetString("CrywolfContractWrongPosition", resourceCulture);
            }
        }
        
        public static string CrywolfCurrentScore {
            get {
                return ResourceManager.GetString("CrywolfCurrentScore", resourceCulture);
            }
        }
        
        public static string CrywolfDarkElfKilled {
            get {
                return ResourceManager.GetString("CrywolfDarkElfKilled", resourceCulture);
            }
        }
        
        public static string CrywolfDefenseFailed {
            get {
                return ResourceManager.GetString("CrywolfDefenseFailed", resourceCulture);
            }
        }
        
        public static string CrywolfDefenseSucceeded {
            get {
                return ResourceManager.GetString("CrywolfDefenseSucceeded", resourceCulture);
            }
        }
        
        public static string CrywolfNoAltarContracted {
            get {
                return ResourceManager.GetString("CrywolfNoAltarContracted", resourceCulture);
            }
        }
        
        public static string CrywolfNotActive {
            get {
                return ResourceManager.GetString("CrywolfNotActive", resourceCulture);
            }
        }
        
        public static string CrywolfNotify1 {
            get {
                return ResourceManager.GetString("CrywolfNotify1", resourceCulture);
            }
        }
        
        public static string CrywolfNotify2 {
            get {
                return ResourceManager.GetString("CrywolfNotify2", resourceCulture);
            }
        }
        
        public static string CrywolfProceeds {
            get {
                return ResourceManager.GetString("CrywolfProceeds", resourceCulture);
            }
        }
        
        public static string CrywolfRankResult {
            get {
                return ResourceManager.GetString("CrywolfRankResult", resourceCulture);
            }
        }
        
        public static string CrywolfReady {
            get {
                return ResourceManager.GetString("CrywolfReady", resourceCulture);
            }
        }
        
        public static string CrywolfRunsOnOtherServer {
            get {
                return ResourceManager.GetString("CrywolfRunsOnOtherServer", resourceCulture);
            }
        }
        
        public static string CrywolfStart {
            get {
                return ResourceManager.GetString("CrywolfStart", resourceCulture);
            }
        }
        
        public static string CrywolfStatueAttack {
            get {
                return ResourceManager.GetString("CrywolfStatueAttack", resourceCulture);
            }
        }
        
        public static string DiscordLinkCode {
            get {
                return ResourceManager.GetString("DiscordLinkCode", resourceCulture);
            }
        }
        
        public static string DiscordLinked {
            get {
                return ResourceManager.GetString("DiscordLinked", resourceCulture);
            }
        }
        
        public static string DiscordNotifications {
            get {
                return ResourceManager.GetString("DiscordNotifications", resourceCulture);
            }
        }
        
        public static string DiscordNotLinked {
            get {
                return ResourceManager.GetString("DiscordNotLinked", resourceCulture);
            }
        }
        
        public static string DiscordUnlinked {
            get {
                return ResourceManager.GetString("DiscordUnlinked", resourceCulture);
            }
        }
        
        public static string DoppelgangerIceWalkerAppeared {
            get {
                return ResourceManager.GetString("DoppelgangerIceWalkerAppeared", resourceCulture);
            }
        }
        
        public static string DoppelgangerIceWalkerEscaped {
            get {
                return ResourceManager.GetString("DoppelgangerIceWalkerEscaped", resourceCulture);
            }
        }
        
        public static string DoppelgangerIceWalkerKilled {
            get {
                return ResourceManager.GetString("DoppelgangerIceWalkerKilled", resourceCulture);
            }
        }
        
        public static string GensBattleZoneMembersOnly {
            get {
                return ResourceManager.GetString("GensBattleZoneMembersOnly", resourceCulture);
            }
        }
        
        public static string GensContributionGainedFormat {
            get {
                return ResourceManager.GetString("GensContributionGainedFormat", resourceCulture);
            }
        }
        
        public static string GensContributionLostFormat {
            get {
                return ResourceManager.GetString("GensContributionLostFormat", resourceCulture);
            }
        }
        
        public static string GensKillAbuseLimitFormat {
            get {
                return ResourceManager.GetString("GensKillAbuseLimitFormat", resourceCulture);
            }
        }
        
        public static string GensKillAbuseWarningFormat {
            get {
                return ResourceManager.GetString("GensKillAbuseWarningFormat", resourceCulture);
            }
        }
        
        public static string GensNoPartyInBattleZone {
            get {
                return ResourceManager.GetString("GensNoPartyInBattleZone", resourceCulture);
            }
        }
        
        public static string GensNoPartyWithOtherGens {
            get {
                return ResourceManager.GetString("GensNoPartyWithOtherGens", resourceCulture);
            }
        }
        
        public static string GensPartyLeftInBattleZone {
            get {
                return ResourceManager.GetString("GensPartyLeftInBattleZone", resourceCulture);
            }
        }
        
        public static string GensRequiredToCreateGuild {
            get {
                return ResourceManager.GetString("GensRequiredToCreateGuild", resourceCulture);
            }
        }
        
        public static string GoblinPointsForPlayTime {
            get {
                return ResourceManager.GetString("GoblinPointsForPlayTime", resourceCulture);
            }
        }
        
        public static string GuildChatMirrored {
            get {
                return ResourceManager.GetString("GuildChatMirrored", resourceCulture);
            }
        }
        
        public static string ImperialGuardianLevelTooLow {
            get {
                return ResourceManager.GetString("ImperialGuardianLevelTooLow", resourceCulture);
            }
        }
        
        public static string KanturuRequiredItemDestroyed {
            get {
                return ResourceManager.GetString("KanturuRequiredItemDestroyed", resourceCulture);
            }
        }
        
        public static string KanturuBarrierOpening {
            get {
                return ResourceManager.GetString("KanturuBarrierOpening", resourceCulture);
            }
        }
        
        public static string KanturuBothMayaHandsAppeared {
            get {
                return ResourceManager.GetString("KanturuBothMayaHandsAppeared", resourceCulture);
            }
        }
        
        public static string KanturuMayaLeftHandAppeared {
            get {
                return ResourceManager.GetString("KanturuMayaLeftHandAppeared", resourceCulture);
            }
        }
        
        public static string KanturuMayaHandsFallen {
            get {
                return ResourceManager.GetString("KanturuMayaHandsFallen", resourceCulture);
            }
        }
        
        public static string KanturuMayaRises {
            get {
                return ResourceManager.GetString("KanturuMayaRises", resourceCulture);
            }
        }
        
        public static string KanturuMayaRightHandAppeared {
            get {
                return ResourceManager.GetString("KanturuMayaRightHandAppeared", resourceCulture);
            }
        }
        
        public static string KanturuNightmareAppeared {
            get {
                return ResourceManager.GetString("KanturuNightmareAppeared", resourceCulture);
            }
        }
        
        public static string KanturuNightmareGuardiansAppeared {
            get {
                return ResourceManager.GetString("KanturuNightmareGuardiansAppeared", resourceCulture);
            }
        }
        
        public static string KanturuNightmareTeleport2 {
            get {
                return ResourceManager.GetString("KanturuNightmareTeleport2", resourceCulture);
            }
        }
        
        public static string KanturuNightmareTeleport3 {
            get {
                return ResourceManager.GetString("KanturuNightmareTeleport3", resourceCulture);
            }
        }
        
        public static string KanturuNightmareTeleport4 {
            get {
                return ResourceManager.GetString("KanturuNightmareTeleport4", resourceCulture);
            }
        }
        
        public static string KanturuPhase1Cleared {
            get {
                return ResourceManager.GetString("KanturuPhase1Cleared", resourceCulture);
            }
        }
        
        public static string KanturuPhase1Start {
            get {
                return ResourceManager.GetString("KanturuPhase1Start", resourceCulture);
            }
        }
        
        public static string KanturuPhase2Cleared {
            get {
                return ResourceManager.GetString("KanturuPhase2Cleared", resourceCulture);
            }
        }
        
        public static string KanturuPhase2Start {
            get {
                return ResourceManager.GetString("KanturuPhase2Start", resourceCulture);
            }
        }
        
        public static string KanturuPhase3Start {
            get {
                return ResourceManager.GetString("KanturuPhase3Start", resourceCulture);
            }
        }
        
        public static string KanturuTowerClosed {
            get {
                return ResourceManager.GetString("KanturuTowerClosed", resourceCulture);
            }
        }
        
        public static string KanturuDefeat {
            get {
                return ResourceManager.GetString("KanturuDefeat", resourceCulture);
            }
        }
        
        public static string KanturuTowerClosingWarning {
            get {
                return ResourceManager.GetString("KanturuTowerClosingWarning", resourceCulture);
            }
        }
        
        public static string KanturuTowerConquered {
            get {
                return ResourceManager.GetString("KanturuTowerConquered", resourceCulture);
            }
        }
        
        public static string KanturuVictory {
            get {
                return ResourceManager.GetString("KanturuVictory", resourceCulture);
            }
        }
        
        public static string CantDeleteGuildMember {
            get {
                return ResourceManager.GetString("CantDeleteGuildMember", resourceCulture);
            }
        }
        
        public static string CantEnterEventWithItem {
            get {
                return ResourceManager.GetString("CantEnterEventWithItem", resourceCulture);
            }
        }
        
        public static string CantEquipItemDuringEvent {
            get {
                return ResourceManager.GetString("CantEquipItemDuringEvent", resourceCulture);
            }
        }
        
        public static string CantResetWithOpenedWindows {
            get {
                return ResourceManager.GetString("CantResetWithOpenedWindows", resourceCulture);
            }
        }
        
        public static string CharacterHasNoStatAttribute {
            get {
                return ResourceManager.GetString("CharacterHasNoStatAttribute", resourceCulture);
            }
        }
        
        public static string CharacterNameAlreadyExists {
            get {
                return ResourceManager.GetString("CharacterNameAlreadyExists", resourceCulture);
            }
        }
        
        public static string CharacterNameIsRequired {
            get {
                return ResourceManager.GetString("CharacterNameIsRequired", resourceCulture);
            }
        }
        
        public static string CharacterNameRequired {
            get {
                return ResourceManager.GetString("CharacterNameRequired", resourceCulture);
            }
        }
        
        public static string CharacterNotFound {
            get {
                return ResourceManager.GetString("CharacterNotFound", resourceCulture);
            }
        }
        
        public static string CharacterWithNameAlreadyExists {
            get {
                return ResourceManager.GetString("CharacterWithNameAlreadyExists", resourceCulture);
            }
        }
        
        public static string ChatBanMinutesRemaining {
            get {
                return ResourceManager.GetString("ChatBanMinutesRemaining", resourceCulture);
            }
        }
        
        public static string ChatBanRemoved {
            get {
                return ResourceManager.GetString("ChatBanRemoved", resourceCulture);
            }
        }
        
        public static string ChatBanSecondsRemaining {
            get {
                return ResourceManager.GetString("ChatBanSecondsRemaining", resourceCulture);
            }
        }
        
        public static string CommandDoesNotExist {
            get {
                return ResourceManager.GetString("CommandDoesNotExist", resourceCulture);
            }
        }
        
        public static string CommandExtensions_RequiredArgumentMissing {
            get {
                return ResourceManager.GetString("CommandExtensions_RequiredArgumentMissing", resourceCulture);
            }
        }
        
        public static string CommandExtensionsArgumentInvalidType {
            get {
                return ResourceManager.GetString("CommandExtensionsArgumentInvalidType", resourceCulture);
            }
        }
        
        public static string CommandExtensionsInvalidArgumentCount {
            get {
                return ResourceManager.GetString("CommandExtensionsInvalidArgumentCount", resourceCulture);
            }
        }
        
        public static string CommandNeedsArguments {
            get {
                return ResourceManager.GetString("CommandNeedsArguments", resourceCulture);
            }
        }
        
        public static string CommandResultPlayerDisconnected {
            get {
                return ResourceManager.GetString("CommandResultPlayerDisconnected", resourceCulture);
            }
        }
        
        public static string DisconnectedByAdmin {
            get {
                return ResourceManager.GetString("DisconnectedByAdmin", resourceCulture);
            }
        }
        
        public static string DisconnectedByGameMaster {
            get {
                return ResourceManager.GetString("DisconnectedByGameMaster", resourceCulture);
            }
        }
        
        public static string DuelBattleBeginsInSecondsFormat {
            get {
                return ResourceManager.GetString("DuelBattleBeginsInSecondsFormat", resourceCulture);
            }
        }
        
        public static string DuelChannelIsFull {
            get {
                return ResourceManager.GetString("DuelChannelIsFull", resourceCulture);
            }
        }
        
        public static string DuelRequestMustBeOnSameMap {
            get {
                return ResourceManager.GetString("DuelRequestMustBeOnSameMap", resourceCulture);
            }
        }
        
        public static string DurationMustBeLongerThan0 {
            get {
                return ResourceManager.GetString("DurationMustBeLongerThan0", resourceCulture);
            }
        }
        
        public static string CharacterTooStrongMessage {
            get {
                return ResourceManager.GetString("CharacterTooStrongMessage", resourceCulture);
            }
        }
        
        public static string EquipmentHasChangedMessage {
            get {
                return ResourceManager.GetString("EquipmentHasChangedMessage", resourceCulture);
            }
        }
        
        public static string ErrorDuringSendingLetter {
            get {
                return ResourceManager.GetString("ErrorDuringSendingLetter", resourceCulture);
            }
        }
        
        public static string EventMapCreatedOnEntranceWithoutTimetable {
            get {
                return ResourceManager.GetString("EventMapCreatedOnEntranceWithoutTimetable", resourceCulture);
            }
        }
        
        public static string EventNotImplementedYet {
            get {
                return ResourceManager.GetString("EventNotImplementedYet", resourceCulture);
            }
        }
        
        public static string GuildDisconnectResult {
            get {
                return ResourceManager.GetString("GuildDisconnectResult", resourceCulture);
            }
        }
        
        public static string GuildNotFound {
            get {
                return ResourceManager.GetString("GuildNotFound", resourceCulture);
            }
        }
        
        public static string HappyHourEventHasBeenStarted {
            get {
                return ResourceManager.GetString("HappyHourEventHasBeenStarted", resourceCulture);
            }
        }
        
        public static string InvalidCharacterLevel {
            get {
                return ResourceManager.GetString("InvalidCharacterLevel", resourceCulture);
            }
        }
        
        public static string InvalidLevelUpPoints {
            get {
                return ResourceManager.GetString("InvalidLevelUpPoints", resourceCulture);
            }
        }
        
        public static string InvalidLostMap {
            get {
                return ResourceManager.GetString("InvalidLostMap", resourceCulture);
            }
        }
        
        public static string InvalidMasterLevelUpPoints {
            get {
                return ResourceManager.GetString("InvalidMasterLevelUpPoints", resourceCulture);
            }
        }
        
        public static string InvalidMerchantId {
            get {
                return ResourceManager.GetString("InvalidMerchantId", resourceCulture);
            }
        }
        
        public static string InvalidMoneyAmount {
            get {
                return ResourceManager.GetString("InvalidMoneyAmount", resourceCulture);
            }
        }
        
        public static string InvalidResetsAmount {
            get {
                return ResourceManager.GetString("InvalidResetsAmount", resourceCulture);
            }
        }
        
        public static string InvalidResetsWithLimits {
            get {
                return ResourceManager.GetString("InvalidResetsWithLimits", resourceCulture);
            }
        }
        
        public static string InvalidStatValue {
            get {
                return ResourceManager.GetString("InvalidStatValue", resourceCulture);
            }
        }
        
        public static string InvalidStatValueRange {
            get {
                return ResourceManager.GetString("InvalidStatValueRange", resourceCulture);
            }
        }
        
        public static string InventoryFull {
            get {
                return ResourceManager.GetString("InventoryFull", resourceCulture);
            }
        }
        
        public static string InventoryNotEnoughSpace {
            get {
                return ResourceManager.GetString("InventoryNotEnoughSpace", resourceCulture);
            }
        }
        
        public static string InvasionMonsterDefeated {
            get {
                return ResourceManager.GetString("InvasionMonsterDefeated", resourceCulture);
            }
        }
        
        public static string ItemCreatedResult {
            get {
                return ResourceManager.GetString("ItemCreatedResult", resourceCulture);
            }
        }
        
        public static string ItemDoesNotBelongToYou {
            get {
                return ResourceManager.GetString("ItemDoesNotBelongToYou", resourceCulture);
            }
        }
        
        public static string ItemEffectNotFound {
            get {
                return ResourceManager.GetString("ItemEffectNotFound", resourceCulture);
            }
        }
        
        public static string ItemGroupNumberNotExists {
            get {
                return ResourceManager.GetString("ItemGroupNumberNotExists", resourceCulture);
            }
        }
        
        public static string ItemCannotBeDropped {
            get {
                return ResourceManager.GetString("ItemCannotBeDropped", resourceCulture);
            }
        }
        
        public static string ItemCannotBeRepaired {
            get {
                return ResourceManager.GetString("ItemCannotBeRepaired", resourceCulture);
            }
        }
        
        public static string ItemCannotBeSoldInPersonalStore {
            get {
                return ResourceManager.GetString("ItemCannotBeSoldInPersonalStore", resourceCulture);
            }
        }
        
        public static string ItemCannotBeSoldToNpc {
            get {
                return ResourceManager.GetString("ItemCannotBeSoldToNpc", resourceCulture);
            }
        }
        
        public static string ItemCannotBeStored {
            get {
                return ResourceManager.GetString("ItemCannotBeStored", resourceCulture);
            }
        }
        
        public static string ItemCannotBeTraded {
            get {
                return ResourceManager.GetString("ItemCannotBeTraded", resourceCulture);
            }
        }
        
        public static string ItemIsBoundToInventoryOfCharacter {
            get {
                return ResourceManager.GetString("ItemIsBoundToInventoryOfCharacter", resourceCulture);
            }
        }
        
        public static string ItemLevelExceeded {
            get {
                return ResourceManager.GetString("ItemLevelExceeded", resourceCulture);
            }
        }
        
        public static string ItemUnknown {
            get {
                return ResourceManager.GetString("ItemUnknown", resourceCulture);
            }
        }
        
        public static string KalimaEntranceNotFound {
            get {
                return ResourceManager.GetString("KalimaEntranceNotFound", resourceCulture);
            }
        }
        
        public static string LanguageChanged {
            get {
                return ResourceManager.GetString("LanguageChanged", resourceCulture);
            }
        }
        
        public static string LetterInvalid {
            get {
                return ResourceManager.GetString("LetterInvalid", resourceCulture);
            }
        }
        
        public static string LevelInformation {
            get {
                return ResourceManager.GetString("LevelInformation", resourceCulture);
            }
        }
        
        public static string LevelTooLowToEnterMap {
            get {
                return ResourceManager.GetString("LevelTooLowToEnterMap", resourceCulture);
            }
        }
        
        public static string LevelUpCongrats {
            get {
                return ResourceManager.GetString("LevelUpCongrats", resourceCulture);
            }
        }
        
        public static string LevelUpPointsInfo {
            get {
                return ResourceManager.GetString("LevelUpPointsInfo", resourceCulture);
            }
        }
        
        public static string LoginAttemptWarning {
            get {
                return ResourceManager.GetString("LoginAttemptWarning", resourceCulture);
            }
        }
        
        public static string LoginNameRequired {
            get {
                return ResourceManager.GetString("LoginNameRequired", resourceCulture);
            }
        }
        
        public static string MapIsNotActive {
            get {
                return ResourceManager.GetString("MapIsNotActive", resourceCulture);
            }
        }
        
        public static string MapNotFound {
            get {
                return ResourceManager.GetString("MapNotFound", resourceCulture);
            }
        }
        
        public static string MasterLevelInfo {
            get {
                return ResourceManager.GetString("MasterLevelInfo", resourceCulture);
            }
        }
        
        public static string MasterLevelUpCongrats {
            get {
                return ResourceManager.GetString("MasterLevelUpCongrats", resourceCulture);
            }
        }
        
        public static string MasterLevelUpPointsInfo {
            get {
                return ResourceManager.GetString("MasterLevelUpPointsInfo", resourceCulture);
            }
        }
        
        public static string MaximumAttributeValueReachedFormat {
            get {
                return ResourceManager.GetString("MaximumAttributeValueReachedFormat", resourceCulture);
            }
        }
        
        public static string MaximumResetsReached {
            get {
                return ResourceManager.GetString("MaximumResetsReached", resourceCulture);
            }
        }
        
        public static string MiniGameCantStartWithLessThanPlayers {
            get {
                return ResourceManager.GetString("MiniGameCantStartWithLessThanPlayers", resourceCulture);
            }
        }
        
        public static string KillAllMonstersFormat {
            get {
                return ResourceManager.GetString("KillAllMonstersFormat", resourceCulture);
            }
        }
        
        public static string PlayerShopCloseToChangePrices {
            get {
                return ResourceManager.GetString("PlayerShopCloseToChangePrices", resourceCulture);
            }
        }
        
        public static string PlayerShopCoinsPaid {
            get {
                return ResourceManager.GetString("PlayerShopCoinsPaid", resourceCulture);
            }
        }
        
        public static string PlayerShopCoinsReceived {
            get {
                return ResourceManager.GetString("PlayerShopCoinsReceived", resourceCulture);
            }
        }
        
        public static string PlayerShopCurrencyNotAllowed {
            get {
                return ResourceManager.GetString("PlayerShopCurrencyNotAllowed", resourceCulture);
            }
        }
        
        public static string PlayerShopIsEmpty {
            get {
                return ResourceManager.GetString("PlayerShopIsEmpty", resourceCulture);
            }
        }
        
        public static string PlayerShopItemPriceNotPayableExactly {
            get {
                return ResourceManager.GetString("PlayerShopItemPriceNotPayableExactly", resourceCulture);
            }
        }
        
        public static string PlayerShopNotEnoughCurrency {
            get {
                return ResourceManager.GetString("PlayerShopNotEnoughCurrency", resourceCulture);
            }
        }
        
        public static string PlayerShopPriceCommandUsage {
            get {
                return ResourceManager.GetString("PlayerShopPriceCommandUsage", resourceCulture);
            }
        }
        
        public static string PlayerShopPriceItemNotFound {
            get {
                return ResourceManager.GetString("PlayerShopPriceItemNotFound", resourceCulture);
            }
        }
        
        public static string PlayerShopPriceLevelTooLow {
            get {
                return ResourceManager.GetString("PlayerShopPriceLevelTooLow", resourceCulture);
            }
        }
        
        public static string PlayerShopPriceListEntry {
            get {
                return ResourceManager.GetString("PlayerShopPriceListEntry", resourceCulture);
            }
        }
        
        public static string PlayerShopPriceListEntryWithoutPrice {
            get {
                return ResourceManager.GetString("PlayerShopPriceListEntryWithoutPrice", resourceCulture);
            }
        }
        
        public static string PlayerShopPriceRemoved {
            get {
                return ResourceManager.GetString("PlayerShopPriceRemoved", resourceCulture);
            }
        }
        
        public static string PlayerShopPriceSet {
            get {
                return ResourceManager.GetString("PlayerShopPriceSet", resourceCulture);
            }
        }
        
        public static string PlayerShopPriceTooHigh {
            get {
                return ResourceManager.GetString("PlayerShopPriceTooHigh", resourceCulture);
            }
        }
        
        public static string PlayerShopUnknownCurrency {
            get {
                return ResourceManager.GetString("PlayerShopUnknownCurrency", resourceCulture);
            }
        }
        
        public static string RaklionBattleFailed {
            get {
                return ResourceManager.GetString("RaklionBattleFailed", resourceCulture);
            }
        }
        
        public static string RaklionDurationHoursMinutes {
            get {
                return ResourceManager.GetString("RaklionDurationHoursMinutes", resourceCulture);
            }
        }
        
        public static string RaklionDurationMinutes {
            get {
                return ResourceManager.GetString("RaklionDurationMinutes", resourceCulture);
            }
        }
        
        public static string RaklionHatcheryClosed {
            get {
                return ResourceManager.GetString("RaklionHatcheryClosed", resourceCulture);
            }
        }
        
        public static string RaklionHatcheryIsClosed {
            get {
                return ResourceManager.GetString("RaklionHatcheryIsClosed", resourceCulture);
            }
        }
        
        public static string RaklionHatcheryOpened {
            get {
                return ResourceManager.GetString("RaklionHatcheryOpened", resourceCulture);
            }
        }
        
        public static string RaklionHatcheryOpensIn {
            get {
                return ResourceManager.GetString("RaklionHatcheryOpensIn", resourceCulture);
            }
        }
        
        public static string RaklionSelupanAppeared {
            get {
                return ResourceManager.GetString("RaklionSelupanAppeared", resourceCulture);
            }
        }
        
        public static string RaklionSelupanDefeated {
            get {
                return ResourceManager.GetString("RaklionSelupanDefeated", resourceCulture);
            }
        }
        
        public static string ShopCurrencyGoblinPoints {
            get {
                return ResourceManager.GetString("ShopCurrencyGoblinPoints", resourceCulture);
            }
        }
        
        public static string ShopCurrencyWCoinC {
            get {
                return ResourceManager.GetString("ShopCurrencyWCoinC", resourceCulture);
            }
        }
        
        public static string ShopCurrencyWCoinP {
            get {
                return ResourceManager.GetString("ShopCurrencyWCoinP", resourceCulture);
            }
        }
        
        public static string ShopCurrencyZen {
            get {
                return ResourceManager.GetString("ShopCurrencyZen", resourceCulture);
            }
        }
        
        public static string SkipWaitNotInMiniGame {
            get {
                return ResourceManager.GetString("SkipWaitNotInMiniGame", resourceCulture);
            }
        }
        
        public static string SkipWaitRequested {
            get {
                return ResourceManager.GetString("SkipWaitRequested", resourceCulture);
            }
        }
        
        public static string SkipWaitAnnouncedFormat {
            get {
                return ResourceManager.GetString("SkipWaitAnnouncedFormat", resourceCulture);
            }
        }
        
        public static string SkipWaitNothingToSkip {
            get {
                return ResourceManager.GetString("SkipWaitNothingToSkip", resourceCulture);
            }
        }
        
        public static string MiniGameForceRestartFormat {
            get {
                return ResourceManager.GetString("MiniGameForceRestartFormat", resourceCulture);
            }
        }
        
        public static string MiniGameForceStartInitiatedFormat {
            get {
                return ResourceManager.GetString("MiniGameForceStartInitiatedFormat", resourceCulture);
            }
        }
        
        public static string MiniGameForceStartUnavailableFormat {
            get {
                return ResourceManager.GetString("MiniGameForceStartUnavailableFormat", resourceCulture);
            }
        }
        
        public static string MiniGameStartsInMinutesFormat {
            get {
                return ResourceManager.GetString("MiniGameStartsInMinutesFormat", resourceCulture);
            }
        }
        
        public static string MissingMapRequirement {
            get {
                return ResourceManager.GetString("MissingMapRequirement", resourceCulture);
            }
        }
        
        public static string MoneyInfo {
            get {
                return ResourceManager.GetString("MoneyInfo", resourceCulture);
            }
        }
        
        public static string MonsterCreatedByGameMaster {
            get {
                return ResourceManager.GetString("MonsterCreatedByGameMaster", resourceCulture);
            }
        }
        
        public static string MonsterNotFoundById {
            get {
                return ResourceManager.GetString("MonsterNotFoundById", resourceCulture);
            }
        }
        
        public static string MonsterNotFoundByNumber {
            get {
                return ResourceManager.GetString("MonsterNotFoundByNumber", resourceCulture);
            }
        }
        
        public static string MovedByGameMaster {
            get {
                return ResourceManager.GetString("MovedByGameMaster", resourceCulture);
            }
        }
        
        public static string MovedPlayerResult {
            get {
                return ResourceManager.GetString("MovedPlayerResult", resourceCulture);
            }
        }
        
        public static string MuHelperAlreadyRunning {
            get {
                return ResourceManager.GetString("MuHelperAlreadyRunning", resourceCulture);
            }
        }
        
        public static string MuHelperCantHandleStatus {
            get {
                return ResourceManager.GetString("MuHelperCantHandleStatus", resourceCulture);
            }
        }
        
        public static string MuHelperIsDisabled {
            get {
                return ResourceManager.GetString("MuHelperIsDisabled", resourceCulture);
            }
        }
        
        public static string MuHelperMaximumLevel {
            get {
                return ResourceManager.GetString("MuHelperMaximumLevel", resourceCulture);
            }
        }
        
        public static string GuildOwnsCastleCantDisband {
            get {
                return ResourceManager.GetString("GuildOwnsCastleCantDisband", resourceCulture);
            }
        }
        
        public static string MuHelperMinimumLevel {
            get {
                return ResourceManager.GetString("MuHelperMinimumLevel", resourceCulture);
            }
        }
        
        public static string MuHelperRequiresMoney {
            get {
                return ResourceManager.GetString("MuHelperRequiresMoney", resourceCulture);
            }
        }
        
        public static string NameRequired {
            get {
                return ResourceManager.GetString("NameRequired", resourceCulture);
            }
        }
        
        public static string NextResetInfoCompactNoItem {
            get {
                return ResourceManager.GetString("NextResetInfoCompactNoItem", resourceCulture);
            }
        }
        
        public static string NextResetInfoCompactWithItem {
            get {
                return ResourceManager.GetString("NextResetInfoCompactWithItem", resourceCulture);
            }
        }
        
        public static string NoDuelDuringGuildWar {
            get {
                return ResourceManager.GetString("NoDuelDuringGuildWar", resourceCulture);
            }
        }
        
        public static string NoDuelDuringMiniGame {
            get {
                return ResourceManager.GetString("NoDuelDuringMiniGame", resourceCulture);
            }
        }
        
        public static string NoDuelDuringSelfDefense {
            get {
                return ResourceManager.GetString("NoDuelDuringSelfDefense", resourceCulture);
            }
        }
        
        public static string NoDuelWhileBeingPlayerKiller {
            get {
                return ResourceManager.GetString("NoDuelWhileBeingPlayerKiller", resourceCulture);
            }
        }
        
        public static string NoDuelWithOpenedNpcDialog {
            get {
                return ResourceManager.GetString("NoDuelWithOpenedNpcDialog", resourceCulture);
            }
        }
        
        public static string NoDuelWithPlayerKiller {
            get {
                return ResourceManager.GetString("NoDuelWithPlayerKiller", resourceCulture);
            }
        }
        
        public static string NoDuelWithWrongState {
            get {
                return ResourceManager.GetString("NoDuelWithWrongState", resourceCulture);
            }
        }
        
        public static string NoItemToRepair {
            get {
                return ResourceManager.GetString("NoItemToRepair", resourceCulture);
            }
        }
        
        public static string NoKalimaGateInSafezone {
            get {
                return ResourceManager.GetString("NoKalimaGateInSafezone", resourceCulture);
            }
        }
        
        public static string NoKalimaGateInKalima {
            get {
                return ResourceManager.GetString("NoKalimaGateInKalima", resourceCulture);
            }
        }
        
        public static string NoKalimaGateOnEventMap {
            get {
                return ResourceManager.GetString("NoKalimaGateOnEventMap", resourceCulture);
            }
        }
        
        public static string NotEnoughLevelUpPointsAvailable {
            get {
                return ResourceManager.GetString("NotEnoughLevelUpPointsAvailable", resourceCulture);
            }
        }
        
        public static string NotEnoughItemsForReset {
            get {
                return ResourceManager.GetString("NotEnoughItemsForReset", resourceCulture);
            }
        }
        
        public static string NotEnoughMoney {
            get {
                return ResourceManager.GetString("NotEnoughMoney", resourceCulture);
            }
        }
        
        public static string NotEnoughMoneyForReset {
            get {
                return ResourceManager.GetString("NotEnoughMoneyForReset", resourceCulture);
            }
        }
        
        public static string NotEnoughMoneyToEnter {
            get {
                return ResourceManager.GetString("NotEnoughMoneyToEnter", resourceCulture);
            }
        }
        
        public static string NotEnoughMoneyToProceed {
            get {
                return ResourceManager.GetString("NotEnoughMoneyToProceed", resourceCulture);
            }
        }
        
        public static string NotEnoughMoneyToRepair {
            get {
                return ResourceManager.GetString("NotEnoughMoneyToRepair", resourceCulture);
            }
        }
        
        public static string NotEnoughMoneyToSendLetter {
            get {
                return ResourceManager.GetString("NotEnoughMoneyToSendLetter", resourceCulture);
            }
        }
        
        public static string NotEnteredTheGame {
            get {
                return ResourceManager.GetString("NotEnteredTheGame", resourceCulture);
            }
        }
        
        public static string NoWarehouseNpcFound {
            get {
                return ResourceManager.GetString("NoWarehouseNpcFound", resourceCulture);
            }
        }
        
        public static string NpcIsNotMerchant {
            get {
                return ResourceManager.GetString("NpcIsNotMerchant", resourceCulture);
            }
        }
        
        public static string NpcNotFoundById {
            get {
                return ResourceManager.GetString("NpcNotFoundById", resourceCulture);
            }
        }
        
        public static string NpcRemovedById {
            get {
                return ResourceManager.GetString("NpcRemovedById", resourceCulture);
            }
        }
        
        public static string OnlineCountInfo {
            get {
                return ResourceManager.GetString("OnlineCountInfo", resourceCulture);
            }
        }
        
        public static string OpenStorePlayerNotFound {
            get {
                return ResourceManager.GetString("OpenStorePlayerNotFound", resourceCulture);
            }
        }
        
        public static string OtherPlayerAlreadyInDuel {
            get {
                return ResourceManager.GetString("OtherPlayerAlreadyInDuel", resourceCulture);
            }
        }
        
        public static string PartyNotPossibleDuringEvent {
            get {
                return ResourceManager.GetString("PartyNotPossibleDuringEvent", resourceCulture);
            }
        }
        
        public static string PickupLimitReached {
            get {
                return ResourceManager.GetString("PickupLimitReached", resourceCulture);
            }
        }
        
        public static string PkClearedResult {
            get {
                return ResourceManager.GetString("PkClearedResult", resourceCulture);
            }
        }
        
        public static string PkClearCommandOnlyForGameMasters {
            get {
                return ResourceManager.GetString("PkClearCommandOnlyForGameMasters", resourceCulture);
            }
        }
        
        public static string PkClearOnlyClearOwnPk {
            get {
                return ResourceManager.GetString("PkClearOnlyClearOwnPk", resourceCulture);
            }
        }
        
        public static string PkClearTargetNotPlayerKiller {
            get {
                return ResourceManager.GetString("PkClearTargetNotPlayerKiller", resourceCulture);
            }
        }
        
        public static string PkClearYouAreNotPlayerKiller {
            get {
                return ResourceManager.GetString("PkClearYouAreNotPlayerKiller", resourceCulture);
            }
        }
        
        public static string PkStatusClearedByGameMaster {
            get {
                return ResourceManager.GetString("PkStatusClearedByGameMaster", resourceCulture);
            }
        }
        
        public static string PlayerEnteredGameMessage {
            get {
                return ResourceManager.GetString("PlayerEnteredGameMessage", resourceCulture);
            }
        }
        
        public static string PlayerIsAlreadyInParty {
            get {
                return ResourceManager.GetString("PlayerIsAlreadyInParty", resourceCulture);
            }
        }
        
        public static string PlayerKillCountMustBePositive {
            get {
                return ResourceManager.GetString("PlayerKillCountMustBePositive", resourceCulture);
            }
        }
        
        public static string PlayerKillLevelRangeError {
            get {
                return ResourceManager.GetString("PlayerKillLevelRangeError", resourceCulture);
            }
        }
        
        public static string PlayerKillStateChangeResult {
            get {
                return ResourceManager.GetString("PlayerKillStateChangeResult", resourceCulture);
            }
        }
        
        public static string PlayerNamesDontMatch {
            get {
                return ResourceManager.GetString("PlayerNamesDontMatch", resourceCulture);
            }
        }
        
        public static string PlayerStoreNotOpen {
            get {
                return ResourceManager.GetString("PlayerStoreNotOpen", resourceCulture);
            }
        }
        
        public static string RequestedLanguageNotFound {
            get {
                return ResourceManager.GetString("RequestedLanguageNotFound", resourceCulture);
            }
        }
        
        public static string RequestedPlayerForParty {
            get {
                return ResourceManager.GetString("RequestedPlayerForParty", resourceCulture);
            }
        }
        
        public static string RequiredArgumentNotUsed {
            get {
                return ResourceManager.GetString("RequiredArgumentNotUsed", resourceCulture);
            }
        }
        
        public static string RequiredLevelForReset {
            get {
                return ResourceManager.GetString("RequiredLevelForReset", resourceCulture);
            }
        }
        
        public static string ResetNotConfigured {
            get {
                return ResourceManager.GetString("ResetNotConfigured", resourceCulture);
            }
        }
        
        public static string ResetNotEnabled {
            get {
                return ResourceManager.GetString("ResetNotEnabled", resourceCulture);
            }
        }
        
        public static string ResetsInfo {
            get {
                return ResourceManager.GetString("ResetsInfo", resourceCulture);
            }
        }
        
        public static string ResetSystemInactive {
            get {
                return ResourceManager.GetString("ResetSystemInactive", resourceCulture);
            }
        }
        
        public static string SelectedItemIsNotStackedJewel {
            get {
                return ResourceManager.GetString("SelectedItemIsNotStackedJewel", resourceCulture);
            }
        }
        
        public static string SelfDefenseDiminishesFormat {
            get {
                return ResourceManager.GetString("SelfDefenseDiminishesFormat", resourceCulture);
            }
        }
        
        public static string SelfDefenseInitiatedFormat {
            get {
                return ResourceManager.GetString("SelfDefenseInitiatedFormat", resourceCulture);
            }
        }
        
        public static string SellerInventoryFull {
            get {
                return ResourceManager.GetString("SellerInventoryFull", resourceCulture);
            }
        }
        
        public static string SetLevelResult {
            get {
                return ResourceManager.GetString("SetLevelResult", resourceCulture);
            }
        }
        
        public static string SetLevelUpPointsResult {
            get {
                return ResourceManager.GetString("SetLevelUpPointsResult", resourceCulture);
            }
        }
        
        public static string SetMasterLevelResult {
            get {
                return ResourceManager.GetString("SetMasterLevelResult", resourceCulture);
            }
        }
        
        public static string SetMasterLevelUpPointsResult {
            get {
                return ResourceManager.GetString("SetMasterLevelUpPointsResult", resourceCulture);
            }
        }
        
        public static string SetMoneyResult {
            get {
                return ResourceManager.GetString("SetMoneyResult", resourceCulture);
            }
        }
        
        public static string SetResetsResult {
            get {
                return ResourceManager.GetString("SetResetsResult", resourceCulture);
            }
        }
        
        public static string SetStatResult {
            get {
                return ResourceManager.GetString("SetStatResult", resourceCulture);
            }
        }
        
        public static string SpeedHackWarning {
            get {
                return ResourceManager.GetString("SpeedHackWarning", resourceCulture);
            }
        }
        
        public static string StackedJewelNotFound {
            get {
                return ResourceManager.GetString("StackedJewelNotFound", resourceCulture);
            }
        }
        
        public static string StatPointInfo {
            get {
                return ResourceManager.GetString("StatPointInfo", resourceCulture);
            }
        }
        
        public static string SummonPartyCanceled {
            get {
                return ResourceManager.GetString("SummonPartyCanceled", resourceCulture);
            }
        }
        
        public static string SummonPartyCountdownFormat {
            get {
                return ResourceManager.GetString("SummonPartyCountdownFormat", resourceCulture);
            }
        }
        
        public static string TalkingNotImplementedFormat {
            get {
                return ResourceManager.GetString("TalkingNotImplementedFormat", resourceCulture);
            }
        }
        
        public static string IllusionTempleRelicPickedUpFormat {
            get {
                return ResourceManager.GetString("IllusionTempleRelicPickedUpFormat", resourceCulture);
            }
        }
        
        public static string IllusionTempleRelicDroppedFormat {
            get {
                return ResourceManager.GetString("IllusionTempleRelicDroppedFormat", resourceCulture);
            }
        }
        
        public static string IllusionTempleScoreFormat {
            get {
                return ResourceManager.GetString("IllusionTempleScoreFormat", resourceCulture);
            }
        }
        
        public static string IllusionTempleStatueSpawnedMessage {
            get {
                return ResourceManager.GetString("IllusionTempleStatueSpawnedMessage", resourceCulture);
            }
        }
        
        public static string MiniGameEnterFailed {
            get {
                return ResourceManager.GetString("MiniGameEnterFailed", resourceCulture);
            }
        }
        
        public static string MiniGameNotConfigured {
            get {
                return ResourceManager.GetString("MiniGameNotConfigured", resourceCulture);
            }
        }
        
        public static string MiniGameCharacterLevelTooLowFormat {
            get {
                return ResourceManager.GetString("MiniGameCharacterLevelTooLowFormat", resourceCulture);
            }
        }
        
        public static string MiniGameCharacterLevelTooHighFormat {
            get {
                return ResourceManager.GetString("MiniGameCharacterLevelTooHighFormat", resourceCulture);
            }
        }
        
        public static string PlayerKillersCantUseNpcShops {
            get {
                return ResourceManager.GetString("PlayerKillersCantUseNpcShops", resourceCulture);
            }
        }
        
        public static string MiniGameTicketRequired {
            get {
                return ResourceManager.GetString("MiniGameTicketRequired", resourceCulture);
            }
        }
        
        public static string MiniGameEntranceFeeRequiredFormat {
            get {
                return ResourceManager.GetString("MiniGameEntranceFeeRequiredFormat", resourceCulture);
            }
        }
        
        public static string MiniGamePlayerKillersCantEnter {
            get {
                return ResourceManager.GetString("MiniGamePlayerKillersCantEnter", resourceCulture);
            }
        }
        
        public static string MiniGameNotDuringGuildWar {
            get {
                return ResourceManager.GetString("MiniGameNotDuringGuildWar", resourceCulture);
            }
        }
        
        public static string MiniGameNotOpenFormat {
            get {
                return ResourceManager.GetString("MiniGameNotOpenFormat", resourceCulture);
            }
        }
        
        public static string IllusionTempleBattleStartedMessage {
            get {
                return ResourceManager.GetString("IllusionTempleBattleStartedMessage", resourceCulture);
            }
        }
        
        public static string TemporaryBanByGameMaster {
            get {
                return ResourceManager.GetString("TemporaryBanByGameMaster", resourceCulture);
            }
        }
        
        public static string TheVaultIsLocked {
            get {
                return ResourceManager.GetString("TheVaultIsLocked", resourceCulture);
            }
        }
        
        public static string TradePartnerNotFound {
            get {
                return ResourceManager.GetString("TradePartnerNotFound", resourceCulture);
            }
        }
        
        public static string UnbanAccountOfCharacterResult {
            get {
                return ResourceManager.GetString("UnbanAccountOfCharacterResult", resourceCulture);
            }
        }
        
        public static string UnbanAccountResult {
            get {
                return ResourceManager.GetString("UnbanAccountResult", resourceCulture);
            }
        }
        
        public static string UncheckTradeAcceptButtonFirst {
            get {
                return ResourceManager.GetString("UncheckTradeAcceptButtonFirst", resourceCulture);
            }
        }
        
        public static string UndefinedGateNpc {
            get {
                return ResourceManager.GetString("UndefinedGateNpc", resourceCulture);
            }
        }
        
        public static string UnexpectedErrorDuringClosingTrade {
            get {
                return ResourceManager.GetString("UnexpectedErrorDuringClosingTrade", resourceCulture);
            }
        }
        
        public static string UnknownAttribute {
            get {
                return ResourceManager.GetString("UnknownAttribute", resourceCulture);
            }
        }
        
        public static string UnknownWarpIndex {
            get {
                return ResourceManager.GetString("UnknownWarpIndex", resourceCulture);
            }
        }
        
        public static string UsingThisItemNotImplemented {
            get {
                return ResourceManager.GetString("UsingThisItemNotImplemented", resourceCulture);
            }
        }
        
        public static string WorldChatMessage {
            get {
                return ResourceManager.GetString("WorldChatMessage", resourceCulture);
            }
        }
        
        public static string WrongSecurityCode {
            get {
                return ResourceManager.GetString("WrongSecurityCode", resourceCulture);
            }
        }
        
        public static string YouAreChatBanned {
            get {
                return ResourceManager.GetString("YouAreChatBanned", resourceCulture);
            }
        }
        
        public static string YouAreNotPartyMaster {
            get {
                return ResourceManager.GetString("YouAreNotPartyMaster", resourceCulture);
            }
        }
        
        public static string YouCantWearThisItem {
            get {
                return ResourceManager.GetString("YouCantWearThisItem", resourceCulture);
            }
        }
        
        public static string YouGotKilledBy {
            get {
                return ResourceManager.GetString("YouGotKilledBy", resourceCulture);
            }
        }
        
        public static string YouLackOfJewels {
            get {
                return ResourceManager.GetString("YouLackOfJewels", resourceCulture);
            }
        }
        
        public static string YourChatBanRemovedByGameMaster {
            get {
                return ResourceManager.GetString("YourChatBanRemovedByGameMaster", resourceCulture);
            }
        }
        
        public static string OfflineLevelingStarted {
            get {
                return ResourceManager.GetString("OfflineLevelingStarted", resourceCulture);
            }
        }
        
        public static string OfflineLevelingFailed {
            get {
                return ResourceManager.GetString("OfflineLevelingFailed", resourceCulture);
            }
        }
        
        public static string OfflineLevelingAlreadyActive {
            get {
                return ResourceManager.GetString("OfflineLevelingAlreadyActive", resourceCulture);
            }
        }
        
        public static string OfflineLevelingMustBeAlive {
            get {
                return ResourceManager.GetString("OfflineLevelingMustBeAlive", resourceCulture);
            }
        }
        
        public static string OfflineLevelingInMiniGame {
            get {
                return ResourceManager.GetString("OfflineLevelingInMiniGame", resourceCulture);
            }
        }
        
        public static string OfflineLevelingNotOnMap {
            get {
                return ResourceManager.GetString("OfflineLevelingNotOnMap", resourceCulture);
            }
        }
        
        public static string OfflineLevelingNoCharacterSelected {
            get {
                return ResourceManager.GetString("OfflineLevelingNoCharacterSelected", resourceCulture);
            }
        }
        
        public static string OfflineLevelingMuHelperNotRunning {
            get {
                return ResourceManager.GetString("OfflineLevelingMuHelperNotRunning", resourceCulture);
            }
        }
        
        public static string StatResetNotEnabled {
            get {
                return ResourceManager.GetString("StatResetNotEnabled", resourceCulture);
            }
        }
        
        public static string StatResetNotConfigured {
            get {
                return ResourceManager.GetString("StatResetNotConfigured", resourceCulture);
            }
        }
        
        public static string RequiredLevelForStatReset {
            get {
                return ResourceManager.GetString("RequiredLevelForStatReset", resourceCulture);
            }
        }
        
        public static string NotEnoughMoneyForStatReset {
            get {
                return ResourceManager.GetString("NotEnoughMoneyForStatReset", resourceCulture);
            }
        }
        
        public static string NotEnoughItemsForStatReset {
            get {
                return ResourceManager.GetString("NotEnoughItemsForStatReset", resourceCulture);
            }
        }
        
        public static string CantResetStatsNotInSafezone {
            get {
                return ResourceManager.GetString("CantResetStatsNotInSafezone", resourceCulture);
            }
        }
        
        public static string CantResetStatsWithOpenedWindows {
            get {
                return ResourceManager.GetString("CantResetStatsWithOpenedWindows", resourceCulture);
            }
        }
        
        public static string StatResetChatCommandDisabled {
            get {
                return ResourceManager.GetString("StatResetChatCommandDisabled", resourceCulture);
            }
        }
        
        public static string StatsResetSuccessfully {
            get {
                return ResourceManager.GetString("StatsResetSuccessfully", resourceCulture);
            }
        }
        
        public static string CharacterNotStrongEnoughMessage {
            get {
                return ResourceManager.GetString("CharacterNotStrongEnoughMessage", resourceCulture);
            }
        }
        
        public static string ItemBoxRequiresLevel {
            get {
                return ResourceManager.GetString("ItemBoxRequiresLevel", resourceCulture);
            }
        }
        
        public static string MossGambleDisabled {
            get {
                return ResourceManager.GetString("MossGambleDisabled", resourceCulture);
            }
        }
        
        public static string MossGambleWon {
            get {
                return ResourceManager.GetString("MossGambleWon", resourceCulture);
            }
        }
        
        public static string SkillLearned {
            get {
                return ResourceManager.GetString("SkillLearned", resourceCulture);
            }
        }
        
        public static string OfflineWhisperStored {
            get {
                return ResourceManager.GetString("OfflineWhisperStored", resourceCulture);
            }
        }
        
        public static string OfflineWhisperReceiverFull {
            get {
                return ResourceManager.GetString("OfflineWhisperReceiverFull", resourceCulture);
            }
        }
        
        public static string OfflineWhisperPrefix {
            get {
                return ResourceManager.GetString("OfflineWhisperPrefix", resourceCulture);
            }
        }
        
        public static string ChatSpamWarning {
            get {
                return ResourceManager.GetString("ChatSpamWarning", resourceCulture);
            }
        }
        
        public static string VipActiveNotice {
            get {
                return ResourceManager.GetString("VipActiveNotice", resourceCulture);
            }
        }
        
        public static string VipExpiringNotice {
            get {
                return ResourceManager.GetString("VipExpiringNotice", resourceCulture);
            }
        }
        
        public static string AtlansNoRiding {
            get {
                return ResourceManager.GetString("AtlansNoRiding", resourceCulture);
            }
        }
        
        public static string GmCommandNotPermitted {
            get {
                return ResourceManager.GetString("GmCommandNotPermitted", resourceCulture);
            }
        }
    }
}

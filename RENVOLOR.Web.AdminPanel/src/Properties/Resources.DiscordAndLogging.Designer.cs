namespace RENVOLOR.Web.AdminPanel.Properties {
    public partial class Resources {
        
        public static string DiscordManagedKey {
            get {
                return ResourceManager.GetString("DiscordManagedKey", resourceCulture);
            }
        }
        
        public static string DiscordMaximumMessageLength {
            get {
                return ResourceManager.GetString("DiscordMaximumMessageLength", resourceCulture);
            }
        }
        
        public static string DiscordMaximumMessagesPerMinute {
            get {
                return ResourceManager.GetString("DiscordMaximumMessagesPerMinute", resourceCulture);
            }
        }
        
        public static string DiscordMaximumQueuedMessages {
            get {
                return ResourceManager.GetString("DiscordMaximumQueuedMessages", resourceCulture);
            }
        }
        
        public static string DiscordMinimum {
            get {
                return ResourceManager.GetString("DiscordMinimum", resourceCulture);
            }
        }
        
        public static string DiscordMode {
            get {
                return ResourceManager.GetString("DiscordMode", resourceCulture);
            }
        }
        
        public static string DiscordModeBot {
            get {
                return ResourceManager.GetString("DiscordModeBot", resourceCulture);
            }
        }
        
        public static string DiscordModeHint {
            get {
                return ResourceManager.GetString("DiscordModeHint", resourceCulture);
            }
        }
        
        public static string DiscordModeWebhooks {
            get {
                return ResourceManager.GetString("DiscordModeWebhooks", resourceCulture);
            }
        }
        
        public static string DiscordNavigationBlocked {
            get {
                return ResourceManager.GetString("DiscordNavigationBlocked", resourceCulture);
            }
        }
        
        public static string DiscordNoDefaultChannel {
            get {
                return ResourceManager.GetString("DiscordNoDefaultChannel", resourceCulture);
            }
        }
        
        public static string DiscordNotAvailable {
            get {
                return ResourceManager.GetString("DiscordNotAvailable", resourceCulture);
            }
        }
        
        public static string DiscordNotConfigured {
            get {
                return ResourceManager.GetString("DiscordNotConfigured", resourceCulture);
            }
        }
        
        public static string DiscordOff {
            get {
                return ResourceManager.GetString("DiscordOff", resourceCulture);
            }
        }
        
        public static string DiscordOpenDeveloperPortal {
            get {
                return ResourceManager.GetString("DiscordOpenDeveloperPortal", resourceCulture);
            }
        }
        
        public static string DiscordOverview {
            get {
                return ResourceManager.GetString("DiscordOverview", resourceCulture);
            }
        }
        
        public static string DiscordProblemIntentNotEnabled {
            get {
                return ResourceManager.GetString("DiscordProblemIntentNotEnabled", resourceCulture);
            }
        }
        
        public static string DiscordProblemStartFailed {
            get {
                return ResourceManager.GetString("DiscordProblemStartFailed", resourceCulture);
            }
        }
        
        public static string DiscordProblemTokenRejected {
            get {
                return ResourceManager.GetString("DiscordProblemTokenRejected", resourceCulture);
            }
        }
        
        public static string DiscordProvisioningChanges {
            get {
                return ResourceManager.GetString("DiscordProvisioningChanges", resourceCulture);
            }
        }
        
        public static string DiscordPublisherActivated {
            get {
                return ResourceManager.GetString("DiscordPublisherActivated", resourceCulture);
            }
        }
        
        public static string DiscordPublisherActive {
            get {
                return ResourceManager.GetString("DiscordPublisherActive", resourceCulture);
            }
        }
        
        public static string DiscordPublisherDeactivated {
            get {
                return ResourceManager.GetString("DiscordPublisherDeactivated", resourceCulture);
            }
        }
        
        public static string DiscordPublisherInactive {
            get {
                return ResourceManager.GetString("DiscordPublisherInactive", resourceCulture);
            }
        }
        
        public static string DiscordPublisherMissing {
            get {
                return ResourceManager.GetString("DiscordPublisherMissing", resourceCulture);
            }
        }
        
        public static string DiscordPublisherStaged {
            get {
                return ResourceManager.GetString("DiscordPublisherStaged", resourceCulture);
            }
        }
        
        public static string DiscordPublisherSwitch {
            get {
                return ResourceManager.GetString("DiscordPublisherSwitch", resourceCulture);
            }
        }
        
        public static string DiscordReadMessages {
            get {
                return ResourceManager.GetString("DiscordReadMessages", resourceCulture);
            }
        }
        
        public static string DiscordReadMessagesHint {
            get {
                return ResourceManager.GetString("DiscordReadMessagesHint", resourceCulture);
            }
        }
        
        public static string DiscordRouteBot {
            get {
                return ResourceManager.GetString("DiscordRouteBot", resourceCulture);
            }
        }
        
        public static string DiscordRouteNone {
            get {
                return ResourceManager.GetString("DiscordRouteNone", resourceCulture);
            }
        }
        
        public static string DiscordRouteWebhook {
            get {
                return ResourceManager.GetString("DiscordRouteWebhook", resourceCulture);
            }
        }
        
        public static string DiscordSaveApply {
            get {
                return ResourceManager.GetString("DiscordSaveApply", resourceCulture);
            }
        }
        
        public static string DiscordSaved {
            get {
                return ResourceManager.GetString("DiscordSaved", resourceCulture);
            }
        }
        
        public static string DiscordSavedConnectionFailed {
            get {
                return ResourceManager.GetString("DiscordSavedConnectionFailed", resourceCulture);
            }
        }
        
        public static string DiscordSaveError {
            get {
                return ResourceManager.GetString("DiscordSaveError", resourceCulture);
            }
        }
        
        public static string DiscordScope_Alliance {
            get {
                return ResourceManager.GetString("DiscordScope_Alliance", resourceCulture);
            }
        }
        
        public static string DiscordScope_Guild {
            get {
                return ResourceManager.GetString("DiscordScope_Guild", resourceCulture);
            }
        }
        
        public static string DiscordSecretSet {
            get {
                return ResourceManager.GetString("DiscordSecretSet", resourceCulture);
            }
        }
        
        public static string DiscordSecretStaged {
            get {
                return ResourceManager.GetString("DiscordSecretStaged", resourceCulture);
            }
        }
        
        public static string DiscordServer {
            get {
                return ResourceManager.GetString("DiscordServer", resourceCulture);
            }
        }
        
        public static string DiscordServerId {
            get {
                return ResourceManager.GetString("DiscordServerId", resourceCulture);
            }
        }
        
        public static string DiscordServerIdHint {
            get {
                return ResourceManager.GetString("DiscordServerIdHint", resourceCulture);
            }
        }
        
        public static string DiscordServerNone {
            get {
                return ResourceManager.GetString("DiscordServerNone", resourceCulture);
            }
        }
        
        public static string DiscordSettingsError {
            get {
                return ResourceManager.GetString("DiscordSettingsError", resourceCulture);
            }
        }
        
        public static string DiscordSetUpAdopted {
            get {
                return ResourceManager.GetString("DiscordSetUpAdopted", resourceCulture);
            }
        }
        
        public static string DiscordSetUpCreated {
            get {
                return ResourceManager.GetString("DiscordSetUpCreated", resourceCulture);
            }
        }
        
        public static string DiscordSetUpFailed {
            get {
                return ResourceManager.GetString("DiscordSetUpFailed", resourceCulture);
            }
        }
        
        public static string DiscordSetUpPublic {
            get {
                return ResourceManager.GetString("DiscordSetUpPublic", resourceCulture);
            }
        }
        
        public static string DiscordSetUpRoleHint {
            get {
                return ResourceManager.GetString("DiscordSetUpRoleHint", resourceCulture);
            }
        }
        
        public static string DiscordSetUpServer {
            get {
                return ResourceManager.GetString("DiscordSetUpServer", resourceCulture);
            }
        }
        
        public static string DiscordSetUpServerNeedsBot {
            get {
                return ResourceManager.GetString("DiscordSetUpServerNeedsBot", resourceCulture);
            }
        }
        
        public static string DiscordSetUpServerText {
            get {
                return ResourceManager.GetString("DiscordSetUpServerText", resourceCulture);
            }
        }
        
        public static string DiscordShowWebhookFallbacks {
            get {
                return ResourceManager.GetString("DiscordShowWebhookFallbacks", resourceCulture);
            }
        }
        
        public static string DiscordSkipBot {
            get {
                return ResourceManager.GetString("DiscordSkipBot", resourceCulture);
            }
        }
        
        public static string DiscordSourceEvents {
            get {
                return ResourceManager.GetString("DiscordSourceEvents", resourceCulture);
            }
        }
        
        public static string DiscordStaffPrivacy {
            get {
                return ResourceManager.GetString("DiscordStaffPrivacy", resourceCulture);
            }
        }
        
        public static string DiscordStatus {
            get {
                return ResourceManager.GetString("DiscordStatus", resourceCulture);
            }
        }
        
        public static string DiscordStatusChannelId {
            get {
                return ResourceManager.GetString("DiscordStatusChannelId", resourceCulture);
            }
        }
        
        public static string DiscordStatusConnected {
            get {
                return ResourceManager.GetString("DiscordStatusConnected", resourceCulture);
            }
        }
        
        public static string DiscordStatusConnecting {
            get {
                return ResourceManager.GetString("DiscordStatusConnecting", resourceCulture);
            }
        }
        
        public static string DiscordStatusNotConfigured {
            get {
                return ResourceManager.GetString("DiscordStatusNotConfigured", resourceCulture);
            }
        }
        
        public static string DiscordStatusStopped {
            get {
                return ResourceManager.GetString("DiscordStatusStopped", resourceCulture);
            }
        }
        
        public static string DiscordStatusUpdateInterval {
            get {
                return ResourceManager.GetString("DiscordStatusUpdateInterval", resourceCulture);
            }
        }
        
        public static string DiscordStep1Text {
            get {
                return ResourceManager.GetString("DiscordStep1Text", resourceCulture);
            }
        }
        
        public static string DiscordStep1Title {
            get {
                return ResourceManager.GetString("DiscordStep1Title", resourceCulture);
            }
        }
        
        public static string DiscordStep2Text {
            get {
                return ResourceManager.GetString("DiscordStep2Text", resourceCulture);
            }
        }
        
        public static string DiscordStep2Title {
            get {
                return ResourceManager.GetString("DiscordStep2Title", resourceCulture);
            }
        }
        
        public static string DiscordStep3Text {
            get {
                return ResourceManager.GetString("DiscordStep3Text", resourceCulture);
            }
        }
        
        public static string DiscordStep3Title {
            get {
                return ResourceManager.GetString("DiscordStep3Title", resourceCulture);
            }
        }
        
        public static string DiscordStep4Text {
            get {
                return ResourceManager.GetString("DiscordStep4Text", resourceCulture);
            }
        }
        
        public static string DiscordStep4Title {
            get {
                return ResourceManager.GetString("DiscordStep4Title", resourceCulture);
            }
        }
        
        public static string DiscordStep4WebhookFallbackText {
            get {
                return ResourceManager.GetString("DiscordStep4WebhookFallbackText", resourceCulture);
            }
        }
        
        public static string DiscordStep4WebhookText {
            get {
                return ResourceManager.GetString("DiscordStep4WebhookText", resourceCulture);
            }
        }
        
        public static string DiscordStep5Text {
            get {
                return ResourceManager.GetString("DiscordStep5Text", resourceCulture);
            }
        }
        
        public static string DiscordStep5Title {
            get {
                return ResourceManager.GetString("DiscordStep5Title", resourceCulture);
            }
        }
        
        public static string DiscordStep6Title {
            get {
                return ResourceManager.GetString("DiscordStep6Title", resourceCulture);
            }
        }
        
        public static string DiscordStepDone {
            get {
                return ResourceManager.GetString("DiscordStepDone", resourceCulture);
            }
        }
        
        public static string DiscordStepProblem {
            get {
                return ResourceManager.GetString("DiscordStepProblem", resourceCulture);
            }
        }
        
        public static string DiscordTest {
            get {
                return ResourceManager.GetString("DiscordTest", resourceCulture);
            }
        }
        
        public static string DiscordTest_ChannelUnavailable {
            get {
                return ResourceManager.GetString("DiscordTest_ChannelUnavailable", resourceCulture);
            }
        }
        
        public static string LeaderboardBestScore {
            get {
                return ResourceManager.GetString("LeaderboardBestScore", resourceCulture);
            }
        }
        
        public static string LeaderboardGames {
            get {
                return ResourceManager.GetString("LeaderboardGames", resourceCulture);
            }
        }
        
        public static string LeaderboardNoEntries {
            get {
                return ResourceManager.GetString("LeaderboardNoEntries", resourceCulture);
            }
        }
        
        public static string LeaderboardPeriod {
            get {
                return ResourceManager.GetString("LeaderboardPeriod", resourceCulture);
            }
        }
        
        public static string LeaderboardPeriodAllTime {
            get {
                return ResourceManager.GetString("LeaderboardPeriodAllTime", resourceCulture);
            }
        }
        
        public static string LeaderboardPeriodLast30Days {
            get {
                return ResourceManager.GetString("LeaderboardPeriodLast30Days", resourceCulture);
            }
        }
        
        public static string LeaderboardPeriodLast7Days {
            get {
                return ResourceManager.GetString("LeaderboardPeriodLast7Days", resourceCulture);
            }
        }
        
        public static string Leaderboards {
            get {
                return ResourceManager.GetString("Leaderboards", resourceCulture);
            }
        }
        
        public static string LeaderboardsDescription {
            get {
                return ResourceManager.GetString("LeaderboardsDescription", resourceCulture);
            }
        }
        
        public static string LeaderboardsNoMiniGames {
            get {
                return ResourceManager.GetString("LeaderboardsNoMiniGames", resourceCulture);
            }
        }
        
        public static string LeaderboardTotalScore {
            get {
                return ResourceManager.GetString("LeaderboardTotalScore", resourceCulture);
            }
        }
        
        public static string DiscordTest_Failed {
            get {
                return ResourceManager.GetString("DiscordTest_Failed", resourceCulture);
            }
        }
        
        public static string DiscordTest_MissingPermissions {
            get {
                return ResourceManager.GetString("DiscordTest_MissingPermissions", resourceCulture);
            }
        }
        
        public static string DiscordTest_NoChannel {
            get {
                return ResourceManager.GetString("DiscordTest_NoChannel", resourceCulture);
            }
        }
        
        public static string DiscordTest_SentByBot {
            get {
                return ResourceManager.GetString("DiscordTest_SentByBot", resourceCulture);
            }
        }
        
        public static string DiscordTest_SentByWebhook {
            get {
                return ResourceManager.GetString("DiscordTest_SentByWebhook", resourceCulture);
            }
        }
        
        public static string DiscordTest_WebhookInvalid {
            get {
                return ResourceManager.GetString("DiscordTest_WebhookInvalid", resourceCulture);
            }
        }
        
        public static string DiscordTestAll {
            get {
                return ResourceManager.GetString("DiscordTestAll", resourceCulture);
            }
        }
        
        public static string DiscordTestHint {
            get {
                return ResourceManager.GetString("DiscordTestHint", resourceCulture);
            }
        }
        
        public static string DiscordToken {
            get {
                return ResourceManager.GetString("DiscordToken", resourceCulture);
            }
        }
        
        public static string DiscordUnbindChat {
            get {
                return ResourceManager.GetString("DiscordUnbindChat", resourceCulture);
            }
        }
        
        public static string DiscordUnsavedChanges {
            get {
                return ResourceManager.GetString("DiscordUnsavedChanges", resourceCulture);
            }
        }
        
        public static string DiscordWebhooksModeReady {
            get {
                return ResourceManager.GetString("DiscordWebhooksModeReady", resourceCulture);
            }
        }
        
        public static string DiscordWebhooksOnly {
            get {
                return ResourceManager.GetString("DiscordWebhooksOnly", resourceCulture);
            }
        }
        
        public static string DiscordWebhookUrl {
            get {
                return ResourceManager.GetString("DiscordWebhookUrl", resourceCulture);
            }
        }
        
        public static string DownloadArchivedSession {
            get {
                return ResourceManager.GetString("DownloadArchivedSession", resourceCulture);
            }
        }
        
        public static string DownloadAsJson {
            get {
                return ResourceManager.GetString("DownloadAsJson", resourceCulture);
            }
        }
        
        public static string DownloadFile {
            get {
                return ResourceManager.GetString("DownloadFile", resourceCulture);
            }
        }
        
        public static string DropEffect {
            get {
                return ResourceManager.GetString("DropEffect", resourceCulture);
            }
        }
        
        public static string DropItemGroups {
            get {
                return ResourceManager.GetString("DropItemGroups", resourceCulture);
            }
        }
        
        public static string DropItemGroupStillUsed {
            get {
                return ResourceManager.GetString("DropItemGroupStillUsed", resourceCulture);
            }
        }
        
        public static string DropLevel {
            get {
                return ResourceManager.GetString("DropLevel", resourceCulture);
            }
        }
        
        public static string DropLevelHint {
            get {
                return ResourceManager.GetString("DropLevelHint", resourceCulture);
            }
        }
        
        public static string DropsFromMonsters {
            get {
                return ResourceManager.GetString("DropsFromMonsters", resourceCulture);
            }
        }
        
        public static string Duplicate {
            get {
                return ResourceManager.GetString("Duplicate", resourceCulture);
            }
        }
        
        public static string DuplicatedSuccessfully {
            get {
                return ResourceManager.GetString("DuplicatedSuccessfully", resourceCulture);
            }
        }
        
        public static string DuplicateEntry {
            get {
                return ResourceManager.GetString("DuplicateEntry", resourceCulture);
            }
        }
        
        public static string Edit {
            get {
                return ResourceManager.GetString("Edit", resourceCulture);
            }
        }
        
        public static string EditDetails {
            get {
                return ResourceManager.GetString("EditDetails", resourceCulture);
            }
        }
        
        public static string EditorContextChanged {
            get {
                return ResourceManager.GetString("EditorContextChanged", resourceCulture);
            }
        }
        
        public static string EmptyValue {
            get {
                return ResourceManager.GetString("EmptyValue", resourceCulture);
            }
        }
        
        public static string Enable {
            get {
                return ResourceManager.GetString("Enable", resourceCulture);
            }
        }
        
        public static string Enabled {
            get {
                return ResourceManager.GetString("Enabled", resourceCulture);
            }
        }
        
        public static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
        
        public static string ErrorDuplicating {
            get {
                return ResourceManager.GetString("ErrorDuplicating", resourceCulture);
            }
        }
        
        public static string ExcellentItemDropLevelDelta {
            get {
                return ResourceManager.GetString("ExcellentItemDropLevelDelta", resourceCulture);
            }
        }
        
        public static string ExcellentItemDropLevelDeltaHint {
            get {
                return ResourceManager.GetString("ExcellentItemDropLevelDeltaHint", resourceCulture);
            }
        }
        
        public static string ExportJsonBackup {
            get {
                return ResourceManager.GetString("ExportJsonBackup", resourceCulture);
            }
        }
        
        public static string ExportSnapshot {
            get {
                return ResourceManager.GetString("ExportSnapshot", resourceCulture);
            }
        }
        
        public static string ExtensionPoint {
            get {
                return ResourceManager.GetString("ExtensionPoint", resourceCulture);
            }
        }
        
        public static string ExternalLinkCharacter {
            get {
                return ResourceManager.GetString("ExternalLinkCharacter", resourceCulture);
            }
        }
        
        public static string ExternalLinkLinkedAt {
            get {
                return ResourceManager.GetString("ExternalLinkLinkedAt", resourceCulture);
            }
        }
        
        public static string ExternalLinkPending {
            get {
                return ResourceManager.GetString("ExternalLinkPending", resourceCulture);
            }
        }
        
        public static string ExternalLinkRemoved {
            get {
                return ResourceManager.GetString("ExternalLinkRemoved", resourceCulture);
            }
        }
        
        public static string ExternalLinks {
            get {
                return ResourceManager.GetString("ExternalLinks", resourceCulture);
            }
        }
        
        public static string ExternalLinksAccountNotFound {
            get {
                return ResourceManager.GetString("ExternalLinksAccountNotFound", resourceCulture);
            }
        }
        
        public static string ExternalLinksDescription {
            get {
                return ResourceManager.GetString("ExternalLinksDescription", resourceCulture);
            }
        }
        
        public static string ExternalLinkService {
            get {
                return ResourceManager.GetString("ExternalLinkService", resourceCulture);
            }
        }
        
        public static string ExternalLinksNone {
            get {
                return ResourceManager.GetString("ExternalLinksNone", resourceCulture);
            }
        }
        
        public static string ExternalLinksOf {
            get {
                return ResourceManager.GetString("ExternalLinksOf", resourceCulture);
            }
        }
        
        public static string ExternalLinkUser {
            get {
                return ResourceManager.GetString("ExternalLinkUser", resourceCulture);
            }
        }
        
        public static string ExtractedInformation {
            get {
                return ResourceManager.GetString("ExtractedInformation", resourceCulture);
            }
        }
        
        public static string FailedByUninitializedContext {
            get {
                return ResourceManager.GetString("FailedByUninitializedContext", resourceCulture);
            }
        }
        
        public static string FailedToClone {
            get {
                return ResourceManager.GetString("FailedToClone", resourceCulture);
            }
        }
        
        public static string FileName {
            get {
                return ResourceManager.GetString("FileName", resourceCulture);
            }
        }
        
        public static string FilterLogEntries {
            get {
                return ResourceManager.GetString("FilterLogEntries", resourceCulture);
            }
        }
        
        public static string FilterPackets {
            get {
                return ResourceManager.GetString("FilterPackets", resourceCulture);
            }
        }
        
        public static string FinishedHaveFun {
            get {
                return ResourceManager.GetString("FinishedHaveFun", resourceCulture);
            }
        }
        
        public static string FirstCloseAllConnectionsToTheServer {
            get {
                return ResourceManager.GetString("FirstCloseAllConnectionsToTheServer", resourceCulture);
            }
        }
        
        public static string FollowNewPackets {
            get {
                return ResourceManager.GetString("FollowNewPackets", resourceCulture);
            }
        }
        
        public static string FollowNewPacketsHint {
            get {
                return ResourceManager.GetString("FollowNewPacketsHint", resourceCulture);
            }
        }
        
        public static string FullConfiguration {
            get {
                return ResourceManager.GetString("FullConfiguration", resourceCulture);
            }
        }
        
        public static string GameClients {
            get {
                return ResourceManager.GetString("GameClients", resourceCulture);
            }
        }
        
        public static string GameConfiguration {
            get {
                return ResourceManager.GetString("GameConfiguration", resourceCulture);
            }
        }
        
        public static string GameMap {
            get {
                return ResourceManager.GetString("GameMap", resourceCulture);
            }
        }
        
        public static string GameMaps {
            get {
                return ResourceManager.GetString("GameMaps", resourceCulture);
            }
        }
        
        public static string GameServer {
            get {
                return ResourceManager.GetString("GameServer", resourceCulture);
            }
        }
        
        public static string GameServerConfigurationSavedInfo {
            get {
                return ResourceManager.GetString("GameServerConfigurationSavedInfo", resourceCulture);
            }
        }
        
        public static string GameServerCount {
            get {
                return ResourceManager.GetString("GameServerCount", resourceCulture);
            }
        }
        
        public static string GameVersionFormat {
            get {
                return ResourceManager.GetString("GameVersionFormat", resourceCulture);
            }
        }
        
        public static string GameVersionUnknown {
            get {
                return ResourceManager.GetString("GameVersionUnknown", resourceCulture);
            }
        }
        
        public static string General {
            get {
                return ResourceManager.GetString("General", resourceCulture);
            }
        }
        
        public static string GeneralDropSettings {
            get {
                return ResourceManager.GetString("GeneralDropSettings", resourceCulture);
            }
        }
        
        public static string GenerateNewRecoveryCodes {
            get {
                return ResourceManager.GetString("GenerateNewRecoveryCodes", resourceCulture);
            }
        }
        
        public static string GlobalMessage {
            get {
                return ResourceManager.GetString("GlobalMessage", resourceCulture);
            }
        }
        
        public static string GlobalMessageNoTarget {
            get {
                return ResourceManager.GetString("GlobalMessageNoTarget", resourceCulture);
            }
        }
        
        public static string GlobalMessageSendFailed {
            get {
                return ResourceManager.GetString("GlobalMessageSendFailed", resourceCulture);
            }
        }
        
        public static string GlobalMessageSent {
            get {
                return ResourceManager.GetString("GlobalMessageSent", resourceCulture);
            }
        }
        
        public static string GuaranteedDrops {
            get {
                return ResourceManager.GetString("GuaranteedDrops", resourceCulture);
            }
        }
        
        public static string Guild {
            get {
                return ResourceManager.GetString("Guild", resourceCulture);
            }
        }
        
        public static string GuildNotFound {
            get {
                return ResourceManager.GetString("GuildNotFound", resourceCulture);
            }
        }
        
        public static string Guilds {
            get {
                return ResourceManager.GetString("Guilds", resourceCulture);
            }
        }
        
        public static string HideEntryForm {
            get {
                return ResourceManager.GetString("HideEntryForm", resourceCulture);
            }
        }
        
        public static string Home {
            get {
                return ResourceManager.GetString("Home", resourceCulture);
            }
        }
        
        public static string HowManyGameServersQuestion {
            get {
                return ResourceManager.GetString("HowManyGameServersQuestion", resourceCulture);
            }
        }
        
        public static string ImportingBackupPleaseWait {
            get {
                return ResourceManager.GetString("ImportingBackupPleaseWait", resourceCulture);
            }
        }
        
        public static string ImportJsonBackup {
            get {
                return ResourceManager.GetString("ImportJsonBackup", resourceCulture);
            }
        }
        
        public static string IncludeAccounts {
            get {
                return ResourceManager.GetString("IncludeAccounts", resourceCulture);
            }
        }
        
        public static string InitializedGameVersion {
            get {
                return ResourceManager.GetString("InitializedGameVersion", resourceCulture);
            }
        }
        
        public static string InitializingConnectServerInfo {
            get {
                return ResourceManager.GetString("InitializingConnectServerInfo", resourceCulture);
            }
        }
        
        public static string InitializingGameServerInfo {
            get {
                return ResourceManager.GetString("InitializingGameServerInfo", resourceCulture);
            }
        }
        
        public static string Inspect {
            get {
                return ResourceManager.GetString("Inspect", resourceCulture);
            }
        }
        
        public static string InstalledOn {
            get {
                return ResourceManager.GetString("InstalledOn", resourceCulture);
            }
        }
        
        public static string InstallingPleaseWait {
            get {
                return ResourceManager.GetString("InstallingPleaseWait", resourceCulture);
            }
        }
        
        public static string IntroducedIn {
            get {
                return ResourceManager.GetString("IntroducedIn", resourceCulture);
            }
        }
        
        public static string InvalidCloneMethod {
            get {
                return ResourceManager.GetString("InvalidCloneMethod", resourceCulture);
            }
        }
        
        public static string InvalidCredentials {
            get {
                return ResourceManager.GetString("InvalidCredentials", resourceCulture);
            }
        }
        
        public static string InvalidTwoFactorCode {
            get {
                return ResourceManager.GetString("InvalidTwoFactorCode", resourceCulture);
            }
        }
        
        public static string Item {
            get {
                return ResourceManager.GetString("Item", resourceCulture);
            }
        }
        
        public static string ItemBoxDrops {
            get {
                return ResourceManager.GetString("ItemBoxDrops", resourceCulture);
            }
        }
        
        public static string ItemBoxDropsDescription {
            get {
                return ResourceManager.GetString("ItemBoxDropsDescription", resourceCulture);
            }
        }
        
        public static string ItemDropDurationSeconds {
            get {
                return ResourceManager.GetString("ItemDropDurationSeconds", resourceCulture);
            }
        }
        
        public static string MoneyDropDurationSeconds {
            get {
                return ResourceManager.GetString("MoneyDropDurationSeconds", resourceCulture);
            }
        }
        
        public static string ItemDrops {
            get {
                return ResourceManager.GetString("ItemDrops", resourceCulture);
            }
        }
        
        public static string ItemDropsPageDescription {
            get {
                return ResourceManager.GetString("ItemDropsPageDescription", resourceCulture);
            }
        }
        
        public static string ItemLevel {
            get {
                return ResourceManager.GetString("ItemLevel", resourceCulture);
            }
        }
        
        public static string ItemLevelHint {
            get {
                return ResourceManager.GetString("ItemLevelHint", resourceCulture);
            }
        }
        
        public static string ItemOption {
            get {
                return ResourceManager.GetString("ItemOption", resourceCulture);
            }
        }
        
        public static string ItemOptionDropChances {
            get {
                return ResourceManager.GetString("ItemOptionDropChances", resourceCulture);
            }
        }
        
        public static string ItemOptionDropChancesDescription {
            get {
                return ResourceManager.GetString("ItemOptionDropChancesDescription", resourceCulture);
            }
        }
        
        public static string Items {
            get {
                return ResourceManager.GetString("Items", resourceCulture);
            }
        }
        
        public static string ItemType {
            get {
                return ResourceManager.GetString("ItemType", resourceCulture);
            }
        }
        
        public static string JewelMixes {
            get {
                return ResourceManager.GetString("JewelMixes", resourceCulture);
            }
        }
        
        public static string JsonBackup {
            get {
                return ResourceManager.GetString("JsonBackup", resourceCulture);
            }
        }
        
        public static string LastLogin {
            get {
                return ResourceManager.GetString("LastLogin", resourceCulture);
            }
        }
        
        public static string LastUpdate {
            get {
                return ResourceManager.GetString("LastUpdate", resourceCulture);
            }
        }
        
        public static string Level {
            get {
                return ResourceManager.GetString("Level", resourceCulture);
            }
        }
        
        public static string LinkBuiltInCaptions {
            get {
                return ResourceManager.GetString("LinkBuiltInCaptions", resourceCulture);
            }
        }
        
        public static string LinkBuiltInCaptionsDescription {
            get {
                return ResourceManager.GetString("LinkBuiltInCaptionsDescription", resourceCulture);
            }
        }
        
        public static string LinkedBuiltInCaptions {
            get {
                return ResourceManager.GetString("LinkedBuiltInCaptions", resourceCulture);
            }
        }
        
        public static string LinkingBuiltInCaptions {
            get {
                return ResourceManager.GetString("LinkingBuiltInCaptions", resourceCulture);
            }
        }
        
        public static string Live {
            get {
                return ResourceManager.GetString("Live", resourceCulture);
            }
        }
        
        public static string LiveMap {
            get {
                return ResourceManager.GetString("LiveMap", resourceCulture);
            }
        }
        
        public static string Help {
            get {
                return ResourceManager.GetString("Help", resourceCulture);
            }
        }
        
        public static string Loading {
            get {
                return ResourceManager.GetString("Loading", resourceCulture);
            }
        }
        
        public static string LoadingErrorCheckLog {
            get {
                return ResourceManager.GetString("LoadingErrorCheckLog", resourceCulture);
            }
        }
        
        public static string LogFiles {
            get {
                return ResourceManager.GetString("LogFiles", resourceCulture);
            }
        }
        
        public static string LoggingConfiguration {
            get {
                return ResourceManager.GetString("LoggingConfiguration", resourceCulture);
            }
        }
        
        public static string LoggingConfigurationDescription {
            get {
                return ResourceManager.GetString("LoggingConfigurationDescription", resourceCulture);
            }
        }
        
        public static string LoggingConfigurationInvalidJson {
            get {
                return ResourceManager.GetString("LoggingConfigurationInvalidJson", resourceCulture);
            }
        }
        
        public static string LoggingConfigurationLoadError {
            get {
                return ResourceManager.GetString("LoggingConfigurationLoadError", resourceCulture);
            }
        }
        
        public static string LoggingConfigurationNotAvailable {
            get {
                return ResourceManager.GetString("LoggingConfigurationNotAvailable", resourceCulture);
            }
        }
        
        public static string LoggingConfigurationSaved {
            get {
                return ResourceManager.GetString("LoggingConfigurationSaved", resourceCulture);
            }
        }
        
        public static string LoggingConfigurationSaveError {
            get {
                return ResourceManager.GetString("LoggingConfigurationSaveError", resourceCulture);
            }
        }
        
        public static string Login {
            get {
                return ResourceManager.GetString("Login", resourceCulture);
            }
        }
        
        public static string LoginName {
            get {
                return ResourceManager.GetString("LoginName", resourceCulture);
            }
        }
        
        public static string LogLevelOverrides {
            get {
                return ResourceManager.GetString("LogLevelOverrides", resourceCulture);
            }
        }
        
        public static string LogLevelOverridesDescription {
            get {
                return ResourceManager.GetString("LogLevelOverridesDescription", resourceCulture);
            }
        }
        
        public static string LogLevelOverridesInvalid {
            get {
                return ResourceManager.GetString("LogLevelOverridesInvalid", resourceCulture);
            }
        }
        
        public static string LogLevels {
            get {
                return ResourceManager.GetString("LogLevels", resourceCulture);
            }
        }
    }
}

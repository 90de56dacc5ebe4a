#pragma warning disable 1591

namespace RENVOLOR.Web.AdminPanel.Properties {
    
    public partial class Resources {
        
        public static string CastleSiegeHitPoints {
            get {
                return ResourceManager.GetString("CastleSiegeHitPoints", resourceCulture);
            }
        }
        
        public static string CastleSiegeHuntFee {
            get {
                return ResourceManager.GetString("CastleSiegeHuntFee", resourceCulture);
            }
        }
        
        public static string CastleSiegeInstance {
            get {
                return ResourceManager.GetString("CastleSiegeInstance", resourceCulture);
            }
        }
        
        public static string CastleSiegeLandOfTrialsFee {
            get {
                return ResourceManager.GetString("CastleSiegeLandOfTrialsFee", resourceCulture);
            }
        }
        
        public static string CastleSiegeLife {
            get {
                return ResourceManager.GetString("CastleSiegeLife", resourceCulture);
            }
        }
        
        public static string CastleSiegeManualRefreshHint {
            get {
                return ResourceManager.GetString("CastleSiegeManualRefreshHint", resourceCulture);
            }
        }
        
        public static string CastleSiegeMarks {
            get {
                return ResourceManager.GetString("CastleSiegeMarks", resourceCulture);
            }
        }
        
        public static string CastleSiegeMonster {
            get {
                return ResourceManager.GetString("CastleSiegeMonster", resourceCulture);
            }
        }
        
        public static string CastleSiegeName {
            get {
                return ResourceManager.GetString("CastleSiegeName", resourceCulture);
            }
        }
        
        public static string CastleSiegeNoRegisteredGuilds {
            get {
                return ResourceManager.GetString("CastleSiegeNoRegisteredGuilds", resourceCulture);
            }
        }
        
        public static string CastleSiegeNpcStatus {
            get {
                return ResourceManager.GetString("CastleSiegeNpcStatus", resourceCulture);
            }
        }
        
        public static string CastleSiegeOwner {
            get {
                return ResourceManager.GetString("CastleSiegeOwner", resourceCulture);
            }
        }
        
        public static string CastleSiegeOwnerUpdated {
            get {
                return ResourceManager.GetString("CastleSiegeOwnerUpdated", resourceCulture);
            }
        }
        
        public static string CastleSiegePersistent {
            get {
                return ResourceManager.GetString("CastleSiegePersistent", resourceCulture);
            }
        }
        
        public static string CastleSiegePersonalStoreTax {
            get {
                return ResourceManager.GetString("CastleSiegePersonalStoreTax", resourceCulture);
            }
        }
        
        public static string CastleSiegeRegeneration {
            get {
                return ResourceManager.GetString("CastleSiegeRegeneration", resourceCulture);
            }
        }
        
        public static string CastleSiegeRegisteredGuilds {
            get {
                return ResourceManager.GetString("CastleSiegeRegisteredGuilds", resourceCulture);
            }
        }
        
        public static string CastleSiegeRegistrationOrder {
            get {
                return ResourceManager.GetString("CastleSiegeRegistrationOrder", resourceCulture);
            }
        }
        
        public static string CastleSiegeRegistrationRemoved {
            get {
                return ResourceManager.GetString("CastleSiegeRegistrationRemoved", resourceCulture);
            }
        }
        
        public static string CastleSiegeRegistrations {
            get {
                return ResourceManager.GetString("CastleSiegeRegistrations", resourceCulture);
            }
        }
        
        public static string CastleSiegeResetCycle {
            get {
                return ResourceManager.GetString("CastleSiegeResetCycle", resourceCulture);
            }
        }
        
        public static string CastleSiegeSaveTaxes {
            get {
                return ResourceManager.GetString("CastleSiegeSaveTaxes", resourceCulture);
            }
        }
        
        public static string CastleSiegeStartedUtc {
            get {
                return ResourceManager.GetString("CastleSiegeStartedUtc", resourceCulture);
            }
        }
        
        public static string CastleSiegeState {
            get {
                return ResourceManager.GetString("CastleSiegeState", resourceCulture);
            }
        }
        
        public static string CastleSiegeStateAndOwner {
            get {
                return ResourceManager.GetString("CastleSiegeStateAndOwner", resourceCulture);
            }
        }
        
        public static string CastleSiegeStateScheduled {
            get {
                return ResourceManager.GetString("CastleSiegeStateScheduled", resourceCulture);
            }
        }
        
        public static string CastleSiegeStatus {
            get {
                return ResourceManager.GetString("CastleSiegeStatus", resourceCulture);
            }
        }
        
        public static string CastleSiegeStoreTaxPercent {
            get {
                return ResourceManager.GetString("CastleSiegeStoreTaxPercent", resourceCulture);
            }
        }
        
        public static string CastleSiegeTaxesAndTribute {
            get {
                return ResourceManager.GetString("CastleSiegeTaxesAndTribute", resourceCulture);
            }
        }
        
        public static string CastleSiegeTaxesUpdated {
            get {
                return ResourceManager.GetString("CastleSiegeTaxesUpdated", resourceCulture);
            }
        }
        
        public static string CastleSiegeTribute {
            get {
                return ResourceManager.GetString("CastleSiegeTribute", resourceCulture);
            }
        }
        
        public static string CastleSiegeTributeCleared {
            get {
                return ResourceManager.GetString("CastleSiegeTributeCleared", resourceCulture);
            }
        }
        
        public static string CastleSiegeUnoccupied {
            get {
                return ResourceManager.GetString("CastleSiegeUnoccupied", resourceCulture);
            }
        }
        
        public static string ChanceHint {
            get {
                return ResourceManager.GetString("ChanceHint", resourceCulture);
            }
        }
        
        public static string ChancePercent {
            get {
                return ResourceManager.GetString("ChancePercent", resourceCulture);
            }
        }
        
        public static string ChangePassword {
            get {
                return ResourceManager.GetString("ChangePassword", resourceCulture);
            }
        }
        
        public static string Character {
            get {
                return ResourceManager.GetString("Character", resourceCulture);
            }
        }
        
        public static string CharacterClass {
            get {
                return ResourceManager.GetString("CharacterClass", resourceCulture);
            }
        }
        
        public static string CharacterClasses {
            get {
                return ResourceManager.GetString("CharacterClasses", resourceCulture);
            }
        }
        
        public static string ChatCommands {
            get {
                return ResourceManager.GetString("ChatCommands", resourceCulture);
            }
        }
        
        public static string ChatServer {
            get {
                return ResourceManager.GetString("ChatServer", resourceCulture);
            }
        }
        
        public static string ClearPackets {
            get {
                return ResourceManager.GetString("ClearPackets", resourceCulture);
            }
        }
        
        public static string Close {
            get {
                return ResourceManager.GetString("Close", resourceCulture);
            }
        }
        
        public static string CommandColumn {
            get {
                return ResourceManager.GetString("CommandColumn", resourceCulture);
            }
        }
        
        public static string CommandDescription {
            get {
                return ResourceManager.GetString("CommandDescription", resourceCulture);
            }
        }
        
        public static string CommandUsage {
            get {
                return ResourceManager.GetString("CommandUsage", resourceCulture);
            }
        }
        
        public static string ConfigurationEntryName {
            get {
                return ResourceManager.GetString("ConfigurationEntryName", resourceCulture);
            }
        }
        
        public static string ConfirmDelete {
            get {
                return ResourceManager.GetString("ConfirmDelete", resourceCulture);
            }
        }
        
        public static string ConfirmDeleteEntry {
            get {
                return ResourceManager.GetString("ConfirmDeleteEntry", resourceCulture);
            }
        }
        
        public static string ConfirmSetupHint {
            get {
                return ResourceManager.GetString("ConfirmSetupHint", resourceCulture);
            }
        }
        
        public static string ConnectionNotFound {
            get {
                return ResourceManager.GetString("ConnectionNotFound", resourceCulture);
            }
        }
        
        public static string Connections {
            get {
                return ResourceManager.GetString("Connections", resourceCulture);
            }
        }
        
        public static string ConnectionServerConfigurationSaved {
            get {
                return ResourceManager.GetString("ConnectionServerConfigurationSaved", resourceCulture);
            }
        }
        
        public static string ConnectServer {
            get {
                return ResourceManager.GetString("ConnectServer", resourceCulture);
            }
        }
        
        public static string ContentActivation {
            get {
                return ResourceManager.GetString("ContentActivation", resourceCulture);
            }
        }
        
        public static string ContentActivationConfirmFormat {
            get {
                return ResourceManager.GetString("ContentActivationConfirmFormat", resourceCulture);
            }
        }
        
        public static string ContentActivationDescription {
            get {
                return ResourceManager.GetString("ContentActivationDescription", resourceCulture);
            }
        }
        
        public static string ContentType {
            get {
                return ResourceManager.GetString("ContentType", resourceCulture);
            }
        }
        
        public static string CopiedToClipboard {
            get {
                return ResourceManager.GetString("CopiedToClipboard", resourceCulture);
            }
        }
        
        public static string CopyToClipboard {
            get {
                return ResourceManager.GetString("CopyToClipboard", resourceCulture);
            }
        }
        
        public static string CopyToClipboardFailed {
            get {
                return ResourceManager.GetString("CopyToClipboardFailed", resourceCulture);
            }
        }
        
        public static string CouldNotFindToDelete {
            get {
                return ResourceManager.GetString("CouldNotFindToDelete", resourceCulture);
            }
        }
        
        public static string CouldNotFindToDuplicate {
            get {
                return ResourceManager.GetString("CouldNotFindToDuplicate", resourceCulture);
            }
        }
        
        public static string CouldNotLoadMapDataCheckTheLogs {
            get {
                return ResourceManager.GetString("CouldNotLoadMapDataCheckTheLogs", resourceCulture);
            }
        }
        
        public static string CouldNotSaveEntry {
            get {
                return ResourceManager.GetString("CouldNotSaveEntry", resourceCulture);
            }
        }
        
        public static string Create {
            get {
                return ResourceManager.GetString("Create", resourceCulture);
            }
        }
        
        public static string CreateApiKey {
            get {
                return ResourceManager.GetString("CreateApiKey", resourceCulture);
            }
        }
        
        public static string CreateConnectServer {
            get {
                return ResourceManager.GetString("CreateConnectServer", resourceCulture);
            }
        }
        
        public static string CreateConnectServer_Client {
            get {
                return ResourceManager.GetString("CreateConnectServer_Client", resourceCulture);
            }
        }
        
        public static string CreateConnectServer_Description {
            get {
                return ResourceManager.GetString("CreateConnectServer_Description", resourceCulture);
            }
        }
        
        public static string CreateConnectServer_NetworkPort {
            get {
                return ResourceManager.GetString("CreateConnectServer_NetworkPort", resourceCulture);
            }
        }
        
        public static string CreateConnectServer_ServerId {
            get {
                return ResourceManager.GetString("CreateConnectServer_ServerId", resourceCulture);
            }
        }
        
        public static string CreatedSuccessfully {
            get {
                return ResourceManager.GetString("CreatedSuccessfully", resourceCulture);
            }
        }
        
        public static string CreateEntry {
            get {
                return ResourceManager.GetString("CreateEntry", resourceCulture);
            }
        }
        
        public static string CreateFirstUser {
            get {
                return ResourceManager.GetString("CreateFirstUser", resourceCulture);
            }
        }
        
        public static string CreateGameServer {
            get {
                return ResourceManager.GetString("CreateGameServer", resourceCulture);
            }
        }
        
        public static string CreateGameServer_Client {
            get {
                return ResourceManager.GetString("CreateGameServer_Client", resourceCulture);
            }
        }
        
        public static string CreateGameServer_Description {
            get {
                return ResourceManager.GetString("CreateGameServer_Description", resourceCulture);
            }
        }
        
        public static string CreateGameServer_ExperienceRate {
            get {
                return ResourceManager.GetString("CreateGameServer_ExperienceRate", resourceCulture);
            }
        }
        
        public static string CreateGameServer_NetworkPort {
            get {
                return ResourceManager.GetString("CreateGameServer_NetworkPort", resourceCulture);
            }
        }
        
        public static string CreateGameServer_PvpEnabled {
            get {
                return ResourceManager.GetString("CreateGameServer_PvpEnabled", resourceCulture);
            }
        }
        
        public static string CreateGameServer_ServerConfiguration {
            get {
                return ResourceManager.GetString("CreateGameServer_ServerConfiguration", resourceCulture);
            }
        }
        
        public static string CreateGameServer_ServerId {
            get {
                return ResourceManager.GetString("CreateGameServer_ServerId", resourceCulture);
            }
        }
        
        public static string CreateUser {
            get {
                return ResourceManager.GetString("CreateUser", resourceCulture);
            }
        }
        
        public static string CreatingConfigurationInfo {
            get {
                return ResourceManager.GetString("CreatingConfigurationInfo", resourceCulture);
            }
        }
        
        public static string CurrentState {
            get {
                return ResourceManager.GetString("CurrentState", resourceCulture);
            }
        }
        
        public static string Dashboard {
            get {
                return ResourceManager.GetString("Dashboard", resourceCulture);
            }
        }
        
        public static string DashboardAdministratorsOnly {
            get {
                return ResourceManager.GetString("DashboardAdministratorsOnly", resourceCulture);
            }
        }
        
        public static string DashboardAlliances {
            get {
                return ResourceManager.GetString("DashboardAlliances", resourceCulture);
            }
        }
        
        public static string DashboardAllServersRunning {
            get {
                return ResourceManager.GetString("DashboardAllServersRunning", resourceCulture);
            }
        }
        
        public static string DashboardBannedAccounts {
            get {
                return ResourceManager.GetString("DashboardBannedAccounts", resourceCulture);
            }
        }
        
        public static string DashboardCharacters {
            get {
                return ResourceManager.GetString("DashboardCharacters", resourceCulture);
            }
        }
        
        public static string DashboardCollectingData {
            get {
                return ResourceManager.GetString("DashboardCollectingData", resourceCulture);
            }
        }
        
        public static string DashboardConfigurationUpdates {
            get {
                return ResourceManager.GetString("DashboardConfigurationUpdates", resourceCulture);
            }
        }
        
        public static string DashboardConnections {
            get {
                return ResourceManager.GetString("DashboardConnections", resourceCulture);
            }
        }
        
        public static string DashboardCurrent {
            get {
                return ResourceManager.GetString("DashboardCurrent", resourceCulture);
            }
        }
        
        public static string DashboardDatabase {
            get {
                return ResourceManager.GetString("DashboardDatabase", resourceCulture);
            }
        }
        
        public static string DashboardDatabaseConnected {
            get {
                return ResourceManager.GetString("DashboardDatabaseConnected", resourceCulture);
            }
        }
        
        public static string DashboardDatabaseNotReachable {
            get {
                return ResourceManager.GetString("DashboardDatabaseNotReachable", resourceCulture);
            }
        }
        
        public static string DashboardHoursAgo {
            get {
                return ResourceManager.GetString("DashboardHoursAgo", resourceCulture);
            }
        }
        
        public static string DashboardLow {
            get {
                return ResourceManager.GetString("DashboardLow", resourceCulture);
            }
        }
        
        public static string DashboardManageServers {
            get {
                return ResourceManager.GetString("DashboardManageServers", resourceCulture);
            }
        }
        
        public static string DashboardMemory {
            get {
                return ResourceManager.GetString("DashboardMemory", resourceCulture);
            }
        }
        
        public static string DashboardMemoryValue {
            get {
                return ResourceManager.GetString("DashboardMemoryValue", resourceCulture);
            }
        }
        
        public static string DashboardNewAccounts {
            get {
                return ResourceManager.GetString("DashboardNewAccounts", resourceCulture);
            }
        }
        
        public static string DashboardNotAvailable {
            get {
                return ResourceManager.GetString("DashboardNotAvailable", resourceCulture);
            }
        }
        
        public static string DashboardNoUpdates {
            get {
                return ResourceManager.GetString("DashboardNoUpdates", resourceCulture);
            }
        }
        
        public static string DashboardNow {
            get {
                return ResourceManager.GetString("DashboardNow", resourceCulture);
            }
        }
        
        public static string DashboardOnlineHistory {
            get {
                return ResourceManager.GetString("DashboardOnlineHistory", resourceCulture);
            }
        }
        
        public static string DashboardOnlineHistoryDescription {
            get {
                return ResourceManager.GetString("DashboardOnlineHistoryDescription", resourceCulture);
            }
        }
        
        public static string DashboardOpen {
            get {
                return ResourceManager.GetString("DashboardOpen", resourceCulture);
            }
        }
        
        public static string DashboardPeak {
            get {
                return ResourceManager.GetString("DashboardPeak", resourceCulture);
            }
        }
        
        public static string DashboardPlayerCapacity {
            get {
                return ResourceManager.GetString("DashboardPlayerCapacity", resourceCulture);
            }
        }
        
        public static string DashboardPlayersOnline {
            get {
                return ResourceManager.GetString("DashboardPlayersOnline", resourceCulture);
            }
        }
        
        public static string DashboardQuickActions {
            get {
                return ResourceManager.GetString("DashboardQuickActions", resourceCulture);
            }
        }
        
        public static string DashboardReviewUpdates {
            get {
                return ResourceManager.GetString("DashboardReviewUpdates", resourceCulture);
            }
        }
        
        public static string DashboardSampleInterval {
            get {
                return ResourceManager.GetString("DashboardSampleInterval", resourceCulture);
            }
        }
        
        public static string DashboardServersNotRunning {
            get {
                return ResourceManager.GetString("DashboardServersNotRunning", resourceCulture);
            }
        }
        
        public static string DashboardServersRunning {
            get {
                return ResourceManager.GetString("DashboardServersRunning", resourceCulture);
            }
        }
        
        public static string DashboardUpdatesAvailable {
            get {
                return ResourceManager.GetString("DashboardUpdatesAvailable", resourceCulture);
            }
        }
        
        public static string DashboardUptime {
            get {
                return ResourceManager.GetString("DashboardUptime", resourceCulture);
            }
        }
        
        public static string DashboardUptimeValue {
            get {
                return ResourceManager.GetString("DashboardUptimeValue", resourceCulture);
            }
        }
        
        public static string DashboardVersion {
            get {
                return ResourceManager.GetString("DashboardVersion", resourceCulture);
            }
        }
        
        public static string DatabaseSnapshot {
            get {
                return ResourceManager.GetString("DatabaseSnapshot", resourceCulture);
            }
        }
        
        public static string DatabaseSnapshotDescription {
            get {
                return ResourceManager.GetString("DatabaseSnapshotDescription", resourceCulture);
            }
        }
        
        public static string DatabaseStatus {
            get {
                return ResourceManager.GetString("DatabaseStatus", resourceCulture);
            }
        }
        
        public static string Deactivate {
            get {
                return ResourceManager.GetString("Deactivate", resourceCulture);
            }
        }
        
        public static string DeactivateAllShown {
            get {
                return ResourceManager.GetString("DeactivateAllShown", resourceCulture);
            }
        }
        
        public static string DefaultLogLevel {
            get {
                return ResourceManager.GetString("DefaultLogLevel", resourceCulture);
            }
        }
        
        public static string Delete {
            get {
                return ResourceManager.GetString("Delete", resourceCulture);
            }
        }
        
        public static string DeleteApiKey {
            get {
                return ResourceManager.GetString("DeleteApiKey", resourceCulture);
            }
        }
        
        public static string DeleteApiKeyQuestion {
            get {
                return ResourceManager.GetString("DeleteApiKeyQuestion", resourceCulture);
            }
        }
        
        public static string DeleteArchivedSession {
            get {
                return ResourceManager.GetString("DeleteArchivedSession", resourceCulture);
            }
        }
        
        public static string DeleteArchivedSessionQuestion {
            get {
                return ResourceManager.GetString("DeleteArchivedSessionQuestion", resourceCulture);
            }
        }
        
        public static string DeleteDropItemGroupQuestion {
            get {
                return ResourceManager.GetString("DeleteDropItemGroupQuestion", resourceCulture);
            }
        }
        
        public static string DeletedSuccessfully {
            get {
                return ResourceManager.GetString("DeletedSuccessfully", resourceCulture);
            }
        }
        
        public static string DeleteFailedReferenced {
            get {
                return ResourceManager.GetString("DeleteFailedReferenced", resourceCulture);
            }
        }
        
        public static string Description {
            get {
                return ResourceManager.GetString("Description", resourceCulture);
            }
        }
        
        public static string DevelopmentEnvironmentWarning {
            get {
                return ResourceManager.GetString("DevelopmentEnvironmentWarning", resourceCulture);
            }
        }
        
        public static string DevelopmentMode {
            get {
                return ResourceManager.GetString("DevelopmentMode", resourceCulture);
            }
        }
        
        public static string Direction {
            get {
                return ResourceManager.GetString("Direction", resourceCulture);
            }
        }
        
        public static string Disable {
            get {
                return ResourceManager.GetString("Disable", resourceCulture);
            }
        }
        
        public static string Disabled {
            get {
                return ResourceManager.GetString("Disabled", resourceCulture);
            }
        }
        
        public static string DisableTwoFactor {
            get {
                return ResourceManager.GetString("DisableTwoFactor", resourceCulture);
            }
        }
        
        public static string DiscardChanges {
            get {
                return ResourceManager.GetString("DiscardChanges", resourceCulture);
            }
        }
        
        public static string Disconnect {
            get {
                return ResourceManager.GetString("Disconnect", resourceCulture);
            }
        }
        
        public static string Discord {
            get {
                return ResourceManager.GetString("Discord", resourceCulture);
            }
        }
        
        public static string DiscordAllowedServers {
            get {
                return ResourceManager.GetString("DiscordAllowedServers", resourceCulture);
            }
        }
        
        public static string DiscordAllowedServersHint {
            get {
                return ResourceManager.GetString("DiscordAllowedServersHint", resourceCulture);
            }
        }
        
        public static string DiscordApplied {
            get {
                return ResourceManager.GetString("DiscordApplied", resourceCulture);
            }
        }
        
        public static string DiscordApplying {
            get {
                return ResourceManager.GetString("DiscordApplying", resourceCulture);
            }
        }
        
        public static string DiscordAutoCreateHostedChannels {
            get {
                return ResourceManager.GetString("DiscordAutoCreateHostedChannels", resourceCulture);
            }
        }
        
        public static string DiscordAutoCreateHostedChannelsHint {
            get {
                return ResourceManager.GetString("DiscordAutoCreateHostedChannelsHint", resourceCulture);
            }
        }
        
        public static string DiscordBindingMode {
            get {
                return ResourceManager.GetString("DiscordBindingMode", resourceCulture);
            }
        }
        
        public static string DiscordBindingMode_Both {
            get {
                return ResourceManager.GetString("DiscordBindingMode_Both", resourceCulture);
            }
        }
        
        public static string DiscordBindingMode_GuildOwnedOnly {
            get {
                return ResourceManager.GetString("DiscordBindingMode_GuildOwnedOnly", resourceCulture);
            }
        }
        
        public static string DiscordBindingMode_HostedOnly {
            get {
                return ResourceManager.GetString("DiscordBindingMode_HostedOnly", resourceCulture);
            }
        }
        
        public static string DiscordBindingRemovalImmediate {
            get {
                return ResourceManager.GetString("DiscordBindingRemovalImmediate", resourceCulture);
            }
        }
        
        public static string DiscordCategory {
            get {
                return ResourceManager.GetString("DiscordCategory", resourceCulture);
            }
        }
        
        public static string DiscordCategory_CastleSiege {
            get {
                return ResourceManager.GetString("DiscordCategory_CastleSiege", resourceCulture);
            }
        }
        
        public static string DiscordCategory_Events {
            get {
                return ResourceManager.GetString("DiscordCategory_Events", resourceCulture);
            }
        }
        
        public static string DiscordCategory_Notices {
            get {
                return ResourceManager.GetString("DiscordCategory_Notices", resourceCulture);
            }
        }
        
        public static string DiscordCategory_StaffAlerts {
            get {
                return ResourceManager.GetString("DiscordCategory_StaffAlerts", resourceCulture);
            }
        }
        
        public static string DiscordCategory_WorldNews {
            get {
                return ResourceManager.GetString("DiscordCategory_WorldNews", resourceCulture);
            }
        }
        
        public static string DiscordCategoryName_CastleSiege {
            get {
                return ResourceManager.GetString("DiscordCategoryName_CastleSiege", resourceCulture);
            }
        }
        
        public static string DiscordCategoryName_Events {
            get {
                return ResourceManager.GetString("DiscordCategoryName_Events", resourceCulture);
            }
        }
        
        public static string DiscordCategoryName_Notices {
            get {
                return ResourceManager.GetString("DiscordCategoryName_Notices", resourceCulture);
            }
        }
        
        public static string DiscordCategoryName_StaffAlerts {
            get {
                return ResourceManager.GetString("DiscordCategoryName_StaffAlerts", resourceCulture);
            }
        }
        
        public static string DiscordCategoryName_WorldNews {
            get {
                return ResourceManager.GetString("DiscordCategoryName_WorldNews", resourceCulture);
            }
        }
        
        public static string DiscordChannelId {
            get {
                return ResourceManager.GetString("DiscordChannelId", resourceCulture);
            }
        }
        
        public static string DiscordChatBindingBoundBy {
            get {
                return ResourceManager.GetString("DiscordChatBindingBoundBy", resourceCulture);
            }
        }
        
        public static string DiscordChatBindingChannel {
            get {
                return ResourceManager.GetString("DiscordChatBindingChannel", resourceCulture);
            }
        }
        
        public static string DiscordChatBindingGuild {
            get {
                return ResourceManager.GetString("DiscordChatBindingGuild", resourceCulture);
            }
        }
        
        public static string DiscordChatBindingRemoved {
            get {
                return ResourceManager.GetString("DiscordChatBindingRemoved", resourceCulture);
            }
        }
        
        public static string DiscordChatBindings {
            get {
                return ResourceManager.GetString("DiscordChatBindings", resourceCulture);
            }
        }
        
        public static string DiscordChatBindingsNeedBot {
            get {
                return ResourceManager.GetString("DiscordChatBindingsNeedBot", resourceCulture);
            }
        }
        
        public static string DiscordChatBindingsNone {
            get {
                return ResourceManager.GetString("DiscordChatBindingsNone", resourceCulture);
            }
        }
        
        public static string DiscordChatBindingUnknownChannel {
            get {
                return ResourceManager.GetString("DiscordChatBindingUnknownChannel", resourceCulture);
            }
        }
        
        public static string DiscordChatSetup {
            get {
                return ResourceManager.GetString("DiscordChatSetup", resourceCulture);
            }
        }
        
        public static string DiscordCheckChannelsMissing {
            get {
                return ResourceManager.GetString("DiscordCheckChannelsMissing", resourceCulture);
            }
        }
        
        public static string DiscordCheckChannelsOk {
            get {
                return ResourceManager.GetString("DiscordCheckChannelsOk", resourceCulture);
            }
        }
        
        public static string DiscordCheckLinkedRole_AboveBot {
            get {
                return ResourceManager.GetString("DiscordCheckLinkedRole_AboveBot", resourceCulture);
            }
        }
        
        public static string DiscordCheckLinkedRole_Assignable {
            get {
                return ResourceManager.GetString("DiscordCheckLinkedRole_Assignable", resourceCulture);
            }
        }
        
        public static string DiscordCheckLinkedRole_Missing {
            get {
                return ResourceManager.GetString("DiscordCheckLinkedRole_Missing", resourceCulture);
            }
        }
        
        public static string DiscordCheckPermissionsMissing {
            get {
                return ResourceManager.GetString("DiscordCheckPermissionsMissing", resourceCulture);
            }
        }
        
        public static string DiscordCheckPermissionsOk {
            get {
                return ResourceManager.GetString("DiscordCheckPermissionsOk", resourceCulture);
            }
        }
        
        public static string DiscordCheckServer {
            get {
                return ResourceManager.GetString("DiscordCheckServer", resourceCulture);
            }
        }
        
        public static string DiscordCheckServerName {
            get {
                return ResourceManager.GetString("DiscordCheckServerName", resourceCulture);
            }
        }
        
        public static string DiscordCheckServerNeedsServer {
            get {
                return ResourceManager.GetString("DiscordCheckServerNeedsServer", resourceCulture);
            }
        }
        
        public static string DiscordCheckServerText {
            get {
                return ResourceManager.GetString("DiscordCheckServerText", resourceCulture);
            }
        }
        
        public static string DiscordCheckStatusChannelMissing {
            get {
                return ResourceManager.GetString("DiscordCheckStatusChannelMissing", resourceCulture);
            }
        }
        
        public static string DiscordCheckStatusChannelOk {
            get {
                return ResourceManager.GetString("DiscordCheckStatusChannelOk", resourceCulture);
            }
        }
        
        public static string DiscordChooseServer {
            get {
                return ResourceManager.GetString("DiscordChooseServer", resourceCulture);
            }
        }
        
        public static string DiscordConfigurationSource {
            get {
                return ResourceManager.GetString("DiscordConfigurationSource", resourceCulture);
            }
        }
        
        public static string DiscordConfigurationSourcesHint {
            get {
                return ResourceManager.GetString("DiscordConfigurationSourcesHint", resourceCulture);
            }
        }
        
        public static string DiscordConfigured {
            get {
                return ResourceManager.GetString("DiscordConfigured", resourceCulture);
            }
        }
        
        public static string DiscordConfirmDiscard {
            get {
                return ResourceManager.GetString("DiscordConfirmDiscard", resourceCulture);
            }
        }
        
        public static string DiscordConfirmUnbind {
            get {
                return ResourceManager.GetString("DiscordConfirmUnbind", resourceCulture);
            }
        }
        
        public static string DiscordCreateScheduledEvents {
            get {
                return ResourceManager.GetString("DiscordCreateScheduledEvents", resourceCulture);
            }
        }
        
        public static string DiscordDefaultChannel {
            get {
                return ResourceManager.GetString("DiscordDefaultChannel", resourceCulture);
            }
        }
        
        public static string DiscordDefinedElsewhere {
            get {
                return ResourceManager.GetString("DiscordDefinedElsewhere", resourceCulture);
            }
        }
        
        public static string DiscordDeliveryOnly {
            get {
                return ResourceManager.GetString("DiscordDeliveryOnly", resourceCulture);
            }
        }
        
        public static string DiscordDescription {
            get {
                return ResourceManager.GetString("DiscordDescription", resourceCulture);
            }
        }
        
        public static string DiscordDiscardChanges {
            get {
                return ResourceManager.GetString("DiscordDiscardChanges", resourceCulture);
            }
        }
        
        public static string DiscordEventAnnouncingServers {
            get {
                return ResourceManager.GetString("DiscordEventAnnouncingServers", resourceCulture);
            }
        }
        
        public static string DiscordEventAnnouncingServersHint {
            get {
                return ResourceManager.GetString("DiscordEventAnnouncingServersHint", resourceCulture);
            }
        }
        
        public static string DiscordEventFilters {
            get {
                return ResourceManager.GetString("DiscordEventFilters", resourceCulture);
            }
        }
        
        public static string DiscordFilterHint {
            get {
                return ResourceManager.GetString("DiscordFilterHint", resourceCulture);
            }
        }
        
        public static string DiscordForwardNormalMessages {
            get {
                return ResourceManager.GetString("DiscordForwardNormalMessages", resourceCulture);
            }
        }
        
        public static string DiscordInvalidId {
            get {
                return ResourceManager.GetString("DiscordInvalidId", resourceCulture);
            }
        }
        
        public static string DiscordInviteBot {
            get {
                return ResourceManager.GetString("DiscordInviteBot", resourceCulture);
            }
        }
        
        public static string DiscordInviteNeedsToken {
            get {
                return ResourceManager.GetString("DiscordInviteNeedsToken", resourceCulture);
            }
        }
        
        public static string DiscordKeepEditing {
            get {
                return ResourceManager.GetString("DiscordKeepEditing", resourceCulture);
            }
        }
        
        public static string DiscordLanguage {
            get {
                return ResourceManager.GetString("DiscordLanguage", resourceCulture);
            }
        }
        
        public static string DiscordLastChecked {
            get {
                return ResourceManager.GetString("DiscordLastChecked", resourceCulture);
            }
        }
        
        public static string DiscordLayoutFile {
            get {
                return ResourceManager.GetString("DiscordLayoutFile", resourceCulture);
            }
        }
        
        public static string DiscordLayoutFilePlaceholder {
            get {
                return ResourceManager.GetString("DiscordLayoutFilePlaceholder", resourceCulture);
            }
        }
        
        public static string DiscordLayoutPreview {
            get {
                return ResourceManager.GetString("DiscordLayoutPreview", resourceCulture);
            }
        }
        
        public static string DiscordLayoutRoles {
            get {
                return ResourceManager.GetString("DiscordLayoutRoles", resourceCulture);
            }
        }
        
        public static string DiscordLayoutVisibleTo {
            get {
                return ResourceManager.GetString("DiscordLayoutVisibleTo", resourceCulture);
            }
        }
        
        public static string DiscordLoadError {
            get {
                return ResourceManager.GetString("DiscordLoadError", resourceCulture);
            }
        }
    }
}

#pragma warning restore 1591

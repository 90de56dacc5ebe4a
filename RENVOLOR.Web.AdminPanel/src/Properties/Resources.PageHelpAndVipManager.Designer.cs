namespace RENVOLOR.Web.AdminPanel.Properties {
    
    
    public partial class Resources {
        
        public static string ShopEditorClearConfirm {
            get {
                return ResourceManager.GetString("ShopEditorClearConfirm", resourceCulture);
            }
        }
        
        public static string ShopEditorUndo {
            get {
                return ResourceManager.GetString("ShopEditorUndo", resourceCulture);
            }
        }
        
        public static string ShopEditorRedo {
            get {
                return ResourceManager.GetString("ShopEditorRedo", resourceCulture);
            }
        }
        
        public static string ShopEditorDiscard {
            get {
                return ResourceManager.GetString("ShopEditorDiscard", resourceCulture);
            }
        }
        
        public static string ShopEditorDiscardHint {
            get {
                return ResourceManager.GetString("ShopEditorDiscardHint", resourceCulture);
            }
        }
        
        public static string ShopEditorSave {
            get {
                return ResourceManager.GetString("ShopEditorSave", resourceCulture);
            }
        }
        
        public static string ShopEditorSummary {
            get {
                return ResourceManager.GetString("ShopEditorSummary", resourceCulture);
            }
        }
        
        public static string ShopEditorSaveConfirm {
            get {
                return ResourceManager.GetString("ShopEditorSaveConfirm", resourceCulture);
            }
        }
        
        public static string ShopEditorSaved {
            get {
                return ResourceManager.GetString("ShopEditorSaved", resourceCulture);
            }
        }
        
        public static string ShopEditorSaveFailed {
            get {
                return ResourceManager.GetString("ShopEditorSaveFailed", resourceCulture);
            }
        }
        
        public static string ShopEditorConflict {
            get {
                return ResourceManager.GetString("ShopEditorConflict", resourceCulture);
            }
        }
        
        public static string ShopEditorInvalid {
            get {
                return ResourceManager.GetString("ShopEditorInvalid", resourceCulture);
            }
        }
        
        public static string ShopEditorCapacity {
            get {
                return ResourceManager.GetString("ShopEditorCapacity", resourceCulture);
            }
        }
        
        public static string ShopEditorDetails {
            get {
                return ResourceManager.GetString("ShopEditorDetails", resourceCulture);
            }
        }
        
        public static string ShopEditorSelectHint {
            get {
                return ResourceManager.GetString("ShopEditorSelectHint", resourceCulture);
            }
        }
        
        public static string ShopEditorPrice {
            get {
                return ResourceManager.GetString("ShopEditorPrice", resourceCulture);
            }
        }
        
        public static string ShopEditorPriceHint {
            get {
                return ResourceManager.GetString("ShopEditorPriceHint", resourceCulture);
            }
        }
        
        public static string ShopEditorPriceUnavailable {
            get {
                return ResourceManager.GetString("ShopEditorPriceUnavailable", resourceCulture);
            }
        }
        
        public static string ShopEditorDelete {
            get {
                return ResourceManager.GetString("ShopEditorDelete", resourceCulture);
            }
        }
        
        public static string ShopEditorDuplicate {
            get {
                return ResourceManager.GetString("ShopEditorDuplicate", resourceCulture);
            }
        }
        
        public static string ShopEditorDuplicateHint {
            get {
                return ResourceManager.GetString("ShopEditorDuplicateHint", resourceCulture);
            }
        }
        
        public static string ShopEditorUnsaved {
            get {
                return ResourceManager.GetString("ShopEditorUnsaved", resourceCulture);
            }
        }
        
        public static string ShopEditorLoadingFailed {
            get {
                return ResourceManager.GetString("ShopEditorLoadingFailed", resourceCulture);
            }
        }
        
        public static string ShopEditorReload {
            get {
                return ResourceManager.GetString("ShopEditorReload", resourceCulture);
            }
        }
        
        public static string ShopEditorEmpty {
            get {
                return ResourceManager.GetString("ShopEditorEmpty", resourceCulture);
            }
        }
        
        public static string ShopEditorPending {
            get {
                return ResourceManager.GetString("ShopEditorPending", resourceCulture);
            }
        }
        
        public static string PageHelpTextAccounts {
            get {
                return ResourceManager.GetString("PageHelpTextAccounts", resourceCulture);
            }
        }
        
        public static string PageHelpTextIndex {
            get {
                return ResourceManager.GetString("PageHelpTextIndex", resourceCulture);
            }
        }
        
        public static string PageHelpTextServers {
            get {
                return ResourceManager.GetString("PageHelpTextServers", resourceCulture);
            }
        }
        
        public static string PageHelpTextGameServer {
            get {
                return ResourceManager.GetString("PageHelpTextGameServer", resourceCulture);
            }
        }
        
        public static string PageHelpTextCreateGameServerConfig {
            get {
                return ResourceManager.GetString("PageHelpTextCreateGameServerConfig", resourceCulture);
            }
        }
        
        public static string PageHelpTextCreateConnectServerConfig {
            get {
                return ResourceManager.GetString("PageHelpTextCreateConnectServerConfig", resourceCulture);
            }
        }
        
        public static string PageHelpTextLoggedIn {
            get {
                return ResourceManager.GetString("PageHelpTextLoggedIn", resourceCulture);
            }
        }
        
        public static string PageHelpTextPlugins {
            get {
                return ResourceManager.GetString("PageHelpTextPlugins", resourceCulture);
            }
        }
        
        public static string PageHelpTextAdminUsers {
            get {
                return ResourceManager.GetString("PageHelpTextAdminUsers", resourceCulture);
            }
        }
        
        public static string PageHelpTextAccountSecurity {
            get {
                return ResourceManager.GetString("PageHelpTextAccountSecurity", resourceCulture);
            }
        }
        
        public static string PageHelpTextAccountLinks {
            get {
                return ResourceManager.GetString("PageHelpTextAccountLinks", resourceCulture);
            }
        }
        
        public static string PageHelpTextCashShopCoins {
            get {
                return ResourceManager.GetString("PageHelpTextCashShopCoins", resourceCulture);
            }
        }
        
        public static string PageHelpTextCashShopCatalog {
            get {
                return ResourceManager.GetString("PageHelpTextCashShopCatalog", resourceCulture);
            }
        }
        
        public static string PageHelpTextGiftCodes {
            get {
                return ResourceManager.GetString("PageHelpTextGiftCodes", resourceCulture);
            }
        }
        
        public static string PageHelpTextMissionsRewards {
            get {
                return ResourceManager.GetString("PageHelpTextMissionsRewards", resourceCulture);
            }
        }
        
        public static string PageHelpTextOnboardingStarterKit {
            get {
                return ResourceManager.GetString("PageHelpTextOnboardingStarterKit", resourceCulture);
            }
        }
        
        public static string PageHelpTextResetsRelife {
            get {
                return ResourceManager.GetString("PageHelpTextResetsRelife", resourceCulture);
            }
        }
        
        public static string PageHelpTextAccountSafety {
            get {
                return ResourceManager.GetString("PageHelpTextAccountSafety", resourceCulture);
            }
        }
        
        public static string PageHelpTextCommunity {
            get {
                return ResourceManager.GetString("PageHelpTextCommunity", resourceCulture);
            }
        }
        
        public static string PageHelpTextDiscordSetup {
            get {
                return ResourceManager.GetString("PageHelpTextDiscordSetup", resourceCulture);
            }
        }
        
        public static string PageHelpTextTopRaces {
            get {
                return ResourceManager.GetString("PageHelpTextTopRaces", resourceCulture);
            }
        }
        
        public static string PageHelpTextWorldBossesRankings {
            get {
                return ResourceManager.GetString("PageHelpTextWorldBossesRankings", resourceCulture);
            }
        }
        
        public static string PageHelpTextGuildsLevelsLadder {
            get {
                return ResourceManager.GetString("PageHelpTextGuildsLevelsLadder", resourceCulture);
            }
        }
        
        public static string PageHelpTextGuilds {
            get {
                return ResourceManager.GetString("PageHelpTextGuilds", resourceCulture);
            }
        }
        
        public static string PageHelpTextGuild {
            get {
                return ResourceManager.GetString("PageHelpTextGuild", resourceCulture);
            }
        }
        
        public static string PageHelpTextAlliance {
            get {
                return ResourceManager.GetString("PageHelpTextAlliance", resourceCulture);
            }
        }
        
        public static string PageHelpTextCastleSiegeManagement {
            get {
                return ResourceManager.GetString("PageHelpTextCastleSiegeManagement", resourceCulture);
            }
        }
        
        public static string PageHelpTextLeaderboards {
            get {
                return ResourceManager.GetString("PageHelpTextLeaderboards", resourceCulture);
            }
        }
        
        public static string PageHelpTextRenvolorSkills {
            get {
                return ResourceManager.GetString("PageHelpTextRenvolorSkills", resourceCulture);
            }
        }
        
        public static string PageHelpTextContentActivation {
            get {
                return ResourceManager.GetString("PageHelpTextContentActivation", resourceCulture);
            }
        }
        
        public static string PageHelpTextChatCommands {
            get {
                return ResourceManager.GetString("PageHelpTextChatCommands", resourceCulture);
            }
        }
        
        public static string PageHelpTextChatLog {
            get {
                return ResourceManager.GetString("PageHelpTextChatLog", resourceCulture);
            }
        }
        
        public static string PageHelpTextAuditHistory {
            get {
                return ResourceManager.GetString("PageHelpTextAuditHistory", resourceCulture);
            }
        }
        
        public static string PageHelpTextLoggingConfiguration {
            get {
                return ResourceManager.GetString("PageHelpTextLoggingConfiguration", resourceCulture);
            }
        }
        
        public static string PageHelpTextLogFiles {
            get {
                return ResourceManager.GetString("PageHelpTextLogFiles", resourceCulture);
            }
        }
        
        public static string PageHelpTextNetworkAnalyzer {
            get {
                return ResourceManager.GetString("PageHelpTextNetworkAnalyzer", resourceCulture);
            }
        }
        
        public static string PageHelpTextEditConfigGrid {
            get {
                return ResourceManager.GetString("PageHelpTextEditConfigGrid", resourceCulture);
            }
        }
        
        public static string PageHelpTextCaptions {
            get {
                return ResourceManager.GetString("PageHelpTextCaptions", resourceCulture);
            }
        }
        
        public static string PageHelpTextUpdates {
            get {
                return ResourceManager.GetString("PageHelpTextUpdates", resourceCulture);
            }
        }
        
        public static string PageHelpTextEditItemDrops {
            get {
                return ResourceManager.GetString("PageHelpTextEditItemDrops", resourceCulture);
            }
        }
        
        public static string PageHelpTextMapPage {
            get {
                return ResourceManager.GetString("PageHelpTextMapPage", resourceCulture);
            }
        }
        
        public static string PageHelpTextSetup {
            get {
                return ResourceManager.GetString("PageHelpTextSetup", resourceCulture);
            }
        }
        
        public static string PageHelpTextLogin {
            get {
                return ResourceManager.GetString("PageHelpTextLogin", resourceCulture);
            }
        }
        
        public static string PageHelpTextError {
            get {
                return ResourceManager.GetString("PageHelpTextError", resourceCulture);
            }
        }
        
        public static string PageHelpTextNotFound {
            get {
                return ResourceManager.GetString("PageHelpTextNotFound", resourceCulture);
            }
        }
        
        public static string PageHelpTextAccessDenied {
            get {
                return ResourceManager.GetString("PageHelpTextAccessDenied", resourceCulture);
            }
        }
        
        public static string PageHelpTitle {
            get {
                return ResourceManager.GetString("PageHelpTitle", resourceCulture);
            }
        }
        
        public static string PageHelpToggleHint {
            get {
                return ResourceManager.GetString("PageHelpToggleHint", resourceCulture);
            }
        }
        
        public static string PageHelpHintSave {
            get {
                return ResourceManager.GetString("PageHelpHintSave", resourceCulture);
            }
        }
        
        public static string PageHelpHintCreate {
            get {
                return ResourceManager.GetString("PageHelpHintCreate", resourceCulture);
            }
        }
        
        public static string PageHelpHintDelete {
            get {
                return ResourceManager.GetString("PageHelpHintDelete", resourceCulture);
            }
        }
        
        public static string PageHelpHintCancel {
            get {
                return ResourceManager.GetString("PageHelpHintCancel", resourceCulture);
            }
        }
        
        public static string PageHelpHintEdit {
            get {
                return ResourceManager.GetString("PageHelpHintEdit", resourceCulture);
            }
        }
        
        public static string PageHelpHintRefresh {
            get {
                return ResourceManager.GetString("PageHelpHintRefresh", resourceCulture);
            }
        }
        
        public static string PageHelpHintCopy {
            get {
                return ResourceManager.GetString("PageHelpHintCopy", resourceCulture);
            }
        }
        
        public static string PageHelpHintSelect {
            get {
                return ResourceManager.GetString("PageHelpHintSelect", resourceCulture);
            }
        }
        
        public static string PageHelpHintSearch {
            get {
                return ResourceManager.GetString("PageHelpHintSearch", resourceCulture);
            }
        }
        
        public static string PageHelpHintStart {
            get {
                return ResourceManager.GetString("PageHelpHintStart", resourceCulture);
            }
        }
        
        public static string PageHelpHintStop {
            get {
                return ResourceManager.GetString("PageHelpHintStop", resourceCulture);
            }
        }
        
        public static string PageHelpHintDownload {
            get {
                return ResourceManager.GetString("PageHelpHintDownload", resourceCulture);
            }
        }
        
        public static string PageHelpHintUpload {
            get {
                return ResourceManager.GetString("PageHelpHintUpload", resourceCulture);
            }
        }
        
        public static string PageHelpHintGrant {
            get {
                return ResourceManager.GetString("PageHelpHintGrant", resourceCulture);
            }
        }
        
        public static string PageHelpHintNavigate {
            get {
                return ResourceManager.GetString("PageHelpHintNavigate", resourceCulture);
            }
        }
        
        public static string PageHelpHintSend {
            get {
                return ResourceManager.GetString("PageHelpHintSend", resourceCulture);
            }
        }
        
        public static string PageHelpHintEnable {
            get {
                return ResourceManager.GetString("PageHelpHintEnable", resourceCulture);
            }
        }
        
        public static string PageHelpHintDisable {
            get {
                return ResourceManager.GetString("PageHelpHintDisable", resourceCulture);
            }
        }
        
        public static string PageHelpHintSignIn {
            get {
                return ResourceManager.GetString("PageHelpHintSignIn", resourceCulture);
            }
        }
        
        public static string PageHelpHintVerify {
            get {
                return ResourceManager.GetString("PageHelpHintVerify", resourceCulture);
            }
        }
        
        public static string PageHelpHintExpand {
            get {
                return ResourceManager.GetString("PageHelpHintExpand", resourceCulture);
            }
        }
        
        public static string PageHelpHintConfirm {
            get {
                return ResourceManager.GetString("PageHelpHintConfirm", resourceCulture);
            }
        }
        
        public static string PageHelpHintNext {
            get {
                return ResourceManager.GetString("PageHelpHintNext", resourceCulture);
            }
        }
        
        public static string PageHelpHintPrevious {
            get {
                return ResourceManager.GetString("PageHelpHintPrevious", resourceCulture);
            }
        }
        
        public static string PageHelpHintClear {
            get {
                return ResourceManager.GetString("PageHelpHintClear", resourceCulture);
            }
        }
        
        public static string PageHelpHintReset {
            get {
                return ResourceManager.GetString("PageHelpHintReset", resourceCulture);
            }
        }
        
        public static string PageHelpHintForceState {
            get {
                return ResourceManager.GetString("PageHelpHintForceState", resourceCulture);
            }
        }
        
        public static string PageHelpHintPassword {
            get {
                return ResourceManager.GetString("PageHelpHintPassword", resourceCulture);
            }
        }
        
        public static string PageHelpHintDiscordSetUp {
            get {
                return ResourceManager.GetString("PageHelpHintDiscordSetUp", resourceCulture);
            }
        }
        
        public static string PageHelpHintCheck {
            get {
                return ResourceManager.GetString("PageHelpHintCheck", resourceCulture);
            }
        }
        
        public static string PageHelpHintTest {
            get {
                return ResourceManager.GetString("PageHelpHintTest", resourceCulture);
            }
        }
        
        public static string PageHelpHintDiscard {
            get {
                return ResourceManager.GetString("PageHelpHintDiscard", resourceCulture);
            }
        }
        
        public static string PageHelpHintMoveUp {
            get {
                return ResourceManager.GetString("PageHelpHintMoveUp", resourceCulture);
            }
        }
        
        public static string PageHelpHintMoveDown {
            get {
                return ResourceManager.GetString("PageHelpHintMoveDown", resourceCulture);
            }
        }
        
        public static string PageHelpHintScrollBottom {
            get {
                return ResourceManager.GetString("PageHelpHintScrollBottom", resourceCulture);
            }
        }
        
        public static string PageHelpHintUpdate {
            get {
                return ResourceManager.GetString("PageHelpHintUpdate", resourceCulture);
            }
        }
        
        public static string PageHelpHintReinstall {
            get {
                return ResourceManager.GetString("PageHelpHintReinstall", resourceCulture);
            }
        }
        
        public static string PageHelpHintStatus {
            get {
                return ResourceManager.GetString("PageHelpHintStatus", resourceCulture);
            }
        }
        
        public static string PageHelpHintRecovery {
            get {
                return ResourceManager.GetString("PageHelpHintRecovery", resourceCulture);
            }
        }
        
        public static string PageHelpHintAuthenticator {
            get {
                return ResourceManager.GetString("PageHelpHintAuthenticator", resourceCulture);
            }
        }
        
        public static string PageHelpHintSort {
            get {
                return ResourceManager.GetString("PageHelpHintSort", resourceCulture);
            }
        }
        
        public static string PageHelpHintAssignMaps {
            get {
                return ResourceManager.GetString("PageHelpHintAssignMaps", resourceCulture);
            }
        }
        
        public static string PageHelpHintFirst {
            get {
                return ResourceManager.GetString("PageHelpHintFirst", resourceCulture);
            }
        }
        
        public static string PageHelpHintLast {
            get {
                return ResourceManager.GetString("PageHelpHintLast", resourceCulture);
            }
        }
        
        public static string PageHelpHintZoomIn {
            get {
                return ResourceManager.GetString("PageHelpHintZoomIn", resourceCulture);
            }
        }
        
        public static string PageHelpHintZoomOut {
            get {
                return ResourceManager.GetString("PageHelpHintZoomOut", resourceCulture);
            }
        }
        
        public static string PageHelpHintZoomStatus {
            get {
                return ResourceManager.GetString("PageHelpHintZoomStatus", resourceCulture);
            }
        }
        
        public static string PageHelpTextEditConfig {
            get {
                return ResourceManager.GetString("PageHelpTextEditConfig", resourceCulture);
            }
        }
        
        public static string PageHelpTextEditAccount {
            get {
                return ResourceManager.GetString("PageHelpTextEditAccount", resourceCulture);
            }
        }
        
        public static string PageHelpTextEditConnectionServer {
            get {
                return ResourceManager.GetString("PageHelpTextEditConnectionServer", resourceCulture);
            }
        }
        
        public static string PageHelpTextEditMap {
            get {
                return ResourceManager.GetString("PageHelpTextEditMap", resourceCulture);
            }
        }
        
        public static string PageHelpTextEditTerrain {
            get {
                return ResourceManager.GetString("PageHelpTextEditTerrain", resourceCulture);
            }
        }
        
        public static string PageHelpHintSignOut {
            get {
                return ResourceManager.GetString("PageHelpHintSignOut", resourceCulture);
            }
        }
        
        public static string PageHelpHintReconnect {
            get {
                return ResourceManager.GetString("PageHelpHintReconnect", resourceCulture);
            }
        }
        
        public static string HostSettingsPage {
            get {
                return ResourceManager.GetString("HostSettingsPage", resourceCulture);
            }
        }
        
        public static string HostSettingsHelpTitle {
            get {
                return ResourceManager.GetString("HostSettingsHelpTitle", resourceCulture);
            }
        }
        
        public static string HostSettingsHelpBody {
            get {
                return ResourceManager.GetString("HostSettingsHelpBody", resourceCulture);
            }
        }
        
        public static string HostSettingsRestartNote {
            get {
                return ResourceManager.GetString("HostSettingsRestartNote", resourceCulture);
            }
        }
        
        public static string HostSettingsPortsSection {
            get {
                return ResourceManager.GetString("HostSettingsPortsSection", resourceCulture);
            }
        }
        
        public static string HostSettingsBridgeSection {
            get {
                return ResourceManager.GetString("HostSettingsBridgeSection", resourceCulture);
            }
        }
        
        public static string HostSettingsDatabaseSection {
            get {
                return ResourceManager.GetString("HostSettingsDatabaseSection", resourceCulture);
            }
        }
        
        public static string HostSettingsLicenseSection {
            get {
                return ResourceManager.GetString("HostSettingsLicenseSection", resourceCulture);
            }
        }
        
        public static string HostSettingsSaveButton {
            get {
                return ResourceManager.GetString("HostSettingsSaveButton", resourceCulture);
            }
        }
        
        public static string HostSettingsRestartButton {
            get {
                return ResourceManager.GetString("HostSettingsRestartButton", resourceCulture);
            }
        }
        
        public static string HostSettingsRestartConfirm {
            get {
                return ResourceManager.GetString("HostSettingsRestartConfirm", resourceCulture);
            }
        }
        
        public static string HostSettingsSaved {
            get {
                return ResourceManager.GetString("HostSettingsSaved", resourceCulture);
            }
        }
        
        public static string HostSettingsRestarting {
            get {
                return ResourceManager.GetString("HostSettingsRestarting", resourceCulture);
            }
        }
        
        public static string HostSettingsRestartUnsupported {
            get {
                return ResourceManager.GetString("HostSettingsRestartUnsupported", resourceCulture);
            }
        }
        
        public static string HostSettingsPasswordMasked {
            get {
                return ResourceManager.GetString("HostSettingsPasswordMasked", resourceCulture);
            }
        }
        
        public static string WebsiteMailTitle {
            get {
                return ResourceManager.GetString("WebsiteMailTitle", resourceCulture);
            }
        }
        
        public static string WebsiteMailHelp {
            get {
                return ResourceManager.GetString("WebsiteMailHelp", resourceCulture);
            }
        }
        
        public static string WebsiteMailEnabled {
            get {
                return ResourceManager.GetString("WebsiteMailEnabled", resourceCulture);
            }
        }
        
        public static string WebsiteMailEnabledHint {
            get {
                return ResourceManager.GetString("WebsiteMailEnabledHint", resourceCulture);
            }
        }
        
        public static string WebsiteMailHost {
            get {
                return ResourceManager.GetString("WebsiteMailHost", resourceCulture);
            }
        }
        
        public static string WebsiteMailHostHint {
            get {
                return ResourceManager.GetString("WebsiteMailHostHint", resourceCulture);
            }
        }
        
        public static string WebsiteMailPort {
            get {
                return ResourceManager.GetString("WebsiteMailPort", resourceCulture);
            }
        }
        
        public static string WebsiteMailPortHint {
            get {
                return ResourceManager.GetString("WebsiteMailPortHint", resourceCulture);
            }
        }
        
        public static string WebsiteMailFrom {
            get {
                return ResourceManager.GetString("WebsiteMailFrom", resourceCulture);
            }
        }
        
        public static string WebsiteMailFromHint {
            get {
                return ResourceManager.GetString("WebsiteMailFromHint", resourceCulture);
            }
        }
        
        public static string WebsiteMailUser {
            get {
                return ResourceManager.GetString("WebsiteMailUser", resourceCulture);
            }
        }
        
        public static string WebsiteMailUserHint {
            get {
                return ResourceManager.GetString("WebsiteMailUserHint", resourceCulture);
            }
        }
        
        public static string WebsiteMailPassword {
            get {
                return ResourceManager.GetString("WebsiteMailPassword", resourceCulture);
            }
        }
        
        public static string WebsiteMailPasswordHint {
            get {
                return ResourceManager.GetString("WebsiteMailPasswordHint", resourceCulture);
            }
        }
        
        public static string WebsiteMailPasswordSaved {
            get {
                return ResourceManager.GetString("WebsiteMailPasswordSaved", resourceCulture);
            }
        }
        
        public static string WebsiteMailSaveHint {
            get {
                return ResourceManager.GetString("WebsiteMailSaveHint", resourceCulture);
            }
        }
        
        public static string WebsiteMailOpenHint {
            get {
                return ResourceManager.GetString("WebsiteMailOpenHint", resourceCulture);
            }
        }
        
        public static string WebsiteMailSaved {
            get {
                return ResourceManager.GetString("WebsiteMailSaved", resourceCulture);
            }
        }
        
        public static string WebsiteMailInvalid {
            get {
                return ResourceManager.GetString("WebsiteMailInvalid", resourceCulture);
            }
        }
        
        public static string WebsiteMailUnavailable {
            get {
                return ResourceManager.GetString("WebsiteMailUnavailable", resourceCulture);
            }
        }
        
        public static string WebsiteMailConfirmationSubject {
            get {
                return ResourceManager.GetString("WebsiteMailConfirmationSubject", resourceCulture);
            }
        }
        
        public static string WebsiteMailConfirmationBody {
            get {
                return ResourceManager.GetString("WebsiteMailConfirmationBody", resourceCulture);
            }
        }
        
        public static string AccountCoinHistoryExtraVault {
            get {
                return ResourceManager.GetString("AccountCoinHistoryExtraVault", resourceCulture);
            }
        }
        
        public static string AccountCoinHistoryStackUnlock {
            get {
                return ResourceManager.GetString("AccountCoinHistoryStackUnlock", resourceCulture);
            }
        }
        
        public static string AccountCoinHistoryMarketPurchase {
            get {
                return ResourceManager.GetString("AccountCoinHistoryMarketPurchase", resourceCulture);
            }
        }
        
        public static string AccountCoinHistoryPlayerStorePurchase {
            get {
                return ResourceManager.GetString("AccountCoinHistoryPlayerStorePurchase", resourceCulture);
            }
        }
        
        public static string AccountCoinHistoryPlayerStoreSale {
            get {
                return ResourceManager.GetString("AccountCoinHistoryPlayerStoreSale", resourceCulture);
            }
        }
        
        public static string AccountCoinHistoryReset {
            get {
                return ResourceManager.GetString("AccountCoinHistoryReset", resourceCulture);
            }
        }
        
        public static string AccountCoinHistoryRelife {
            get {
                return ResourceManager.GetString("AccountCoinHistoryRelife", resourceCulture);
            }
        }
        
        public static string AccountCoinHistoryClearStats {
            get {
                return ResourceManager.GetString("AccountCoinHistoryClearStats", resourceCulture);
            }
        }
        
        public static string AccountCoinHistoryClearMaster {
            get {
                return ResourceManager.GetString("AccountCoinHistoryClearMaster", resourceCulture);
            }
        }
        
        public static string AccountCoinHistoryPlayTime {
            get {
                return ResourceManager.GetString("AccountCoinHistoryPlayTime", resourceCulture);
            }
        }
        
        public static string AccountCoinHistoryCashShop {
            get {
                return ResourceManager.GetString("AccountCoinHistoryCashShop", resourceCulture);
            }
        }
        
        public static string AccountCoinHistoryGift {
            get {
                return ResourceManager.GetString("AccountCoinHistoryGift", resourceCulture);
            }
        }
        
        public static string AccountCoinHistoryOtherCharacter {
            get {
                return ResourceManager.GetString("AccountCoinHistoryOtherCharacter", resourceCulture);
            }
        }
        
        public static string AccountCoinHistoryCreatedAt {
            get {
                return ResourceManager.GetString("AccountCoinHistoryCreatedAt", resourceCulture);
            }
        }
        
        public static string AccountCoinHistoryAppliedAt {
            get {
                return ResourceManager.GetString("AccountCoinHistoryAppliedAt", resourceCulture);
            }
        }
        
        public static string AccountCoinHistoryMarketSale {
            get {
                return ResourceManager.GetString("AccountCoinHistoryMarketSale", resourceCulture);
            }
        }
        
        public static string VipCoinHistoryPurchase {
            get {
                return ResourceManager.GetString("VipCoinHistoryPurchase", resourceCulture);
            }
        }
        
        public static string VipCoinHistoryDaily {
            get {
                return ResourceManager.GetString("VipCoinHistoryDaily", resourceCulture);
            }
        }
        
        public static string VipCoinHistoryRemoved {
            get {
                return ResourceManager.GetString("VipCoinHistoryRemoved", resourceCulture);
            }
        }
        
        public static string VipActivityAdministration {
            get {
                return ResourceManager.GetString("VipActivityAdministration", resourceCulture);
            }
        }
        
        public static string VipManagerTitle {
            get {
                return ResourceManager.GetString("VipManagerTitle", resourceCulture);
            }
        }
        
        public static string VipManagerHelp {
            get {
                return ResourceManager.GetString("VipManagerHelp", resourceCulture);
            }
        }
        
        public static string VipManagerAccount {
            get {
                return ResourceManager.GetString("VipManagerAccount", resourceCulture);
            }
        }
        
        public static string VipManagerAccountHint {
            get {
                return ResourceManager.GetString("VipManagerAccountHint", resourceCulture);
            }
        }
        
        public static string VipManagerLevel {
            get {
                return ResourceManager.GetString("VipManagerLevel", resourceCulture);
            }
        }
        
        public static string VipManagerDays {
            get {
                return ResourceManager.GetString("VipManagerDays", resourceCulture);
            }
        }
        
        public static string VipManagerDaysHint {
            get {
                return ResourceManager.GetString("VipManagerDaysHint", resourceCulture);
            }
        }
        
        public static string VipManagerReason {
            get {
                return ResourceManager.GetString("VipManagerReason", resourceCulture);
            }
        }
        
        public static string VipManagerReasonHint {
            get {
                return ResourceManager.GetString("VipManagerReasonHint", resourceCulture);
            }
        }
        
        public static string VipManagerReviewGrant {
            get {
                return ResourceManager.GetString("VipManagerReviewGrant", resourceCulture);
            }
        }
        
        public static string VipManagerReviewGrantHint {
            get {
                return ResourceManager.GetString("VipManagerReviewGrantHint", resourceCulture);
            }
        }
        
        public static string VipManagerReviewRemove {
            get {
                return ResourceManager.GetString("VipManagerReviewRemove", resourceCulture);
            }
        }
        
        public static string VipManagerReviewRemoveHint {
            get {
                return ResourceManager.GetString("VipManagerReviewRemoveHint", resourceCulture);
            }
        }
        
        public static string VipManagerConfirm {
            get {
                return ResourceManager.GetString("VipManagerConfirm", resourceCulture);
            }
        }
        
        public static string VipManagerConfirmHint {
            get {
                return ResourceManager.GetString("VipManagerConfirmHint", resourceCulture);
            }
        }
        
        public static string VipManagerCancel {
            get {
                return ResourceManager.GetString("VipManagerCancel", resourceCulture);
            }
        }
        
        public static string VipManagerCancelHint {
            get {
                return ResourceManager.GetString("VipManagerCancelHint", resourceCulture);
            }
        }
        
        public static string VipManagerRetry {
            get {
                return ResourceManager.GetString("VipManagerRetry", resourceCulture);
            }
        }
        
        public static string VipManagerRetryHint {
            get {
                return ResourceManager.GetString("VipManagerRetryHint", resourceCulture);
            }
        }
        
        public static string VipManagerReload {
            get {
                return ResourceManager.GetString("VipManagerReload", resourceCulture);
            }
        }
        
        public static string VipManagerReloadHint {
            get {
                return ResourceManager.GetString("VipManagerReloadHint", resourceCulture);
            }
        }
        
        public static string VipManagerFilter {
            get {
                return ResourceManager.GetString("VipManagerFilter", resourceCulture);
            }
        }
        
        public static string VipManagerFilterHint {
            get {
                return ResourceManager.GetString("VipManagerFilterHint", resourceCulture);
            }
        }
        
        public static string VipManagerNext {
            get {
                return ResourceManager.GetString("VipManagerNext", resourceCulture);
            }
        }
        
        public static string VipManagerPrevious {
            get {
                return ResourceManager.GetString("VipManagerPrevious", resourceCulture);
            }
        }
        
        public static string VipManagerPagerHint {
            get {
                return ResourceManager.GetString("VipManagerPagerHint", resourceCulture);
            }
        }
        
        public static string VipManagerSettings {
            get {
                return ResourceManager.GetString("VipManagerSettings", resourceCulture);
            }
        }
        
        public static string VipManagerEnabled {
            get {
                return ResourceManager.GetString("VipManagerEnabled", resourceCulture);
            }
        }
        
        public static string VipManagerEnabledHint {
            get {
                return ResourceManager.GetString("VipManagerEnabledHint", resourceCulture);
            }
        }
        
        public static string VipManagerChatBadge {
            get {
                return ResourceManager.GetString("VipManagerChatBadge", resourceCulture);
            }
        }
        
        public static string VipManagerChatBadgeHint {
            get {
                return ResourceManager.GetString("VipManagerChatBadgeHint", resourceCulture);
            }
        }
    }
}

namespace RENVOLOR.Web.AdminPanel.Properties {
    public partial class Resources {
        
        public static string WorldBossesTiers {
            get {
                return ResourceManager.GetString("WorldBossesTiers", resourceCulture);
            }
        }
        
        public static string WorldBossesSaved {
            get {
                return ResourceManager.GetString("WorldBossesSaved", resourceCulture);
            }
        }
        
        public static string WorldBossesErrorId {
            get {
                return ResourceManager.GetString("WorldBossesErrorId", resourceCulture);
            }
        }
        
        public static string WorldBossesErrorDuplicateId {
            get {
                return ResourceManager.GetString("WorldBossesErrorDuplicateId", resourceCulture);
            }
        }
        
        public static string WorldBossesErrorTimes {
            get {
                return ResourceManager.GetString("WorldBossesErrorTimes", resourceCulture);
            }
        }
        
        public static string WorldBossesErrorSpots {
            get {
                return ResourceManager.GetString("WorldBossesErrorSpots", resourceCulture);
            }
        }
        
        public static string WorldBossesErrorItems {
            get {
                return ResourceManager.GetString("WorldBossesErrorItems", resourceCulture);
            }
        }
        
        public static string WorldBossesErrorRanks {
            get {
                return ResourceManager.GetString("WorldBossesErrorRanks", resourceCulture);
            }
        }
        
        public static string WorldBossesReload {
            get {
                return ResourceManager.GetString("WorldBossesReload", resourceCulture);
            }
        }
        
        public static string WorldBossesRemove {
            get {
                return ResourceManager.GetString("WorldBossesRemove", resourceCulture);
            }
        }
        
        public static string OnboardingAndStarterKit {
            get {
                return ResourceManager.GetString("OnboardingAndStarterKit", resourceCulture);
            }
        }
        
        public static string OnboardingPageDescription {
            get {
                return ResourceManager.GetString("OnboardingPageDescription", resourceCulture);
            }
        }
        
        public static string OnboardingNotInstalled {
            get {
                return ResourceManager.GetString("OnboardingNotInstalled", resourceCulture);
            }
        }
        
        public static string OnboardingGeneral {
            get {
                return ResourceManager.GetString("OnboardingGeneral", resourceCulture);
            }
        }
        
        public static string OnboardingActive {
            get {
                return ResourceManager.GetString("OnboardingActive", resourceCulture);
            }
        }
        
        public static string OnboardingGuideEnabled {
            get {
                return ResourceManager.GetString("OnboardingGuideEnabled", resourceCulture);
            }
        }
        
        public static string OnboardingNewMaxLevel {
            get {
                return ResourceManager.GetString("OnboardingNewMaxLevel", resourceCulture);
            }
        }
        
        public static string OnboardingNewMaxLevelHint {
            get {
                return ResourceManager.GetString("OnboardingNewMaxLevelHint", resourceCulture);
            }
        }
        
        public static string OnboardingFile {
            get {
                return ResourceManager.GetString("OnboardingFile", resourceCulture);
            }
        }
        
        public static string OnboardingSteps {
            get {
                return ResourceManager.GetString("OnboardingSteps", resourceCulture);
            }
        }
        
        public static string OnboardingStepsHint {
            get {
                return ResourceManager.GetString("OnboardingStepsHint", resourceCulture);
            }
        }
        
        public static string OnboardingOptional {
            get {
                return ResourceManager.GetString("OnboardingOptional", resourceCulture);
            }
        }
        
        public static string OnboardingKind {
            get {
                return ResourceManager.GetString("OnboardingKind", resourceCulture);
            }
        }
        
        public static string OnboardingTarget {
            get {
                return ResourceManager.GetString("OnboardingTarget", resourceCulture);
            }
        }
        
        public static string OnboardingNpc {
            get {
                return ResourceManager.GetString("OnboardingNpc", resourceCulture);
            }
        }
        
        public static string OnboardingMap {
            get {
                return ResourceManager.GetString("OnboardingMap", resourceCulture);
            }
        }
        
        public static string OnboardingSpot {
            get {
                return ResourceManager.GetString("OnboardingSpot", resourceCulture);
            }
        }
        
        public static string OnboardingMonster {
            get {
                return ResourceManager.GetString("OnboardingMonster", resourceCulture);
            }
        }
        
        public static string OnboardingItem {
            get {
                return ResourceManager.GetString("OnboardingItem", resourceCulture);
            }
        }
        
        public static string OnboardingSkill {
            get {
                return ResourceManager.GetString("OnboardingSkill", resourceCulture);
            }
        }
        
        public static string OnboardingHints {
            get {
                return ResourceManager.GetString("OnboardingHints", resourceCulture);
            }
        }
        
        public static string OnboardingMoveUp {
            get {
                return ResourceManager.GetString("OnboardingMoveUp", resourceCulture);
            }
        }
        
        public static string OnboardingMoveDown {
            get {
                return ResourceManager.GetString("OnboardingMoveDown", resourceCulture);
            }
        }
        
        public static string OnboardingAddStep {
            get {
                return ResourceManager.GetString("OnboardingAddStep", resourceCulture);
            }
        }
        
        public static string OnboardingKindTalkToNpc {
            get {
                return ResourceManager.GetString("OnboardingKindTalkToNpc", resourceCulture);
            }
        }
        
        public static string OnboardingKindEnterMap {
            get {
                return ResourceManager.GetString("OnboardingKindEnterMap", resourceCulture);
            }
        }
        
        public static string OnboardingKindWalkTo {
            get {
                return ResourceManager.GetString("OnboardingKindWalkTo", resourceCulture);
            }
        }
        
        public static string OnboardingKindKillMonsters {
            get {
                return ResourceManager.GetString("OnboardingKindKillMonsters", resourceCulture);
            }
        }
        
        public static string OnboardingKindUseItem {
            get {
                return ResourceManager.GetString("OnboardingKindUseItem", resourceCulture);
            }
        }
        
        public static string OnboardingKindUseSkill {
            get {
                return ResourceManager.GetString("OnboardingKindUseSkill", resourceCulture);
            }
        }
        
        public static string OnboardingKindLearnSkill {
            get {
                return ResourceManager.GetString("OnboardingKindLearnSkill", resourceCulture);
            }
        }
        
        public static string OnboardingKindReachLevel {
            get {
                return ResourceManager.GetString("OnboardingKindReachLevel", resourceCulture);
            }
        }
        
        public static string OnboardingKindJoinParty {
            get {
                return ResourceManager.GetString("OnboardingKindJoinParty", resourceCulture);
            }
        }
        
        public static string OnboardingKindAddStatPoints {
            get {
                return ResourceManager.GetString("OnboardingKindAddStatPoints", resourceCulture);
            }
        }
        
        public static string OnboardingKindOpenCashShop {
            get {
                return ResourceManager.GetString("OnboardingKindOpenCashShop", resourceCulture);
            }
        }
        
        public static string OnboardingKindOpenMissions {
            get {
                return ResourceManager.GetString("OnboardingKindOpenMissions", resourceCulture);
            }
        }
        
        public static string OnboardingFinalReward {
            get {
                return ResourceManager.GetString("OnboardingFinalReward", resourceCulture);
            }
        }
        
        public static string OnboardingFinalRewardHint {
            get {
                return ResourceManager.GetString("OnboardingFinalRewardHint", resourceCulture);
            }
        }
        
        public static string OnboardingKit {
            get {
                return ResourceManager.GetString("OnboardingKit", resourceCulture);
            }
        }
        
        public static string OnboardingKitHint {
            get {
                return ResourceManager.GetString("OnboardingKitHint", resourceCulture);
            }
        }
        
        public static string OnboardingKitEnabled {
            get {
                return ResourceManager.GetString("OnboardingKitEnabled", resourceCulture);
            }
        }
        
        public static string OnboardingKitPerAccount {
            get {
                return ResourceManager.GetString("OnboardingKitPerAccount", resourceCulture);
            }
        }
        
        public static string OnboardingKitMoneyPerAccount {
            get {
                return ResourceManager.GetString("OnboardingKitMoneyPerAccount", resourceCulture);
            }
        }
        
        public static string OnboardingKitItems {
            get {
                return ResourceManager.GetString("OnboardingKitItems", resourceCulture);
            }
        }
        
        public static string OnboardingKitAddItem {
            get {
                return ResourceManager.GetString("OnboardingKitAddItem", resourceCulture);
            }
        }
        
        public static string OnboardingKitGroup {
            get {
                return ResourceManager.GetString("OnboardingKitGroup", resourceCulture);
            }
        }
        
        public static string OnboardingKitNumber {
            get {
                return ResourceManager.GetString("OnboardingKitNumber", resourceCulture);
            }
        }
        
        public static string OnboardingKitLevel {
            get {
                return ResourceManager.GetString("OnboardingKitLevel", resourceCulture);
            }
        }
        
        public static string OnboardingKitCount {
            get {
                return ResourceManager.GetString("OnboardingKitCount", resourceCulture);
            }
        }
        
        public static string OnboardingKitDurability {
            get {
                return ResourceManager.GetString("OnboardingKitDurability", resourceCulture);
            }
        }
        
        public static string OnboardingKitDurabilityHint {
            get {
                return ResourceManager.GetString("OnboardingKitDurabilityHint", resourceCulture);
            }
        }
        
        public static string OnboardingKitSkill {
            get {
                return ResourceManager.GetString("OnboardingKitSkill", resourceCulture);
            }
        }
        
        public static string OnboardingKitLuck {
            get {
                return ResourceManager.GetString("OnboardingKitLuck", resourceCulture);
            }
        }
        
        public static string OnboardingKitOption {
            get {
                return ResourceManager.GetString("OnboardingKitOption", resourceCulture);
            }
        }
        
        public static string OnboardingKitExcellent {
            get {
                return ResourceManager.GetString("OnboardingKitExcellent", resourceCulture);
            }
        }
        
        public static string OnboardingKitClass {
            get {
                return ResourceManager.GetString("OnboardingKitClass", resourceCulture);
            }
        }
        
        public static string OnboardingKitAllClasses {
            get {
                return ResourceManager.GetString("OnboardingKitAllClasses", resourceCulture);
            }
        }
        
        public static string OnboardingKitZen {
            get {
                return ResourceManager.GetString("OnboardingKitZen", resourceCulture);
            }
        }
        
        public static string OnboardingKitCoins {
            get {
                return ResourceManager.GetString("OnboardingKitCoins", resourceCulture);
            }
        }
        
        public static string OnboardingKitPoints {
            get {
                return ResourceManager.GetString("OnboardingKitPoints", resourceCulture);
            }
        }
        
        public static string OnboardingKitPointsHint {
            get {
                return ResourceManager.GetString("OnboardingKitPointsHint", resourceCulture);
            }
        }
        
        public static string OnboardingKitBuff {
            get {
                return ResourceManager.GetString("OnboardingKitBuff", resourceCulture);
            }
        }
        
        public static string OnboardingKitBuffItem {
            get {
                return ResourceManager.GetString("OnboardingKitBuffItem", resourceCulture);
            }
        }
        
        public static string OnboardingKitBuffMinutes {
            get {
                return ResourceManager.GetString("OnboardingKitBuffMinutes", resourceCulture);
            }
        }
        
        public static string OnboardingKitBuffHint {
            get {
                return ResourceManager.GetString("OnboardingKitBuffHint", resourceCulture);
            }
        }
        
        public static string OnboardingSaved {
            get {
                return ResourceManager.GetString("OnboardingSaved", resourceCulture);
            }
        }
        
        public static string OnboardingReload {
            get {
                return ResourceManager.GetString("OnboardingReload", resourceCulture);
            }
        }
        
        public static string OnboardingErrorId {
            get {
                return ResourceManager.GetString("OnboardingErrorId", resourceCulture);
            }
        }
        
        public static string OnboardingErrorDuplicateId {
            get {
                return ResourceManager.GetString("OnboardingErrorDuplicateId", resourceCulture);
            }
        }
        
        public static string OnboardingErrorTarget {
            get {
                return ResourceManager.GetString("OnboardingErrorTarget", resourceCulture);
            }
        }
        
        public static string OnboardingErrorKitItem {
            get {
                return ResourceManager.GetString("OnboardingErrorKitItem", resourceCulture);
            }
        }
        
        public static string GuildsLevelsAndLadder {
            get {
                return ResourceManager.GetString("GuildsLevelsAndLadder", resourceCulture);
            }
        }
        
        public static string GuildsPageDescription {
            get {
                return ResourceManager.GetString("GuildsPageDescription", resourceCulture);
            }
        }
        
        public static string GuildsNotInstalled {
            get {
                return ResourceManager.GetString("GuildsNotInstalled", resourceCulture);
            }
        }
        
        public static string GuildsGeneral {
            get {
                return ResourceManager.GetString("GuildsGeneral", resourceCulture);
            }
        }
        
        public static string GuildsActive {
            get {
                return ResourceManager.GetString("GuildsActive", resourceCulture);
            }
        }
        
        public static string GuildsAnnounceInGame {
            get {
                return ResourceManager.GetString("GuildsAnnounceInGame", resourceCulture);
            }
        }
        
        public static string GuildsDailyCap {
            get {
                return ResourceManager.GetString("GuildsDailyCap", resourceCulture);
            }
        }
        
        public static string GuildsDailyCapHint {
            get {
                return ResourceManager.GetString("GuildsDailyCapHint", resourceCulture);
            }
        }
        
        public static string GuildsTimeZone {
            get {
                return ResourceManager.GetString("GuildsTimeZone", resourceCulture);
            }
        }
        
        public static string GuildsFile {
            get {
                return ResourceManager.GetString("GuildsFile", resourceCulture);
            }
        }
        
        public static string GuildsSources {
            get {
                return ResourceManager.GetString("GuildsSources", resourceCulture);
            }
        }
        
        public static string GuildsSourcesHint {
            get {
                return ResourceManager.GetString("GuildsSourcesHint", resourceCulture);
            }
        }
        
        public static string GuildsSource {
            get {
                return ResourceManager.GetString("GuildsSource", resourceCulture);
            }
        }
        
        public static string GuildsXp {
            get {
                return ResourceManager.GetString("GuildsXp", resourceCulture);
            }
        }
        
        public static string GuildsSourceMonsterKill {
            get {
                return ResourceManager.GetString("GuildsSourceMonsterKill", resourceCulture);
            }
        }
        
        public static string GuildsSourceEventFinish {
            get {
                return ResourceManager.GetString("GuildsSourceEventFinish", resourceCulture);
            }
        }
        
        public static string GuildsSourceEventWin {
            get {
                return ResourceManager.GetString("GuildsSourceEventWin", resourceCulture);
            }
        }
        
        public static string GuildsSourceWorldBossKill {
            get {
                return ResourceManager.GetString("GuildsSourceWorldBossKill", resourceCulture);
            }
        }
        
        public static string GuildsSourceWorldBossDamage {
            get {
                return ResourceManager.GetString("GuildsSourceWorldBossDamage", resourceCulture);
            }
        }
        
        public static string GuildsSourceMission {
            get {
                return ResourceManager.GetString("GuildsSourceMission", resourceCulture);
            }
        }
        
        public static string GuildsSourceOnlineTime {
            get {
                return ResourceManager.GetString("GuildsSourceOnlineTime", resourceCulture);
            }
        }
        
        public static string GuildsSourceCastleSiege {
            get {
                return ResourceManager.GetString("GuildsSourceCastleSiege", resourceCulture);
            }
        }
        
        public static string GuildsOnlineMinutes {
            get {
                return ResourceManager.GetString("GuildsOnlineMinutes", resourceCulture);
            }
        }
        
        public static string GuildsSiegeLadderBonus {
            get {
                return ResourceManager.GetString("GuildsSiegeLadderBonus", resourceCulture);
            }
        }
        
        public static string GuildsLevels {
            get {
                return ResourceManager.GetString("GuildsLevels", resourceCulture);
            }
        }
        
        public static string GuildsLevelsHint {
            get {
                return ResourceManager.GetString("GuildsLevelsHint", resourceCulture);
            }
        }
        
        public static string GuildsBuffsEnabled {
            get {
                return ResourceManager.GetString("GuildsBuffsEnabled", resourceCulture);
            }
        }
        
        public static string GuildsBuffNameEn {
            get {
                return ResourceManager.GetString("GuildsBuffNameEn", resourceCulture);
            }
        }
        
        public static string GuildsBuffNameVi {
            get {
                return ResourceManager.GetString("GuildsBuffNameVi", resourceCulture);
            }
        }
        
        public static string GuildsLevel {
            get {
                return ResourceManager.GetString("GuildsLevel", resourceCulture);
            }
        }
        
        public static string GuildsLevelXp {
            get {
                return ResourceManager.GetString("GuildsLevelXp", resourceCulture);
            }
        }
        
        public static string GuildsExperiencePercent {
            get {
                return ResourceManager.GetString("GuildsExperiencePercent", resourceCulture);
            }
        }
        
        public static string GuildsZenPercent {
            get {
                return ResourceManager.GetString("GuildsZenPercent", resourceCulture);
            }
        }
        
        public static string GuildsDefense {
            get {
                return ResourceManager.GetString("GuildsDefense", resourceCulture);
            }
        }
        
        public static string GuildsAddLevel {
            get {
                return ResourceManager.GetString("GuildsAddLevel", resourceCulture);
            }
        }
        
        public static string GuildsLadder {
            get {
                return ResourceManager.GetString("GuildsLadder", resourceCulture);
            }
        }
        
        public static string GuildsLadderHint {
            get {
                return ResourceManager.GetString("GuildsLadderHint", resourceCulture);
            }
        }
        
        public static string GuildsLadderEnabled {
            get {
                return ResourceManager.GetString("GuildsLadderEnabled", resourceCulture);
            }
        }
        
        public static string GuildsLadderMinimumXp {
            get {
                return ResourceManager.GetString("GuildsLadderMinimumXp", resourceCulture);
            }
        }
        
        public static string GuildsRankFrom {
            get {
                return ResourceManager.GetString("GuildsRankFrom", resourceCulture);
            }
        }
        
        public static string GuildsRankTo {
            get {
                return ResourceManager.GetString("GuildsRankTo", resourceCulture);
            }
        }
        
        public static string GuildsCoinsPerMember {
            get {
                return ResourceManager.GetString("GuildsCoinsPerMember", resourceCulture);
            }
        }
        
        public static string GuildsMasterBonus {
            get {
                return ResourceManager.GetString("GuildsMasterBonus", resourceCulture);
            }
        }
        
        public static string GuildsZenPerMember {
            get {
                return ResourceManager.GetString("GuildsZenPerMember", resourceCulture);
            }
        }
        
        public static string GuildsAddReward {
            get {
                return ResourceManager.GetString("GuildsAddReward", resourceCulture);
            }
        }
        
        public static string GuildsSaved {
            get {
                return ResourceManager.GetString("GuildsSaved", resourceCulture);
            }
        }
        
        public static string GuildsReload {
            get {
                return ResourceManager.GetString("GuildsReload", resourceCulture);
            }
        }
        
        public static string GuildsThisWeek {
            get {
                return ResourceManager.GetString("GuildsThisWeek", resourceCulture);
            }
        }
        
        public static string GuildsWeekEnds {
            get {
                return ResourceManager.GetString("GuildsWeekEnds", resourceCulture);
            }
        }
        
        public static string GuildsNoPoints {
            get {
                return ResourceManager.GetString("GuildsNoPoints", resourceCulture);
            }
        }
        
        public static string GuildsGuild {
            get {
                return ResourceManager.GetString("GuildsGuild", resourceCulture);
            }
        }
        
        public static string GuildsPoints {
            get {
                return ResourceManager.GetString("GuildsPoints", resourceCulture);
            }
        }
        
        public static string GuildsLastWeek {
            get {
                return ResourceManager.GetString("GuildsLastWeek", resourceCulture);
            }
        }
        
        public static string GuildsNoLastWeek {
            get {
                return ResourceManager.GetString("GuildsNoLastWeek", resourceCulture);
            }
        }
        
        public static string GuildsWeekOf {
            get {
                return ResourceManager.GetString("GuildsWeekOf", resourceCulture);
            }
        }
        
        public static string GuildsPaidMembers {
            get {
                return ResourceManager.GetString("GuildsPaidMembers", resourceCulture);
            }
        }
        
        public static string GuildsSieges {
            get {
                return ResourceManager.GetString("GuildsSieges", resourceCulture);
            }
        }
        
        public static string GuildsNoSieges {
            get {
                return ResourceManager.GetString("GuildsNoSieges", resourceCulture);
            }
        }
        
        public static string GuildsErrorLevels {
            get {
                return ResourceManager.GetString("GuildsErrorLevels", resourceCulture);
            }
        }
        
        public static string GuildsErrorDuplicateLevel {
            get {
                return ResourceManager.GetString("GuildsErrorDuplicateLevel", resourceCulture);
            }
        }
        
        public static string GuildsErrorRanks {
            get {
                return ResourceManager.GetString("GuildsErrorRanks", resourceCulture);
            }
        }
        
        public static string CommunityPage {
            get {
                return ResourceManager.GetString("CommunityPage", resourceCulture);
            }
        }
        
        public static string CommunityPageDescription {
            get {
                return ResourceManager.GetString("CommunityPageDescription", resourceCulture);
            }
        }
        
        public static string CommunityNotInstalled {
            get {
                return ResourceManager.GetString("CommunityNotInstalled", resourceCulture);
            }
        }
        
        public static string CommunityGeneral {
            get {
                return ResourceManager.GetString("CommunityGeneral", resourceCulture);
            }
        }
        
        public static string CommunityActive {
            get {
                return ResourceManager.GetString("CommunityActive", resourceCulture);
            }
        }
        
        public static string CommunityLinksHint {
            get {
                return ResourceManager.GetString("CommunityLinksHint", resourceCulture);
            }
        }
        
        public static string CommunityOneTime {
            get {
                return ResourceManager.GetString("CommunityOneTime", resourceCulture);
            }
        }
        
        public static string CommunityOneTimeHint {
            get {
                return ResourceManager.GetString("CommunityOneTimeHint", resourceCulture);
            }
        }
        
        public static string CommunityReward {
            get {
                return ResourceManager.GetString("CommunityReward", resourceCulture);
            }
        }
        
        public static string CommunityCoins {
            get {
                return ResourceManager.GetString("CommunityCoins", resourceCulture);
            }
        }
        
        public static string CommunityDiscordReward {
            get {
                return ResourceManager.GetString("CommunityDiscordReward", resourceCulture);
            }
        }
        
        public static string CommunityZaloReward {
            get {
                return ResourceManager.GetString("CommunityZaloReward", resourceCulture);
            }
        }
        
        public static string CommunityZaloClaims {
            get {
                return ResourceManager.GetString("CommunityZaloClaims", resourceCulture);
            }
        }
        
        public static string CommunityZaloClaimsHint {
            get {
                return ResourceManager.GetString("CommunityZaloClaimsHint", resourceCulture);
            }
        }
        
        public static string CommunityNoZaloClaims {
            get {
                return ResourceManager.GetString("CommunityNoZaloClaims", resourceCulture);
            }
        }
        
        public static string CommunityLogin {
            get {
                return ResourceManager.GetString("CommunityLogin", resourceCulture);
            }
        }
        
        public static string CommunityCharacter {
            get {
                return ResourceManager.GetString("CommunityCharacter", resourceCulture);
            }
        }
        
        public static string CommunityZaloName {
            get {
                return ResourceManager.GetString("CommunityZaloName", resourceCulture);
            }
        }
        
        public static string CommunityCode {
            get {
                return ResourceManager.GetString("CommunityCode", resourceCulture);
            }
        }
        
        public static string CommunityRequested {
            get {
                return ResourceManager.GetString("CommunityRequested", resourceCulture);
            }
        }
        
        public static string CommunityApprove {
            get {
                return ResourceManager.GetString("CommunityApprove", resourceCulture);
            }
        }
        
        public static string CommunityReject {
            get {
                return ResourceManager.GetString("CommunityReject", resourceCulture);
            }
        }
        
        public static string CommunityApprovedWaiting {
            get {
                return ResourceManager.GetString("CommunityApprovedWaiting", resourceCulture);
            }
        }
        
        public static string CommunityApprovedPaid {
            get {
                return ResourceManager.GetString("CommunityApprovedPaid", resourceCulture);
            }
        }
        
        public static string CommunityRejected {
            get {
                return ResourceManager.GetString("CommunityRejected", resourceCulture);
            }
        }
        
        public static string CommunityZaloApproved {
            get {
                return ResourceManager.GetString("CommunityZaloApproved", resourceCulture);
            }
        }
        
        public static string CommunityZaloRejected {
            get {
                return ResourceManager.GetString("CommunityZaloRejected", resourceCulture);
            }
        }
        
        public static string CommunityEvents {
            get {
                return ResourceManager.GetString("CommunityEvents", resourceCulture);
            }
        }
        
        public static string CommunityEventsHint {
            get {
                return ResourceManager.GetString("CommunityEventsHint", resourceCulture);
            }
        }
        
        public static string CommunityEventId {
            get {
                return ResourceManager.GetString("CommunityEventId", resourceCulture);
            }
        }
        
        public static string CommunityTitleEn {
            get {
                return ResourceManager.GetString("CommunityTitleEn", resourceCulture);
            }
        }
        
        public static string CommunityTitleVi {
            get {
                return ResourceManager.GetString("CommunityTitleVi", resourceCulture);
            }
        }
        
        public static string CommunityShowOnWebsite {
            get {
                return ResourceManager.GetString("CommunityShowOnWebsite", resourceCulture);
            }
        }
        
        public static string CommunityDescriptionEn {
            get {
                return ResourceManager.GetString("CommunityDescriptionEn", resourceCulture);
            }
        }
        
        public static string CommunityDescriptionVi {
            get {
                return ResourceManager.GetString("CommunityDescriptionVi", resourceCulture);
            }
        }
        
        public static string CommunityStart {
            get {
                return ResourceManager.GetString("CommunityStart", resourceCulture);
            }
        }
        
        public static string CommunityEnd {
            get {
                return ResourceManager.GetString("CommunityEnd", resourceCulture);
            }
        }
        
        public static string CommunityWinners {
            get {
                return ResourceManager.GetString("CommunityWinners", resourceCulture);
            }
        }
        
        public static string CommunityZen {
            get {
                return ResourceManager.GetString("CommunityZen", resourceCulture);
            }
        }
        
        public static string CommunityEntries {
            get {
                return ResourceManager.GetString("CommunityEntries", resourceCulture);
            }
        }
        
        public static string CommunityAddEvent {
            get {
                return ResourceManager.GetString("CommunityAddEvent", resourceCulture);
            }
        }
        
        public static string CommunityPosts {
            get {
                return ResourceManager.GetString("CommunityPosts", resourceCulture);
            }
        }
        
        public static string CommunityPostsHint {
            get {
                return ResourceManager.GetString("CommunityPostsHint", resourceCulture);
            }
        }
        
        public static string CommunityKind {
            get {
                return ResourceManager.GetString("CommunityKind", resourceCulture);
            }
        }
        
        public static string CommunityWebsite {
            get {
                return ResourceManager.GetString("CommunityWebsite", resourceCulture);
            }
        }
        
        public static string CommunityTextEn {
            get {
                return ResourceManager.GetString("CommunityTextEn", resourceCulture);
            }
        }
        
        public static string CommunityTextVi {
            get {
                return ResourceManager.GetString("CommunityTextVi", resourceCulture);
            }
        }
        
        public static string CommunityPlaceholders {
            get {
                return ResourceManager.GetString("CommunityPlaceholders", resourceCulture);
            }
        }
        
        public static string CommunityRareDrops {
            get {
                return ResourceManager.GetString("CommunityRareDrops", resourceCulture);
            }
        }
        
        public static string CommunityExcellent {
            get {
                return ResourceManager.GetString("CommunityExcellent", resourceCulture);
            }
        }
        
        public static string CommunityAncient {
            get {
                return ResourceManager.GetString("CommunityAncient", resourceCulture);
            }
        }
        
        public static string CommunityMinimumLevel {
            get {
                return ResourceManager.GetString("CommunityMinimumLevel", resourceCulture);
            }
        }
        
        public static string CommunityDropItems {
            get {
                return ResourceManager.GetString("CommunityDropItems", resourceCulture);
            }
        }
        
        public static string CommunityDropMaps {
            get {
                return ResourceManager.GetString("CommunityDropMaps", resourceCulture);
            }
        }
        
        public static string CommunityDropCooldown {
            get {
                return ResourceManager.GetString("CommunityDropCooldown", resourceCulture);
            }
        }
        
        public static string CommunityDropsHint {
            get {
                return ResourceManager.GetString("CommunityDropsHint", resourceCulture);
            }
        }
        
        public static string CommunityLadderRanks {
            get {
                return ResourceManager.GetString("CommunityLadderRanks", resourceCulture);
            }
        }
        
        public static string CommunityHighlightsShown {
            get {
                return ResourceManager.GetString("CommunityHighlightsShown", resourceCulture);
            }
        }
        
        public static string CommunityHighlights {
            get {
                return ResourceManager.GetString("CommunityHighlights", resourceCulture);
            }
        }
        
        public static string CommunityNoHighlights {
            get {
                return ResourceManager.GetString("CommunityNoHighlights", resourceCulture);
            }
        }
        
        public static string CommunityErrorId {
            get {
                return ResourceManager.GetString("CommunityErrorId", resourceCulture);
            }
        }
        
        public static string CommunityErrorDuplicateId {
            get {
                return ResourceManager.GetString("CommunityErrorDuplicateId", resourceCulture);
            }
        }
        
        public static string CommunityErrorDates {
            get {
                return ResourceManager.GetString("CommunityErrorDates", resourceCulture);
            }
        }
        
        public static string CommunityErrorCode {
            get {
                return ResourceManager.GetString("CommunityErrorCode", resourceCulture);
            }
        }
        
        public static string CommunityErrorDuplicateCode {
            get {
                return ResourceManager.GetString("CommunityErrorDuplicateCode", resourceCulture);
            }
        }
        
        public static string CommunityErrorDropItem {
            get {
                return ResourceManager.GetString("CommunityErrorDropItem", resourceCulture);
            }
        }
        
        public static string CommunityErrorMap {
            get {
                return ResourceManager.GetString("CommunityErrorMap", resourceCulture);
            }
        }
        
        public static string CommunityKindRareDrop {
            get {
                return ResourceManager.GetString("CommunityKindRareDrop", resourceCulture);
            }
        }
        
        public static string CommunityKindWorldBoss {
            get {
                return ResourceManager.GetString("CommunityKindWorldBoss", resourceCulture);
            }
        }
        
        public static string CommunityKindGuildLevel {
            get {
                return ResourceManager.GetString("CommunityKindGuildLevel", resourceCulture);
            }
        }
        
        public static string CommunityKindGuildLadder {
            get {
                return ResourceManager.GetString("CommunityKindGuildLadder", resourceCulture);
            }
        }
        
        public static string CommunityKindCastleSiege {
            get {
                return ResourceManager.GetString("CommunityKindCastleSiege", resourceCulture);
            }
        }
        
        public static string CommunityPhaseUpcoming {
            get {
                return ResourceManager.GetString("CommunityPhaseUpcoming", resourceCulture);
            }
        }
        
        public static string CommunityPhaseOpen {
            get {
                return ResourceManager.GetString("CommunityPhaseOpen", resourceCulture);
            }
        }
        
        public static string CommunityPhaseEnded {
            get {
                return ResourceManager.GetString("CommunityPhaseEnded", resourceCulture);
            }
        }
        
        public static string CommunitySaved {
            get {
                return ResourceManager.GetString("CommunitySaved", resourceCulture);
            }
        }
        
        public static string CommunityKindTopRaceStarted {
            get {
                return ResourceManager.GetString("CommunityKindTopRaceStarted", resourceCulture);
            }
        }
        
        public static string CommunityKindTopRaceWinner {
            get {
                return ResourceManager.GetString("CommunityKindTopRaceWinner", resourceCulture);
            }
        }
        
        public static string TopRacesPage {
            get {
                return ResourceManager.GetString("TopRacesPage", resourceCulture);
            }
        }
        
        public static string TopRacesPageDescription {
            get {
                return ResourceManager.GetString("TopRacesPageDescription", resourceCulture);
            }
        }
        
        public static string TopRacesNotInstalled {
            get {
                return ResourceManager.GetString("TopRacesNotInstalled", resourceCulture);
            }
        }
        
        public static string TopRacesGeneral {
            get {
                return ResourceManager.GetString("TopRacesGeneral", resourceCulture);
            }
        }
        
        public static string TopRacesActive {
            get {
                return ResourceManager.GetString("TopRacesActive", resourceCulture);
            }
        }
        
        public static string TopRacesAnnounceInGame {
            get {
                return ResourceManager.GetString("TopRacesAnnounceInGame", resourceCulture);
            }
        }
        
        public static string TopRacesAnnounceOnCommunity {
            get {
                return ResourceManager.GetString("TopRacesAnnounceOnCommunity", resourceCulture);
            }
        }
        
        public static string TopRacesTimeZone {
            get {
                return ResourceManager.GetString("TopRacesTimeZone", resourceCulture);
            }
        }
    }
}

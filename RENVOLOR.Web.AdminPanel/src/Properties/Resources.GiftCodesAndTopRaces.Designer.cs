namespace RENVOLOR.Web.AdminPanel.Properties {
    
    
    public partial class Resources {
        
        public static string TopRacesHistoryKept => ResourceManager.GetString("TopRacesHistoryKept", resourceCulture);

        public static string TopRacesFile => ResourceManager.GetString("TopRacesFile", resourceCulture);

        public static string TopRacesStartTextEn => ResourceManager.GetString("TopRacesStartTextEn", resourceCulture);

        public static string TopRacesStartTextVi => ResourceManager.GetString("TopRacesStartTextVi", resourceCulture);

        public static string TopRacesEndTextEn => ResourceManager.GetString("TopRacesEndTextEn", resourceCulture);

        public static string TopRacesEndTextVi => ResourceManager.GetString("TopRacesEndTextVi", resourceCulture);

        public static string TopRacesTextsHint => ResourceManager.GetString("TopRacesTextsHint", resourceCulture);

        public static string TopRacesRaces => ResourceManager.GetString("TopRacesRaces", resourceCulture);

        public static string TopRacesRacesHint => ResourceManager.GetString("TopRacesRacesHint", resourceCulture);

        public static string TopRacesId => ResourceManager.GetString("TopRacesId", resourceCulture);

        public static string TopRacesTitleEn => ResourceManager.GetString("TopRacesTitleEn", resourceCulture);

        public static string TopRacesTitleVi => ResourceManager.GetString("TopRacesTitleVi", resourceCulture);

        public static string TopRacesKind => ResourceManager.GetString("TopRacesKind", resourceCulture);

        public static string TopRacesKindResetsGained => ResourceManager.GetString("TopRacesKindResetsGained", resourceCulture);

        public static string TopRacesKindLevelsGained => ResourceManager.GetString("TopRacesKindLevelsGained", resourceCulture);

        public static string TopRacesKindLevelReached => ResourceManager.GetString("TopRacesKindLevelReached", resourceCulture);

        public static string TopRacesKindBossHuntPoints => ResourceManager.GetString("TopRacesKindBossHuntPoints", resourceCulture);

        public static string TopRacesKindPkKills => ResourceManager.GetString("TopRacesKindPkKills", resourceCulture);

        public static string TopRacesKindEventWins => ResourceManager.GetString("TopRacesKindEventWins", resourceCulture);

        public static string TopRacesKindGuildPoints => ResourceManager.GetString("TopRacesKindGuildPoints", resourceCulture);

        public static string TopRacesKindMonsterKills => ResourceManager.GetString("TopRacesKindMonsterKills", resourceCulture);

        public static string TopRacesKindOnlineMinutes => ResourceManager.GetString("TopRacesKindOnlineMinutes", resourceCulture);

        public static string TopRacesEvent => ResourceManager.GetString("TopRacesEvent", resourceCulture);

        public static string TopRacesEventAny => ResourceManager.GetString("TopRacesEventAny", resourceCulture);

        public static string TopRacesEventBloodCastle => ResourceManager.GetString("TopRacesEventBloodCastle", resourceCulture);

        public static string TopRacesEventDevilSquare => ResourceManager.GetString("TopRacesEventDevilSquare", resourceCulture);

        public static string TopRacesEventChaosCastle => ResourceManager.GetString("TopRacesEventChaosCastle", resourceCulture);

        public static string TopRacesScope => ResourceManager.GetString("TopRacesScope", resourceCulture);

        public static string TopRacesScopeAll => ResourceManager.GetString("TopRacesScopeAll", resourceCulture);

        public static string TopRacesScopeOneClass => ResourceManager.GetString("TopRacesScopeOneClass", resourceCulture);

        public static string TopRacesScopePerClass => ResourceManager.GetString("TopRacesScopePerClass", resourceCulture);

        public static string TopRacesClass => ResourceManager.GetString("TopRacesClass", resourceCulture);

        public static string TopRacesClassDarkWizard => ResourceManager.GetString("TopRacesClassDarkWizard", resourceCulture);

        public static string TopRacesClassDarkKnight => ResourceManager.GetString("TopRacesClassDarkKnight", resourceCulture);

        public static string TopRacesClassFairyElf => ResourceManager.GetString("TopRacesClassFairyElf", resourceCulture);

        public static string TopRacesClassMagicGladiator => ResourceManager.GetString("TopRacesClassMagicGladiator", resourceCulture);

        public static string TopRacesClassDarkLord => ResourceManager.GetString("TopRacesClassDarkLord", resourceCulture);

        public static string TopRacesClassSummoner => ResourceManager.GetString("TopRacesClassSummoner", resourceCulture);

        public static string TopRacesClassRageFighter => ResourceManager.GetString("TopRacesClassRageFighter", resourceCulture);

        public static string TopRacesPeriod => ResourceManager.GetString("TopRacesPeriod", resourceCulture);

        public static string TopRacesPeriodDaily => ResourceManager.GetString("TopRacesPeriodDaily", resourceCulture);

        public static string TopRacesPeriodWeekly => ResourceManager.GetString("TopRacesPeriodWeekly", resourceCulture);

        public static string TopRacesPeriodMonthly => ResourceManager.GetString("TopRacesPeriodMonthly", resourceCulture);

        public static string TopRacesPeriodCustom => ResourceManager.GetString("TopRacesPeriodCustom", resourceCulture);

        public static string TopRacesStart => ResourceManager.GetString("TopRacesStart", resourceCulture);

        public static string TopRacesEnd => ResourceManager.GetString("TopRacesEnd", resourceCulture);

        public static string TopRacesCustomHint => ResourceManager.GetString("TopRacesCustomHint", resourceCulture);

        public static string TopRacesGuildHint => ResourceManager.GetString("TopRacesGuildHint", resourceCulture);

        public static string TopRacesMinimum => ResourceManager.GetString("TopRacesMinimum", resourceCulture);

        public static string TopRacesCoins => ResourceManager.GetString("TopRacesCoins", resourceCulture);

        public static string TopRacesZen => ResourceManager.GetString("TopRacesZen", resourceCulture);

        public static string TopRacesAddPrize => ResourceManager.GetString("TopRacesAddPrize", resourceCulture);

        public static string TopRacesAddRace => ResourceManager.GetString("TopRacesAddRace", resourceCulture);

        public static string TopRacesSaved => ResourceManager.GetString("TopRacesSaved", resourceCulture);

        public static string TopRacesStandings => ResourceManager.GetString("TopRacesStandings", resourceCulture);

        public static string TopRacesNoneRunning => ResourceManager.GetString("TopRacesNoneRunning", resourceCulture);

        public static string TopRacesEnds => ResourceManager.GetString("TopRacesEnds", resourceCulture);

        public static string TopRacesNobodyYet => ResourceManager.GetString("TopRacesNobodyYet", resourceCulture);

        public static string TopRacesNobody => ResourceManager.GetString("TopRacesNobody", resourceCulture);

        public static string TopRacesName => ResourceManager.GetString("TopRacesName", resourceCulture);

        public static string TopRacesValue => ResourceManager.GetString("TopRacesValue", resourceCulture);

        public static string TopRacesPrize => ResourceManager.GetString("TopRacesPrize", resourceCulture);

        public static string TopRacesUpcoming => ResourceManager.GetString("TopRacesUpcoming", resourceCulture);

        public static string TopRacesHistory => ResourceManager.GetString("TopRacesHistory", resourceCulture);

        public static string TopRacesNoHistory => ResourceManager.GetString("TopRacesNoHistory", resourceCulture);

        public static string TopRacesPaid => ResourceManager.GetString("TopRacesPaid", resourceCulture);

        public static string TopRacesNotPaid => ResourceManager.GetString("TopRacesNotPaid", resourceCulture);

        public static string TopRacesErrorId => ResourceManager.GetString("TopRacesErrorId", resourceCulture);

        public static string TopRacesErrorDuplicateId => ResourceManager.GetString("TopRacesErrorDuplicateId", resourceCulture);

        public static string TopRacesErrorTitle => ResourceManager.GetString("TopRacesErrorTitle", resourceCulture);

        public static string TopRacesErrorDates => ResourceManager.GetString("TopRacesErrorDates", resourceCulture);

        public static string TopRacesErrorRanks => ResourceManager.GetString("TopRacesErrorRanks", resourceCulture);
        
        public static string GiftCodesPage => ResourceManager.GetString("GiftCodesPage", resourceCulture);

        public static string GiftCodesPageDescription => ResourceManager.GetString("GiftCodesPageDescription", resourceCulture);

        public static string GiftCodesNotInstalled => ResourceManager.GetString("GiftCodesNotInstalled", resourceCulture);

        public static string GiftCodesSettings => ResourceManager.GetString("GiftCodesSettings", resourceCulture);

        public static string GiftCodesActive => ResourceManager.GetString("GiftCodesActive", resourceCulture);

        public static string GiftCodesAllowWebsite => ResourceManager.GetString("GiftCodesAllowWebsite", resourceCulture);

        public static string GiftCodesShowPublic => ResourceManager.GetString("GiftCodesShowPublic", resourceCulture);

        public static string GiftCodesWrongTries => ResourceManager.GetString("GiftCodesWrongTries", resourceCulture);

        public static string GiftCodesWrongTriesWindow => ResourceManager.GetString("GiftCodesWrongTriesWindow", resourceCulture);

        public static string GiftCodesLogKept => ResourceManager.GetString("GiftCodesLogKept", resourceCulture);

        public static string GiftCodesFile => ResourceManager.GetString("GiftCodesFile", resourceCulture);

        public static string GiftCodesSettingsHint => ResourceManager.GetString("GiftCodesSettingsHint", resourceCulture);

        public static string GiftCodesSaved => ResourceManager.GetString("GiftCodesSaved", resourceCulture);

        public static string GiftCodesNewCode => ResourceManager.GetString("GiftCodesNewCode", resourceCulture);

        public static string GiftCodesNewBatch => ResourceManager.GetString("GiftCodesNewBatch", resourceCulture);

        public static string GiftCodesEditCode => ResourceManager.GetString("GiftCodesEditCode", resourceCulture);

        public static string GiftCodesCode => ResourceManager.GetString("GiftCodesCode", resourceCulture);

        public static string GiftCodesPrefix => ResourceManager.GetString("GiftCodesPrefix", resourceCulture);

        public static string GiftCodesBatchCount => ResourceManager.GetString("GiftCodesBatchCount", resourceCulture);

        public static string GiftCodesBatchLength => ResourceManager.GetString("GiftCodesBatchLength", resourceCulture);

        public static string GiftCodesNote => ResourceManager.GetString("GiftCodesNote", resourceCulture);

        public static string GiftCodesPublic => ResourceManager.GetString("GiftCodesPublic", resourceCulture);

        public static string GiftCodesReward => ResourceManager.GetString("GiftCodesReward", resourceCulture);

        public static string GiftCodesItemGroup => ResourceManager.GetString("GiftCodesItemGroup", resourceCulture);

        public static string GiftCodesItemNumber => ResourceManager.GetString("GiftCodesItemNumber", resourceCulture);

        public static string GiftCodesItemLevel => ResourceManager.GetString("GiftCodesItemLevel", resourceCulture);

        public static string GiftCodesItemCount => ResourceManager.GetString("GiftCodesItemCount", resourceCulture);

        public static string GiftCodesItemDurability => ResourceManager.GetString("GiftCodesItemDurability", resourceCulture);

        public static string GiftCodesItemSkill => ResourceManager.GetString("GiftCodesItemSkill", resourceCulture);

        public static string GiftCodesItemLuck => ResourceManager.GetString("GiftCodesItemLuck", resourceCulture);

        public static string GiftCodesItemOption => ResourceManager.GetString("GiftCodesItemOption", resourceCulture);

        public static string GiftCodesItemExcellent => ResourceManager.GetString("GiftCodesItemExcellent", resourceCulture);

        public static string GiftCodesAddItem => ResourceManager.GetString("GiftCodesAddItem", resourceCulture);

        public static string GiftCodesItemsHint => ResourceManager.GetString("GiftCodesItemsHint", resourceCulture);

        public static string GiftCodesRules => ResourceManager.GetString("GiftCodesRules", resourceCulture);

        public static string GiftCodesMaxUses => ResourceManager.GetString("GiftCodesMaxUses", resourceCulture);

        public static string GiftCodesLimit => ResourceManager.GetString("GiftCodesLimit", resourceCulture);

        public static string GiftCodesOncePerAccount => ResourceManager.GetString("GiftCodesOncePerAccount", resourceCulture);

        public static string GiftCodesOncePerCharacter => ResourceManager.GetString("GiftCodesOncePerCharacter", resourceCulture);

        public static string GiftCodesStart => ResourceManager.GetString("GiftCodesStart", resourceCulture);

        public static string GiftCodesEnd => ResourceManager.GetString("GiftCodesEnd", resourceCulture);

        public static string GiftCodesMinLevel => ResourceManager.GetString("GiftCodesMinLevel", resourceCulture);

        public static string GiftCodesMaxLevel => ResourceManager.GetString("GiftCodesMaxLevel", resourceCulture);

        public static string GiftCodesMinResets => ResourceManager.GetString("GiftCodesMinResets", resourceCulture);

        public static string GiftCodesMaxResets => ResourceManager.GetString("GiftCodesMaxResets", resourceCulture);

        public static string GiftCodesRulesHint => ResourceManager.GetString("GiftCodesRulesHint", resourceCulture);

        public static string GiftCodesClasses => ResourceManager.GetString("GiftCodesClasses", resourceCulture);

        public static string GiftCodesMakeBatch => ResourceManager.GetString("GiftCodesMakeBatch", resourceCulture);

        public static string GiftCodesCodes => ResourceManager.GetString("GiftCodesCodes", resourceCulture);

        public static string GiftCodesNone => ResourceManager.GetString("GiftCodesNone", resourceCulture);

        public static string GiftCodesUses => ResourceManager.GetString("GiftCodesUses", resourceCulture);

        public static string GiftCodesDates => ResourceManager.GetString("GiftCodesDates", resourceCulture);

        public static string GiftCodesAlways => ResourceManager.GetString("GiftCodesAlways", resourceCulture);

        public static string GiftCodesLevel => ResourceManager.GetString("GiftCodesLevel", resourceCulture);

        public static string GiftCodesResets => ResourceManager.GetString("GiftCodesResets", resourceCulture);

        public static string GiftCodesReallyDelete => ResourceManager.GetString("GiftCodesReallyDelete", resourceCulture);

        public static string GiftCodesDownloadCsv => ResourceManager.GetString("GiftCodesDownloadCsv", resourceCulture);

        public static string GiftCodesCodeSaved => ResourceManager.GetString("GiftCodesCodeSaved", resourceCulture);

        public static string GiftCodesLog => ResourceManager.GetString("GiftCodesLog", resourceCulture);

        public static string GiftCodesLogFilter => ResourceManager.GetString("GiftCodesLogFilter", resourceCulture);

        public static string GiftCodesNoLog => ResourceManager.GetString("GiftCodesNoLog", resourceCulture);

        public static string GiftCodesWhen => ResourceManager.GetString("GiftCodesWhen", resourceCulture);

        public static string GiftCodesAccount => ResourceManager.GetString("GiftCodesAccount", resourceCulture);

        public static string GiftCodesCharacter => ResourceManager.GetString("GiftCodesCharacter", resourceCulture);

        public static string GiftCodesSource => ResourceManager.GetString("GiftCodesSource", resourceCulture);

        public static string GiftCodesSourceGame => ResourceManager.GetString("GiftCodesSourceGame", resourceCulture);

        public static string GiftCodesSourceWebsite => ResourceManager.GetString("GiftCodesSourceWebsite", resourceCulture);

        public static string GiftCodesErrorCode => ResourceManager.GetString("GiftCodesErrorCode", resourceCulture);

        public static string GiftCodesErrorDuplicate => ResourceManager.GetString("GiftCodesErrorDuplicate", resourceCulture);

        public static string GiftCodesErrorPrefix => ResourceManager.GetString("GiftCodesErrorPrefix", resourceCulture);

        public static string GiftCodesErrorCount => ResourceManager.GetString("GiftCodesErrorCount", resourceCulture);

        public static string GiftCodesErrorDates => ResourceManager.GetString("GiftCodesErrorDates", resourceCulture);

        public static string GiftCodesErrorItem => ResourceManager.GetString("GiftCodesErrorItem", resourceCulture);

        public static string GiftCodesErrorReward => ResourceManager.GetString("GiftCodesErrorReward", resourceCulture);

        public static string GiftCodesErrorLimits => ResourceManager.GetString("GiftCodesErrorLimits", resourceCulture);

        public static string GiftCodesErrorGone => ResourceManager.GetString("GiftCodesErrorGone", resourceCulture);
        
        public static string ArenaSettingsPage => ResourceManager.GetString("ArenaSettingsPage", resourceCulture);

        public static string RenvolorUpdatePage => ResourceManager.GetString("RenvolorUpdatePage", resourceCulture);

        public static string ServerLogPage => ResourceManager.GetString("ServerLogPage", resourceCulture);

        public static string ResetsRelifePage => ResourceManager.GetString("ResetsRelifePage", resourceCulture);

        public static string AccountSafetyPage => ResourceManager.GetString("AccountSafetyPage", resourceCulture);
        
        public static string Name1 => ResourceManager.GetString("Name1", resourceCulture);

        public static string Bitmap1 => ResourceManager.GetString("Bitmap1", resourceCulture);

        public static string Icon1 => ResourceManager.GetString("Icon1", resourceCulture);

        public static string LeaderboardMiniGame_DevilSquare => ResourceManager.GetString("LeaderboardMiniGame_DevilSquare", resourceCulture);

        public static string LeaderboardMiniGame_BloodCastle => ResourceManager.GetString("LeaderboardMiniGame_BloodCastle", resourceCulture);

        public static string LeaderboardMiniGame_ChaosCastle => ResourceManager.GetString("LeaderboardMiniGame_ChaosCastle", resourceCulture);

        public static string LeaderboardMiniGame_IllusionTemple => ResourceManager.GetString("LeaderboardMiniGame_IllusionTemple", resourceCulture);

        public static string LeaderboardMiniGame_Doppelganger => ResourceManager.GetString("LeaderboardMiniGame_Doppelganger", resourceCulture);

        public static string LeaderboardMiniGame_Kanturu => ResourceManager.GetString("LeaderboardMiniGame_Kanturu", resourceCulture);

        public static string LeaderboardMiniGame_ImperialGuardian => ResourceManager.GetString("LeaderboardMiniGame_ImperialGuardian", resourceCulture);

        public static string ApiKeysHelpButtons => ResourceManager.GetString("ApiKeysHelpButtons", resourceCulture);

        public static string ApiKeysHelpCreate => ResourceManager.GetString("ApiKeysHelpCreate", resourceCulture);

        public static string ApiKeysHelpSafety => ResourceManager.GetString("ApiKeysHelpSafety", resourceCulture);

        public static string ApiKeysHelpTitle => ResourceManager.GetString("ApiKeysHelpTitle", resourceCulture);

        public static string ApiKeysHelpWhat => ResourceManager.GetString("ApiKeysHelpWhat", resourceCulture);

        public static string ApiKeysHelpWhen => ResourceManager.GetString("ApiKeysHelpWhen", resourceCulture);

        public static string ApiKeysHintChange => ResourceManager.GetString("ApiKeysHintChange", resourceCulture);

        public static string ApiKeysHintClose => ResourceManager.GetString("ApiKeysHintClose", resourceCulture);

        public static string ApiKeysHintCopy => ResourceManager.GetString("ApiKeysHintCopy", resourceCulture);

        public static string ApiKeysHintCreate => ResourceManager.GetString("ApiKeysHintCreate", resourceCulture);

        public static string ApiKeysHintDelete => ResourceManager.GetString("ApiKeysHintDelete", resourceCulture);

        public static string ApiKeysHintDisable => ResourceManager.GetString("ApiKeysHintDisable", resourceCulture);

        public static string ApiKeysHintEnable => ResourceManager.GetString("ApiKeysHintEnable", resourceCulture);

        public static string ApiKeysHintHelp => ResourceManager.GetString("ApiKeysHintHelp", resourceCulture);

        public static string GiftCodesOncePerNetwork => ResourceManager.GetString("GiftCodesOncePerNetwork", resourceCulture);

        public static string GiftCodesOncePerDevice => ResourceManager.GetString("GiftCodesOncePerDevice", resourceCulture);

        public static string GiftCodesNetworkHint => ResourceManager.GetString("GiftCodesNetworkHint", resourceCulture);

        public static string GiftCodesDeviceHint => ResourceManager.GetString("GiftCodesDeviceHint", resourceCulture);

        public static string GiftCodesNetworks => ResourceManager.GetString("GiftCodesNetworks", resourceCulture);

        public static string GiftCodesDevices => ResourceManager.GetString("GiftCodesDevices", resourceCulture);

        public static string GiftCodesIdentityCountHint => ResourceManager.GetString("GiftCodesIdentityCountHint", resourceCulture);

        public static string ShopEditorTitle => ResourceManager.GetString("ShopEditorTitle", resourceCulture);

        public static string ShopEditorLegacy => ResourceManager.GetString("ShopEditorLegacy", resourceCulture);

        public static string ShopEditorHelpTitle => ResourceManager.GetString("ShopEditorHelpTitle", resourceCulture);

        public static string ShopEditorHelp => ResourceManager.GetString("ShopEditorHelp", resourceCulture);

        public static string ShopEditorSearch => ResourceManager.GetString("ShopEditorSearch", resourceCulture);

        public static string ShopEditorNpc => ResourceManager.GetString("ShopEditorNpc", resourceCulture);

        public static string SeasonChooserTitle => ResourceManager.GetString("SeasonChooserTitle", resourceCulture);

        public static string SeasonSixButton => ResourceManager.GetString("SeasonSixButton", resourceCulture);

        public static string SeasonNineButton => ResourceManager.GetString("SeasonNineButton", resourceCulture);

        public static string SeasonSixButtonHint => ResourceManager.GetString("SeasonSixButtonHint", resourceCulture);

        public static string SeasonNineButtonHint => ResourceManager.GetString("SeasonNineButtonHint", resourceCulture);

        public static string SeasonYouAreHere => ResourceManager.GetString("SeasonYouAreHere", resourceCulture);

        public static string SeasonNineOff => ResourceManager.GetString("SeasonNineOff", resourceCulture);

        public static string SharedSettingsButton => ResourceManager.GetString("SharedSettingsButton", resourceCulture);

        public static string SharedSettingsButtonHint => ResourceManager.GetString("SharedSettingsButtonHint", resourceCulture);

        public static string SeasonBadgeTitle => ResourceManager.GetString("SeasonBadgeTitle", resourceCulture);

        public static string HostSettingsHostOnly => ResourceManager.GetString("HostSettingsHostOnly", resourceCulture);

        public static string ShopEditorAllMaps => ResourceManager.GetString("ShopEditorAllMaps", resourceCulture);

        public static string ShopEditorLocation => ResourceManager.GetString("ShopEditorLocation", resourceCulture);

        public static string ShopEditorNoSpawn => ResourceManager.GetString("ShopEditorNoSpawn", resourceCulture);

        public static string ShopEditorCount => ResourceManager.GetString("ShopEditorCount", resourceCulture);

        public static string ShopEditorPreview => ResourceManager.GetString("ShopEditorPreview", resourceCulture);

        public static string ShopEditorEdit => ResourceManager.GetString("ShopEditorEdit", resourceCulture);

        public static string ShopEditorCopy => ResourceManager.GetString("ShopEditorCopy", resourceCulture);

        public static string ShopEditorCopyHint => ResourceManager.GetString("ShopEditorCopyHint", resourceCulture);

        public static string ShopEditorCopyTarget => ResourceManager.GetString("ShopEditorCopyTarget", resourceCulture);

        public static string ShopEditorCopyConfirm => ResourceManager.GetString("ShopEditorCopyConfirm", resourceCulture);

        public static string ShopEditorBack => ResourceManager.GetString("ShopEditorBack", resourceCulture);

        public static string ShopEditorAddSelected => ResourceManager.GetString("ShopEditorAddSelected", resourceCulture);

        public static string ShopEditorAddCategory => ResourceManager.GetString("ShopEditorAddCategory", resourceCulture);

        public static string ShopEditorCategoryHint => ResourceManager.GetString("ShopEditorCategoryHint", resourceCulture);

        public static string ShopEditorBulkConfirm => ResourceManager.GetString("ShopEditorBulkConfirm", resourceCulture);

        public static string ShopEditorAdded => ResourceManager.GetString("ShopEditorAdded", resourceCulture);

        public static string ShopEditorDoesNotFit => ResourceManager.GetString("ShopEditorDoesNotFit", resourceCulture);

        public static string ShopEditorArrange => ResourceManager.GetString("ShopEditorArrange", resourceCulture);

        public static string ShopEditorArrangeHint => ResourceManager.GetString("ShopEditorArrangeHint", resourceCulture);

        public static string ShopEditorArrangeFailed => ResourceManager.GetString("ShopEditorArrangeFailed", resourceCulture);

        public static string ShopEditorClear => ResourceManager.GetString("ShopEditorClear", resourceCulture);
    }
}

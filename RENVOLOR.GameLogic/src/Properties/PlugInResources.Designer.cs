namespace RENVOLOR.GameLogic.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up the names and descriptions of the plug-ins.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "18.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class PlugInResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal PlugInResources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("RENVOLOR.GameLogic.Properties.PlugInResources", typeof(PlugInResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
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
        
        /// <summary>
        ///   Looks up a localized string similar to The acheron chat command feature..
        /// </summary>
        public static string AcheronChatCommandPlugIn_Description {
            get {
                return ResourceManager.GetString("AcheronChatCommandPlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Acheron Chat Command.
        /// </summary>
        public static string AcheronChatCommandPlugIn_Name {
            get {
                return ResourceManager.GetString("AcheronChatCommandPlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The arca battle chat command feature..
        /// </summary>
        public static string ArcaBattleChatCommandPlugIn_Description {
            get {
                return ResourceManager.GetString("ArcaBattleChatCommandPlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Arca Battle Chat Command.
        /// </summary>
        public static string ArcaBattleChatCommandPlugIn_Name {
            get {
                return ResourceManager.GetString("ArcaBattleChatCommandPlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The arena herald feature..
        /// </summary>
        public static string ArenaHeraldPlugIn_Description {
            get {
                return ResourceManager.GetString("ArenaHeraldPlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Arena Herald.
        /// </summary>
        public static string ArenaHeraldPlugIn_Name {
            get {
                return ResourceManager.GetString("ArenaHeraldPlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The arena feature..
        /// </summary>
        public static string ArenaPlugIn_Description {
            get {
                return ResourceManager.GetString("ArenaPlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Arena.
        /// </summary>
        public static string ArenaPlugIn_Name {
            get {
                return ResourceManager.GetString("ArenaPlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The arena shop feature..
        /// </summary>
        public static string ArenaShopPlugIn_Description {
            get {
                return ResourceManager.GetString("ArenaShopPlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Arena Shop.
        /// </summary>
        public static string ArenaShopPlugIn_Name {
            get {
                return ResourceManager.GetString("ArenaShopPlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The arena team rules feature..
        /// </summary>
        public static string ArenaTeamRulesPlugIn_Description {
            get {
                return ResourceManager.GetString("ArenaTeamRulesPlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Arena Team Rules.
        /// </summary>
        public static string ArenaTeamRulesPlugIn_Name {
            get {
                return ResourceManager.GetString("ArenaTeamRulesPlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Base Delay Ms.
        /// </summary>
        public static string AttackSpeedProfile_BaseDelayMs_Caption {
            get {
                return ResourceManager.GetString("AttackSpeedProfile_BaseDelayMs_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Minimum Interval Ms.
        /// </summary>
        public static string AttackSpeedProfile_MinimumIntervalMs_Caption {
            get {
                return ResourceManager.GetString("AttackSpeedProfile_MinimumIntervalMs_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Scaling Factor.
        /// </summary>
        public static string AttackSpeedProfile_ScalingFactor_Caption {
            get {
                return ResourceManager.GetString("AttackSpeedProfile_ScalingFactor_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Skill Id.
        /// </summary>
        public static string AttackSpeedProfile_SkillId_Caption {
            get {
                return ResourceManager.GetString("AttackSpeedProfile_SkillId_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Speed Source.
        /// </summary>
        public static string AttackSpeedProfile_SpeedSource_Caption {
            get {
                return ResourceManager.GetString("AttackSpeedProfile_SpeedSource_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The speed source of the attack speed profile..
        /// </summary>
        public static string AttackSpeedProfile_SpeedSource_Description {
            get {
                return ResourceManager.GetString("AttackSpeedProfile_SpeedSource_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Account Name.
        /// </summary>
        public static string BankTopUpConfiguration_AccountName_Caption {
            get {
                return ResourceManager.GetString("BankTopUpConfiguration_AccountName_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The account name of the bank top up configuration..
        /// </summary>
        public static string BankTopUpConfiguration_AccountName_Description {
            get {
                return ResourceManager.GetString("BankTopUpConfiguration_AccountName_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Casso Secure Token.
        /// </summary>
        public static string BankTopUpConfiguration_CassoSecureToken_Caption {
            get {
                return ResourceManager.GetString("BankTopUpConfiguration_CassoSecureToken_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The casso secure token of the bank top up configuration..
        /// </summary>
        public static string BankTopUpConfiguration_CassoSecureToken_Description {
            get {
                return ResourceManager.GetString("BankTopUpConfiguration_CassoSecureToken_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Coin Type.
        /// </summary>
        public static string BankTopUpConfiguration_CoinType_Caption {
            get {
                return ResourceManager.GetString("BankTopUpConfiguration_CoinType_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The coin type of the bank top up configuration..
        /// </summary>
        public static string BankTopUpConfiguration_CoinType_Description {
            get {
                return ResourceManager.GetString("BankTopUpConfiguration_CoinType_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Minimum Vnd.
        /// </summary>
        public static string BankTopUpConfiguration_MinimumVnd_Caption {
            get {
                return ResourceManager.GetString("BankTopUpConfiguration_MinimumVnd_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The minimum vnd of the bank top up configuration..
        /// </summary>
        public static string BankTopUpConfiguration_MinimumVnd_Description {
            get {
                return ResourceManager.GetString("BankTopUpConfiguration_MinimumVnd_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sepay Api Key.
        /// </summary>
        public static string BankTopUpConfiguration_SepayApiKey_Caption {
            get {
                return ResourceManager.GetString("BankTopUpConfiguration_SepayApiKey_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The sepay api key of the bank top up configuration..
        /// </summary>
        public static string BankTopUpConfiguration_SepayApiKey_Description {
            get {
                return ResourceManager.GetString("BankTopUpConfiguration_SepayApiKey_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Techcombank Account.
        /// </summary>
        public static string BankTopUpConfiguration_TechcombankAccount_Caption {
            get {
                return ResourceManager.GetString("BankTopUpConfiguration_TechcombankAccount_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The techcombank account of the bank top up configuration..
        /// </summary>
        public static string BankTopUpConfiguration_TechcombankAccount_Description {
            get {
                return ResourceManager.GetString("BankTopUpConfiguration_TechcombankAccount_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Transfer Prefix.
        /// </summary>
        public static string BankTopUpConfiguration_TransferPrefix_Caption {
            get {
                return ResourceManager.GetString("BankTopUpConfiguration_TransferPrefix_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The transfer prefix of the bank top up configuration..
        /// </summary>
        public static string BankTopUpConfiguration_TransferPrefix_Description {
            get {
                return ResourceManager.GetString("BankTopUpConfiguration_TransferPrefix_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vietcombank Account.
        /// </summary>
        public static string BankTopUpConfiguration_VietcombankAccount_Caption {
            get {
                return ResourceManager.GetString("BankTopUpConfiguration_VietcombankAccount_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The vietcombank account of the bank top up configuration..
        /// </summary>
        public static string BankTopUpConfiguration_VietcombankAccount_Description {
            get {
                return ResourceManager.GetString("BankTopUpConfiguration_VietcombankAccount_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vnd Per Coin.
        /// </summary>
        public static string BankTopUpConfiguration_VndPerCoin_Caption {
            get {
                return ResourceManager.GetString("BankTopUpConfiguration_VndPerCoin_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The vnd per coin of the bank top up configuration..
        /// </summary>
        public static string BankTopUpConfiguration_VndPerCoin_Description {
            get {
                return ResourceManager.GetString("BankTopUpConfiguration_VndPerCoin_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The bank top up feature..
        /// </summary>
        public static string BankTopUpPlugIn_Description {
            get {
                return ResourceManager.GetString("BankTopUpPlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bank Top Up.
        /// </summary>
        public static string BankTopUpPlugIn_Name {
            get {
                return ResourceManager.GetString("BankTopUpPlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The bug reports feature..
        /// </summary>
        public static string BugReportsPlugIn_Description {
            get {
                return ResourceManager.GetString("BugReportsPlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bug Reports.
        /// </summary>
        public static string BugReportsPlugIn_Name {
            get {
                return ResourceManager.GetString("BugReportsPlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The cash shop coin grants admin operation feature..
        /// </summary>
        public static string CashShopCoinGrantsAdminOperationPlugIn_Description {
            get {
                return ResourceManager.GetString("CashShopCoinGrantsAdminOperationPlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cash Shop Coin Grants Admin Operation.
        /// </summary>
        public static string CashShopCoinGrantsAdminOperationPlugIn_Name {
            get {
                return ResourceManager.GetString("CashShopCoinGrantsAdminOperationPlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The cash shop feature feature..
        /// </summary>
        public static string CashShopFeaturePlugIn_Description {
            get {
                return ResourceManager.GetString("CashShopFeaturePlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cash Shop Feature.
        /// </summary>
        public static string CashShopFeaturePlugIn_Name {
            get {
                return ResourceManager.GetString("CashShopFeaturePlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The cash shop version feature..
        /// </summary>
        public static string CashShopVersionPlugIn_Description {
            get {
                return ResourceManager.GetString("CashShopVersionPlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cash Shop Version.
        /// </summary>
        public static string CashShopVersionPlugIn_Name {
            get {
                return ResourceManager.GetString("CashShopVersionPlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The castle siege land of trials guard talk feature..
        /// </summary>
        public static string CastleSiegeLandOfTrialsGuardTalkPlugIn_Description {
            get {
                return ResourceManager.GetString("CastleSiegeLandOfTrialsGuardTalkPlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Castle Siege Land Of Trials Guard Talk.
        /// </summary>
        public static string CastleSiegeLandOfTrialsGuardTalkPlugIn_Name {
            get {
                return ResourceManager.GetString("CastleSiegeLandOfTrialsGuardTalkPlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The castle siege lever talk feature..
        /// </summary>
        public static string CastleSiegeLeverTalkPlugIn_Description {
            get {
                return ResourceManager.GetString("CastleSiegeLeverTalkPlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Castle Siege Lever Talk.
        /// </summary>
        public static string CastleSiegeLeverTalkPlugIn_Name {
            get {
                return ResourceManager.GetString("CastleSiegeLeverTalkPlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The castle siege machine talk feature..
        /// </summary>
        public static string CastleSiegeMachineTalkPlugIn_Description {
            get {
                return ResourceManager.GetString("CastleSiegeMachineTalkPlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Castle Siege Machine Talk.
        /// </summary>
        public static string CastleSiegeMachineTalkPlugIn_Name {
            get {
                return ResourceManager.GetString("CastleSiegeMachineTalkPlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The castle siege pending reward feature..
        /// </summary>
        public static string CastleSiegePendingRewardPlugIn_Description {
            get {
                return ResourceManager.GetString("CastleSiegePendingRewardPlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Castle Siege Pending Reward.
        /// </summary>
        public static string CastleSiegePendingRewardPlugIn_Name {
            get {
                return ResourceManager.GetString("CastleSiegePendingRewardPlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The castle siege registration guardsman talk feature..
        /// </summary>
        public static string CastleSiegeRegistrationGuardsmanTalkPlugIn_Description {
            get {
                return ResourceManager.GetString("CastleSiegeRegistrationGuardsmanTalkPlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Castle Siege Registration Guardsman Talk.
        /// </summary>
        public static string CastleSiegeRegistrationGuardsmanTalkPlugIn_Name {
            get {
                return ResourceManager.GetString("CastleSiegeRegistrationGuardsmanTalkPlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The chaos castle survival chat command feature..
        /// </summary>
        public static string ChaosCastleSurvivalChatCommandPlugIn_Description {
            get {
                return ResourceManager.GetString("ChaosCastleSurvivalChatCommandPlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Chaos Castle Survival Chat Command.
        /// </summary>
        public static string ChaosCastleSurvivalChatCommandPlugIn_Name {
            get {
                return ResourceManager.GetString("ChaosCastleSurvivalChatCommandPlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The chat log feature..
        /// </summary>
        public static string ChatLogPlugIn_Description {
            get {
                return ResourceManager.GetString("ChatLogPlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Chat Log.
        /// </summary>
        public static string ChatLogPlugIn_Name {
            get {
                return ResourceManager.GetString("ChatLogPlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Line Seconds.
        /// </summary>
        public static string ChatSpamGuardConfiguration_LineSeconds_Name {
            get {
                return ResourceManager.GetString("ChatSpamGuardConfiguration_LineSeconds_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The maximum lines of the chat spam guard configuration..
        /// </summary>
        public static string ChatSpamGuardConfiguration_MaximumLines_Description {
            get {
                return ResourceManager.GetString("ChatSpamGuardConfiguration_MaximumLines_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Maximum Lines.
        /// </summary>
        public static string ChatSpamGuardConfiguration_MaximumLines_Name {
            get {
                return ResourceManager.GetString("ChatSpamGuardConfiguration_MaximumLines_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The maximum repeats of the chat spam guard configuration..
        /// </summary>
        public static string ChatSpamGuardConfiguration_MaximumRepeats_Description {
            get {
                return ResourceManager.GetString("ChatSpamGuardConfiguration_MaximumRepeats_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Maximum Repeats.
        /// </summary>
        public static string ChatSpamGuardConfiguration_MaximumRepeats_Name {
            get {
                return ResourceManager.GetString("ChatSpamGuardConfiguration_MaximumRepeats_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Repeat Seconds.
        /// </summary>
        public static string ChatSpamGuardConfiguration_RepeatSeconds_Name {
            get {
                return ResourceManager.GetString("ChatSpamGuardConfiguration_RepeatSeconds_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The chat spam guard feature..
        /// </summary>
        public static string ChatSpamGuardPlugIn_Description {
            get {
                return ResourceManager.GetString("ChatSpamGuardPlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Chat Spam Guard.
        /// </summary>
        public static string ChatSpamGuardPlugIn_Name {
            get {
                return ResourceManager.GetString("ChatSpamGuardPlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The community feature..
        /// </summary>
        public static string CommunityPlugIn_Description {
            get {
                return ResourceManager.GetString("CommunityPlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Community.
        /// </summary>
        public static string CommunityPlugIn_Name {
            get {
                return ResourceManager.GetString("CommunityPlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The cross season friends feature..
        /// </summary>
        public static string CrossSeasonFriendsPlugIn_Description {
            get {
                return ResourceManager.GetString("CrossSeasonFriendsPlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cross Season Friends.
        /// </summary>
        public static string CrossSeasonFriendsPlugIn_Name {
            get {
                return ResourceManager.GetString("CrossSeasonFriendsPlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The delegated reset chat command feature..
        /// </summary>
        public static string DelegatedResetChatCommandPlugIn_Description {
            get {
                return ResourceManager.GetString("DelegatedResetChatCommandPlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delegated Reset Chat Command.
        /// </summary>
        public static string DelegatedResetChatCommandPlugIn_Name {
            get {
                return ResourceManager.GetString("DelegatedResetChatCommandPlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delegated Reset Vi Chat Command.
        /// </summary>
        public static string DelegatedResetViChatCommandPlugIn_Name {
            get {
                return ResourceManager.GetString("DelegatedResetViChatCommandPlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The doppelganger reward chest feature..
        /// </summary>
        public static string DoppelgangerRewardChestPlugIn_Description {
            get {
                return ResourceManager.GetString("DoppelgangerRewardChestPlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Doppelganger Reward Chest.
        /// </summary>
        public static string DoppelgangerRewardChestPlugIn_Name {
            get {
                return ResourceManager.GetString("DoppelgangerRewardChestPlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The duel spawn gate feature..
        /// </summary>
        public static string DuelSpawnGatePlugIn_Description {
            get {
                return ResourceManager.GetString("DuelSpawnGatePlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Duel Spawn Gate.
        /// </summary>
        public static string DuelSpawnGatePlugIn_Name {
            get {
                return ResourceManager.GetString("DuelSpawnGatePlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The duplicate items feature..
        /// </summary>
        public static string DuplicateItemsPlugIn_Description {
            get {
                return ResourceManager.GetString("DuplicateItemsPlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Duplicate Items.
        /// </summary>
        public static string DuplicateItemsPlugIn_Name {
            get {
                return ResourceManager.GetString("DuplicateItemsPlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The durability decay feature..
        /// </summary>
        public static string DurabilityDecayPlugIn_Description {
            get {
                return ResourceManager.GetString("DurabilityDecayPlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Durability Decay.
        /// </summary>
        public static string DurabilityDecayPlugIn_Name {
            get {
                return ResourceManager.GetString("DurabilityDecayPlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The evil spirit animation counter strategy feature..
        /// </summary>
        public static string EvilSpiritAnimationCounterStrategy_Description {
            get {
                return ResourceManager.GetString("EvilSpiritAnimationCounterStrategy_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Evil Spirit Animation Counter Strategy.
        /// </summary>
        public static string EvilSpiritAnimationCounterStrategy_Name {
            get {
                return ResourceManager.GetString("EvilSpiritAnimationCounterStrategy_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Discord Link.
        /// </summary>
        public static string GameNameConfiguration_DiscordLink_Caption {
            get {
                return ResourceManager.GetString("GameNameConfiguration_DiscordLink_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The discord link of the game name configuration..
        /// </summary>
        public static string GameNameConfiguration_DiscordLink_Description {
            get {
                return ResourceManager.GetString("GameNameConfiguration_DiscordLink_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Facebook Link.
        /// </summary>
        public static string GameNameConfiguration_FacebookLink_Caption {
            get {
                return ResourceManager.GetString("GameNameConfiguration_FacebookLink_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The facebook link of the game name configuration..
        /// </summary>
        public static string GameNameConfiguration_FacebookLink_Description {
            get {
                return ResourceManager.GetString("GameNameConfiguration_FacebookLink_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name.
        /// </summary>
        public static string GameNameConfiguration_Name_Caption {
            get {
                return ResourceManager.GetString("GameNameConfiguration_Name_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The name of the game name configuration..
        /// </summary>
        public static string GameNameConfiguration_Name_Description {
            get {
                return ResourceManager.GetString("GameNameConfiguration_Name_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Zalo Link.
        /// </summary>
        public static string GameNameConfiguration_ZaloLink_Caption {
            get {
                return ResourceManager.GetString("GameNameConfiguration_ZaloLink_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The zalo link of the game name configuration..
        /// </summary>
        public static string GameNameConfiguration_ZaloLink_Description {
            get {
                return ResourceManager.GetString("GameNameConfiguration_ZaloLink_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The gatekeeper npc feature..
        /// </summary>
        public static string GatekeeperNpcPlugin_Description {
            get {
                return ResourceManager.GetString("GatekeeperNpcPlugin_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gatekeeper Npc.
        /// </summary>
        public static string GatekeeperNpcPlugin_Name {
            get {
                return ResourceManager.GetString("GatekeeperNpcPlugin_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The gift code chat command feature..
        /// </summary>
        public static string GiftCodeChatCommandPlugIn_Description {
            get {
                return ResourceManager.GetString("GiftCodeChatCommandPlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gift Code Chat Command.
        /// </summary>
        public static string GiftCodeChatCommandPlugIn_Name {
            get {
                return ResourceManager.GetString("GiftCodeChatCommandPlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The gift codes feature..
        /// </summary>
        public static string GiftCodesPlugIn_Description {
            get {
                return ResourceManager.GetString("GiftCodesPlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gift Codes.
        /// </summary>
        public static string GiftCodesPlugIn_Name {
            get {
                return ResourceManager.GetString("GiftCodesPlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The golden invasion feature..
        /// </summary>
        public static string GoldenInvasionPlugIn_Description {
            get {
                return ResourceManager.GetString("GoldenInvasionPlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Golden Invasion.
        /// </summary>
        public static string GoldenInvasionPlugIn_Name {
            get {
                return ResourceManager.GetString("GoldenInvasionPlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The guild war kill score feature..
        /// </summary>
        public static string GuildWarKillScorePlugIn_Description {
            get {
                return ResourceManager.GetString("GuildWarKillScorePlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Guild War Kill Score.
        /// </summary>
        public static string GuildWarKillScorePlugIn_Name {
            get {
                return ResourceManager.GetString("GuildWarKillScorePlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The hide chat command feature..
        /// </summary>
        public static string HideChatCommandPlugIn_Description {
            get {
                return ResourceManager.GetString("HideChatCommandPlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hide Chat Command.
        /// </summary>
        public static string HideChatCommandPlugIn_Name {
            get {
                return ResourceManager.GetString("HideChatCommandPlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The illusion temple alliance storage talk feature..
        /// </summary>
        public static string IllusionTempleAllianceStorageTalkPlugIn_Description {
            get {
                return ResourceManager.GetString("IllusionTempleAllianceStorageTalkPlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Illusion Temple Alliance Storage Talk.
        /// </summary>
        public static string IllusionTempleAllianceStorageTalkPlugIn_Name {
            get {
                return ResourceManager.GetString("IllusionTempleAllianceStorageTalkPlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The illusion temple illusion storage talk feature..
        /// </summary>
        public static string IllusionTempleIllusionStorageTalkPlugIn_Description {
            get {
                return ResourceManager.GetString("IllusionTempleIllusionStorageTalkPlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Illusion Temple Illusion Storage Talk.
        /// </summary>
        public static string IllusionTempleIllusionStorageTalkPlugIn_Name {
            get {
                return ResourceManager.GetString("IllusionTempleIllusionStorageTalkPlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The rules of the item registration configuration..
        /// </summary>
        public static string ItemRegistrationConfiguration_Rules_Description {
            get {
                return ResourceManager.GetString("ItemRegistrationConfiguration_Rules_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rules.
        /// </summary>
        public static string ItemRegistrationConfiguration_Rules_Name {
            get {
                return ResourceManager.GetString("ItemRegistrationConfiguration_Rules_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Health Per Interval.
        /// </summary>
        public static string KundunHealthRefillConfiguration_HealthPerInterval_Caption {
            get {
                return ResourceManager.GetString("KundunHealthRefillConfiguration_HealthPerInterval_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The health per interval of the kundun health refill configuration..
        /// </summary>
        public static string KundunHealthRefillConfiguration_HealthPerInterval_Description {
            get {
                return ResourceManager.GetString("KundunHealthRefillConfiguration_HealthPerInterval_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Health Per Second.
        /// </summary>
        public static string KundunHealthRefillConfiguration_HealthPerSecond_Caption {
            get {
                return ResourceManager.GetString("KundunHealthRefillConfiguration_HealthPerSecond_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The health per second of the kundun health refill configuration..
        /// </summary>
        public static string KundunHealthRefillConfiguration_HealthPerSecond_Description {
            get {
                return ResourceManager.GetString("KundunHealthRefillConfiguration_HealthPerSecond_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Interval.
        /// </summary>
        public static string KundunHealthRefillConfiguration_Interval_Caption {
            get {
                return ResourceManager.GetString("KundunHealthRefillConfiguration_Interval_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The interval of the kundun health refill configuration..
        /// </summary>
        public static string KundunHealthRefillConfiguration_Interval_Description {
            get {
                return ResourceManager.GetString("KundunHealthRefillConfiguration_Interval_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Monster Number.
        /// </summary>
        public static string KundunHealthRefillConfiguration_MonsterNumber_Caption {
            get {
                return ResourceManager.GetString("KundunHealthRefillConfiguration_MonsterNumber_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The monster number of the kundun health refill configuration..
        /// </summary>
        public static string KundunHealthRefillConfiguration_MonsterNumber_Description {
            get {
                return ResourceManager.GetString("KundunHealthRefillConfiguration_MonsterNumber_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The kundun health refill feature..
        /// </summary>
        public static string KundunHealthRefillPlugIn_Description {
            get {
                return ResourceManager.GetString("KundunHealthRefillPlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Kundun Health Refill.
        /// </summary>
        public static string KundunHealthRefillPlugIn_Name {
            get {
                return ResourceManager.GetString("KundunHealthRefillPlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Minimum Level.
        /// </summary>
        public static string LearnSkillsByLevelPlugInConfiguration_MinimumLevel_Name {
            get {
                return ResourceManager.GetString("LearnSkillsByLevelPlugInConfiguration_MinimumLevel_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Skill Number.
        /// </summary>
        public static string LearnSkillsByLevelPlugInConfiguration_SkillNumber_Name {
            get {
                return ResourceManager.GetString("LearnSkillsByLevelPlugInConfiguration_SkillNumber_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Skills.
        /// </summary>
        public static string LearnSkillsByLevelPlugInConfiguration_Skills_Name {
            get {
                return ResourceManager.GetString("LearnSkillsByLevelPlugInConfiguration_Skills_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The learn skills by level feature..
        /// </summary>
        public static string LearnSkillsByLevelPlugIn_Description {
            get {
                return ResourceManager.GetString("LearnSkillsByLevelPlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Learn Skills By Level.
        /// </summary>
        public static string LearnSkillsByLevelPlugIn_Name {
            get {
                return ResourceManager.GetString("LearnSkillsByLevelPlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The list command feature..
        /// </summary>
        public static string ListCommand_Description {
            get {
                return ResourceManager.GetString("ListCommand_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to List Command.
        /// </summary>
        public static string ListCommand_Name {
            get {
                return ResourceManager.GetString("ListCommand_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The lock item chat command feature..
        /// </summary>
        public static string LockItemChatCommandPlugIn_Description {
            get {
                return ResourceManager.GetString("LockItemChatCommandPlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lock Item Chat Command.
        /// </summary>
        public static string LockItemChatCommandPlugIn_Name {
            get {
                return ResourceManager.GetString("LockItemChatCommandPlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disconnects players who stay on the login screen longer than the configured timeout..
        /// </summary>
        public static string LoginTimeoutPlugIn_Description {
            get {
                return ResourceManager.GetString("LoginTimeoutPlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Login Timeout.
        /// </summary>
        public static string LoginTimeoutPlugIn_Name {
            get {
                return ResourceManager.GetString("LoginTimeoutPlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Timeout.
        /// </summary>
        public static string LoginTimeoutPlugInConfiguration_Timeout_Caption {
            get {
                return ResourceManager.GetString("LoginTimeoutPlugInConfiguration_Timeout_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The time without any packet after which a connection counts as lost..
        /// </summary>
        public static string LostConnectionDetectionConfiguration_Timeout_Description {
            get {
                return ResourceManager.GetString("LostConnectionDetectionConfiguration_Timeout_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Timeout.
        /// </summary>
        public static string LostConnectionDetectionConfiguration_Timeout_Name {
            get {
                return ResourceManager.GetString("LostConnectionDetectionConfiguration_Timeout_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disconnects a player who logs in while the configured number of other players are logged in from his address..
        /// </summary>
        public static string MaximumConnectionsPerIpPlugIn_Description {
            get {
                return ResourceManager.GetString("MaximumConnectionsPerIpPlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Maximum Connections Per IP.
        /// </summary>
        public static string MaximumConnectionsPerIpPlugIn_Name {
            get {
                return ResourceManager.GetString("MaximumConnectionsPerIpPlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Maximum connections per IP.
        /// </summary>
        public static string MaximumConnectionsPerIpPlugInConfiguration_MaximumConnectionsPerIp_Caption {
            get {
                return ResourceManager.GetString("MaximumConnectionsPerIpPlugInConfiguration_MaximumConnectionsPerIp_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Map number.
        /// </summary>
        public static string MonsterAmountConfiguration_MapNumber_Name {
            get {
                return ResourceManager.GetString("MonsterAmountConfiguration_MapNumber_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Maps.
        /// </summary>
        public static string MonsterAmountConfiguration_Maps_Name {
            get {
                return ResourceManager.GetString("MonsterAmountConfiguration_Maps_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Multiplier.
        /// </summary>
        public static string MonsterAmountConfiguration_Multiplier_Name {
            get {
                return ResourceManager.GetString("MonsterAmountConfiguration_Multiplier_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Scales the amount of monsters spawned by a spawn rule without touching the scripted type..
        /// </summary>
        public static string MonsterAmountPlugIn_Description {
            get {
                return ResourceManager.GetString("MonsterAmountPlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Monster Amount.
        /// </summary>
        public static string MonsterAmountPlugIn_Name {
            get {
                return ResourceManager.GetString("MonsterAmountPlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The enabled of the moss gamble configuration..
        /// </summary>
        public static string MossGambleConfiguration_Enabled_Description {
            get {
                return ResourceManager.GetString("MossGambleConfiguration_Enabled_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enabled.
        /// </summary>
        public static string MossGambleConfiguration_Enabled_Name {
            get {
                return ResourceManager.GetString("MossGambleConfiguration_Enabled_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The price zen of the moss gamble configuration..
        /// </summary>
        public static string MossGambleConfiguration_PriceZen_Description {
            get {
                return ResourceManager.GetString("MossGambleConfiguration_PriceZen_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Price Zen.
        /// </summary>
        public static string MossGambleConfiguration_PriceZen_Name {
            get {
                return ResourceManager.GetString("MossGambleConfiguration_PriceZen_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The use weighted excellent selection of the moss gamble configuration..
        /// </summary>
        public static string MossGambleConfiguration_UseWeightedExcellentSelection_Description {
            get {
                return ResourceManager.GetString("MossGambleConfiguration_UseWeightedExcellentSelection_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use Weighted Excellent Selection.
        /// </summary>
        public static string MossGambleConfiguration_UseWeightedExcellentSelection_Name {
            get {
                return ResourceManager.GetString("MossGambleConfiguration_UseWeightedExcellentSelection_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The moss gamble feature..
        /// </summary>
        public static string MossGamblePlugIn_Description {
            get {
                return ResourceManager.GetString("MossGamblePlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Moss Gamble.
        /// </summary>
        public static string MossGamblePlugIn_Name {
            get {
                return ResourceManager.GetString("MossGamblePlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The multi shot animation counter strategy feature..
        /// </summary>
        public static string MultiShotAnimationCounterStrategy_Description {
            get {
                return ResourceManager.GetString("MultiShotAnimationCounterStrategy_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Multi Shot Animation Counter Strategy.
        /// </summary>
        public static string MultiShotAnimationCounterStrategy_Name {
            get {
                return ResourceManager.GetString("MultiShotAnimationCounterStrategy_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The muun chat command feature..
        /// </summary>
        public static string MuunChatCommandPlugIn_Description {
            get {
                return ResourceManager.GetString("MuunChatCommandPlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Muun Chat Command.
        /// </summary>
        public static string MuunChatCommandPlugIn_Name {
            get {
                return ResourceManager.GetString("MuunChatCommandPlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The accepted item group of the npc item registration rule..
        /// </summary>
        public static string NpcItemRegistrationRule_AcceptedItemGroup_Description {
            get {
                return ResourceManager.GetString("NpcItemRegistrationRule_AcceptedItemGroup_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Accepted Item Group.
        /// </summary>
        public static string NpcItemRegistrationRule_AcceptedItemGroup_Name {
            get {
                return ResourceManager.GetString("NpcItemRegistrationRule_AcceptedItemGroup_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The accepted item number of the npc item registration rule..
        /// </summary>
        public static string NpcItemRegistrationRule_AcceptedItemNumber_Description {
            get {
                return ResourceManager.GetString("NpcItemRegistrationRule_AcceptedItemNumber_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Accepted Item Number.
        /// </summary>
        public static string NpcItemRegistrationRule_AcceptedItemNumber_Name {
            get {
                return ResourceManager.GetString("NpcItemRegistrationRule_AcceptedItemNumber_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The npc number of the npc item registration rule..
        /// </summary>
        public static string NpcItemRegistrationRule_NpcNumber_Description {
            get {
                return ResourceManager.GetString("NpcItemRegistrationRule_NpcNumber_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Npc Number.
        /// </summary>
        public static string NpcItemRegistrationRule_NpcNumber_Name {
            get {
                return ResourceManager.GetString("NpcItemRegistrationRule_NpcNumber_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The required items count of the npc item registration rule..
        /// </summary>
        public static string NpcItemRegistrationRule_RequiredItemsCount_Description {
            get {
                return ResourceManager.GetString("NpcItemRegistrationRule_RequiredItemsCount_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Required Items Count.
        /// </summary>
        public static string NpcItemRegistrationRule_RequiredItemsCount_Name {
            get {
                return ResourceManager.GetString("NpcItemRegistrationRule_RequiredItemsCount_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The reward drop item group of the npc item registration rule..
        /// </summary>
        public static string NpcItemRegistrationRule_RewardDropItemGroup_Description {
            get {
                return ResourceManager.GetString("NpcItemRegistrationRule_RewardDropItemGroup_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reward Drop Item Group.
        /// </summary>
        public static string NpcItemRegistrationRule_RewardDropItemGroup_Name {
            get {
                return ResourceManager.GetString("NpcItemRegistrationRule_RewardDropItemGroup_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The reward zen of the npc item registration rule..
        /// </summary>
        public static string NpcItemRegistrationRule_RewardZen_Description {
            get {
                return ResourceManager.GetString("NpcItemRegistrationRule_RewardZen_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reward Zen.
        /// </summary>
        public static string NpcItemRegistrationRule_RewardZen_Name {
            get {
                return ResourceManager.GetString("NpcItemRegistrationRule_RewardZen_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The npc of the npc talk plug in configuration..
        /// </summary>
        public static string NpcTalkPlugInConfiguration_Npc_Description {
            get {
                return ResourceManager.GetString("NpcTalkPlugInConfiguration_Npc_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Npc.
        /// </summary>
        public static string NpcTalkPlugInConfiguration_Npc_Name {
            get {
                return ResourceManager.GetString("NpcTalkPlugInConfiguration_Npc_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The file name of the offline whisper configuration..
        /// </summary>
        public static string OfflineWhisperConfiguration_FileName_Description {
            get {
                return ResourceManager.GetString("OfflineWhisperConfiguration_FileName_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File Name.
        /// </summary>
        public static string OfflineWhisperConfiguration_FileName_Name {
            get {
                return ResourceManager.GetString("OfflineWhisperConfiguration_FileName_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The maximum age days of the offline whisper configuration..
        /// </summary>
        public static string OfflineWhisperConfiguration_MaximumAgeDays_Description {
            get {
                return ResourceManager.GetString("OfflineWhisperConfiguration_MaximumAgeDays_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Maximum Age Days.
        /// </summary>
        public static string OfflineWhisperConfiguration_MaximumAgeDays_Name {
            get {
                return ResourceManager.GetString("OfflineWhisperConfiguration_MaximumAgeDays_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The maximum per receiver of the offline whisper configuration..
        /// </summary>
        public static string OfflineWhisperConfiguration_MaximumPerReceiver_Description {
            get {
                return ResourceManager.GetString("OfflineWhisperConfiguration_MaximumPerReceiver_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Maximum Per Receiver.
        /// </summary>
        public static string OfflineWhisperConfiguration_MaximumPerReceiver_Name {
            get {
                return ResourceManager.GetString("OfflineWhisperConfiguration_MaximumPerReceiver_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The offline whisper feature..
        /// </summary>
        public static string OfflineWhisperPlugIn_Description {
            get {
                return ResourceManager.GetString("OfflineWhisperPlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Offline Whisper.
        /// </summary>
        public static string OfflineWhisperPlugIn_Name {
            get {
                return ResourceManager.GetString("OfflineWhisperPlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The onboarding feature..
        /// </summary>
        public static string OnboardingPlugIn_Description {
            get {
                return ResourceManager.GetString("OnboardingPlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Onboarding.
        /// </summary>
        public static string OnboardingPlugIn_Name {
            get {
                return ResourceManager.GetString("OnboardingPlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The party auto rejoin feature..
        /// </summary>
        public static string PartyAutoRejoinPlugIn_Description {
            get {
                return ResourceManager.GetString("PartyAutoRejoinPlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Party Auto Rejoin.
        /// </summary>
        public static string PartyAutoRejoinPlugIn_Name {
            get {
                return ResourceManager.GetString("PartyAutoRejoinPlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The pentagram chat command feature..
        /// </summary>
        public static string PentagramChatCommandPlugIn_Description {
            get {
                return ResourceManager.GetString("PentagramChatCommandPlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pentagram Chat Command.
        /// </summary>
        public static string PentagramChatCommandPlugIn_Name {
            get {
                return ResourceManager.GetString("PentagramChatCommandPlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Interval.
        /// </summary>
        public static string PeriodicSaveProgressPlugInConfiguration_Interval_Name {
            get {
                return ResourceManager.GetString("PeriodicSaveProgressPlugInConfiguration_Interval_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The phoenix shot skill feature..
        /// </summary>
        public static string PhoenixShotSkillPlugIn_Description {
            get {
                return ResourceManager.GetString("PhoenixShotSkillPlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Phoenix Shot Skill.
        /// </summary>
        public static string PhoenixShotSkillPlugIn_Name {
            get {
                return ResourceManager.GetString("PhoenixShotSkillPlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The pollution skill feature..
        /// </summary>
        public static string PollutionSkillPlugIn_Description {
            get {
                return ResourceManager.GetString("PollutionSkillPlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pollution Skill.
        /// </summary>
        public static string PollutionSkillPlugIn_Name {
            get {
                return ResourceManager.GetString("PollutionSkillPlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The relife chat command feature..
        /// </summary>
        public static string RelifeChatCommandPlugIn_Description {
            get {
                return ResourceManager.GetString("RelifeChatCommandPlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Relife Chat Command.
        /// </summary>
        public static string RelifeChatCommandPlugIn_Name {
            get {
                return ResourceManager.GetString("RelifeChatCommandPlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The renvolor skills admin operation feature..
        /// </summary>
        public static string RenvolorSkillsAdminOperationPlugIn_Description {
            get {
                return ResourceManager.GetString("RenvolorSkillsAdminOperationPlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Renvolor Skills Admin Operation.
        /// </summary>
        public static string RenvolorSkillsAdminOperationPlugIn_Name {
            get {
                return ResourceManager.GetString("RenvolorSkillsAdminOperationPlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The season nine events feature..
        /// </summary>
        public static string SeasonNineEventsPlugIn_Description {
            get {
                return ResourceManager.GetString("SeasonNineEventsPlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Season Nine Events.
        /// </summary>
        public static string SeasonNineEventsPlugIn_Name {
            get {
                return ResourceManager.GetString("SeasonNineEventsPlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The season nine systems feature..
        /// </summary>
        public static string SeasonNineSystemsPlugIn_Description {
            get {
                return ResourceManager.GetString("SeasonNineSystemsPlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Season Nine Systems.
        /// </summary>
        public static string SeasonNineSystemsPlugIn_Name {
            get {
                return ResourceManager.GetString("SeasonNineSystemsPlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The shield burn skill feature..
        /// </summary>
        public static string ShieldBurnSkillPlugIn_Description {
            get {
                return ResourceManager.GetString("ShieldBurnSkillPlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Shield Burn Skill.
        /// </summary>
        public static string ShieldBurnSkillPlugIn_Name {
            get {
                return ResourceManager.GetString("ShieldBurnSkillPlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The soul barrier proficie skill action feature..
        /// </summary>
        public static string SoulBarrierProficieSkillAction_Description {
            get {
                return ResourceManager.GetString("SoulBarrierProficieSkillAction_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Soul Barrier Proficie Skill Action.
        /// </summary>
        public static string SoulBarrierProficieSkillAction_Name {
            get {
                return ResourceManager.GetString("SoulBarrierProficieSkillAction_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The soul barrier streng skill action feature..
        /// </summary>
        public static string SoulBarrierStrengSkillAction_Description {
            get {
                return ResourceManager.GetString("SoulBarrierStrengSkillAction_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Soul Barrier Streng Skill Action.
        /// </summary>
        public static string SoulBarrierStrengSkillAction_Name {
            get {
                return ResourceManager.GetString("SoulBarrierStrengSkillAction_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The soul drain skill feature..
        /// </summary>
        public static string SoulDrainSkillPlugIn_Description {
            get {
                return ResourceManager.GetString("SoulDrainSkillPlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Soul Drain Skill.
        /// </summary>
        public static string SoulDrainSkillPlugIn_Name {
            get {
                return ResourceManager.GetString("SoulDrainSkillPlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The symbol of kundun stacked feature..
        /// </summary>
        public static string SymbolOfKundunStackedPlugIn_Description {
            get {
                return ResourceManager.GetString("SymbolOfKundunStackedPlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Symbol Of Kundun Stacked.
        /// </summary>
        public static string SymbolOfKundunStackedPlugIn_Name {
            get {
                return ResourceManager.GetString("SymbolOfKundunStackedPlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The top races feature..
        /// </summary>
        public static string TopRacesPlugIn_Description {
            get {
                return ResourceManager.GetString("TopRacesPlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Top Races.
        /// </summary>
        public static string TopRacesPlugIn_Name {
            get {
                return ResourceManager.GetString("TopRacesPlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The tormented square chat command feature..
        /// </summary>
        public static string TormentedSquareChatCommandPlugIn_Description {
            get {
                return ResourceManager.GetString("TormentedSquareChatCommandPlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tormented Square Chat Command.
        /// </summary>
        public static string TormentedSquareChatCommandPlugIn_Name {
            get {
                return ResourceManager.GetString("TormentedSquareChatCommandPlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The twister animation counter strategy feature..
        /// </summary>
        public static string TwisterAnimationCounterStrategy_Description {
            get {
                return ResourceManager.GetString("TwisterAnimationCounterStrategy_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Twister Animation Counter Strategy.
        /// </summary>
        public static string TwisterAnimationCounterStrategy_Name {
            get {
                return ResourceManager.GetString("TwisterAnimationCounterStrategy_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The update is in safezone after player moved feature..
        /// </summary>
        public static string UpdateIsInSafezoneAfterPlayerMoved_Description {
            get {
                return ResourceManager.GetString("UpdateIsInSafezoneAfterPlayerMoved_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update Is In Safezone After Player Moved.
        /// </summary>
        public static string UpdateIsInSafezoneAfterPlayerMoved_Name {
            get {
                return ResourceManager.GetString("UpdateIsInSafezoneAfterPlayerMoved_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The vip feature..
        /// </summary>
        public static string VipPlugIn_Description {
            get {
                return ResourceManager.GetString("VipPlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vip.
        /// </summary>
        public static string VipPlugIn_Name {
            get {
                return ResourceManager.GetString("VipPlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Maximum Spawn Duration.
        /// </summary>
        public static string WanderingMerchantsConfiguration_MaximumSpawnDuration_Name {
            get {
                return ResourceManager.GetString("WanderingMerchantsConfiguration_MaximumSpawnDuration_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Minimum Spawn Duration.
        /// </summary>
        public static string WanderingMerchantsConfiguration_MinimumSpawnDuration_Name {
            get {
                return ResourceManager.GetString("WanderingMerchantsConfiguration_MinimumSpawnDuration_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Admin Path.
        /// </summary>
        public static string WebsiteConfiguration_AdminPath_Caption {
            get {
                return ResourceManager.GetString("WebsiteConfiguration_AdminPath_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The admin path of the website configuration..
        /// </summary>
        public static string WebsiteConfiguration_AdminPath_Description {
            get {
                return ResourceManager.GetString("WebsiteConfiguration_AdminPath_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Google Client Id.
        /// </summary>
        public static string WebsiteConfiguration_GoogleClientId_Caption {
            get {
                return ResourceManager.GetString("WebsiteConfiguration_GoogleClientId_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The google client id of the website configuration..
        /// </summary>
        public static string WebsiteConfiguration_GoogleClientId_Description {
            get {
                return ResourceManager.GetString("WebsiteConfiguration_GoogleClientId_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Require Website Login.
        /// </summary>
        public static string WebsiteConfiguration_RequireWebsiteLogin_Caption {
            get {
                return ResourceManager.GetString("WebsiteConfiguration_RequireWebsiteLogin_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The require website login of the website configuration..
        /// </summary>
        public static string WebsiteConfiguration_RequireWebsiteLogin_Description {
            get {
                return ResourceManager.GetString("WebsiteConfiguration_RequireWebsiteLogin_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The website feature..
        /// </summary>
        public static string WebsitePlugIn_Description {
            get {
                return ResourceManager.GetString("WebsitePlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Website.
        /// </summary>
        public static string WebsitePlugIn_Name {
            get {
                return ResourceManager.GetString("WebsitePlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The white wizard invasion feature..
        /// </summary>
        public static string WhiteWizardInvasionPlugIn_Description {
            get {
                return ResourceManager.GetString("WhiteWizardInvasionPlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to White Wizard Invasion.
        /// </summary>
        public static string WhiteWizardInvasionPlugIn_Name {
            get {
                return ResourceManager.GetString("WhiteWizardInvasionPlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The world bosses feature..
        /// </summary>
        public static string WorldBossesPlugIn_Description {
            get {
                return ResourceManager.GetString("WorldBossesPlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to World Bosses.
        /// </summary>
        public static string WorldBossesPlugIn_Name {
            get {
                return ResourceManager.GetString("WorldBossesPlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The arena schedule notices feature..
        /// </summary>
        public static string ArenaScheduleNoticesPlugIn_Description {
            get {
                return ResourceManager.GetString("ArenaScheduleNoticesPlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Arena Schedule Notices.
        /// </summary>
        public static string ArenaScheduleNoticesPlugIn_Name {
            get {
                return ResourceManager.GetString("ArenaScheduleNoticesPlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The gift box activity feature..
        /// </summary>
        public static string GiftBoxActivityPlugIn_Description {
            get {
                return ResourceManager.GetString("GiftBoxActivityPlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gift Box Activity.
        /// </summary>
        public static string GiftBoxActivityPlugIn_Name {
            get {
                return ResourceManager.GetString("GiftBoxActivityPlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Minimum Create Level.
        /// </summary>
        public static string GuildLimitsConfiguration_MinimumCreateLevel_Caption {
            get {
                return ResourceManager.GetString("GuildLimitsConfiguration_MinimumCreateLevel_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The minimum character level to create a guild..
        /// </summary>
        public static string GuildLimitsConfiguration_MinimumCreateLevel_Description {
            get {
                return ResourceManager.GetString("GuildLimitsConfiguration_MinimumCreateLevel_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The guilds feature..
        /// </summary>
        public static string GuildsPlugIn_Description {
            get {
                return ResourceManager.GetString("GuildsPlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Guilds.
        /// </summary>
        public static string GuildsPlugIn_Name {
            get {
                return ResourceManager.GetString("GuildsPlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The missions feature..
        /// </summary>
        public static string MissionsPlugIn_Description {
            get {
                return ResourceManager.GetString("MissionsPlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Missions.
        /// </summary>
        public static string MissionsPlugIn_Name {
            get {
                return ResourceManager.GetString("MissionsPlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The monster ai feature..
        /// </summary>
        public static string MonsterAiPlugIn_Description {
            get {
                return ResourceManager.GetString("MonsterAiPlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Monster Ai.
        /// </summary>
        public static string MonsterAiPlugIn_Name {
            get {
                return ResourceManager.GetString("MonsterAiPlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The player shop currencies feature feature..
        /// </summary>
        public static string PlayerShopCurrenciesFeaturePlugIn_Description {
            get {
                return ResourceManager.GetString("PlayerShopCurrenciesFeaturePlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Player Shop Currencies Feature.
        /// </summary>
        public static string PlayerShopCurrenciesFeaturePlugIn_Name {
            get {
                return ResourceManager.GetString("PlayerShopCurrenciesFeaturePlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The reset options feature..
        /// </summary>
        public static string ResetOptionsPlugIn_Description {
            get {
                return ResourceManager.GetString("ResetOptionsPlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reset Options.
        /// </summary>
        public static string ResetOptionsPlugIn_Name {
            get {
                return ResourceManager.GetString("ResetOptionsPlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The spell of protection skill feature..
        /// </summary>
        public static string SpellOfProtectionSkillPlugIn_Description {
            get {
                return ResourceManager.GetString("SpellOfProtectionSkillPlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Spell Of Protection Skill.
        /// </summary>
        public static string SpellOfProtectionSkillPlugIn_Name {
            get {
                return ResourceManager.GetString("SpellOfProtectionSkillPlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The spell of pursuit skill feature..
        /// </summary>
        public static string SpellOfPursuitSkillPlugIn_Description {
            get {
                return ResourceManager.GetString("SpellOfPursuitSkillPlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Spell Of Pursuit Skill.
        /// </summary>
        public static string SpellOfPursuitSkillPlugIn_Name {
            get {
                return ResourceManager.GetString("SpellOfPursuitSkillPlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The spell of restriction skill feature..
        /// </summary>
        public static string SpellOfRestrictionSkillPlugIn_Description {
            get {
                return ResourceManager.GetString("SpellOfRestrictionSkillPlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Spell Of Restriction Skill.
        /// </summary>
        public static string SpellOfRestrictionSkillPlugIn_Name {
            get {
                return ResourceManager.GetString("SpellOfRestrictionSkillPlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The start guild war chat command feature..
        /// </summary>
        public static string StartGuildWarChatCommandPlugIn_Description {
            get {
                return ResourceManager.GetString("StartGuildWarChatCommandPlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start Guild War Chat Command.
        /// </summary>
        public static string StartGuildWarChatCommandPlugIn_Name {
            get {
                return ResourceManager.GetString("StartGuildWarChatCommandPlugIn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The start royale chat command feature..
        /// </summary>
        public static string StartRoyaleChatCommandPlugIn_Description {
            get {
                return ResourceManager.GetString("StartRoyaleChatCommandPlugIn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start Royale Chat Command.
        /// </summary>
        public static string StartRoyaleChatCommandPlugIn_Name {
            get {
                return ResourceManager.GetString("StartRoyaleChatCommandPlugIn_Name", resourceCulture);
            }
        }
    }
}

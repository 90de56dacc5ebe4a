namespace RENVOLOR.Persistence.Initialization.Properties {
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class ItemDropDescriptions {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ItemDropDescriptions() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.Equals(null, resourceMan)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("RENVOLOR.Persistence.Initialization.Properties.ItemDropDescriptions" +
                            "", typeof(ItemDropDescriptions).Assembly);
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
        
        public static string BoxOfLuckMoney {
            get {
                return ResourceManager.GetString("BoxOfLuckMoney", resourceCulture);
            }
        }
        
        public static string RingOfWarrior80Money {
            get {
                return ResourceManager.GetString("RingOfWarrior80Money", resourceCulture);
            }
        }
        
        public static string RingOfWarrior80 {
            get {
                return ResourceManager.GetString("RingOfWarrior80", resourceCulture);
            }
        }
        
        public static string RingOfWarrior40Money {
            get {
                return ResourceManager.GetString("RingOfWarrior40Money", resourceCulture);
            }
        }
        
        public static string RingOfWarrior40 {
            get {
                return ResourceManager.GetString("RingOfWarrior40", resourceCulture);
            }
        }
        
        public static string HeartOfDarkLordMoney {
            get {
                return ResourceManager.GetString("HeartOfDarkLordMoney", resourceCulture);
            }
        }
        
        public static string HeartOfDarkLord {
            get {
                return ResourceManager.GetString("HeartOfDarkLord", resourceCulture);
            }
        }
        
        public static string BoxOfKundunPlus5Money {
            get {
                return ResourceManager.GetString("BoxOfKundunPlus5Money", resourceCulture);
            }
        }
        
        public static string BoxOfKundunPlus5 {
            get {
                return ResourceManager.GetString("BoxOfKundunPlus5", resourceCulture);
            }
        }
        
        public static string BoxOfKundunPlus4Money {
            get {
                return ResourceManager.GetString("BoxOfKundunPlus4Money", resourceCulture);
            }
        }
        
        public static string BoxOfKundunPlus4 {
            get {
                return ResourceManager.GetString("BoxOfKundunPlus4", resourceCulture);
            }
        }
        
        public static string BoxOfKundunPlus3Money {
            get {
                return ResourceManager.GetString("BoxOfKundunPlus3Money", resourceCulture);
            }
        }
        
        public static string BoxOfKundunPlus3 {
            get {
                return ResourceManager.GetString("BoxOfKundunPlus3", resourceCulture);
            }
        }
        
        public static string BoxOfKundunPlus2Money {
            get {
                return ResourceManager.GetString("BoxOfKundunPlus2Money", resourceCulture);
            }
        }
        
        public static string BoxOfKundunPlus2 {
            get {
                return ResourceManager.GetString("BoxOfKundunPlus2", resourceCulture);
            }
        }
        
        public static string BoxOfKundunPlus1Money {
            get {
                return ResourceManager.GetString("BoxOfKundunPlus1Money", resourceCulture);
            }
        }
        
        public static string BoxOfKundunPlus1 {
            get {
                return ResourceManager.GetString("BoxOfKundunPlus1", resourceCulture);
            }
        }
        
        public static string BoxOfHeavenMoney {
            get {
                return ResourceManager.GetString("BoxOfHeavenMoney", resourceCulture);
            }
        }
        
        public static string BoxOfHeaven {
            get {
                return ResourceManager.GetString("BoxOfHeaven", resourceCulture);
            }
        }
        
        public static string GoldMedalMoney {
            get {
                return ResourceManager.GetString("GoldMedalMoney", resourceCulture);
            }
        }
        
        public static string GoldMedal {
            get {
                return ResourceManager.GetString("GoldMedal", resourceCulture);
            }
        }
        
        public static string SilverMedalMoney {
            get {
                return ResourceManager.GetString("SilverMedalMoney", resourceCulture);
            }
        }
        
        public static string SilverMedal {
            get {
                return ResourceManager.GetString("SilverMedal", resourceCulture);
            }
        }
        
        public static string HeartOfLoveItemsPlus7ToPlus9Money {
            get {
                return ResourceManager.GetString("HeartOfLoveItemsPlus7ToPlus9Money", resourceCulture);
            }
        }
        
        public static string HeartOfLoveItemsPlus7ToPlus9 {
            get {
                return ResourceManager.GetString("HeartOfLoveItemsPlus7ToPlus9", resourceCulture);
            }
        }
        
        public static string HeartOfLoveJewelsEtc {
            get {
                return ResourceManager.GetString("HeartOfLoveJewelsEtc", resourceCulture);
            }
        }
        
        public static string FirecrackerItemsPlus7ToPlus9Money {
            get {
                return ResourceManager.GetString("FirecrackerItemsPlus7ToPlus9Money", resourceCulture);
            }
        }
        
        public static string FirecrackerItemsPlus7ToPlus9 {
            get {
                return ResourceManager.GetString("FirecrackerItemsPlus7ToPlus9", resourceCulture);
            }
        }
        
        public static string FirecrackerJewelsEtc {
            get {
                return ResourceManager.GetString("FirecrackerJewelsEtc", resourceCulture);
            }
        }
        
        public static string StarOfTheSacredBirth {
            get {
                return ResourceManager.GetString("StarOfTheSacredBirth", resourceCulture);
            }
        }
        
        public static string FirecrackerDropEffect {
            get {
                return ResourceManager.GetString("FirecrackerDropEffect", resourceCulture);
            }
        }
        
        public static string ChristmasFirecrackerDropEffect {
            get {
                return ResourceManager.GetString("ChristmasFirecrackerDropEffect", resourceCulture);
            }
        }
        
        public static string ChristmasStarDropEffect {
            get {
                return ResourceManager.GetString("ChristmasStarDropEffect", resourceCulture);
            }
        }
        
        public static string BlueRibbonBoxMoney {
            get {
                return ResourceManager.GetString("BlueRibbonBoxMoney", resourceCulture);
            }
        }
        
        public static string BlueRibbonBoxExcellentItems {
            get {
                return ResourceManager.GetString("BlueRibbonBoxExcellentItems", resourceCulture);
            }
        }
        
        public static string BlueRibbonBoxNormalItems {
            get {
                return ResourceManager.GetString("BlueRibbonBoxNormalItems", resourceCulture);
            }
        }
        
        public static string GreenRibbonBoxMoney {
            get {
                return ResourceManager.GetString("GreenRibbonBoxMoney", resourceCulture);
            }
        }
        
        public static string GreenRibbonBoxExcellentItems {
            get {
                return ResourceManager.GetString("GreenRibbonBoxExcellentItems", resourceCulture);
            }
        }
        
        public static string GreenRibbonBoxNormalItems {
            get {
                return ResourceManager.GetString("GreenRibbonBoxNormalItems", resourceCulture);
            }
        }
        
        public static string RedRibbonBoxMoney {
            get {
                return ResourceManager.GetString("RedRibbonBoxMoney", resourceCulture);
            }
        }
        
        public static string DeepBlueCandyBoxMoney {
            get {
                return ResourceManager.GetString("DeepBlueCandyBoxMoney", resourceCulture);
            }
        }
        
        public static string DeepBlueCandyBoxNormalItems {
            get {
                return ResourceManager.GetString("DeepBlueCandyBoxNormalItems", resourceCulture);
            }
        }
        
        public static string BlueChocolateBoxExcellentItems {
            get {
                return ResourceManager.GetString("BlueChocolateBoxExcellentItems", resourceCulture);
            }
        }
        
        public static string BlueChocolateBoxMoney {
            get {
                return ResourceManager.GetString("BlueChocolateBoxMoney", resourceCulture);
            }
        }
        
        public static string BlueChocolateBoxNormalItems {
            get {
                return ResourceManager.GetString("BlueChocolateBoxNormalItems", resourceCulture);
            }
        }
        
        public static string VermilionCandyBoxMoney {
            get {
                return ResourceManager.GetString("VermilionCandyBoxMoney", resourceCulture);
            }
        }
        
        public static string VermilionCandyBoxExcellentItems {
            get {
                return ResourceManager.GetString("VermilionCandyBoxExcellentItems", resourceCulture);
            }
        }
        
        public static string VermilionCandyBoxNormalItems {
            get {
                return ResourceManager.GetString("VermilionCandyBoxNormalItems", resourceCulture);
            }
        }
        
        public static string RedChocolateBoxMoney {
            get {
                return ResourceManager.GetString("RedChocolateBoxMoney", resourceCulture);
            }
        }
        
        public static string RedChocolateBoxExcellentItems {
            get {
                return ResourceManager.GetString("RedChocolateBoxExcellentItems", resourceCulture);
            }
        }
        
        public static string RedChocolateBoxNormalItems {
            get {
                return ResourceManager.GetString("RedChocolateBoxNormalItems", resourceCulture);
            }
        }
        
        public static string LightPurpleCandyBoxMoney {
            get {
                return ResourceManager.GetString("LightPurpleCandyBoxMoney", resourceCulture);
            }
        }
        
        public static string LightPurpleCandyBoxExcellentItems {
            get {
                return ResourceManager.GetString("LightPurpleCandyBoxExcellentItems", resourceCulture);
            }
        }
        
        public static string LightPurpleCandyBoxNormalItems {
            get {
                return ResourceManager.GetString("LightPurpleCandyBoxNormalItems", resourceCulture);
            }
        }
        
        public static string PinkChocolateBoxMoney {
            get {
                return ResourceManager.GetString("PinkChocolateBoxMoney", resourceCulture);
            }
        }
        
        public static string PinkChocolateBoxExcellentItems {
            get {
                return ResourceManager.GetString("PinkChocolateBoxExcellentItems", resourceCulture);
            }
        }
        
        public static string PinkChocolateBoxNormalItems {
            get {
                return ResourceManager.GetString("PinkChocolateBoxNormalItems", resourceCulture);
            }
        }
        
        public static string ShiningJewelleryCaseJewels {
            get {
                return ResourceManager.GetString("ShiningJewelleryCaseJewels", resourceCulture);
            }
        }
        
        public static string ShiningJewelleryCaseMoney {
            get {
                return ResourceManager.GetString("ShiningJewelleryCaseMoney", resourceCulture);
            }
        }
        
        public static string ElegantJewelleryCaseJewels {
            get {
                return ResourceManager.GetString("ElegantJewelleryCaseJewels", resourceCulture);
            }
        }
        
        public static string ElegantJewelleryCaseMoney {
            get {
                return ResourceManager.GetString("ElegantJewelleryCaseMoney", resourceCulture);
            }
        }
        
        public static string SteelJewelleryCaseJewels {
            get {
                return ResourceManager.GetString("SteelJewelleryCaseJewels", resourceCulture);
            }
        }
        
        public static string SteelJewelleryCaseMoney {
            get {
                return ResourceManager.GetString("SteelJewelleryCaseMoney", resourceCulture);
            }
        }
        
        public static string OldJewelleryCaseJewels {
            get {
                return ResourceManager.GetString("OldJewelleryCaseJewels", resourceCulture);
            }
        }
        
        public static string OldJewelleryCaseMoney {
            get {
                return ResourceManager.GetString("OldJewelleryCaseMoney", resourceCulture);
            }
        }
        
        public static string GoldenBoxExcellentItems {
            get {
                return ResourceManager.GetString("GoldenBoxExcellentItems", resourceCulture);
            }
        }
        
        public static string GoldenBoxJewels {
            get {
                return ResourceManager.GetString("GoldenBoxJewels", resourceCulture);
            }
        }
        
        public static string GoldenBoxMoney {
            get {
                return ResourceManager.GetString("GoldenBoxMoney", resourceCulture);
            }
        }
        
        public static string SilverBoxExcellentItems {
            get {
                return ResourceManager.GetString("SilverBoxExcellentItems", resourceCulture);
            }
        }
        
        public static string SilverBoxJewels {
            get {
                return ResourceManager.GetString("SilverBoxJewels", resourceCulture);
            }
        }
        
        public static string SilverBoxMoney {
            get {
                return ResourceManager.GetString("SilverBoxMoney", resourceCulture);
            }
        }
    }
}

namespace RENVOLOR.Persistence.Initialization.Properties {
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "18.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class SeasonNineItemNames {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal SeasonNineItemNames() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("RENVOLOR.Persistence.Initialization.Properties.SeasonNineItemNames", typeof(SeasonNineItemNames).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string SonicBlade {
            get {
                return ResourceManager.GetString("SonicBlade", resourceCulture);
            }
        }
        
        public static string Asura {
            get {
                return ResourceManager.GetString("Asura", resourceCulture);
            }
        }
        
        public static string CycloneSword {
            get {
                return ResourceManager.GetString("CycloneSword", resourceCulture);
            }
        }
        
        public static string BlastBreak {
            get {
                return ResourceManager.GetString("BlastBreak", resourceCulture);
            }
        }
        
        public static string FrickLargeGlove {
            get {
                return ResourceManager.GetString("FrickLargeGlove", resourceCulture);
            }
        }
        
        public static string PandoraPickTwoHanded {
            get {
                return ResourceManager.GetString("PandoraPickTwoHanded", resourceCulture);
            }
        }
        
        public static string Thunderbolt {
            get {
                return ResourceManager.GetString("Thunderbolt", resourceCulture);
            }
        }
        
        public static string HornOfSteal {
            get {
                return ResourceManager.GetString("HornOfSteal", resourceCulture);
            }
        }
        
        public static string MagmusPeer {
            get {
                return ResourceManager.GetString("MagmusPeer", resourceCulture);
            }
        }
        
        public static string AngelicBow {
            get {
                return ResourceManager.GetString("AngelicBow", resourceCulture);
            }
        }
        
        public static string DevilCrossbow {
            get {
                return ResourceManager.GetString("DevilCrossbow", resourceCulture);
            }
        }
        
        public static string MiracleStaff {
            get {
                return ResourceManager.GetString("MiracleStaff", resourceCulture);
            }
        }
        
        public static string SpiteStaff {
            get {
                return ResourceManager.GetString("SpiteStaff", resourceCulture);
            }
        }
        
        public static string SummonSpiritStick {
            get {
                return ResourceManager.GetString("SummonSpiritStick", resourceCulture);
            }
        }
        
        public static string LazyWindShield {
            get {
                return ResourceManager.GetString("LazyWindShield", resourceCulture);
            }
        }
        
        public static string LightLordShield {
            get {
                return ResourceManager.GetString("LightLordShield", resourceCulture);
            }
        }
        
        public static string DarkDevilShield {
            get {
                return ResourceManager.GetString("DarkDevilShield", resourceCulture);
            }
        }
        
        public static string MagicKnightShield {
            get {
                return ResourceManager.GetString("MagicKnightShield", resourceCulture);
            }
        }
        
        public static string AmbitionShield {
            get {
                return ResourceManager.GetString("AmbitionShield", resourceCulture);
            }
        }
        
        public static string LazyWindHelm {
            get {
                return ResourceManager.GetString("LazyWindHelm", resourceCulture);
            }
        }
        
        public static string DarkDevilHelm {
            get {
                return ResourceManager.GetString("DarkDevilHelm", resourceCulture);
            }
        }
        
        public static string StickyHelm {
            get {
                return ResourceManager.GetString("StickyHelm", resourceCulture);
            }
        }
        
        public static string AmbitionMask {
            get {
                return ResourceManager.GetString("AmbitionMask", resourceCulture);
            }
        }
        
        public static string StormwingHelm {
            get {
                return ResourceManager.GetString("StormwingHelm", resourceCulture);
            }
        }
        
        public static string LightLordHelmet {
            get {
                return ResourceManager.GetString("LightLordHelmet", resourceCulture);
            }
        }
        
        public static string BloodyDragonHelm {
            get {
                return ResourceManager.GetString("BloodyDragonHelm", resourceCulture);
            }
        }
        
        public static string LazyWindArmor {
            get {
                return ResourceManager.GetString("LazyWindArmor", resourceCulture);
            }
        }
        
        public static string DarkDevilArmor {
            get {
                return ResourceManager.GetString("DarkDevilArmor", resourceCulture);
            }
        }
        
        public static string StickyArmor {
            get {
                return ResourceManager.GetString("StickyArmor", resourceCulture);
            }
        }
        
        public static string HellNightArmor {
            get {
                return ResourceManager.GetString("HellNightArmor", resourceCulture);
            }
        }
        
        public static string AmbitionArmor {
            get {
                return ResourceManager.GetString("AmbitionArmor", resourceCulture);
            }
        }
        
        public static string StormwingArmor {
            get {
                return ResourceManager.GetString("StormwingArmor", resourceCulture);
            }
        }
        
        public static string LightLordArmor {
            get {
                return ResourceManager.GetString("LightLordArmor", resourceCulture);
            }
        }
        
        public static string MagicKnightArmor {
            get {
                return ResourceManager.GetString("MagicKnightArmor", resourceCulture);
            }
        }
        
        public static string BloodyDragonArmor {
            get {
                return ResourceManager.GetString("BloodyDragonArmor", resourceCulture);
            }
        }
        
        public static string LazyWindPants {
            get {
                return ResourceManager.GetString("LazyWindPants", resourceCulture);
            }
        }
        
        public static string DarkDevilPants {
            get {
                return ResourceManager.GetString("DarkDevilPants", resourceCulture);
            }
        }
        
        public static string StickyPants {
            get {
                return ResourceManager.GetString("StickyPants", resourceCulture);
            }
        }
        
        public static string HellNightPants {
            get {
                return ResourceManager.GetString("HellNightPants", resourceCulture);
            }
        }
        
        public static string AmbitionPants {
            get {
                return ResourceManager.GetString("AmbitionPants", resourceCulture);
            }
        }
        
        public static string StormwingPants {
            get {
                return ResourceManager.GetString("StormwingPants", resourceCulture);
            }
        }
        
        public static string LightLordPants {
            get {
                return ResourceManager.GetString("LightLordPants", resourceCulture);
            }
        }
        
        public static string MagicKnightPants {
            get {
                return ResourceManager.GetString("MagicKnightPants", resourceCulture);
            }
        }
        
        public static string BloodyDragonPants {
            get {
                return ResourceManager.GetString("BloodyDragonPants", resourceCulture);
            }
        }
        
        public static string LazyWindGloves {
            get {
                return ResourceManager.GetString("LazyWindGloves", resourceCulture);
            }
        }
        
        public static string DarkDevilGloves {
            get {
                return ResourceManager.GetString("DarkDevilGloves", resourceCulture);
            }
        }
        
        public static string StickyGloves {
            get {
                return ResourceManager.GetString("StickyGloves", resourceCulture);
            }
        }
        
        public static string HellNightGloves {
            get {
                return ResourceManager.GetString("HellNightGloves", resourceCulture);
            }
        }
        
        public static string AmbitionGloves {
            get {
                return ResourceManager.GetString("AmbitionGloves", resourceCulture);
            }
        }
        
        public static string StormwingGloves {
            get {
                return ResourceManager.GetString("StormwingGloves", resourceCulture);
            }
        }
        
        public static string LightLordGloves {
            get {
                return ResourceManager.GetString("LightLordGloves", resourceCulture);
            }
        }
        
        public static string MagicKnightGloves {
            get {
                return ResourceManager.GetString("MagicKnightGloves", resourceCulture);
            }
        }
        
        public static string BloodyDragonGloves {
            get {
                return ResourceManager.GetString("BloodyDragonGloves", resourceCulture);
            }
        }
        
        public static string LazyWindBoots {
            get {
                return ResourceManager.GetString("LazyWindBoots", resourceCulture);
            }
        }
        
        public static string DarkDevilBoots {
            get {
                return ResourceManager.GetString("DarkDevilBoots", resourceCulture);
            }
        }
        
        public static string StickyBoots {
            get {
                return ResourceManager.GetString("StickyBoots", resourceCulture);
            }
        }
        
        public static string HellNightBoots {
            get {
                return ResourceManager.GetString("HellNightBoots", resourceCulture);
            }
        }
        
        public static string AmbitionBoots {
            get {
                return ResourceManager.GetString("AmbitionBoots", resourceCulture);
            }
        }
        
        public static string StormwingBoots {
            get {
                return ResourceManager.GetString("StormwingBoots", resourceCulture);
            }
        }
        
        public static string LightLordBoots {
            get {
                return ResourceManager.GetString("LightLordBoots", resourceCulture);
            }
        }
        
        public static string MagicKnightBoots {
            get {
                return ResourceManager.GetString("MagicKnightBoots", resourceCulture);
            }
        }
        
        public static string BloodyDragonBoots {
            get {
                return ResourceManager.GetString("BloodyDragonBoots", resourceCulture);
            }
        }
        
        public static string GemOfSecret {
            get {
                return ResourceManager.GetString("GemOfSecret", resourceCulture);
            }
        }
        
        public static string MithrilFragment {
            get {
                return ResourceManager.GetString("MithrilFragment", resourceCulture);
            }
        }
        
        public static string Mithril {
            get {
                return ResourceManager.GetString("Mithril", resourceCulture);
            }
        }
        
        public static string ElixirFragment {
            get {
                return ResourceManager.GetString("ElixirFragment", resourceCulture);
            }
        }
        
        public static string Elixir {
            get {
                return ResourceManager.GetString("Elixir", resourceCulture);
            }
        }
        
        public static string MithrilFragmentBunch {
            get {
                return ResourceManager.GetString("MithrilFragmentBunch", resourceCulture);
            }
        }
        
        public static string ElixirFragmentBunch {
            get {
                return ResourceManager.GetString("ElixirFragmentBunch", resourceCulture);
            }
        }
        
        public static string JewelCombinationFrame {
            get {
                return ResourceManager.GetString("JewelCombinationFrame", resourceCulture);
            }
        }
        
        public static string SpiritPowder {
            get {
                return ResourceManager.GetString("SpiritPowder", resourceCulture);
            }
        }
        
        public static string MurensBookOfMagic {
            get {
                return ResourceManager.GetString("MurensBookOfMagic", resourceCulture);
            }
        }
        
        public static string ScrollOfEtramu {
            get {
                return ResourceManager.GetString("ScrollOfEtramu", resourceCulture);
            }
        }
        
        public static string LorenciaKnightsIronShield {
            get {
                return ResourceManager.GetString("LorenciaKnightsIronShield", resourceCulture);
            }
        }
        
        public static string IronShieldOfTheMagic {
            get {
                return ResourceManager.GetString("IronShieldOfTheMagic", resourceCulture);
            }
        }
        
        public static string HeroElixir {
            get {
                return ResourceManager.GetString("HeroElixir", resourceCulture);
            }
        }
        
        public static string BraveHeroElixir {
            get {
                return ResourceManager.GetString("BraveHeroElixir", resourceCulture);
            }
        }
        
        public static string GladiatorsDagger {
            get {
                return ResourceManager.GetString("GladiatorsDagger", resourceCulture);
            }
        }
        
        public static string MercilessGladiatorsDagger {
            get {
                return ResourceManager.GetString("MercilessGladiatorsDagger", resourceCulture);
            }
        }
        
        public static string KundunsMadnessBlade {
            get {
                return ResourceManager.GetString("KundunsMadnessBlade", resourceCulture);
            }
        }
        
        public static string KundunsMagicSpellScroll {
            get {
                return ResourceManager.GetString("KundunsMagicSpellScroll", resourceCulture);
            }
        }
        
        public static string EmpireGuardiansStronghold {
            get {
                return ResourceManager.GetString("EmpireGuardiansStronghold", resourceCulture);
            }
        }
        
        public static string AncientIcarusScroll {
            get {
                return ResourceManager.GetString("AncientIcarusScroll", resourceCulture);
            }
        }
        
        public static string ArcasProphecy {
            get {
                return ResourceManager.GetString("ArcasProphecy", resourceCulture);
            }
        }
        
        public static string AntoniasSword {
            get {
                return ResourceManager.GetString("AntoniasSword", resourceCulture);
            }
        }
        
        public static string KundunsSealScroll {
            get {
                return ResourceManager.GetString("KundunsSealScroll", resourceCulture);
            }
        }
        
        public static string ErrtelOfAnger {
            get {
                return ResourceManager.GetString("ErrtelOfAnger", resourceCulture);
            }
        }
        
        public static string ErrtelOfBlessing {
            get {
                return ResourceManager.GetString("ErrtelOfBlessing", resourceCulture);
            }
        }
        
        public static string ErrtelOfIntegrity {
            get {
                return ResourceManager.GetString("ErrtelOfIntegrity", resourceCulture);
            }
        }
        
        public static string ErrtelOfDivinity {
            get {
                return ResourceManager.GetString("ErrtelOfDivinity", resourceCulture);
            }
        }
        
        public static string ErrtelOfGale {
            get {
                return ResourceManager.GetString("ErrtelOfGale", resourceCulture);
            }
        }
        
        public static string CloakOfDeath {
            get {
                return ResourceManager.GetString("CloakOfDeath", resourceCulture);
            }
        }
        
        public static string WingsOfChaos {
            get {
                return ResourceManager.GetString("WingsOfChaos", resourceCulture);
            }
        }
        
        public static string WingsOfMagic {
            get {
                return ResourceManager.GetString("WingsOfMagic", resourceCulture);
            }
        }
        
        public static string WingsOfLife {
            get {
                return ResourceManager.GetString("WingsOfLife", resourceCulture);
            }
        }
        
        public static string WingsOfConqueror {
            get {
                return ResourceManager.GetString("WingsOfConqueror", resourceCulture);
            }
        }
        
        public static string WingsOfAngelAndDevil {
            get {
                return ResourceManager.GetString("WingsOfAngelAndDevil", resourceCulture);
            }
        }
        
        public static string BrownPandaRing {
            get {
                return ResourceManager.GetString("BrownPandaRing", resourceCulture);
            }
        }
        
        public static string PinkPandaRing {
            get {
                return ResourceManager.GetString("PinkPandaRing", resourceCulture);
            }
        }
        
        public static string SpiritMapFragment {
            get {
                return ResourceManager.GetString("SpiritMapFragment", resourceCulture);
            }
        }
        
        public static string SpiritMap {
            get {
                return ResourceManager.GetString("SpiritMap", resourceCulture);
            }
        }
        
        public static string TrophiesOfBattle {
            get {
                return ResourceManager.GetString("TrophiesOfBattle", resourceCulture);
            }
        }
        
        public static string GreenInk {
            get {
                return ResourceManager.GetString("GreenInk", resourceCulture);
            }
        }
        
        public static string BlueInk {
            get {
                return ResourceManager.GetString("BlueInk", resourceCulture);
            }
        }
        
        public static string RedInk {
            get {
                return ResourceManager.GetString("RedInk", resourceCulture);
            }
        }
        
        public static string ParchmentOfSoul {
            get {
                return ResourceManager.GetString("ParchmentOfSoul", resourceCulture);
            }
        }
        
        public static string ScrollOfGreenOblivion {
            get {
                return ResourceManager.GetString("ScrollOfGreenOblivion", resourceCulture);
            }
        }
        
        public static string ScrollOfBlueOblivion {
            get {
                return ResourceManager.GetString("ScrollOfBlueOblivion", resourceCulture);
            }
        }
        
        public static string ScrollOfRedOblivion {
            get {
                return ResourceManager.GetString("ScrollOfRedOblivion", resourceCulture);
            }
        }
        
        public static string ScrollOfGrayOblivion {
            get {
                return ResourceManager.GetString("ScrollOfGrayOblivion", resourceCulture);
            }
        }
        
        public static string SealedGreenOblivionScroll {
            get {
                return ResourceManager.GetString("SealedGreenOblivionScroll", resourceCulture);
            }
        }
        
        public static string SealedBlueOblivionScroll {
            get {
                return ResourceManager.GetString("SealedBlueOblivionScroll", resourceCulture);
            }
        }
        
        public static string SealedRedOblivionScroll {
            get {
                return ResourceManager.GetString("SealedRedOblivionScroll", resourceCulture);
            }
        }
        
        public static string SealedGrayOblivionScroll {
            get {
                return ResourceManager.GetString("SealedGrayOblivionScroll", resourceCulture);
            }
        }
        
        public static string ProtectionTalisman {
            get {
                return ResourceManager.GetString("ProtectionTalisman", resourceCulture);
            }
        }
        
        public static string CooperationTalisman {
            get {
                return ResourceManager.GetString("CooperationTalisman", resourceCulture);
            }
        }
        
        public static string FighterAmulet {
            get {
                return ResourceManager.GetString("FighterAmulet", resourceCulture);
            }
        }
        
        public static string RobotKnightRing {
            get {
                return ResourceManager.GetString("RobotKnightRing", resourceCulture);
            }
        }
        
        public static string MiniRobotRing {
            get {
                return ResourceManager.GetString("MiniRobotRing", resourceCulture);
            }
        }
        
        public static string GreatHeavenlyMageRing {
            get {
                return ResourceManager.GetString("GreatHeavenlyMageRing", resourceCulture);
            }
        }
        
        public static string BrownPandaTransformationRing {
            get {
                return ResourceManager.GetString("BrownPandaTransformationRing", resourceCulture);
            }
        }
        
        public static string GoldCharacterCard {
            get {
                return ResourceManager.GetString("GoldCharacterCard", resourceCulture);
            }
        }
        
        public static string DecorationRing {
            get {
                return ResourceManager.GetString("DecorationRing", resourceCulture);
            }
        }
        
        public static string BlessedDecorationRing {
            get {
                return ResourceManager.GetString("BlessedDecorationRing", resourceCulture);
            }
        }
        
        public static string NecklaceOfAgony {
            get {
                return ResourceManager.GetString("NecklaceOfAgony", resourceCulture);
            }
        }
        
        public static string SolidSymbol {
            get {
                return ResourceManager.GetString("SolidSymbol", resourceCulture);
            }
        }
        
        public static string RingOfUltimatum {
            get {
                return ResourceManager.GetString("RingOfUltimatum", resourceCulture);
            }
        }
        
        public static string RingOfBlock {
            get {
                return ResourceManager.GetString("RingOfBlock", resourceCulture);
            }
        }
        
        public static string ProtectorProtectionRing {
            get {
                return ResourceManager.GetString("ProtectorProtectionRing", resourceCulture);
            }
        }
        
        public static string ProtectionRing {
            get {
                return ResourceManager.GetString("ProtectionRing", resourceCulture);
            }
        }
        
        public static string TalismanOfAscension1 {
            get {
                return ResourceManager.GetString("TalismanOfAscension1", resourceCulture);
            }
        }
        
        public static string TalismanOfAscension2 {
            get {
                return ResourceManager.GetString("TalismanOfAscension2", resourceCulture);
            }
        }
        
        public static string TalismanOfAscension3 {
            get {
                return ResourceManager.GetString("TalismanOfAscension3", resourceCulture);
            }
        }
        
        public static string SealOfAscension2 {
            get {
                return ResourceManager.GetString("SealOfAscension2", resourceCulture);
            }
        }
        
        public static string MasterSealOfAscension2 {
            get {
                return ResourceManager.GetString("MasterSealOfAscension2", resourceCulture);
            }
        }
        
        public static string WereRabbitEgg {
            get {
                return ResourceManager.GetString("WereRabbitEgg", resourceCulture);
            }
        }
        
        public static string EvolutionStone {
            get {
                return ResourceManager.GetString("EvolutionStone", resourceCulture);
            }
        }
        
        public static string Luki {
            get {
                return ResourceManager.GetString("Luki", resourceCulture);
            }
        }
        
        public static string LukiEvolved {
            get {
                return ResourceManager.GetString("LukiEvolved", resourceCulture);
            }
        }
        
        public static string Tony {
            get {
                return ResourceManager.GetString("Tony", resourceCulture);
            }
        }
        
        public static string TonyEvolved {
            get {
                return ResourceManager.GetString("TonyEvolved", resourceCulture);
            }
        }
        
        public static string Nymph {
            get {
                return ResourceManager.GetString("Nymph", resourceCulture);
            }
        }
        
        public static string NymphEvolved {
            get {
                return ResourceManager.GetString("NymphEvolved", resourceCulture);
            }
        }
        
        public static string Safi {
            get {
                return ResourceManager.GetString("Safi", resourceCulture);
            }
        }
        
        public static string SafiEvolved {
            get {
                return ResourceManager.GetString("SafiEvolved", resourceCulture);
            }
        }
        
        public static string LuckyBagEgg {
            get {
                return ResourceManager.GetString("LuckyBagEgg", resourceCulture);
            }
        }
        
        public static string FireFlameGhostEgg {
            get {
                return ResourceManager.GetString("FireFlameGhostEgg", resourceCulture);
            }
        }
        
        public static string GoldenGoblinEgg {
            get {
                return ResourceManager.GetString("GoldenGoblinEgg", resourceCulture);
            }
        }
        
        public static string William {
            get {
                return ResourceManager.GetString("William", resourceCulture);
            }
        }
        
        public static string WilliamEvolved {
            get {
                return ResourceManager.GetString("WilliamEvolved", resourceCulture);
            }
        }
        
        public static string Paul {
            get {
                return ResourceManager.GetString("Paul", resourceCulture);
            }
        }
        
        public static string PaulEvolved {
            get {
                return ResourceManager.GetString("PaulEvolved", resourceCulture);
            }
        }
        
        public static string Chiron {
            get {
                return ResourceManager.GetString("Chiron", resourceCulture);
            }
        }
        
        public static string ChironEvolved {
            get {
                return ResourceManager.GetString("ChironEvolved", resourceCulture);
            }
        }
        
        public static string Wooparoo {
            get {
                return ResourceManager.GetString("Wooparoo", resourceCulture);
            }
        }
        
        public static string WooparooEvolved {
            get {
                return ResourceManager.GetString("WooparooEvolved", resourceCulture);
            }
        }
        
        public static string Tibetton {
            get {
                return ResourceManager.GetString("Tibetton", resourceCulture);
            }
        }
        
        public static string TibettonEvolved {
            get {
                return ResourceManager.GetString("TibettonEvolved", resourceCulture);
            }
        }
        
        public static string Witch {
            get {
                return ResourceManager.GetString("Witch", resourceCulture);
            }
        }
        
        public static string WitchEvolved {
            get {
                return ResourceManager.GetString("WitchEvolved", resourceCulture);
            }
        }
        
        public static string Skull {
            get {
                return ResourceManager.GetString("Skull", resourceCulture);
            }
        }
        
        public static string SkullEvolved {
            get {
                return ResourceManager.GetString("SkullEvolved", resourceCulture);
            }
        }
        
        public static string Pumpy {
            get {
                return ResourceManager.GetString("Pumpy", resourceCulture);
            }
        }
        
        public static string PumpyEvolved {
            get {
                return ResourceManager.GetString("PumpyEvolved", resourceCulture);
            }
        }
        
        public static string MuunEnergyConverter {
            get {
                return ResourceManager.GetString("MuunEnergyConverter", resourceCulture);
            }
        }
        
        public static string WizardryStone {
            get {
                return ResourceManager.GetString("WizardryStone", resourceCulture);
            }
        }
        
        public static string Savath {
            get {
                return ResourceManager.GetString("Savath", resourceCulture);
            }
        }
        
        public static string SavathEvolved {
            get {
                return ResourceManager.GetString("SavathEvolved", resourceCulture);
            }
        }
        
        public static string Lycan {
            get {
                return ResourceManager.GetString("Lycan", resourceCulture);
            }
        }
        
        public static string LycanEvolved {
            get {
                return ResourceManager.GetString("LycanEvolved", resourceCulture);
            }
        }
        
        public static string Torby {
            get {
                return ResourceManager.GetString("Torby", resourceCulture);
            }
        }
        
        public static string TorbyEvolved {
            get {
                return ResourceManager.GetString("TorbyEvolved", resourceCulture);
            }
        }
        
        public static string Seiren {
            get {
                return ResourceManager.GetString("Seiren", resourceCulture);
            }
        }
        
        public static string SeirenEvolved {
            get {
                return ResourceManager.GetString("SeirenEvolved", resourceCulture);
            }
        }
        
        public static string Behemoth {
            get {
                return ResourceManager.GetString("Behemoth", resourceCulture);
            }
        }
        
        public static string BehemothEvolved {
            get {
                return ResourceManager.GetString("BehemothEvolved", resourceCulture);
            }
        }
        
        public static string Loggle {
            get {
                return ResourceManager.GetString("Loggle", resourceCulture);
            }
        }
        
        public static string LoggleEvolved {
            get {
                return ResourceManager.GetString("LoggleEvolved", resourceCulture);
            }
        }
        
        public static string Mino {
            get {
                return ResourceManager.GetString("Mino", resourceCulture);
            }
        }
        
        public static string MinoEvolved {
            get {
                return ResourceManager.GetString("MinoEvolved", resourceCulture);
            }
        }
        
        public static string Hound {
            get {
                return ResourceManager.GetString("Hound", resourceCulture);
            }
        }
        
        public static string HoundEvolved {
            get {
                return ResourceManager.GetString("HoundEvolved", resourceCulture);
            }
        }
        
        public static string Trive {
            get {
                return ResourceManager.GetString("Trive", resourceCulture);
            }
        }
        
        public static string TriveEvolved {
            get {
                return ResourceManager.GetString("TriveEvolved", resourceCulture);
            }
        }
        
        public static string Vogan {
            get {
                return ResourceManager.GetString("Vogan", resourceCulture);
            }
        }
        
        public static string VoganEvolved {
            get {
                return ResourceManager.GetString("VoganEvolved", resourceCulture);
            }
        }
        
        public static string Cyclop {
            get {
                return ResourceManager.GetString("Cyclop", resourceCulture);
            }
        }
        
        public static string CyclopEvolved {
            get {
                return ResourceManager.GetString("CyclopEvolved", resourceCulture);
            }
        }
        
        public static string DarkTransformationRing {
            get {
                return ResourceManager.GetString("DarkTransformationRing", resourceCulture);
            }
        }
        
        public static string Bonf {
            get {
                return ResourceManager.GetString("Bonf", resourceCulture);
            }
        }
        
        public static string BonfEvolved {
            get {
                return ResourceManager.GetString("BonfEvolved", resourceCulture);
            }
        }
        
        public static string Hawk {
            get {
                return ResourceManager.GetString("Hawk", resourceCulture);
            }
        }
        
        public static string HawkEvolved {
            get {
                return ResourceManager.GetString("HawkEvolved", resourceCulture);
            }
        }
        
        public static string Muty {
            get {
                return ResourceManager.GetString("Muty", resourceCulture);
            }
        }
        
        public static string MutyEvolved {
            get {
                return ResourceManager.GetString("MutyEvolved", resourceCulture);
            }
        }
        
        public static string ConquerorsBadge {
            get {
                return ResourceManager.GetString("ConquerorsBadge", resourceCulture);
            }
        }
        
        public static string BadgeOfHardships {
            get {
                return ResourceManager.GetString("BadgeOfHardships", resourceCulture);
            }
        }
        
        public static string Mantis {
            get {
                return ResourceManager.GetString("Mantis", resourceCulture);
            }
        }
        
        public static string MantisEvolved {
            get {
                return ResourceManager.GetString("MantisEvolved", resourceCulture);
            }
        }
        
        public static string Scolpy {
            get {
                return ResourceManager.GetString("Scolpy", resourceCulture);
            }
        }
        
        public static string ScolpyEvolved {
            get {
                return ResourceManager.GetString("ScolpyEvolved", resourceCulture);
            }
        }
        
        public static string Chafer {
            get {
                return ResourceManager.GetString("Chafer", resourceCulture);
            }
        }
        
        public static string ChaferEvolved {
            get {
                return ResourceManager.GetString("ChaferEvolved", resourceCulture);
            }
        }
        
        public static string CosplayGirl {
            get {
                return ResourceManager.GetString("CosplayGirl", resourceCulture);
            }
        }
        
        public static string CosplayGirlEvolved {
            get {
                return ResourceManager.GetString("CosplayGirlEvolved", resourceCulture);
            }
        }
        
        public static string CheerGirl {
            get {
                return ResourceManager.GetString("CheerGirl", resourceCulture);
            }
        }
        
        public static string CheerGirlEvolved {
            get {
                return ResourceManager.GetString("CheerGirlEvolved", resourceCulture);
            }
        }
        
        public static string SportyGirl {
            get {
                return ResourceManager.GetString("SportyGirl", resourceCulture);
            }
        }
        
        public static string SportyGirlEvolved {
            get {
                return ResourceManager.GetString("SportyGirlEvolved", resourceCulture);
            }
        }
        
        public static string Baal {
            get {
                return ResourceManager.GetString("Baal", resourceCulture);
            }
        }
        
        public static string BaalEvolved {
            get {
                return ResourceManager.GetString("BaalEvolved", resourceCulture);
            }
        }
        
        public static string Gaap {
            get {
                return ResourceManager.GetString("Gaap", resourceCulture);
            }
        }
        
        public static string GaapEvolved {
            get {
                return ResourceManager.GetString("GaapEvolved", resourceCulture);
            }
        }
        
        public static string Taaf {
            get {
                return ResourceManager.GetString("Taaf", resourceCulture);
            }
        }
        
        public static string TaafEvolved {
            get {
                return ResourceManager.GetString("TaafEvolved", resourceCulture);
            }
        }
        
        public static string Frozen {
            get {
                return ResourceManager.GetString("Frozen", resourceCulture);
            }
        }
        
        public static string FrozenEvolved {
            get {
                return ResourceManager.GetString("FrozenEvolved", resourceCulture);
            }
        }
        
        public static string Loor {
            get {
                return ResourceManager.GetString("Loor", resourceCulture);
            }
        }
        
        public static string LoorEvolved {
            get {
                return ResourceManager.GetString("LoorEvolved", resourceCulture);
            }
        }
        
        public static string Purssil {
            get {
                return ResourceManager.GetString("Purssil", resourceCulture);
            }
        }
        
        public static string PurssilEvolved {
            get {
                return ResourceManager.GetString("PurssilEvolved", resourceCulture);
            }
        }
        
        public static string RoomyEgg {
            get {
                return ResourceManager.GetString("RoomyEgg", resourceCulture);
            }
        }
        
        public static string AncientMetal {
            get {
                return ResourceManager.GetString("AncientMetal", resourceCulture);
            }
        }
        
        public static string Lv2LetterOfRequest {
            get {
                return ResourceManager.GetString("Lv2LetterOfRequest", resourceCulture);
            }
        }
        
        public static string Lv2CompletionCertificate {
            get {
                return ResourceManager.GetString("Lv2CompletionCertificate", resourceCulture);
            }
        }
        
        public static string MagicBackpack1 {
            get {
                return ResourceManager.GetString("MagicBackpack1", resourceCulture);
            }
        }
        
        public static string MagicBackpack2 {
            get {
                return ResourceManager.GetString("MagicBackpack2", resourceCulture);
            }
        }
        
        public static string MagicBackpack3 {
            get {
                return ResourceManager.GetString("MagicBackpack3", resourceCulture);
            }
        }
        
        public static string MagicBackpack4 {
            get {
                return ResourceManager.GetString("MagicBackpack4", resourceCulture);
            }
        }
        
        public static string DeathKingsBone {
            get {
                return ResourceManager.GetString("DeathKingsBone", resourceCulture);
            }
        }
        
        public static string HellMainesLeather {
            get {
                return ResourceManager.GetString("HellMainesLeather", resourceCulture);
            }
        }
        
        public static string DarkPhoenixFlame {
            get {
                return ResourceManager.GetString("DarkPhoenixFlame", resourceCulture);
            }
        }
        
        public static string DeathBeamKnightSoul {
            get {
                return ResourceManager.GetString("DeathBeamKnightSoul", resourceCulture);
            }
        }
        
        public static string IceWalkersMane {
            get {
                return ResourceManager.GetString("IceWalkersMane", resourceCulture);
            }
        }
        
        public static string MammothsBundleOfFur {
            get {
                return ResourceManager.GetString("MammothsBundleOfFur", resourceCulture);
            }
        }
        
        public static string GiantsIcicle {
            get {
                return ResourceManager.GetString("GiantsIcicle", resourceCulture);
            }
        }
        
        public static string CoolutinsPoison {
            get {
                return ResourceManager.GetString("CoolutinsPoison", resourceCulture);
            }
        }
        
        public static string IronKnightsHeart {
            get {
                return ResourceManager.GetString("IronKnightsHeart", resourceCulture);
            }
        }
        
        public static string DarkMammothsHorn {
            get {
                return ResourceManager.GetString("DarkMammothsHorn", resourceCulture);
            }
        }
        
        public static string DarkGiantsAxe {
            get {
                return ResourceManager.GetString("DarkGiantsAxe", resourceCulture);
            }
        }
        
        public static string DarkCoolutinsBlood {
            get {
                return ResourceManager.GetString("DarkCoolutinsBlood", resourceCulture);
            }
        }
        
        public static string DarkIronKnightsSword {
            get {
                return ResourceManager.GetString("DarkIronKnightsSword", resourceCulture);
            }
        }
        
        public static string ElementalTalismanOfLuck {
            get {
                return ResourceManager.GetString("ElementalTalismanOfLuck", resourceCulture);
            }
        }
        
        public static string ElementalTalismanOfChaos {
            get {
                return ResourceManager.GetString("ElementalTalismanOfChaos", resourceCulture);
            }
        }
        
        public static string SonicCombinationNote {
            get {
                return ResourceManager.GetString("SonicCombinationNote", resourceCulture);
            }
        }
        
        public static string CycloneCombinationNote {
            get {
                return ResourceManager.GetString("CycloneCombinationNote", resourceCulture);
            }
        }
        
        public static string BlastCombinationNote {
            get {
                return ResourceManager.GetString("BlastCombinationNote", resourceCulture);
            }
        }
        
        public static string MagmaCombinationNote {
            get {
                return ResourceManager.GetString("MagmaCombinationNote", resourceCulture);
            }
        }
        
        public static string HornCombinationNote {
            get {
                return ResourceManager.GetString("HornCombinationNote", resourceCulture);
            }
        }
        
        public static string AngelicCombinationNote {
            get {
                return ResourceManager.GetString("AngelicCombinationNote", resourceCulture);
            }
        }
        
        public static string DevilCrossCombinationNote {
            get {
                return ResourceManager.GetString("DevilCrossCombinationNote", resourceCulture);
            }
        }
        
        public static string MiracleCombinationNote {
            get {
                return ResourceManager.GetString("MiracleCombinationNote", resourceCulture);
            }
        }
        
        public static string SpiteCombinationNote {
            get {
                return ResourceManager.GetString("SpiteCombinationNote", resourceCulture);
            }
        }
        
        public static string AsuraCombinationNote {
            get {
                return ResourceManager.GetString("AsuraCombinationNote", resourceCulture);
            }
        }
        
        public static string ThunderCombinationNote {
            get {
                return ResourceManager.GetString("ThunderCombinationNote", resourceCulture);
            }
        }
        
        public static string SoulCombinationNote {
            get {
                return ResourceManager.GetString("SoulCombinationNote", resourceCulture);
            }
        }
        
        public static string GreaterCombinationNote {
            get {
                return ResourceManager.GetString("GreaterCombinationNote", resourceCulture);
            }
        }
        
        public static string ScrollOfSwiftnessMaster {
            get {
                return ResourceManager.GetString("ScrollOfSwiftnessMaster", resourceCulture);
            }
        }
        
        public static string RewardJar {
            get {
                return ResourceManager.GetString("RewardJar", resourceCulture);
            }
        }
        
        public static string ValuableRewardJar {
            get {
                return ResourceManager.GetString("ValuableRewardJar", resourceCulture);
            }
        }
        
        public static string GoldenApple {
            get {
                return ResourceManager.GetString("GoldenApple", resourceCulture);
            }
        }
        
        public static string GoldenApple2 {
            get {
                return ResourceManager.GetString("GoldenApple2", resourceCulture);
            }
        }
        
        public static string EvomonSummoningScroll {
            get {
                return ResourceManager.GetString("EvomonSummoningScroll", resourceCulture);
            }
        }
        
        public static string TetraCrystalGreater {
            get {
                return ResourceManager.GetString("TetraCrystalGreater", resourceCulture);
            }
        }
        
        public static string TetraCrystalStandard {
            get {
                return ResourceManager.GetString("TetraCrystalStandard", resourceCulture);
            }
        }
        
        public static string TetraCrystalMinor {
            get {
                return ResourceManager.GetString("TetraCrystalMinor", resourceCulture);
            }
        }
        
        public static string MinorEvomonBox {
            get {
                return ResourceManager.GetString("MinorEvomonBox", resourceCulture);
            }
        }
        
        public static string StandardEvomonBox {
            get {
                return ResourceManager.GetString("StandardEvomonBox", resourceCulture);
            }
        }
        
        public static string GreaterEvomonBox {
            get {
                return ResourceManager.GetString("GreaterEvomonBox", resourceCulture);
            }
        }
        
        public static string LuxuriousEvomonBox {
            get {
                return ResourceManager.GetString("LuxuriousEvomonBox", resourceCulture);
            }
        }
        
        public static string MagnificentEvomonBox {
            get {
                return ResourceManager.GetString("MagnificentEvomonBox", resourceCulture);
            }
        }
        
        public static string LegendaryEvomonBox {
            get {
                return ResourceManager.GetString("LegendaryEvomonBox", resourceCulture);
            }
        }
        
        public static string GiftOfHenchmen {
            get {
                return ResourceManager.GetString("GiftOfHenchmen", resourceCulture);
            }
        }
        
        public static string GiftOfKnights {
            get {
                return ResourceManager.GetString("GiftOfKnights", resourceCulture);
            }
        }
        
        public static string GiftOfHighKnights {
            get {
                return ResourceManager.GetString("GiftOfHighKnights", resourceCulture);
            }
        }
        
        public static string MinorDevilsBox {
            get {
                return ResourceManager.GetString("MinorDevilsBox", resourceCulture);
            }
        }
        
        public static string DevilsBox {
            get {
                return ResourceManager.GetString("DevilsBox", resourceCulture);
            }
        }
        
        public static string HighDevilsBox {
            get {
                return ResourceManager.GetString("HighDevilsBox", resourceCulture);
            }
        }
        
        public static string GuardsmansBox {
            get {
                return ResourceManager.GetString("GuardsmansBox", resourceCulture);
            }
        }
        
        public static string GuardmanCaptainsBox {
            get {
                return ResourceManager.GetString("GuardmanCaptainsBox", resourceCulture);
            }
        }
        
        public static string BlessOfLightLowGrade {
            get {
                return ResourceManager.GetString("BlessOfLightLowGrade", resourceCulture);
            }
        }
        
        public static string BlessOfLightMiddleGrade {
            get {
                return ResourceManager.GetString("BlessOfLightMiddleGrade", resourceCulture);
            }
        }
        
        public static string SpecialCard {
            get {
                return ResourceManager.GetString("SpecialCard", resourceCulture);
            }
        }
        
        public static string SummoningScrollFragment {
            get {
                return ResourceManager.GetString("SummoningScrollFragment", resourceCulture);
            }
        }
        
        public static string BlindParchment {
            get {
                return ResourceManager.GetString("BlindParchment", resourceCulture);
            }
        }
    }
}

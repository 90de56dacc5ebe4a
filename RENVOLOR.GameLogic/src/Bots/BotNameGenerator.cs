/*
 * Builds random bot character names in three styles and turns down any candidate that looks too
 * close to a name already seen. It also asks the player store whether an account already uses the
 * name. RegisterName turns each known name into several lookup sets: deletion variants of a
 * normalized form and of a lowercase form, camel-case halves, and an affix key. IsTooSimilar
 * applies the same transforms to a candidate and checks those sets. Every accepted candidate is
 * registered too, so later calls on the same instance avoid it. All random choices come from the
 * injected IRandomizer, or from Rand.GetRandomizer() when none is given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Persistence;

namespace RENVOLOR.GameLogic.Bots;

internal sealed class BotNameGenerator {
	/// <summary>
	/// Capitalize, the compound-noun filter and the gamer-tag fallback all use this limit. An
	/// extended fantasy name can reach 11 characters, which Capitalize cuts to 10.
	/// </summary>
	internal const int MaxNameLength = 10;
	/// <summary>
	/// Attempts 0 to 30 draw a style through PickStyle. From attempt 31 on, only extended fantasy
	/// names are made, which have more letter combinations.
	/// </summary>
	private const int ExtendedNameAttemptThreshold = 30;
	/// <summary>
	/// From attempt 400 on, the similarity check is skipped, and only the takenNames duplicate
	/// check and the account lookup remain.
	/// </summary>
	private const int SimilarityCheckAttempts = 400;
	private const int MinLengthForDoubleDeletion = 5;
	private readonly IRandomizer randomizer;
	/// <summary>
	/// Compares without regard to case, so RegisterName builds the indexes below only once per
	/// spelling.
	/// </summary>
	private readonly HashSet<string> registeredNames = new(StringComparer.OrdinalIgnoreCase);
	/// <summary>
	/// RegisterName fills these sets and IsTooSimilar reads them, each with the matching transform.
	/// </summary>
	private readonly HashSet<string> normalizedVariants = new(StringComparer.Ordinal);
	private readonly HashSet<string> lowerVariants = new(StringComparer.Ordinal);
	private readonly HashSet<string> lowerDoubleVariants = new(StringComparer.Ordinal);
	private readonly HashSet<string> affixKeys = new(StringComparer.Ordinal);
	private readonly HashSet<string> nameParts = new(StringComparer.Ordinal);

	public BotNameGenerator(IRandomizer? randomizer = null) {
		this.randomizer = randomizer ?? Rand.GetRandomizer();
	}

	/// <summary>
	/// takenNames.Add both rejects exact duplicates and reserves the name in the caller's set. It
	/// does this before the account lookup, so a name found in use stays reserved and registered
	/// and is not tried again.
	/// </summary>
	public async ValueTask<string> GenerateUniqueNameAsync(IPlayerContext playerContext, ISet<string> takenNames, CancellationToken cancellationToken = default) {
		this.RegisterNames(takenNames);
		int attempt = 0;
		while (attempt < 500) {
			string name = this.GenerateCandidate(attempt);
			// Attempt 399 is still checked; attempt 400 onward is not.
			bool acceptable = attempt >= SimilarityCheckAttempts || !this.IsTooSimilar(name);
			if (acceptable && takenNames.Add(name)) {
				this.RegisterName(name);
				// A null result means no account has a character with this name.
				if (await playerContext.GetAccountByCharacterNameAsync(name, cancellationToken).ConfigureAwait(false) == null) {
					return name;
				}
			}
			attempt++;
		}
		throw new InvalidOperationException("Could not generate a unique bot character name after many attempts.");
	}

	/// <summary>
	/// Maps cosmetic variants of a base name to one key. "xRavenx": the "x" prefix is followed by
	/// 'R', so it is stripped to "Ravenx", then lowercased, then its trailing 'x' is dropped,
	/// giving "raven". "Ravenn" loses its doubled final letter and also gives "raven". The prefix
	/// step runs before lowercasing because it needs the uppercase letter that follows.
	/// </summary>
	internal static string Normalize(string name) {
		string result = name;
		string[] prefixes = new[] { "The", "Mr", "Lil", "i", "x" };
		foreach (string prefix in prefixes) {
			// At least three characters must remain after the prefix. The ordinal, case-sensitive
			// match leaves names such as "Iron…" alone.
			if (result.Length > prefix.Length + 2 && result.StartsWith(prefix, StringComparison.Ordinal) && char.IsUpper(result[prefix.Length])) {
				result = result.Substring(prefix.Length);
				break;
			}
		}
		result = result.ToLowerInvariant();
		if (result.Length > 3) {
			char last = result[^1];
			if (last == 'x' || last == 'z') {
				result = result.Substring(0, result.Length - 1);
			}
		}
		if (result.Length > 3 && result[^1] == result[^2]) {
			result = result.Substring(0, result.Length - 1);
		}
		return result;
	}

	internal string GenerateCandidate(int attempt) {
		return attempt <= ExtendedNameAttemptThreshold ? this.Generate(this.PickStyle()) : this.CreateExtendedFantasyName();
	}

	internal string Generate(NameStyle style) {
		string result;
		switch (style) {
		case NameStyle.Compound:
			result = this.CreateCompoundName();
			break;
		case NameStyle.GamerTag:
			result = this.CreateGamerTag();
			break;
		default:
			result = this.CreateFantasyName();
			break;
		}
		return result;
	}

	internal NameStyle PickStyle() {
		int roll = this.randomizer.NextInt(0, 100);
		// Rolls below 40 give Fantasy, below 70 give Compound, and the rest give GamerTag.
		return roll < 40 ? NameStyle.Fantasy : roll < 70 ? NameStyle.Compound : NameStyle.GamerTag;
	}

	internal bool IsTooSimilar(string name) {
		// Two strings that share a one-deletion variant differ by about one letter. For example,
		// "Kira" and "Kara" both yield "kra".
		if (GetDeletionVariants(Normalize(name), 1).Any(this.normalizedVariants.Contains)) {
			return true;
		}
		// "DarkBlade" registered "dark" and "blade", so a later "DarkWolf" is rejected. Names with
		// no second capital give no parts.
		if (SplitCamelCase(name).Any(this.nameParts.Contains)) {
			return true;
		}
		string lower = name.ToLowerInvariant();
		if (GetDeletionVariants(lower, 1).Any(this.lowerVariants.Contains)) {
			return true;
		}
		// "shadowfang" gives "sha-ang", so names with the same three-letter start and end clash.
		string? affixKey = BotNameGenerator.GetAffixKey(lower);
		if (affixKey != null && this.affixKeys.Contains(affixKey)) {
			return true;
		}
		// This is a wider net for longer names, with up to two deletions on each side. It is built
		// only for names of five or more letters.
		return lower.Length >= 5 && GetDeletionVariants(lower, 2).Any(this.lowerDoubleVariants.Contains);
	}

	internal void RegisterNames(IEnumerable<string> names) {
		foreach (string name in names) {
			this.RegisterName(name);
		}
	}

	/// <summary>
	/// Names of five letters or fewer get no key.
	/// </summary>
	private static string? GetAffixKey(string name) {
		return name.Length <= 5 ? null : name.Substring(0, 3) + "-" + name.Substring(name.Length - 3);
	}

	private static string[] SplitCamelCase(string name) {
		// Only the first capital after index 0 splits the name. "TheRaven" gives "the" and
		// "raven", and "xRavenx" gives "x" and "ravenx".
		int splitIndex = name.Length > 1 ? name.IndexOfAny(BotNameGenerator.UpperCaseLetters, 1) : -1;
		return splitIndex > 0 ? new[] { name.Substring(0, splitIndex).ToLowerInvariant(), name.Substring(splitIndex).ToLowerInvariant() } : Array.Empty<string>();
	}

	/// <summary>
	/// Deletes one character per level and expands only strings not seen before. The result
	/// includes the input: "abc" with one deletion gives "abc", "bc", "ac" and "ab".
	/// </summary>
	private static HashSet<string> GetDeletionVariants(string name, int maxDeletions) {
		HashSet<string> variants = new(StringComparer.Ordinal) { name };
		List<string> current = new() { name };
		for (int deletion = 0; deletion < maxDeletions; deletion++) {
			List<string> next = new List<string>();
			foreach (string value in current) {
				for (int index = 0; index < value.Length; index++) {
					string variant = value.Remove(index, 1);
					if (variants.Add(variant)) {
						next.Add(variant);
					}
				}
			}
			current = next;
		}
		return variants;
	}

	/// <summary>
	/// Expects a non-empty name; every caller passes joined, non-empty list entries.
	/// </summary>
	private static string Capitalize(string name) {
		if (name.Length > MaxNameLength) {
			name = name.Substring(0, MaxNameLength);
		}
		char first = char.ToUpperInvariant(name[0]);
		return first + name[1..].ToLowerInvariant();
	}

	private string Pick(string[] values) {
		return values.SelectRandom(this.randomizer);
	}

	private string CreateFantasyName() {
		// Three of the fourteen middles are empty, so plain prefix-plus-suffix names are more
		// common.
		return BotNameGenerator.Capitalize(this.Pick(BotNameGenerator.FantasyPrefixes) + this.Pick(BotNameGenerator.FantasyMiddles) + this.Pick(BotNameGenerator.FantasySuffixes));
	}

	private string CreateExtendedFantasyName() {
		// "Dra"+"ia"+"ella"+"is" has 11 letters and is cut to "Draiaellai".
		return BotNameGenerator.Capitalize(this.Pick(BotNameGenerator.FantasyPrefixes) + this.Pick(BotNameGenerator.NonEmptyFantasyMiddles) + this.Pick(BotNameGenerator.FantasySuffixes) + this.Pick(BotNameGenerator.FantasyEndings));
	}

	private string CreateCompoundName() {
		string adjective = this.Pick(BotNameGenerator.CompoundAdjectives);
		// Keeps only nouns that fit the length limit and differ from the adjective; "Storm" is in
		// both lists. After "Thunder", only three-letter nouns such as "Eye" remain. The result
		// skips Capitalize, which keeps the camel case that SplitCamelCase relies on.
		string[] nouns = BotNameGenerator.CompoundNouns.Where((string noun) => adjective.Length + noun.Length <= MaxNameLength && noun != adjective).ToArray();
		return adjective + this.Pick(nouns);
	}

	private string CreateGamerTag() {
		string baseName = this.Pick(BotNameGenerator.GamerBaseNames);
		// Values 0 to 7 choose a decoration, and higher values leave the base name plain.
		int variant = this.randomizer.NextInt(0, 15 + 1);
		string? tag;
		switch (variant) {
		case 0:
			tag = "x" + baseName + "x";
			break;
		case 1:
			tag = baseName + "x";
			break;
		case 2:
			tag = baseName + "z";
			break;
		case 3:
			tag = "i" + baseName;
			break;
		case 4:
			tag = "The" + baseName;
			break;
		case 5:
			tag = "Mr" + baseName;
			break;
		case 6:
			tag = "Lil" + baseName;
			break;
		case 7:
			// Repeats the last letter in lowercase: "Vex" becomes "Vexx".
			tag = baseName + char.ToLowerInvariant(baseName[^1]);
			break;
		default:
			tag = baseName;
			break;
		}
		// A decorated tag over the limit falls back to the plain base name.
		return tag.Length > MaxNameLength ? baseName : tag;
	}

	/// <summary>
	/// Names already registered return at once. Each set gets the same transform that IsTooSimilar
	/// applies to candidates.
	/// </summary>
	private void RegisterName(string name) {
		if (!this.registeredNames.Add(name)) {
			return;
		}
		this.normalizedVariants.UnionWith(GetDeletionVariants(Normalize(name), 1));
		this.nameParts.UnionWith(BotNameGenerator.SplitCamelCase(name));
		string lower = name.ToLowerInvariant();
		string? affixKey = BotNameGenerator.GetAffixKey(lower);
		if (affixKey != null) {
			this.affixKeys.Add(affixKey);
		}
		this.lowerVariants.UnionWith(GetDeletionVariants(lower, 1));
		if (lower.Length >= 5) {
			this.lowerDoubleVariants.UnionWith(GetDeletionVariants(lower, 2));
		}
	}

	private static readonly string[] FantasyPrefixes = new[] { "Dra", "Kar", "Mil", "Tho", "Zan", "Bel", "Gor", "Vyn", "Ael", "Mor", "Run", "Syl", "Tor", "Kra", "Fen", "Lyr", "Nyx", "Ori", "Var", "Eld", "Bro", "Cyn", "Dar", "Hal", "Ith", "Jor", "Kae", "Lor", "Mag", "Nor", "Pyr", "Rha", "Ser", "Ulr", "Wyn", "Xan", "Yor", "Zel", "Ari", "Cae" };

	private static readonly string[] FantasyMiddles = new[] { string.Empty, string.Empty, string.Empty, "a", "e", "i", "o", "ia", "ae", "an", "or", "el", "yn", "ar" };

	private static readonly string[] FantasySuffixes = new[] { "dor", "lin", "rik", "gar", "wyn", "ric", "mir", "dan", "eth", "ron", "ana", "ella", "ix", "ael", "oth", "ara", "une", "is", "ius", "wen" };

	/// <summary>
	/// Holds only ASCII capitals, so SplitCamelCase splits only on those.
	/// </summary>
	private static readonly char[] UpperCaseLetters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ".ToCharArray();

	/// <summary>
	/// Static initializers run in textual order, so this has to stay below FantasyMiddles; above
	/// it, that array would still be null.
	/// </summary>
	private static readonly string[] NonEmptyFantasyMiddles = BotNameGenerator.FantasyMiddles.Where((string middle) => middle.Length > 0).ToArray();

	private static readonly string[] FantasyEndings = new[] { "a", "o", "is", "en", "ar", "on" };

	private static readonly string[] CompoundAdjectives = new[] { "Dark", "Soul", "Storm", "Blood", "Shadow", "Fire", "Ice", "Night", "Iron", "Death", "Frost", "Doom", "Grim", "Rage", "Ghost", "Wild", "Hell", "Sky", "Steel", "Black", "Dead", "Silent", "Mad", "Red", "Holy", "Chaos", "Thunder", "Venom", "Lone", "Star", "Ash", "Bone", "Cold", "Cruel", "Dawn", "Dire", "Dread", "Dusk", "Ember", "Evil", "Fallen", "Fear", "Fell", "Flame", "Gold", "Grey", "Hollow", "Jade", "Last", "Light", "Lunar", "Moon", "Mystic", "Noble", "Pale", "Plague", "Pure", "Quick", "Rune", "Rust", "Sacred", "Sand", "Scar", "Shade", "Sharp", "Silver", "Sin", "Snow", "Solar", "Spell", "Stone", "Sun", "Swift", "True", "Twin", "Void", "War", "White", "Wind", "Winter", "Wise", "Brave", "Bright", "Burn", "Cursed", "Deep", "Demon", "Divine", "Dragon", "Dust", "Elder", "Fate", "Feral", "Flash", "Glory", "Grave", "Mighty", "High", "Lost", "Magic", "Metal", "Mist", "Mortal", "Nether", "Poison", "Prime", "Rebel", "Royal", "Ruby", "Sage", "Savage", "Skull", "Smoke", "Spark", "Stark", "Thorn", "Tide", "Titan", "Unholy", "Wrath" };

	private static readonly string[] CompoundNouns = new[] { "Blade", "Hunter", "Knight", "Lord", "Slayer", "Fang", "Fury", "Wolf", "Mage", "Bane", "Claw", "Fist", "Heart", "Rider", "Born", "Eye", "Reaper", "Angel", "King", "Strike", "Hawk", "Bow", "Axe", "Shot", "Walker", "Storm", "Killer", "Wing", "Spirit", "Guard", "Arrow", "Beast", "Bear", "Boar", "Crow", "Drake", "Eagle", "Fox", "Lion", "Lynx", "Owl", "Snake", "Spider", "Tiger", "Wyrm", "Hound", "Bat", "Stag", "Bull", "Shark", "Archer", "Baron", "Bard", "Brute", "Chief", "Duke", "Druid", "Giant", "Hero", "Monk", "Priest", "Prince", "Queen", "Ranger", "Seer", "Shaman", "Smith", "Thief", "Warden", "Witch", "Wizard", "Keeper", "Seeker", "Stalker", "Weaver", "Breaker", "Crusher", "Bringer", "Caller", "Cutter", "Dancer", "Eater", "Hammer", "Lance", "Mace", "Spear", "Sword", "Staff", "Shield", "Edge", "Song", "Tooth", "Horn", "Hand", "Scale", "Warlock", "Vandal", "Lancer", "Saint", "Mauler", "Raider", "Brawler", "Ripper", "Viking", "Runner", "Templar", "Slinger", "Whip", "Fiend", "Ghoul", "Wraith", "Golem", "Troll", "Orc", "Elf", "Imp", "Lich", "Pyre", "Flare", "Bolt" };

	private static readonly string[] GamerBaseNames = new[] { "Raven", "Vex", "Nova", "Jinx", "Blaze", "Kuro", "Akira", "Zed", "Kira", "Toxic", "Rogue", "Viper", "Ghost", "Hex", "Onyx", "Rex", "Echo", "Pixel", "Zero", "Ninja", "Ace", "Bolt", "Cobra", "Kaiser", "Loki", "Odin", "Ronin", "Sakura", "Yuki", "Kenji", "Marco", "Diego", "Lucas", "Ivan", "Sven", "Elena", "Mika", "Aiden", "Hugo", "Leon", "Felix", "Oscar", "Nina", "Luna", "Mia", "Ryu", "Max", "Neo", "Tank", "Joker", "Bandit", "Psycho", "Kitsune", "Spike", "Dante", "Vlad", "Igor", "Hiro", "Shin", "Kai", "Axel", "Bruno", "Cain", "Ezra", "Faye", "Flux", "Gaia", "Gunner", "Hana", "Haru", "Iris", "Juno", "Kato", "Kenzo", "Koda", "Lexi", "Lyra", "Mako", "Maya", "Milo", "Momo", "Niko", "Orion", "Otto", "Pablo", "Quinn", "Remy", "Rhea", "Rio", "Rocco", "Saga", "Sasha", "Taro", "Theo", "Vega", "Wren", "Zane", "Zion", "Ziggy", "Glitch", "Gizmo", "Havoc", "Jester", "Karma", "Lucky", "Mamba", "Moose", "Nacho", "Nitro", "Panda", "Phoenix", "Pickle", "Pirate", "Pluto", "Pogo", "Prophet", "Puma", "Rocket", "Rusty", "Sarge", "Scout", "Sniper", "Sparky", "Spooky", "Static", "Turbo", "Vortex", "Wasabi", "Yeti", "Ozzy", "Taiga", "Hikaru", "Daiki", "Bjorn", "Erik", "Freya", "Astrid", "Ingrid", "Matteo", "Rafael", "Tiago", "Andre", "Yusuf", "Omar", "Tariq", "Amir", "Dmitri", "Boris", "Cosmo", "Falco", "Hector", "Jasper", "Logan", "Nash", "Orca", "Otis", "Ruben", "Silas", "Tobias", "Vince", "Diesel", "Fuzzy", "Jumbo", "Kiwi", "Ludo", "Mango", "Noodle", "Peanut", "Pepper", "Sushi", "Tofu", "Waffle" };

	internal enum NameStyle {
		Fantasy,
		Compound,
		GamerTag
	}
}

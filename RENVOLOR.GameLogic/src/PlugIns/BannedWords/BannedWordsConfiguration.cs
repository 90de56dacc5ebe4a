namespace RENVOLOR.GameLogic.PlugIns.BannedWords
{
	using System.Collections.Generic;

	/// <summary>
	/// Persisted configuration for the Banned Words plug-in.
	/// </summary>
	public sealed class BannedWordsConfiguration
	{
		/// <summary>
		/// Gets or sets whether chat messages are filtered.
		/// </summary>
		public bool FilterChat { get; set; } = true;

		/// <summary>
		/// Gets or sets whether character creation and rename operations are filtered.
		/// </summary>
		public bool FilterCharacterNames { get; set; } = true;

		/// <summary>
		/// Gets or sets whether guild creation and rename operations are filtered.
		/// </summary>
		public bool FilterGuildNames { get; set; } = true;

		/// <summary>
		/// Gets or sets whether substring tokens such as 'ncso' inside 'ncsokorea' are also blocked for names.
		/// </summary>
		public bool CheckNameSubstrings { get; set; } = true;

		/// <summary>
		/// Gets or sets whether Game Master characters bypass the chat filter.
		/// </summary>
		public bool ExemptGameMasters { get; set; } = true;

		/// <summary>
		/// Gets or sets how chat messages are handled.
		/// </summary>
		public BannedWordChatAction ChatAction { get; set; }

		/// <summary>
		/// Gets or sets whether Vietnamese diacritics are collapsed before matching.
		/// </summary>
		public bool IgnoreVietnameseDiacritics { get; set; }

		/// <summary>
		/// Gets or sets the English blocked words.
		/// </summary>
		public List<string> EnglishWords { get; set; } = [.. DefaultEnglishWords];

		/// <summary>
		/// Gets or sets the Vietnamese blocked words.
		/// </summary>
		public List<string> VietnameseWords { get; set; } = [.. DefaultVietnameseWords];

		/// <summary>
		/// Default English blocked words.
		/// </summary>
		public static readonly string[] DefaultEnglishWords =
		{
			"fuck", "fucking", "fucker", "shit", "bitch", "cunt", "dick", "pussy",
			"asshole", "bastard", "motherfucker", "nigger", "retard", "whore", "slut"
		};

		/// <summary>
		/// Default Vietnamese blocked words.
		/// </summary>
		public static readonly string[] DefaultVietnameseWords =
		{
			"địt", "địt mẹ", "đụ", "đụ má", "đéo", "cặc", "lồn", "buồi", "đĩ",
			"óc chó", "mẹ mày", "con mẹ mày", "thằng chó", "chó chết", "súc vật",
			"đm", "dm", "đmm", "dmm", "đcm", "dcm", "đcmm", "dcmm", "vcl", "vkl",
			"clm", "cmm", "đkm", "dkm"
		};
	}
}

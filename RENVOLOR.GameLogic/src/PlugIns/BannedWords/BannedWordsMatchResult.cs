namespace RENVOLOR.GameLogic.PlugIns.BannedWords
{
	/// <summary>
	/// Result of evaluating a string against the configured banned word lists.
	/// </summary>
	/// <param name="IsMatched">True when at least one banned term was found.</param>
	/// <param name="MatchedTerm">The first matched term, if any.</param>
	/// <param name="FilteredText">
	/// For chat: message with matched terms replaced by asterisks.
	/// For names: asterisks covering the whole name when matched, otherwise the original name.
	/// </param>
	public readonly record struct BannedWordsMatchResult(
		bool IsMatched,
		string MatchedTerm,
		string FilteredText);
}

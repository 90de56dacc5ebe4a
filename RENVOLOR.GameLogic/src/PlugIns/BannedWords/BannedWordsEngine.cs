/*
 * Parses blocked-term lists and checks chat lines and player names against the English and
 * Vietnamese terms of a BannedWordsConfiguration. Both evaluators build a deduplicated,
 * longest-first term list and can fold Vietnamese diacritics on text and terms alike. Chat uses
 * standalone-word regular expressions on an index-preserving copy of the message and masks matched
 * spans with asterisks. Names are rejected whole when a term equals a name token or, for longer
 * terms, occurs inside the compacted name.
 */
namespace RENVOLOR.GameLogic.PlugIns.BannedWords
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Linq;
	using System.Text;
	using System.Text.RegularExpressions;

	/// <summary>
	/// Normalization and matching engine for banned words.
	/// </summary>
	public static class BannedWordsEngine
	{
		/// <summary>
		/// Compacted terms shorter than this, such as two-letter abbreviations, can match a name
		/// only as a whole token.
		/// </summary>
		private const int MinimumSubstringTermLength = 4;
		private const string WordCharClass = @"[\p{L}\p{N}_]";
		/// <summary>
		/// The lookbehind and lookahead stop a chat match from touching a letter, digit or
		/// underscore, so dm does not match inside admin.
		/// </summary>
		private const string NonWordBoundaryPrefix = @"(?<![\p{L}\p{N}_])";
		private const string NonWordBoundarySuffix = @"(?![\p{L}\p{N}_])";

		/// <summary>
		/// Parses a newline/comma/semi-colon separated banned word list.
		/// </summary>
		/// <param name="raw">Raw UI text.</param>
		/// <returns>De-duplicated, non-empty terms.</returns>
		public static List<string> ParseWordList(string raw)
		{
			List<string> result = new List<string>();
			if (string.IsNullOrWhiteSpace(raw))
			{
				return result;
			}

			HashSet<string> seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			char[] separators = ['\r', '\n', ',', ';'];
			// Example: entries a, A, #x and b yield [a, b]; the case-only duplicate and the '#'
			// entry are dropped, and the first spelling is kept.
			foreach (string part in raw.Split(separators, StringSplitOptions.RemoveEmptyEntries))
			{
				string term = part.Trim().Normalize(NormalizationForm.FormC);
				if (term.Length == 0 || term.StartsWith('#'))
				{
					continue;
				}

				if (!seen.Add(term))
				{
					continue;
				}

				result.Add(term);
			}

			return result;
		}

		/// <summary>
		/// Evaluates a chat line against the configured terms.
		/// </summary>
		/// <param name="message">Original message.</param>
		/// <param name="config">Configuration snapshot.</param>
		/// <returns>Match metadata and optional filtered message.</returns>
		public static BannedWordsMatchResult EvaluateChat(string message, BannedWordsConfiguration config)
		{
			ArgumentNullException.ThrowIfNull(config);
			if (string.IsNullOrEmpty(message))
			{
				return new BannedWordsMatchResult(false, null, message ?? string.Empty);
			}

			List<(string RawTerm, string NormalizedTerm)> terms = CollectNormalizedTerms(config);
			if (terms.Count == 0)
			{
				return new BannedWordsMatchResult(false, null, message);
			}

			// Keep NFC indexes stable for masking. Diacritic folding must not expand
			// characters such as đ into two letters, otherwise ranges shift.
			string originalForm = message.Normalize(NormalizationForm.FormC);
			string searchForm = config.IgnoreVietnameseDiacritics
				? FoldVietnameseDiacriticsSameLength(originalForm)
				: originalForm;

			List<(int Start, int Length)> ranges = new List<(int, int)>();
			string firstMatchedTerm = null;
			foreach ((string displayTerm, string normalizedTerm) in terms)
			{
				// Terms get the full fold; only a pattern is built from them, so no mask index
				// depends on their length.
				string comparison = config.IgnoreVietnameseDiacritics
					? FoldVietnameseDiacritics(normalizedTerm)
					: normalizedTerm;
				if (string.IsNullOrWhiteSpace(comparison))
				{
					continue;
				}

				// Regex.Escape turns a space into "\ "; swapping it for \s+ lets a multi-word term
				// match across any run of whitespace, line breaks included.
				string escaped = Regex.Escape(comparison).Replace(@"\ ", @"\s+");
				string pattern = NonWordBoundaryPrefix + escaped + NonWordBoundarySuffix;
				MatchCollection matches = Regex.Matches(
					searchForm,
					pattern,
					RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

				foreach (Match match in matches)
				{
					if (!match.Success || match.Length == 0)
					{
						continue;
					}

					// Terms are sorted longest first, so the reported term is a longest one that
					// matched, in its trimmed display spelling.
					if (firstMatchedTerm == null)
					{
						firstMatchedTerm = displayTerm;
					}

					ranges.Add((match.Index, match.Length));
				}
			}

			if (ranges.Count == 0)
			{
				// With no match the message is returned as given; a match returns text built from
				// its NFC form.
				return new BannedWordsMatchResult(false, null, message);
			}

			string filteredText = ApplyAsteriskMasks(originalForm, ranges);
			return new BannedWordsMatchResult(true, firstMatchedTerm, filteredText);
		}

		/// <summary>
		/// Evaluates a player-facing name.
		/// </summary>
		/// <param name="name">Character or guild name.</param>
		/// <param name="config">Configuration snapshot.</param>
		/// <returns>Match metadata and masked name if rejected.</returns>
		public static BannedWordsMatchResult EvaluateName(string name, BannedWordsConfiguration config)
		{
			ArgumentNullException.ThrowIfNull(config);
			if (string.IsNullOrWhiteSpace(name))
			{
				return new BannedWordsMatchResult(false, null, name ?? string.Empty);
			}

			List<(string RawTerm, string NormalizedTerm)> terms = CollectNormalizedTerms(config);
			if (terms.Count == 0)
			{
				return new BannedWordsMatchResult(false, null, name);
			}

			// This trimmed NFC length sets the number of asterisks in a rejection.
			string original = name.Trim().Normalize(NormalizationForm.FormC);
			// The full fold is fine here because a rejected name is masked whole and no indexes
			// are mapped back.
			string search = config.IgnoreVietnameseDiacritics
				? FoldVietnameseDiacritics(original)
				: original;
			List<string> tokens = SplitNameTokens(search);
			string compactSearch = CollapseSeparators(search);

			foreach ((string displayTerm, string normalizedTerm) in terms)
			{
				string compareTerm = config.IgnoreVietnameseDiacritics
					? FoldVietnameseDiacritics(normalizedTerm)
					: normalizedTerm;
				if (string.IsNullOrWhiteSpace(compareTerm))
				{
					continue;
				}

				string compactTerm = CollapseSeparators(compareTerm);
				// Example: BigDm_01 yields tokens BigDm_01, Big and Dm, so the term dm matches by
				// token; comparing compactTerm too catches a multi-word term written without
				// spaces.
				bool tokenMatch = tokens.Any(t =>
					string.Equals(t, compareTerm, StringComparison.OrdinalIgnoreCase)
					|| string.Equals(t, compactTerm, StringComparison.OrdinalIgnoreCase));

				if (tokenMatch)
				{
					return new BannedWordsMatchResult(true, displayTerm, new string('*', original.Length));
				}

				// Example: xxfuckxx has no matching token, but its compact form contains the
				// four-character term fuck; dm is too short for this check.
				if (config.CheckNameSubstrings
					&& compactTerm.Length >= MinimumSubstringTermLength
					&& compactSearch.Contains(compactTerm, StringComparison.OrdinalIgnoreCase))
				{
					return new BannedWordsMatchResult(true, displayTerm, new string('*', original.Length));
				}
			}

			// Unmatched names come back exactly as passed, untrimmed.
			return new BannedWordsMatchResult(false, null, name);
		}

		private static List<(string RawTerm, string NormalizedTerm)> CollectNormalizedTerms(
			BannedWordsConfiguration config)
		{
			HashSet<string> seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			List<(string RawTerm, string NormalizedTerm)> terms = new List<(string, string)>();
			// English terms are taken before Vietnamese ones, and a null list counts as empty.
			foreach (string raw in (config.EnglishWords ?? new List<string>())
				.Concat(config.VietnameseWords ?? new List<string>()))
			{
				if (string.IsNullOrWhiteSpace(raw))
				{
					continue;
				}

				string display = raw.Trim();
				// Collapsing whitespace runs makes a  b and a b one term, for deduplication and
				// for the chat pattern.
				string normalized = CollapseWhitespace(display.Normalize(NormalizationForm.FormC));
				if (normalized.Length == 0 || !seen.Add(normalized))
				{
					continue;
				}

				terms.Add((display, normalized));
			}

			// Match longest phrases first to avoid ping-pong masking overlaps.
			terms.Sort((a, b) => b.NormalizedTerm.Length.CompareTo(a.NormalizedTerm.Length));
			return terms;
		}

		private static string CollapseWhitespace(string text)
		{
			return Regex.Replace(text, @"\s+", " ");
		}

		private static string CollapseSeparators(string text)
		{
			StringBuilder builder = new StringBuilder(text.Length);
			foreach (char ch in text)
			{
				if (char.IsLetterOrDigit(ch))
				{
					builder.Append(ch);
				}
			}

			return builder.ToString();
		}

		private static List<string> SplitNameTokens(string name)
		{
			// The whole name is the first token, so a name equal to a term, spaces included, still
			// matches.
			List<string> tokens = new List<string> { name };
			StringBuilder current = new StringBuilder();
			for (int i = 0; i < name.Length; i++)
			{
				char ch = name[i];
				// Any non-letter, digits and underscores included, ends the current token and is
				// dropped.
				if (!char.IsLetter(ch))
				{
					if (current.Length > 0)
					{
						tokens.Add(current.ToString());
						current.Clear();
					}

					continue;
				}

				// A lowercase-to-uppercase change starts a new token, splitting camel case: BigDm
				// becomes Big and Dm, while runs of capitals stay together.
				if (i > 0 && current.Length > 0 && char.IsUpper(ch) && char.IsLower(name[i - 1]))
				{
					tokens.Add(current.ToString());
					current.Clear();
				}

				current.Append(ch);
			}

			if (current.Length > 0)
			{
				tokens.Add(current.ToString());
			}

			return tokens;
		}

		private static string FoldVietnameseDiacritics(string text)
		{
			string normalized = text.Normalize(NormalizationForm.FormD);
			StringBuilder builder = new StringBuilder(normalized.Length);
			foreach (char ch in normalized)
			{
				UnicodeCategory category = CharUnicodeInfo.GetUnicodeCategory(ch);
				if (category == UnicodeCategory.NonSpacingMark)
				{
					continue;
				}

				// đ and Đ have no Unicode decomposition, so FormD keeps them and they are mapped
				// by hand.
				builder.Append(ch switch
				{
					'đ' => 'd',
					'Đ' => 'D',
					_ => ch
				});
			}

			return builder.ToString().Normalize(NormalizationForm.FormC);
		}

		/// <summary>
		/// Removes combining tones one code point at a time so the string length and
		/// indexes stay aligned with the original (for reliable masking).
		/// </summary>
		private static string FoldVietnameseDiacriticsSameLength(string formCInput)
		{
			StringBuilder builder = new StringBuilder(formCInput.Length);
			foreach (char ch in formCInput)
			{
				if (ch == 'đ')
				{
					builder.Append('d');
					continue;
				}

				if (ch == 'Đ')
				{
					builder.Append('D');
					continue;
				}

				// Surrogate halves are copied unchanged, one char each, instead of being
				// normalized on their own.
				if (char.IsSurrogate(ch))
				{
					builder.Append(ch);
					continue;
				}

				// Example: ở decomposes to o plus two marks and becomes o; a char that decomposes
				// to marks only is replaced by the first char of its decomposition.
				string normalized = ch.ToString().Normalize(NormalizationForm.FormD);
				char base1 = normalized[0];
				foreach (char part in normalized)
				{
					if (CharUnicodeInfo.GetUnicodeCategory(part) != UnicodeCategory.NonSpacingMark)
					{
						base1 = part;
						break;
					}
				}

				builder.Append(base1);
			}

			return builder.ToString();
		}

		private static string ApplyAsteriskMasks(string original, List<(int Start, int Length)> ranges)
		{
			// Sorting by start, and longer first for equal starts, lets one pass merge overlaps.
			ranges.Sort((a, b) => a.Start != b.Start ? a.Start.CompareTo(b.Start) : b.Length.CompareTo(a.Length));
			List<(int Start, int End)> merged = new List<(int, int)>();
			foreach ((int start, int length) in ranges)
			{
				int end = Math.Min(original.Length, start + length);
				if (start < 0 || end <= start)
				{
					continue;
				}

				// Only overlapping ranges merge; one starting exactly at the previous end stays
				// separate and gets its own mask.
				if (merged.Count > 0 && start < merged[^1].End)
				{
					(int previousStart, int previousEnd) = merged[^1];
					merged[^1] = (previousStart, Math.Max(previousEnd, end));
				}
				else
				{
					merged.Add((start, end));
				}
			}

			StringBuilder builder = new StringBuilder(original.Length);
			int cursor = 0;
			foreach ((int start, int end) in merged)
			{
				if (start > cursor)
				{
					builder.Append(original, cursor, start - cursor);
				}

				// At least three asterisks replace each range, so short matches grow: in "ok dm
				// ok" the range (3, 2) yields "ok *** ok", one char longer.
				builder.Append('*', Math.Max(3, end - start));
				cursor = end;
			}

			if (cursor < original.Length)
			{
				builder.Append(original, cursor, original.Length - cursor);
			}

			return builder.ToString();
		}
	}
}

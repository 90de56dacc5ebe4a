namespace RENVOLOR.GameLogic.PlugIns.BannedWords
{
	using System;
	using System.ComponentModel.DataAnnotations;
	using System.Runtime.InteropServices;
	using System.Threading.Tasks;
	using RENVOLOR.DataModel.Entities;
	using RENVOLOR.PlugIns;

	/// <summary>
	/// Blocks banned English and Vietnamese words in chat and player-facing names.
	/// Disabled by default.
	/// </summary>
	[PlugIn]
	[Display(
		Name = "RENVOLOR Banned Words Filter",
		Description = "Filters banned English and Vietnamese words in chat and character/guild names (OFF by default).")]
	[Guid("7F4B2C91-5A18-4D62-B390-8E2C1D4F09A1")]
	public sealed class BannedWordsPlugIn : IFeaturePlugIn, ISupportCustomConfiguration<BannedWordsConfiguration>,
		ISupportDefaultCustomConfiguration, IDisabledByDefault
	{
		/// <inheritdoc />
		public BannedWordsConfiguration Configuration { get; set; }

		/// <summary>
		/// Gets the loaded plug-in instance from a game context.
		/// </summary>
		/// <param name="gameContext">Game context.</param>
		/// <returns>Plug-in instance or null when not registered.</returns>
		public static BannedWordsPlugIn Get(IGameContext gameContext)
		{
			return gameContext.FeaturePlugIns.GetPlugIn<BannedWordsPlugIn>();
		}

		/// <summary>
		/// Evaluates a global chat line for banned words.
		/// </summary>
		/// <param name="sender">Message sender.</param>
		/// <param name="message">Original client message.</param>
		/// <returns>Whether to send and the text to broadcast.</returns>
		public static async ValueTask<(bool Allowed, string Message)> FilterChatAsync(Player sender, string message)
		{
			BannedWordsPlugIn plugIn = Get(sender.GameContext);
			if (plugIn == null)
			{
				// When the plug-in is not loaded, every message passes unchanged.
				return (true, message);
			}

			// A null configuration falls back to defaults, which enable every filter and the Game
			// Master exemption.
			BannedWordsConfiguration config = plugIn.Configuration ?? new BannedWordsConfiguration();
			if (!config.FilterChat)
			{
				return (true, message);
			}

			// A sender with no selected character is not exempt.
			if (config.ExemptGameMasters
				&& sender.SelectedCharacter?.CharacterStatus == CharacterStatus.GameMaster)
			{
				return (true, message);
			}

			BannedWordsMatchResult result = BannedWordsEngine.EvaluateChat(message, config);
			if (!result.IsMatched)
			{
				return (true, message);
			}

			if (config.ChatAction == BannedWordChatAction.Block)
			{
				// Only a "vi" culture gets the Vietnamese notice; every other culture gets
				// English.
				string notice = sender.Culture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase)
					? "Tin nhắn của bạn chứa từ ngữ bị cấm nên không được gửi."
					: "Your message contains restricted words and was not sent.";
				await sender.ShowBlueMessageAsync(notice).ConfigureAwait(false);
				// The original message is returned with Allowed false; the caller must not send
				// it.
				return (false, message);
			}

			// Any action other than Block broadcasts the masked text.
			return (true, result.FilteredText);
		}

		/// <summary>
		/// Returns true when the desired character name passes banned-word checks.
		/// </summary>
		/// <param name="player">Player attempting the change.</param>
		/// <param name="characterName">Desired name.</param>
		/// <returns>True when allowed.</returns>
		public static async ValueTask<bool> IsCharacterNameAllowedAsync(Player player, string characterName)
		{
			BannedWordsPlugIn plugIn = Get(player.GameContext);
			if (plugIn == null)
			{
				return true;
			}

			BannedWordsConfiguration config = plugIn.Configuration ?? new BannedWordsConfiguration();
			if (!config.FilterCharacterNames)
			{
				return true;
			}

			// Unlike guild names, character names have no Game Master exemption here.
			BannedWordsMatchResult result = BannedWordsEngine.EvaluateName(characterName, config);
			if (!result.IsMatched)
			{
				return true;
			}

			string notice = player.Culture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase)
				? "Tên nhân vật chứa từ ngữ bị cấm."
				: "This character name contains restricted words.";
			// The player is told why before false is returned; the caller only has to refuse the
			// name.
			await player.ShowBlueMessageAsync(notice).ConfigureAwait(false);
			return false;
		}

		/// <summary>
		/// Returns true when the desired guild name passes banned-word checks.
		/// </summary>
		/// <param name="creator">Player attempting the change.</param>
		/// <param name="guildName">Desired guild name.</param>
		/// <returns>True when allowed.</returns>
		public static async ValueTask<bool> IsGuildNameAllowedAsync(Player creator, string guildName)
		{
			BannedWordsPlugIn plugIn = Get(creator.GameContext);
			if (plugIn == null)
			{
				return true;
			}

			BannedWordsConfiguration config = plugIn.Configuration ?? new BannedWordsConfiguration();
			if (!config.FilterGuildNames)
			{
				return true;
			}

			if (config.ExemptGameMasters
				&& creator.SelectedCharacter?.CharacterStatus == CharacterStatus.GameMaster)
			{
				return true;
			}

			BannedWordsMatchResult result = BannedWordsEngine.EvaluateName(guildName, config);
			if (!result.IsMatched)
			{
				return true;
			}

			string notice = creator.Culture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase)
				? "Tên hội (Guild) chứa từ ngữ bị cấm."
				: "This guild name contains restricted words.";
			await creator.ShowBlueMessageAsync(notice).ConfigureAwait(false);
			return false;
		}

		/// <inheritdoc />
		public object CreateDefaultConfig()
		{
			return new BannedWordsConfiguration();
		}
	}
}

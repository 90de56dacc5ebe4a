/*
 * Blazor admin page that lists each character of one account with every skill of its class and
 * lets an operator grant or remove a skill per row. On each parameter set, LoadAsync fills the
 * characters list from RenvolorSkillService, and BuildRenderTree shows a loading,
 * account-not-found, no-characters or table view depending on that state. A button click runs
 * OnChangeAsync, which sends the change through AdminOperationExecutor under the Operator role,
 * turns the result into a message with Describe, shows a toast and then reloads the list. The
 * fields isLoading, isChanging and lastResult are the state shared between these steps and the
 * render.
 */
namespace RENVOLOR.Web.AdminPanel.Pages;

using RENVOLOR.Persistence.AdminAuth;
using RENVOLOR.Web.AdminPanel.Components;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.AdminPanel.Properties;
using RENVOLOR.Web.AdminPanel.Services;
using RENVOLOR.Web.Shared.Components;
using RENVOLOR.Web.Shared.Components.Toast;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;

/// <summary>
/// The RENVOLOR learnable skills of an account's characters: all skills are listed per
/// character and can be granted or removed - see <see cref="RenvolorSkillService"/>.
/// </summary>
[Authorize]
[Authorize(Policy = "RENVOLOR.Operator")]
[Route("/accounts/{LoginName}/renvolor-skills")]
public class RenvolorSkills : ComponentBase
{
    /// <summary>
    /// The login name of the shown account.
    /// </summary>
    [Parameter]
    public string LoginName { get; set; } = string.Empty;

    /// <summary>
    /// Starts true so the first render, which can happen before OnParametersSetAsync finishes,
    /// shows the loading text and not the account-not-found text that a still-null characters list
    /// would produce.
    /// </summary>
    private bool isLoading = true;
    /// <summary>
    /// Null after loading shows the account-not-found text. A failed first load also leaves it
    /// null, while a failed later load keeps the previous list.
    /// </summary>
    private IReadOnlyList<RenvolorCharacterSkills>? characters;
    /// <summary>
    /// True while OnChangeAsync runs; every grant and remove button on the page is rendered
    /// disabled from it, not only the clicked one.
    /// </summary>
    private bool isChanging;
    /// <summary>
    /// Holds the success flag and text of the most recent change. Only OnChangeAsync assigns it, so
    /// the alert stays visible across the reload that follows and any later parameter change.
    /// </summary>
    private (bool Success, string Message)? lastResult;

    [Inject]
    private RenvolorSkillService SkillService { get; set; } = null!;

    [Inject]
    private AdminOperationExecutor Executor { get; set; } = null!;

    [Inject]
    private IToastService ToastService { get; set; } = null!;

    [Inject]
    private ILogger<RenvolorSkills> Logger { get; set; } = null!;

    /// <summary>
    /// Turns the result of a skill change into a user-facing message.
    /// </summary>
    internal static (bool Success, string Message) Describe(RenvolorSkillChangeResult result, string characterName, string skillName)
    {
        // The suffix saying whether the change reached the running game or only stored data is
        // appended only for Granted and Removed; Unchanged reports no reach.
        var reach = result.Online ? Resources.RenvolorSkillsReachedGame : Resources.RenvolorSkillsReachedStored;

        // Granted, Removed and Unchanged count as success; every other status, including any
        // unlisted one, maps to a failure. For example, Removed with Online false gives the
        // removed text formatted with the character and skill names, a space, then the stored-only
        // text.
        return result.Status switch
        {
            RenvolorSkillChangeStatus.Granted => (true, string.Format(Resources.RenvolorSkillsGranted, characterName, skillName) + " " + reach),
            RenvolorSkillChangeStatus.Removed => (true, string.Format(Resources.RenvolorSkillsRemoved, characterName, skillName) + " " + reach),
            RenvolorSkillChangeStatus.Unchanged => (true, string.Format(Resources.RenvolorSkillsUnchanged, characterName, skillName)),
            RenvolorSkillChangeStatus.CharacterNotFound => (false, Resources.RenvolorSkillsCharacterNotFound),
            RenvolorSkillChangeStatus.SkillNotOfClass => (false, Resources.RenvolorSkillsSkillNotOfClass),
            RenvolorSkillChangeStatus.AccountBusy => (false, Resources.RenvolorSkillsAccountBusy),
            RenvolorSkillChangeStatus.CharacterNotInGame => (false, string.Format(Resources.RenvolorSkillsNotInGame, result.Detail)),
            _ => (false, Resources.RenvolorSkillsServerUnavailable),
        };
    }

    /// <inheritdoc/>
    protected override async Task OnParametersSetAsync()
    {
        // Loading on every parameter set means a new LoginName in the same component instance also
        // reloads the list.
        await this.LoadAsync().ConfigureAwait(true);

        await base.OnParametersSetAsync().ConfigureAwait(true);
    }

    /// <inheritdoc/>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // One formatted title feeds the browser title, the breadcrumb and the heading.
        var title = string.Format(Resources.RenvolorSkillsOf, this.LoginName);

        // The sequence numbers are fixed literals so the renderer can match frames between
        // renders; inside the loops the same numbers repeat for each character and skill.
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(titleBuilder =>
        {
            titleBuilder.AddContent(2, "RENVOLOR: ");
            titleBuilder.AddContent(3, title);
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(4, "\n");

        builder.OpenComponent<Breadcrumb>(5);
        builder.AddComponentParameter(6, "Caption", title);
        builder.CloseComponent();
        builder.AddMarkupContent(7, "\n");

        builder.OpenElement(8, "h1");
        builder.AddContent(9, title);
        builder.CloseElement();
        builder.AddMarkupContent(10, "\n");

        builder.OpenComponent<PageHelp>(11);
        builder.AddComponentParameter(12, "Text", Resources.PageHelpTextRenvolorSkills);
        builder.CloseComponent();
        builder.AddMarkupContent(13, "\n\n\n");

        builder.OpenElement(14, "p");
        builder.AddAttribute(15, "class", "text-muted");
        builder.AddContent(16, Resources.RenvolorSkillsDescription);
        builder.CloseElement();

        // The result alert is written before the loading check, so it stays visible while the
        // reload after a change is in progress.
        if (this.lastResult is { } result)
        {
            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "alert " + (result.Success ? "alert-success" : "alert-warning"));
            builder.AddAttribute(19, "role", "status");
            builder.AddAttribute(20, "id", "renvolor-skills-result");
            builder.AddContent(21, result.Message);
            builder.CloseElement();
        }

        // Each state below returns early, so only one of loading, account-not-found, no-characters
        // or the tables is shown.
        if (this.isLoading)
        {
            builder.OpenElement(22, "p");
            builder.AddContent(23, Resources.Loading);
            builder.CloseElement();
            return;
        }

        var characterList = this.characters;
        if (characterList is null)
        {
            builder.OpenElement(24, "p");
            builder.AddContent(25, Resources.RenvolorSkillsAccountNotFound);
            builder.CloseElement();
            return;
        }

        if (characterList.Count == 0)
        {
            builder.OpenElement(26, "p");
            builder.AddContent(27, Resources.RenvolorSkillsNoCharacters);
            builder.CloseElement();
            return;
        }

        builder.OpenElement(28, "p");
        // The online state is read from the first character only and shown once for the whole
        // account.
        builder.AddAttribute(29, "class", characterList[0].Online ? "text-success" : "text-muted");
        builder.AddContent(30, characterList[0].Online ? Resources.RenvolorSkillsOnline : Resources.RenvolorSkillsOffline);
        builder.CloseElement();

        foreach (var character in characterList)
        {
            builder.OpenElement(31, "h2");
            builder.AddContent(32, character.CharacterName);
            builder.AddContent(33, " ");
            builder.OpenElement(34, "small");
            builder.AddAttribute(35, "class", "text-muted");
            builder.AddContent(36, string.Format(Resources.RenvolorSkillsCharacterInfo, character.ClassName, character.Level));
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(37, "\n        ");

            builder.OpenElement(38, "div");
            builder.AddAttribute(39, "class", "table-responsive");
            builder.OpenElement(40, "table");
            builder.AddAttribute(41, "class", "table table-sm w-auto");
            // The data-character attribute on the table and data-skill on each row carry the
            // character name and skill number into the markup.
            builder.AddAttribute(42, "data-character", character.CharacterName);

            builder.OpenElement(43, "thead");
            builder.OpenElement(44, "tr");
            builder.OpenElement(45, "th");
            builder.AddContent(46, Resources.RenvolorSkillsSkill);
            builder.CloseElement();
            builder.AddMarkupContent(47, "\n                ");
            builder.OpenElement(48, "th");
            builder.AddContent(49, Resources.RenvolorSkillsHowLearned);
            builder.CloseElement();
            builder.AddMarkupContent(50, "\n                ");
            builder.OpenElement(51, "th");
            builder.AddContent(52, Resources.RenvolorSkillsLearned);
            builder.CloseElement();
            builder.AddMarkupContent(53, "\n                ");
            builder.OpenElement(54, "th");
            builder.AddContent(55, Resources.Action);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(56, "\n            ");

            builder.OpenElement(57, "tbody");
            foreach (var skill in character.Skills)
            {
                builder.OpenElement(58, "tr");
                builder.AddAttribute(59, "data-skill", skill.Number);

                builder.OpenElement(60, "td");
                builder.AddContent(61, skill.Letter);
                builder.AddContent(62, ". ");
                builder.AddContent(63, skill.Name);
                builder.AddContent(64, " ");
                builder.OpenElement(65, "span");
                builder.AddAttribute(66, "class", "text-muted");
                builder.AddContent(67, "(");
                builder.AddContent(68, skill.Number);
                builder.AddContent(69, ")");
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(70, "\n                    ");

                builder.OpenElement(71, "td");
                // A skill whose letter is 'D' shows the trial text and every other letter shows
                // the at-level text; both are formatted with RequiredLevel.
                builder.AddContent(72, skill.Letter == 'D'
                    ? string.Format(Resources.RenvolorSkillsByTrial, skill.RequiredLevel)
                    : string.Format(Resources.RenvolorSkillsAtLevel, skill.RequiredLevel));
                builder.CloseElement();
                builder.AddMarkupContent(73, "\n                    ");

                builder.OpenElement(74, "td");
                builder.AddContent(75, skill.Learned ? Resources.Yes : Resources.No);
                builder.CloseElement();
                builder.AddMarkupContent(76, "\n                    ");

                builder.OpenElement(77, "td");
                // A learned skill gets a remove button that calls OnChangeAsync with learn false;
                // an unlearned one gets a grant button with learn true.
                if (skill.Learned)
                {
                    builder.OpenElement(78, "button");
                    builder.AddAttribute(79, "title", Resources.PageHelpHintDelete);
                    builder.AddAttribute(80, "type", "button");
                    builder.AddAttribute(81, "class", "btn btn-sm btn-outline-danger");
                    builder.AddAttribute(82, "disabled", this.isChanging);
                    // The lambda captures the foreach variables character and skill; C# creates
                    // these fresh for each iteration, so every button acts on its own row.
                    builder.AddAttribute(83, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => this.OnChangeAsync(character.CharacterName, skill, false)));
                    builder.AddContent(84, Resources.RenvolorSkillsRemove);
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenElement(85, "button");
                    builder.AddAttribute(86, "title", Resources.PageHelpHintGrant);
                    builder.AddAttribute(87, "type", "button");
                    builder.AddAttribute(88, "class", "btn btn-sm btn-primary");
                    builder.AddAttribute(89, "disabled", this.isChanging);
                    builder.AddAttribute(90, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => this.OnChangeAsync(character.CharacterName, skill, true)));
                    builder.AddContent(91, Resources.RenvolorSkillsGrant);
                    builder.CloseElement();
                }

                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
    }

    // Loads every character of the account with all the skills of its class.
    private async Task LoadAsync()
    {
        // Set again here because OnChangeAsync reloads through this method too.
        this.isLoading = true;

        try
        {
            // ConfigureAwait(true) keeps the continuation on the renderer's synchronization
            // context, so the fields are changed there.
            this.characters = await this.SkillService.GetCharactersAsync(this.LoginName).ConfigureAwait(true);
        }
        catch (Exception ex)
        {
            // Errors are logged and shown as a toast but not rethrown, so the finally block still
            // clears isLoading and the page renders with whatever list it had before.
            this.Logger.LogError(ex, "Error loading the RENVOLOR skills of account {LoginName}.", this.LoginName);
            this.ToastService.ShowError(string.Format(Resources.UnexpectedErrorOccurred, ex.Message));
        }
        finally
        {
            this.isLoading = false;
        }
    }

    // Grants or removes a skill of a character through the admin operation executor.
    private async Task OnChangeAsync(string characterName, RenvolorSkillState skill, bool learn)
    {
        // Blazor renders once when the event handler first yields and again when it completes, so
        // the buttons appear disabled during the executor call.
        this.isChanging = true;

        try
        {
            // The succeeded predicate lists the statuses treated as accepted. Unchanged counts too,
            // which matches the success flag that Describe returns.
            var result = await this.Executor.ExecuteAsync(
                AdminRoles.Operator,
                "renvolor_skills_set",
                new { this.LoginName, CharacterName = characterName, SkillNumber = skill.Number, Learn = learn },
                _ => this.SkillService.SetSkillAsync(characterName, skill.Number, learn),
                CancellationToken.None,
                succeeded: value => value.Status is RenvolorSkillChangeStatus.Granted or RenvolorSkillChangeStatus.Removed or RenvolorSkillChangeStatus.Unchanged)
                .ConfigureAwait(true);

            // The skill label combines name and number, for example a skill named Fireball with
            // number 12 becomes "Fireball (12)".
            this.lastResult = Describe(result, characterName, $"{skill.Name} ({skill.Number})");

            // Only accepted changes are written to the log at information level; rejected ones
            // produce just a warning toast.
            if (this.lastResult.Value.Success)
            {
                this.Logger.LogInformation("Admin {Change} the RENVOLOR skill {Skill} of {Character}: {Status}, online: {Online}.", learn ? "granted" : "removed", skill.Number, characterName, result.Status, result.Online);
                this.ToastService.ShowSuccess(this.lastResult.Value.Message);
            }
            else
            {
                this.ToastService.ShowWarning(this.lastResult.Value.Message);
            }

            // Reloads everything, even on failure, to show the current state of the server.
            await this.LoadAsync().ConfigureAwait(true);
        }
        catch (Exception ex)
        {
            // LoadAsync handles its own errors, so this catch covers exceptions from the executor
            // or SetSkillAsync. In that case lastResult keeps its earlier value and no reload
            // happens.
            this.Logger.LogError(ex, "Error changing the RENVOLOR skill {Skill} of {Character}.", skill.Number, characterName);
            this.ToastService.ShowError(string.Format(Resources.UnexpectedErrorOccurred, ex.Message));
        }
        finally
        {
            // Clearing in finally re-enables the buttons even after an exception.
            this.isChanging = false;
        }
    }
}

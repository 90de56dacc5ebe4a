using RENVOLOR.Persistence.Initialization.Captions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Resources = RENVOLOR.Web.AdminPanel.Properties.Resources;

namespace RENVOLOR.Web.AdminPanel.Components;

/// <summary>
/// The linking card's step checklist with a weighted progress percentage: which stage the work
/// is in and how long ago it started. The percentage is coarse, weighted and eased within the
/// current stage - it reports bounded work, not an unknown duration; slow connections simply
/// take a while in a step.
/// </summary>
[Authorize]
public class CaptionLinkProgress : ComponentBase
{
    /// <summary>
    /// The weights total 100, so the summed weight of completed stages is already a percentage. In
    /// Importing, for example, that is 10 + 75 = 85.
    /// </summary>
    private static readonly IReadOnlyDictionary<CaptionLinkStep, int> StepWeights = new Dictionary<CaptionLinkStep, int>
    {
        [CaptionLinkStep.Preparing] = 10,
        [CaptionLinkStep.Downloading] = 75,
        [CaptionLinkStep.Importing] = 10,
        [CaptionLinkStep.Finishing] = 5,
    };

    /// <summary>
    /// This is the time constant of the easing: after this long, about 63% of the current stage's
    /// share has been shown.
    /// </summary>
    private static readonly TimeSpan TypicalStepDuration = TimeSpan.FromSeconds(15);

    /// <summary>
    /// Steps are ordered by enum value, not insertion order, because Percent and the checklist
    /// styling both rely on &lt; comparisons between steps.
    /// </summary>
    private static readonly CaptionLinkStep[] Steps = StepWeights.Keys.Order().ToArray();

    /// <summary>The step currently in progress.</summary>
    [Parameter]
    public CaptionLinkStep CurrentStep { get; set; }

    /// <summary>The time since the linking started.</summary>
    [Parameter]
    public TimeSpan Elapsed { get; set; }

    /// <summary>The time since the current step started.</summary>
    [Parameter]
    public TimeSpan StepElapsed { get; set; }

    /// <summary>Completed stages' summed weight plus the eased share of the current one, so hitting a boundary never retracts the bar.</summary>
    private int Percent
    {
        get
        {
            var done = StepWeights.Where(w => w.Key < CurrentStep).Sum(w => w.Value);
            // A step with no weight counts as finished work: 100 once any earlier stage exists, 0
            // if it precedes them all.
            if (!StepWeights.TryGetValue(CurrentStep, out var current)) return done == 0 ? 0 : 100;
            // Exponential approach toward (but not onto) this step's weight: nearly all of it
            // lands within the typical stage duration, and the bar keeps moving afterwards.
            var fraction = 1 - Math.Exp(-StepElapsed.TotalSeconds / TypicalStepDuration.TotalSeconds);
            // The 0.95 factor caps a stage below its weight: Downloading peaks at 10 + 71.25 =
            // 81.25, under the 85 shown when Importing starts. At 15 s into Downloading the bar
            // reads 10 + 71.25 × 0.632 ≈ 55. The cap at 99 means the bar never shows 100 while a
            // step runs.
            return (int)Math.Min(99, done + current * 0.95 * fraction);
        }
    }

    /// <summary>
    /// A missing resource falls back to the enum name, so every step still gets a caption.
    /// </summary>
    private static string GetStepCaption(CaptionLinkStep step)
        => Resources.ResourceManager.GetString($"CaptionLinkStep_{step}", Resources.Culture) ?? step.ToString();

    private string GetStepCssClass(CaptionLinkStep step)
    {
        if (step == CurrentStep) return "fw-semibold";
        return step < CurrentStep ? string.Empty : "text-body-secondary";
    }

    private string GetStepIconMarkup(CaptionLinkStep step)
    {
        if (step < CurrentStep) return "<span class=\"oi oi-check text-success me-2\" aria-hidden=\"true\"></span>";
        return step == CurrentStep
            ? "<span class=\"spinner-border spinner-border-sm text-primary me-2\" aria-hidden=\"true\"></span>"
            : "<span class=\"oi oi-media-record text-body-tertiary me-2\" aria-hidden=\"true\"></span>";
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // This is computed once so the bar width, the aria value and the visible number always
        // agree.
        var percent = Percent;

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "card");
        // A polite live region lets screen readers announce stage changes without interrupting the
        // user.
        builder.AddAttribute(2, "role", "status");
        builder.AddAttribute(3, "aria-live", "polite");
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "card-body");

        builder.OpenElement(6, "h4");
        builder.AddAttribute(7, "class", "card-title");
        builder.AddContent(8, Resources.LinkingBuiltInCaptions);
        builder.CloseElement();

        builder.OpenElement(9, "p");
        builder.AddAttribute(10, "class", "card-text");
        builder.AddContent(11, Resources.CaptionsLinkingHint);
        builder.CloseElement();

        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "progress mb-3");
        builder.AddAttribute(14, "role", "progressbar");
        builder.AddAttribute(15, "aria-valuenow", percent);
        builder.AddAttribute(16, "aria-valuemin", "0");
        builder.AddAttribute(17, "aria-valuemax", "100");
        builder.AddAttribute(18, "style", "height: 1.5rem;");
        builder.OpenElement(19, "div");
        builder.AddAttribute(20, "class", "progress-bar progress-bar-striped progress-bar-animated");
        builder.AddAttribute(21, "style", $"width: {percent}%;");
        builder.AddContent(22, percent);
        builder.AddContent(23, " %");
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(24, "ul");
        builder.AddAttribute(25, "class", "list-unstyled mb-2");
        foreach (var step in Steps)
        {
            builder.OpenElement(26, "li");
            builder.AddAttribute(27, "class", GetStepCssClass(step));
            builder.AddMarkupContent(28, GetStepIconMarkup(step));
            builder.AddContent(29, GetStepCaption(step));
            builder.CloseElement();
        }

        builder.CloseElement();

        builder.OpenElement(30, "small");
        builder.AddAttribute(31, "class", "text-body-secondary");
        // This shows minutes and seconds; for example, 75 s elapsed reads "1:15".
        builder.AddContent(32, string.Format(Resources.CaptionsLinkingElapsed, Elapsed.ToString("m\\:ss")));
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }
}

using Flee.PublicTypes;

namespace RENVOLOR.GameLogic;

/// <summary>
/// Evaluates the formulas of the configuration, e.g. of the experience table or of master skill values, in which
/// <c>level</c> stands for a level, <c>^</c> raises to a power and <c>if(condition, then, else)</c> chooses.
/// </summary>
public static class FormulaEvaluator
{
    /// <summary>
    /// Evaluates the formula for a level.
    /// </summary>
    /// <param name="formula">The formula.</param>
    /// <param name="level">The level.</param>
    /// <returns>The value.</returns>
    public static double Evaluate(string formula, double level) => Compile(formula)(level);

    /// <summary>
    /// Compiles the formula once, for evaluating it for many levels.
    /// </summary>
    /// <param name="formula">The formula.</param>
    /// <returns>The function which evaluates the formula for a level.</returns>
    public static Func<double, double> Compile(string formula)
    {
        var context = new ExpressionContext();
        context.Variables["level"] = 0d;
        var expression = context.CompileDynamic(formula.Replace("==", "="));
        return level =>
        {
            lock (expression)
            {
                context.Variables["level"] = level;
                return Convert.ToDouble(expression.Evaluate());
            }
        };
    }
}

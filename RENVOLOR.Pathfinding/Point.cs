namespace RENVOLOR.Pathfinding;

/// <summary>
/// A point on the 256 x 256 grid of a game map.
/// </summary>
/// <param name="X">The x coordinate.</param>
/// <param name="Y">The y coordinate.</param>
public readonly record struct Point(byte X, byte Y)
{
    /// <summary>
    /// Gets the euclidean distance to another point.
    /// </summary>
    /// <param name="other">The other point.</param>
    /// <returns>The distance.</returns>
    public double EuclideanDistanceTo(Point other) => Math.Sqrt(this.EuclideanDistanceSquaredTo(other));

    /// <summary>
    /// Gets the squared euclidean distance to another point.
    /// </summary>
    /// <param name="other">The other point.</param>
    /// <returns>The squared distance.</returns>
    public int EuclideanDistanceSquaredTo(Point other)
    {
        var dx = this.X - other.X;
        var dy = this.Y - other.Y;
        return (dx * dx) + (dy * dy);
    }

    /// <inheritdoc />
    public override string ToString() => $"({this.X}, {this.Y})";
}

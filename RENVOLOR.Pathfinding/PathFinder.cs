namespace RENVOLOR.Pathfinding;

/// <summary>
/// Finds paths on a walk grid with the A* search. An instance keeps its buffers between searches,
/// so it is meant to be reused through a pool, one search at a time.
/// </summary>
public sealed class PathFinder
{
    private const int GridSize = 256;

    private static readonly (int X, int Y)[] Neighbours =
    [
        (-1, -1), (0, -1), (1, -1), (-1, 0), (1, 0), (-1, 1), (0, 1), (1, 1),
    ];

    private readonly int[] costs = new int[GridSize * GridSize];

    private readonly int[] parents = new int[GridSize * GridSize];

    private readonly PriorityQueue<int, int> open = new();

    /// <summary>
    /// Gets or sets the maximum number of visited points after which a search gives up.
    /// </summary>
    public int MaximumVisitedPoints { get; set; } = 1000;

    /// <summary>
    /// Finds a path from <paramref name="start"/> to <paramref name="end"/>.
    /// </summary>
    /// <param name="start">The start point.</param>
    /// <param name="end">The end point.</param>
    /// <param name="isWalkable">Tells whether a point can be walked on.</param>
    /// <returns>The steps after the start up to the end, or <c>null</c> if no path was found.</returns>
    public IList<PathResultNode>? FindPath(Point start, Point end, Func<Point, bool> isWalkable)
    {
        if (start == end)
        {
            return [];
        }

        if (!isWalkable(end))
        {
            return null;
        }

        Array.Fill(this.costs, int.MaxValue);
        this.open.Clear();
        var startIndex = Index(start);
        var endIndex = Index(end);
        this.costs[startIndex] = 0;
        this.parents[startIndex] = -1;
        this.open.Enqueue(startIndex, Heuristic(start, end));
        var visited = 0;

        while (this.open.TryDequeue(out var current, out _))
        {
            if (current == endIndex)
            {
                return this.BuildPath(endIndex);
            }

            if (++visited > this.MaximumVisitedPoints)
            {
                break;
            }

            var cx = current % GridSize;
            var cy = current / GridSize;
            foreach (var (dx, dy) in Neighbours)
            {
                var nx = cx + dx;
                var ny = cy + dy;
                if (nx is < 0 or >= GridSize || ny is < 0 or >= GridSize)
                {
                    continue;
                }

                var next = new Point((byte)nx, (byte)ny);
                if (!isWalkable(next))
                {
                    continue;
                }

                var nextIndex = Index(next);
                var cost = this.costs[current] + 1;
                if (cost < this.costs[nextIndex])
                {
                    this.costs[nextIndex] = cost;
                    this.parents[nextIndex] = current;
                    this.open.Enqueue(nextIndex, cost + Heuristic(next, end));
                }
            }
        }

        return null;
    }

    private static int Index(Point point) => (point.Y * GridSize) + point.X;

    private static int Heuristic(Point a, Point b) => Math.Max(Math.Abs(a.X - b.X), Math.Abs(a.Y - b.Y));

    private static Point ToPoint(int index) => new((byte)(index % GridSize), (byte)(index / GridSize));

    private List<PathResultNode> BuildPath(int endIndex)
    {
        var path = new List<PathResultNode>();
        for (var index = endIndex; this.parents[index] >= 0; index = this.parents[index])
        {
            path.Add(new PathResultNode(ToPoint(index), ToPoint(this.parents[index])));
        }

        path.Reverse();
        return path;
    }
}

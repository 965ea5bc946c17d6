/*
 * Checks CircSolver three ways: a solved 4, 4, 4, 1 coil must yield a grid whose tubes form equal
 * circuits, a zero last constructor argument must leave no grid and no layouts, and getCounterRate
 * must score hand-built grids by the direction of each step. The solver tests call Solve first and
 * only then read GerosMatricos and TubesPerCircuit.
 */
using System.Linq;
using CircuitsSolver;
using Xunit;

public class CircuitsSolverTests
{
    [Fact]
    public void Solve_LaysEveryTubeOfASmallCoilIntoCircuitsOfEqualLength()
    {
        var solver = new CircSolver(4, 4, 4, 1);
        solver.Solve();

        Assert.NotEmpty(solver.GerosMatricos);
        var layout = solver.GerosMatricos[0];
        // Cells with c == -1 hold no tube, as in the checkerboard built below, so only the real
        // tubes are counted.
        var tubes = layout.Cast<CoilTube>().Where(t => t.c != -1).ToList();
        Assert.Equal(16, tubes.Count);
        Assert.Equal(4, solver.TubesPerCircuit);
        foreach (var circuit in tubes.GroupBy(t => t.c))
        {
            Assert.InRange(circuit.Key, 1, 4);
            // Each circuit's sorted p values must be exactly 1 to 4, so no position is missing or
            // repeated.
            Assert.Equal(Enumerable.Range(1, 4), circuit.Select(t => t.p).OrderBy(p => p));
        }
        Assert.Equal(4, tubes.Select(t => t.c).Distinct().Count());
        // the last tube of each circuit ends in one of the two front rows
        Assert.All(tubes.Where(t => t.p == 4), t => Assert.InRange(t.x, 0, 1));
    }

    [Fact]
    public void Solve_WithInspectionSideZeroBuildsNoGrid()
    {
        var solver = new CircSolver(2, 2, 1, 0);
        solver.Solve();
        Assert.Null(solver.KoiloMatrica);
        Assert.Empty(solver.GerosMatricos);
    }

    [Fact]
    public void GetCounterRate_ScoresEachStepByItsDirection()
    {
        // 2 rows x 2 tubes: tubes at (0,0), (0,2), (1,1), (1,3); one zig-zag circuit
        var m = new CoilTube[2, 4];
        // Cells where i + j is even become tubes with c = 0 and p = 0; the odd cells get -1 and
        // stay empty.
        for (int i = 0; i < 2; i++)
            for (int j = 0; j < 4; j++)
                m[i, j] = new CoilTube { x = i, y = j, c = (i + j) % 2 == 0 ? 0 : -1, p = (i + j) % 2 == 0 ? 0 : -1 };
        void Put(int x, int y, int c, int p) { m[x, y].c = c; m[x, y].p = p; }
        Put(1, 3, 1, 1); Put(0, 2, 1, 2); Put(1, 1, 1, 3); Put(0, 0, 1, 4);

        // Every step from (1,3) to (0,2) to (1,1) to (0,0) changes both x and y, so hor and vert
        // stay 0 and the rate is the mean of the three step scores, with the middle one negative.
        CircSolver.getCounterRate(m, 2, 2, 1, 4, out double rate, out int hor, out int vert);
        Assert.Equal((66.66666 - 66.66666 + 66.66666) / 3, rate, 6);
        Assert.Equal(0, hor);
        Assert.Equal(0, vert);

        // two straight y-steps: circuit 1 down the back row, circuit 2 down the front row
        Put(1, 3, 1, 1); Put(1, 1, 1, 2); Put(0, 2, 2, 1); Put(0, 0, 2, 2);
        // Put overwrites the first circuit's cells, leaving two steps that change only y:
        // (1,3)→(1,1) and (0,2)→(0,0). Each counts once in vert, giving 2 and a rate of 0.
        CircSolver.getCounterRate(m, 2, 2, 2, 2, out rate, out hor, out vert);
        Assert.Equal(0, rate);
        Assert.Equal(2, vert);
    }
}

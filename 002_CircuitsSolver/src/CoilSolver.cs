/*
 * Builds a grid of tube cells and searches it depth-first for ways to chain the tubes into a given
 * number of circuits of equal length. The constructor marks a checkerboard of tube cells and seeds
 * circuit 1 in the bottom-right corner. Solve starts SolveIS1 there: the galimas checks decide
 * which of five moves are allowed, AtliktiEjima applies each one to a copy of the matrix, and the
 * search recurses. When a circuit ends in row 0 or 1, NaujasKonturas seeds the next one at a free
 * cell of the last two rows, and TarpinesMatricos prunes later branches that reach the same
 * boundary with no better score. Finished layouts are scored by getCounterRate, and only the best
 * stays in GerosMatricos, which the caller reads after Solve.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CircuitsSolver
{
    /// <summary>
    /// One cell of the coil grid. Cells without a tube hold -1 in c and p, and free tube cells hold
    /// 0 in both. A placed tube holds its circuit number, counted from 1, and its 1-based position
    /// along that circuit.
    /// </summary>
    [Serializable]
    public struct CoilTube
    {
        /// <summary>
        /// Row and column of the cell as set by the constructor, so a cell pulled out of the matrix
        /// still knows where it sits.
        /// </summary>
        public int x;
        public int y;
        /// <summary>
        /// Contour number
        /// </summary>
        public int c;
        /// <summary>
        /// Point at the contour
        /// </summary>
        public int p;
    }

    public class CircSolver
    {
        public int RowsNumber { get; private set; }
        public int TubesPerHeight { get; private set; }
        public int CircuitsNumber { get; private set; }
        public int InspectionSide { get; private set; }
        public int NotBlankedTubes { get; private set; }
        public int TubesPerCircuit { get; private set; }

        /// <summary>
        /// Starting grid of RowsNumber by 2*TubesPerHeight cells. It stays null when InspectionSide
        /// is not 1 or 2.
        /// </summary>
        public CoilTube[,] KoiloMatrica;

        /// <summary>
        /// Best complete layout so far. SolveIS1 clears the list before each add, so it holds at
        /// most one matrix.
        /// </summary>
        public List<CoilTube[,]> GerosMatricos = new List<CoilTube[,]>();
        /// <summary>
        /// Partial layouts saved at the moment one circuit is finished and the next is seeded. They
        /// are used to cut later branches that reach the same boundary without a higher score.
        /// </summary>
        public List<CoilTube[,]> TarpinesMatricos = new List<CoilTube[,]>();


        public CircSolver(int rowsNumber, int tubesPerHeight, int circuitsNumber, int inspSide)
        {
            RowsNumber = rowsNumber;
            TubesPerHeight = tubesPerHeight;
            CircuitsNumber = circuitsNumber;
            InspectionSide = inspSide;

            // The grid has RowsNumber*TubesPerHeight tube cells, half of all cells. An odd count
            // is cut by one, which leaves one tube unused: 3 rows by 5 gives 15 cells, so 14 are
            // used.
            NotBlankedTubes = (RowsNumber * TubesPerHeight % 2 == 0) ? RowsNumber * TubesPerHeight : RowsNumber * TubesPerHeight - 1;
            // Integer division, so remainder tubes stay free: 14 tubes over 3 circuits gives 4 per
            // circuit with 2 left over. A CircuitsNumber of 0 throws DivideByZeroException.
            TubesPerCircuit = NotBlankedTubes / CircuitsNumber;

            // Sides 1 and 2 build the same grid. Side 0 or any other value leaves KoiloMatrica
            // null, and Solve ignores those values too.
            switch (InspectionSide)
            {
                case 0: break;
                case 1:
                case 2:
                    {
                        //Initial coil matrix
                        KoiloMatrica = new CoilTube[RowsNumber, 2 * tubesPerHeight];

                        for (int i = 0; i < RowsNumber; i++)
						{
                            for (int j = 0; j < (2 * TubesPerHeight); j++)
                            {
                                // The parity flips with the row count so the bottom-right corner
                                // is always a tube cell. With an even count, the last row and the
                                // last column are both odd, giving an even sum. With an odd count,
                                // the sum is odd.
                                if (rowsNumber % 2 == 0)
                                {
                                    if ((i + j) % 2 == 0)
                                    {
                                        KoiloMatrica[i, j].x = i;
                                        KoiloMatrica[i, j].y = j;
                                        KoiloMatrica[i, j].c = 0;
                                        KoiloMatrica[i, j].p = 0;
                                    }
                                    else
                                    {
                                        KoiloMatrica[i, j].x = i;
                                        KoiloMatrica[i, j].y = j;
                                        KoiloMatrica[i, j].c = -1;
                                        KoiloMatrica[i, j].p = -1;
                                    }
                                }
                                else
                                {
                                    if ((i + j) % 2 != 0)
                                    {
                                        KoiloMatrica[i, j].x = i;
                                        KoiloMatrica[i, j].y = j;
                                        KoiloMatrica[i, j].c = 0;
                                        KoiloMatrica[i, j].p = 0;
                                    }
                                    else
                                    {
                                        KoiloMatrica[i, j].x = i;
                                        KoiloMatrica[i, j].y = j;
                                        KoiloMatrica[i, j].c = -1;
                                        KoiloMatrica[i, j].p = -1;
                                    }
                                }
                            }
						}
                        // Seeds circuit 1 at position 1 in the bottom-right corner, where Solve
                        // starts.
                        KoiloMatrica[RowsNumber - 1, (2 * TubesPerHeight) - 1].c = 1;
                        KoiloMatrica[RowsNumber - 1, (2 * TubesPerHeight) - 1].p = 1;
                        break;
                    }
            }
        }

        /// <summary>
        /// Scores a layout over circuits 1 to cn, each expected to hold positions 1 to tc.
        /// counterRate is the mean crcalc score of all consecutive position pairs, while horCount
        /// and vertCount are plain totals. First throws InvalidOperationException when a position
        /// is missing, so cn must count only complete circuits.
        /// </summary>
        public static void getCounterRate(CoilTube[,] koilomatrica, int rn, int th, int cn, int tc, out double counterRate, out int horCount, out int vertCount)
        {
            // Free cells (c of 0) are gathered too, but they never match below because numeris
            // starts at 1.
            List<int[]> sujungtiTaskai = new List<int[]>();
            for (int i = 0; i < rn; i++)
            {
                for (int j = 0; j < 2 * th; j++)
                {
                    if (koilomatrica[i, j].c != -1)
                    {
                        sujungtiTaskai.Add(new int[] { koilomatrica[i, j].c, koilomatrica[i, j].p, koilomatrica[i, j].x, koilomatrica[i, j].y });
                    }
                }
            }

            counterRate = 0;
            horCount = 0;
            vertCount = 0;

            int[] first;
            int[] second;

            // With 2 circuits of 4 tubes there are 2*3 = 6 steps, and counterRate becomes the sum
            // of six crcalc scores divided by 6.
            for (int numeris = 1; numeris <= cn; numeris++)
            {
                for (int nar = 1; nar <= tc - 1; nar++)
                {
                    first = sujungtiTaskai.Where(y => { return y[0] == numeris; }).Where(z => { return z[1] == nar; }).First();

                    second = sujungtiTaskai.Where(y => { return y[0] == numeris; }).Where(z => { return z[1] == (nar + 1); }).First();

                    counterRate += crcalc(first, second);
                    horCount += horherpcalc(first, second);
                    vertCount += vertherpcalc(first, second);
                }
            }

            // The divisor is an int but counterRate is a double, so a tc of 1 gives NaN instead of
            // throwing.
            counterRate = counterRate / (cn * (tc - 1));
        }

        /// <summary>
        /// Returns 1 only for a step that keeps the row and drops the column by two (move 3 in
        /// AtliktiEjima). Every other step counts 0.
        /// </summary>
        static int vertherpcalc(int[] fp, int[] sp)
        {
            if (sp[2] == fp[2] - 2 && sp[3] == fp[3])
            { return 0; }

            if (sp[2] == fp[2] - 1 && sp[3] == fp[3] - 1)
            { return 0; }

            if (sp[2] == fp[2] && sp[3] == fp[3] - 2)
            { return 1; }

            if (sp[2] == fp[2] + 1 && sp[3] == fp[3] - 1)
            { return 0; }

            if (sp[2] == fp[2] + 2 && sp[3] == fp[3])
            { return 0; }

            return 0;
        }

        /// <summary>
        /// Returns 1 for a step of two rows in either direction within the same column (moves 1 and
        /// 5). Every other step counts 0.
        /// </summary>
        static int horherpcalc(int[] fp, int[] sp)
        {
            if (sp[2] == fp[2] - 2 && sp[3] == fp[3])
            { return 1; }

            if (sp[2] == fp[2] - 1 && sp[3] == fp[3] - 1)
            { return 0; }

            if (sp[2] == fp[2] && sp[3] == fp[3] - 2)
            { return 0; }

            if (sp[2] == fp[2] + 1 && sp[3] == fp[3] - 1)
            { return 0; }

            if (sp[2] == fp[2] + 2 && sp[3] == fp[3])
            { return 1; }

            return 0;
        }

        /// <summary>
        /// Scores a step by direction. Moving toward row 0 scores positive: 100 for two rows
        /// straight and about 66.67 for the diagonal. A same-row step scores 0, and steps toward
        /// higher rows mirror these values negatively. Steps that raise the column, or any other
        /// offset, score 0.
        /// </summary>
        static double crcalc(int[] fp, int[] sp)
        {
            if (sp[2] == fp[2] - 2 && sp[3] == fp[3])
            {
                return 100;
            }
            if (sp[2] == fp[2] - 1 && sp[3] == fp[3] - 1)
            {
                return 66.66666;
            }
            if (sp[2] == fp[2] && sp[3] == fp[3] - 2)
            {
                return 0;
            }
            if (sp[2] == fp[2] + 1 && sp[3] == fp[3] - 1)
            {
                return -66.66666;
            }
            if (sp[2] == fp[2] + 2 && sp[3] == fp[3])
            {
                return -100;
            }
            return 0;
        }

        /// <summary>
        /// Runs the search from the cell seeded by the constructor. Results build up in
        /// GerosMatricos and TarpinesMatricos, which are not reset here, so a second call competes
        /// with the earlier results.
        /// </summary>
        public void Solve()
        {
            switch (InspectionSide)
            {
                case 0: break;
                case 1:
                case 2:
                    {
                        SolveIS1(KoiloMatrica, RowsNumber - 1, 2 * TubesPerHeight - 1);
                        break;
                    }
            }
        }

        /// <summary>
        /// Depth-first search from the last placed tube (x, y) of the current circuit. Each allowed
        /// move works on its own copy of the matrix, so sibling branches never see each other's
        /// tubes.
        /// </summary>
        private void SolveIS1(CoilTube[,] koilomatrica, int x, int y)
        {
            int[] ejimai = galimiEjimaiIS1(koilomatrica, x, y);
            int[] ejTask = new int[2];

            foreach (int ejimas in ejimai)
            {
                if (ejimas != 0)
                {
                    CoilTube[,] newMatrix = new CoilTube[RowsNumber, 2 * TubesPerHeight];
                    // CoilTube is a struct, so this copies cell values in row-major order into an
                    // array of the same shape. The child shares no cells with its parent.
                    Array.Copy(koilomatrica, newMatrix, koilomatrica.Length);
                    ejTask = AtliktiEjima(newMatrix, x, y, ejimas);
                    // The cell moved from held position TubesPerCircuit-1, so the cell just filled
                    // holds this circuit's last tube.
                    if (newMatrix[x, y].p == TubesPerCircuit - 1)
                    {
                        // A finished circuit must end in row 0 or 1, and one ending elsewhere is
                        // dropped. The galimas checks already refuse such last moves.
                        if (ejTask[0] == 0 || ejTask[0] == 1)
                        {
                            // The last circuit is complete, so the whole layout competes with the
                            // stored best.
                            if (newMatrix[ejTask[0], ejTask[1]].c == CircuitsNumber)
                            {
                                // The first complete layout is kept without scoring.
                                if (GerosMatricos.Count() == 0)
                                {
                                    GerosMatricos.Add(newMatrix);
                                    return;
                                }
                                double Karmos1, Karmos2;
                                int Hor1, Hor2, Vert1, Vert2;

                                // Both layouts are scored over all circuits.
                                getCounterRate(newMatrix, RowsNumber, TubesPerHeight, CircuitsNumber, TubesPerCircuit, out Karmos1, out Hor1, out Vert1);
                                getCounterRate(GerosMatricos[0], RowsNumber, TubesPerHeight, CircuitsNumber, TubesPerCircuit, out Karmos2, out Hor2, out Vert2);

                                // Preference order is a higher counterRate, then fewer two-row
                                // steps (horCount), then fewer two-column steps (vertCount). A
                                // layout that ties on all three leaves the stored one in place.
                                if (Karmos1 > Karmos2)
                                {
                                    GerosMatricos.Clear();
                                    GerosMatricos.Add(newMatrix);
                                    return;
                                }
                                else if (Karmos1 == Karmos2)
                                {
                                    if (Hor1 < Hor2)
                                    {
                                        GerosMatricos.Clear();
                                        GerosMatricos.Add(newMatrix);
                                        return;
                                    }
                                    else if (Hor1 == Hor2)
                                    {
                                        if (Vert1 < Vert2)
                                        {
                                            GerosMatricos.Clear();
                                            GerosMatricos.Add(newMatrix);
                                            return;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Otherwise the next circuit starts at a free cell in the last two
                                // rows. The search runs from the highest column down and, within a
                                // column, checks the last row first.
                                int[] nextEnd = null;

                                for (int y1 = 2 * TubesPerHeight - 1; y1 >= 0; y1--)
                                {
                                    for (int x1 = RowsNumber - 1; x1 >= Math.Max((RowsNumber - 2), 0); x1--)
                                    {
                                        if (newMatrix[x1, y1].c == 0)
                                        {
                                            nextEnd = new int[] {x1,y1};
                                            // Pushing both counters past their bounds ends both
                                            // loops after this pass, so the first free cell found
                                            // is the one kept.
                                            x1 = 0;
                                            y1 = -1;
                                        }
                                    }
                                }

                                // No free tube is left in the last two rows, so this branch is
                                // dropped.
                                if (nextEnd == null)
                                    continue;

                                bool egz = false;
                                bool dell = false;
                                double Karmos5, Karmos6;
                                int K3,K5,K7;

                                foreach (CoilTube[,] matr in TarpinesMatricos)
                                {
                                    // A stored layout matches when it ended this circuit at the
                                    // same cell with the same position and seeded the next circuit
                                    // at the same start cell. The stored matrix carries that seed
                                    // because NaujasKonturas marks the same object after it is
                                    // saved.
                                    if (matr[ejTask[0], ejTask[1]].c == newMatrix[ejTask[0], ejTask[1]].c && matr[ejTask[0], ejTask[1]].p == newMatrix[ejTask[0], ejTask[1]].p && matr[nextEnd[0], nextEnd[1]].c == matr[ejTask[0], ejTask[1]].c + 1 && matr[nextEnd[0], nextEnd[1]].p == 1)
                                    {
                                        egz = true;

                                        // Both matrices are scored only over circuits 1 to the
                                        // current one, which are complete in each. The circuit
                                        // just seeded in the stored matrix is left out.
                                        getCounterRate(matr, RowsNumber, TubesPerHeight, matr[ejTask[0], ejTask[1]].c, TubesPerCircuit, out Karmos5, out K3, out K5);
                                        getCounterRate(newMatrix, RowsNumber, TubesPerHeight, matr[ejTask[0], ejTask[1]].c, TubesPerCircuit, out Karmos6, out K3, out K7);

                                        // Only a strictly higher rate replaces the stored layout.
                                        // An equal or lower rate ends this branch here.
                                        if (Karmos6 > Karmos5)
                                        {
                                            dell = true;
                                            TarpinesMatricos.Remove(matr);
                                        }

                                        // Breaking right after Remove keeps the foreach from
                                        // moving on over the changed list, which would throw
                                        // InvalidOperationException.
                                        break;
                                    }
                                }
                                // A layout at a boundary not seen before, or one that beat the
                                // stored layout, is saved and carries on the search.
                                if (!egz || dell)
                                {
                                    TarpinesMatricos.Add(newMatrix);
                                    // The matrix is saved before NaujasKonturas seeds the next
                                    // circuit in that same object, so the saved copy has the seed
                                    // the match test expects. Later moves work on copies, so the
                                    // saved matrix stays at this boundary.
                                    NaujasKonturas(ejTask, newMatrix, nextEnd);
                                }

                                
                            }
                        }
                    }
                    else
                        SolveIS1(newMatrix, ejTask[0], ejTask[1]);
                }
            }
        }

        /// <summary>
        /// Seeds the next circuit with a number one higher than the circuit ending at seniTaskai,
        /// and gives its start cell position 1. The search then goes on from that cell in the same
        /// matrix.
        /// </summary>
        private void NaujasKonturas(int[] seniTaskai, CoilTube[,] naujamatrica, int[] naujitaskai)
        {
            naujamatrica[naujitaskai[0], naujitaskai[1]].c = naujamatrica[seniTaskai[0], seniTaskai[1]].c + 1;
            naujamatrica[naujitaskai[0], naujitaskai[1]].p = 1;
            SolveIS1(naujamatrica, naujitaskai[0], naujitaskai[1]);
        }

        /// <summary>
        /// Places the current circuit's next tube beside (x, y), copying the circuit number and
        /// adding one to the position, and returns the new cell. The offsets are 1 (x-2, y), 2
        /// (x-1, y-1), 3 (x, y-2), 4 (x+1, y-1), 5 (x+2, y), 6 (x+1, y+1), 7 (x, y+2) and 8 (x-1,
        /// y+1). No bounds are checked here.
        /// </summary>
        private int[] AtliktiEjima(CoilTube[,] koilomatrica, int x, int y, int ejimoNumeris)
        {
            switch (ejimoNumeris)
            {
                case 1:
                    koilomatrica[x - 2, y].c = koilomatrica[x, y].c;
                    koilomatrica[x - 2, y].p = koilomatrica[x, y].p + 1;
                    return new int[] {x - 2, y};
                case 2:
                    koilomatrica[x - 1, y - 1].c = koilomatrica[x, y].c;
                    koilomatrica[x - 1, y - 1].p = koilomatrica[x, y].p + 1;
                    return new int[] { x - 1, y - 1 };
                case 3:
                    koilomatrica[x, y - 2].c = koilomatrica[x, y].c;
                    koilomatrica[x, y - 2].p = koilomatrica[x, y].p + 1;
                    return new int[] { x, y - 2 };
                case 4:
                    koilomatrica[x + 1, y - 1].c = koilomatrica[x, y].c;
                    koilomatrica[x + 1, y - 1].p = koilomatrica[x, y].p + 1;
                    return new int[] { x + 1, y - 1 };
                case 5:
                    koilomatrica[x + 2, y].c = koilomatrica[x, y].c;
                    koilomatrica[x + 2, y].p = koilomatrica[x, y].p + 1;
                    return new int[] { x + 2, y };
                case 6:
                    koilomatrica[x + 1, y + 1].c = koilomatrica[x, y].c;
                    koilomatrica[x + 1, y + 1].p = koilomatrica[x, y].p + 1;
                    return new int[] { x + 1, y + 1 };
                case 7:
                    koilomatrica[x, y + 2].c = koilomatrica[x, y].c;
                    koilomatrica[x, y + 2].p = koilomatrica[x, y].p + 1;
                    return new int[] { x, y + 2 };
                case 8:
                    koilomatrica[x - 1, y + 1].c = koilomatrica[x, y].c;
                    koilomatrica[x - 1, y + 1].p = koilomatrica[x, y].p + 1;
                    return new int[] { x - 1, y + 1 };
            }
            // Any other move number leaves the matrix unchanged and returns cell (0, 0).
            return new int[] {0,0};
        }

        /// <summary>
        /// Fills five slots with each move's number, or 0 when that move is refused, and then
        /// narrows them. Only moves 1 to 5 can appear, so a circuit's column never rises.
        /// </summary>
        private int[] galimiEjimaiIS1(CoilTube[,] koilomatrica, int x, int y)
        {
            int[] ejimai = new int[5];
            ejimai[0] = galimas1EjimasIS1(koilomatrica, x, y);
            ejimai[1] = galimas2EjimasIS1(koilomatrica, x, y);
            ejimai[2] = galimas3EjimasIS1(koilomatrica, x, y);
            ejimai[3] = galimas4EjimasIS1(koilomatrica, x, y);
            ejimai[4] = galimas5EjimasIS1(koilomatrica, x, y);

            foreach (int ejimas in ejimai)
            {
                if (ejimas != 0)
                {
                    // For the lowest-numbered allowed move, every other slot is checked. If the
                    // cell two rows back in this column is free, moves 2, 4 and 5 are dropped, and
                    // move 3 is also dropped when the back diagonal is free. For example, at (5,
                    // 9) with (3, 9) free, only move 1 survives; if move 1 was refused, move 2
                    // survives alone.
                    foreach (int i in ejimai.Where(s => s != ejimas))
                    {
                        switch (i)
                        {
                            case 2:
                                if (x > 1 && koilomatrica[x - 2, y].c == 0)
                                { ejimai[1] = 0; }
                                break;
                            case 3:
                                if ((x > 1 && koilomatrica[x - 2, y].c == 0) || (x > 0 && y > 0 && koilomatrica[x - 1, y - 1].c == 0))
                                { ejimai[2] = 0; }
                                break;
                            case 4:
                                if (x > 1 && koilomatrica[x - 2, y].c == 0)
                                { ejimai[3] = 0; }
                                break;
                            case 5:
                                if (x > 1 && koilomatrica[x - 2, y].c == 0)
                                { ejimai[4] = 0; }
                                break;
                            case 1:
                                break;
                        }
                    }
                    // Only the first allowed move drives this narrowing, so the loop stops after
                    // it.
                    break;
                }
            }
            return ejimai;
        }

        /// <summary>
        /// Move 1 to (x-2, y) returns 1 when allowed, else 0. The target must be a free tube cell,
        /// since both blank and occupied cells fail the c check.
        /// </summary>
        private int galimas1EjimasIS1(CoilTube[,] koilomatrica, int x, int y)
        {
            if (x < 2)
            {
                return 0;
            }
            else
            {
                CoilTube uzimamasTaskas = koilomatrica[x - 2, y];
                if (uzimamasTaskas.c != 0)
                {
                    return 0;
                }
                // Refused when (x-1, y-1) and (x-1, y+1), the cells on either side of the path,
                // belong to the same circuit. The checkerboard makes both of them tube cells, and
                // the column bounds keep y-1 and y+1 in range.
                if (y > 0 && y < 2*TubesPerHeight - 1 && koilomatrica[x - 1, y - 1].c == koilomatrica[x - 1, y + 1].c && koilomatrica[x-1,y-1].c != 0)
                {
                    return 0;
                }
                // When this move would place the circuit's last tube, the target must lie in row 0
                // or 1. Every galimas check ends with this rule, and x holds the row index as set
                // by the constructor.
                if (koilomatrica[x, y].p == TubesPerCircuit - 1 && uzimamasTaskas.x > 1)
                {
                    return 0;
                }
            }
            return 1;
        }

        /// <summary>
        /// Move 2 to (x-1, y-1) needs a free target inside the grid and follows the last-tube row
        /// rule. It has no side-cell check.
        /// </summary>
        private int galimas2EjimasIS1(CoilTube[,] koilomatrica, int x, int y)
        {
            if (x < 1 || y < 1)
            {
                return 0;
            }
            else
            {
                CoilTube uzimamasTaskas = koilomatrica[x - 1, y - 1];
                if (uzimamasTaskas.c != 0)
                {
                    return 0;
                }
                if (koilomatrica[x, y].p == TubesPerCircuit - 1 && uzimamasTaskas.x > 1)
                {
                    return 0;
                }
            }
            return 2;
        }

        /// <summary>
        /// Move 3 to (x, y-2) keeps the row, so as a circuit's last move it only passes when x is 0
        /// or 1.
        /// </summary>
        private int galimas3EjimasIS1(CoilTube[,] koilomatrica, int x, int y)
        {
            if (y < 2)
            {
                return 0;
            }
            else
            {
                CoilTube uzimamasTaskas = koilomatrica[x, y - 2];
                if (uzimamasTaskas.c != 0)
                { return 0; }
                // Refused when (x-1, y-1) and (x+1, y-1), the cells on either side of the path,
                // share a circuit. Rows 0 and RowsNumber-1 skip this test.
                if (x > 0 && x < RowsNumber - 1 && koilomatrica[x - 1, y - 1].c == koilomatrica[x + 1, y - 1].c && koilomatrica[x - 1, y - 1].c != 0)
                {
                    return 0;
                }
                if (koilomatrica[x, y].p == TubesPerCircuit - 1 && uzimamasTaskas.x > 1)
                {
                    return 0;
                }
            }
            return 3;
        }
        /// <summary>
        /// Move 4 to (x+1, y-1) needs the next row to exist. Under the last-tube rule it can end a
        /// circuit only from row 0.
        /// </summary>
        private int galimas4EjimasIS1(CoilTube[,] koilomatrica, int x, int y)
        {
            if (x > RowsNumber-2 || y < 1)
            {
                return 0;
            }
            else
            {
                CoilTube uzimamasTaskas = koilomatrica[x + 1, y - 1];
                if (uzimamasTaskas.c != 0)
                {
                    return 0;
                }
                if (koilomatrica[x, y].p == TubesPerCircuit - 1 && uzimamasTaskas.x > 1)
                {
                    return 0;
                }
            }
            return 4;
        }
        /// <summary>
        /// Move 5 to (x+2, y) needs two more rows below. Its target row can never be 0 or 1, so it
        /// never places a circuit's last tube.
        /// </summary>
        private int galimas5EjimasIS1(CoilTube[,] koilomatrica, int x, int y)
        {
            if (x > RowsNumber - 3)
            {
                return 0;
            }
            else
            {
                CoilTube uzimamasTaskas = koilomatrica[x + 2, y];
                if (uzimamasTaskas.c != 0)
                {
                    return 0;
                }
                // Refused when (x+1, y-1) and (x+1, y+1) share a circuit, mirroring the move 1
                // test.
                if (y > 0 && y < 2 * TubesPerHeight - 1 && koilomatrica[x + 1, y - 1].c == koilomatrica[x + 1, y + 1].c && koilomatrica[x + 1, y - 1].c != 0)
                {
                    return 0;
                }
                if (koilomatrica[x, y].p == TubesPerCircuit - 1 && uzimamasTaskas.x > 1)
                {
                    return 0;
                }
            }
            return 5;
        }
    }
}

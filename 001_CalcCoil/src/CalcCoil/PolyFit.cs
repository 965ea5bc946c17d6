using System;
using System.Linq;

namespace CalcCoil
{
    /// <summary>
    /// Least-squares polynomial fit: solves the normal equations (MᵀM)c = Mᵀy, where row i of M
    /// holds 1, x[i], x[i]², ... up to x[i]^order.
    /// </summary>
    public class PolyFit
    {
        /// <param name="x">The x data</param>
        /// <param name="y">The y data</param>
        /// <param name="order">The order of the polynomial fit</param>
        public PolyFit(double[] x, double[] y, int order)
        {
            double[,] m = new double[x.Count(), order + 1];
            double[,] b = new double[x.Count(), 1];
            // The check runs after m and b are sized from x, so the length mismatch is caught
            // before any y values are copied.
            if (x.Length != y.Length)
                throw new ArgumentException("x and y array lengths do not match!");
            for (int i = 0; i < y.Count(); i++)
                b[i, 0] = y[i];
            for (int i = 0; i < x.Count(); i++)
            {
                double temp = 1;
                // Each row holds order + 1 terms, so order 2 gives columns 1, x, x². With x = 3
                // the row is 1, 3, 9.
                for (int j = 0; j <= order; j++)
                {
                    m[i, j] = temp;
                    temp *= x[i];
                }
            }
            double[,] m1 = Matrix.Transpose(m);
            double[,] m2 = Matrix.Product(m1, m);
            double[,] m3 = Matrix.Product(m1, b);
            var decomp = new LUDecomposition(m2);
            Coeff = Matrix.GetColumn(decomp.Solve(m3), 0).ToArray();
        }

        /// <summary>
        /// The coefficents of the fit. To get the function, start at 0, and go up in order.
        /// For example, y = Coeff[0] + Coeff[1]x^1 + Coeff[2]x^2 + Coeff[3]x^3 + ...
        /// </summary>
        public double[] Coeff { get; private set; }

        public double[] Fit(double[] x)
        {
            double[] output = new double[x.Length];
            int count = 0;
            foreach (var xpoint in x)
            {
                double xp = xpoint;
                double temp = 1;
                // The power of xp grows with the coefficient index, matching Coeff's
                // lowest-to-highest order. For Coeff {1, 2} and xp = 3, this gives 1 + 2·3 = 7.
                foreach (var a in Coeff)
                {
                    double ap = a;
                    output[count] += ap * temp;
                    temp *= xp;
                }
                count++;
            }
            return output;
        }
    }
}

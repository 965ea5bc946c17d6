namespace CalcCoil
{
    using System;

    public class NumMethods
    {

        /// <summary>
        /// This overload caps work at 2^20 extra evaluations and discards the evaluation count and
        /// the error estimate.
        /// </summary>
        public static double Integrate(Func<double, double> f, double a, double b, double desiredRelativeError)
        {
            int log2MaxFunctionEvals = 20;
            int functionEvalsUsed = 0;
            double estimatedError = 0;
            var result = Integrate(f, a, b, desiredRelativeError, log2MaxFunctionEvals, out functionEvalsUsed, out estimatedError);

            return result;
        }

        /// <summary>
        /// Integrates the specified set of data points using Romberg's method of numerical integration.
        /// </summary>
        /// <param name="f">The function to integrate.</param>
        /// <param name="a">The start of the integration interval.</param>
        /// <param name="b">The end of the integration interval.</param>
        /// <param name="relativeErrorTolerance">The desired relative error tolerance.</param>
        /// <param name="log2MaxFunctionEvals">Base-2 log of the maximum number of function evaluations to allow. e.g.
        /// if log2FunctionEvals is 10, then a maximum of 1024 function evaluations will be made.</param>
        /// <param name="functionEvalsUsed">The number of function evaluations that were actually made.</param>
        /// <param name="estimatedError">The estimated error, based on the difference between two successive values
        /// that were computed while improving the answer to the requested relative tolerance.</param>
        /// <returns>The integral of the specified set of data points as estimated by Romberg's method.</returns>
        public static double Integrate(
            Func<double, double> f,
            double a,
            double b,
            double relativeErrorTolerance,
            int log2MaxFunctionEvals,
            out int functionEvalsUsed,
            out double estimatedError)
        {
            double vv = 0;
            double sum = 0;
            double ov = 0;

            double E1 = 0.0;
            double E2 = 0.0;

            functionEvalsUsed = 0;
            estimatedError = double.MaxValue;

            for (int n = 0; n <= log2MaxFunctionEvals; n++)
            {
                if (n == 0)
                {
                    // Level 0 is the plain trapezoid over [a, b], using 2 evaluations.
                    E1 = f.Invoke(a) + f.Invoke(b);

                    functionEvalsUsed = 2;
                    vv = ((E1 * 0.5)) * (b - a);
                }
                else
                {
                    // Level n adds 2^(n-1) new midpoints, so the panel count doubles each level.
                    int tnm = 1 << (n - 1);
                    double del = (b - a) / tnm;
                    double x = a + (0.5 * del);

                    sum = 0;

                    for (int it = 0; it < tnm; it++)
                    {
                        sum += f.Invoke(x + (it * del));
                    }

                    functionEvalsUsed += tnm;

                    sum *= 4;

                    // E1 accumulates composite Simpson weights: each new midpoint gets 4, and the
                    // previous midpoints drop from 4 to 2 via -0.5*E2. At n = 1 this gives vv =
                    // (b-a)/6 * (f(a) + 4f(m) + f(b)).
                    E1 += sum - (0.5 * E2);
                    vv = (E1 * (b - a)) / ((1 << n) * 3.0);

                    // Convergence is only tested from n = 5 on, which means at least 33
                    // evaluations. The test is relative to the previous estimate, so a previous
                    // value of exactly 0 requires an exact repeat.
                    if (n >= 5)
                    {
                        estimatedError = Math.Abs(vv - ov);

                        if (estimatedError <= relativeErrorTolerance * Math.Abs(ov))
                        {
                            return vv;
                        }
                    }

                    E2 = sum;
                    ov = vv;
                }
            }

            // When the cap is reached, the last estimate is returned. estimatedError then holds
            // the last difference, or double.MaxValue if the loop never reached n = 5.
            return vv;
        }

        /// <summary>
        /// Gets a 4th-order accurate estimate of the derivative of function f at the specified 
        /// value of x. The estimate is based on a five-point central-difference approximation 
        /// that uses h and -h offsets on either side of x.
        /// </summary>
        /// <param name="f">The function whose derivative is to be evaluated.</param>
        /// <param name="x">The value of x at which the derivative is to be evaluated.</param>
        /// <param name="h">The offset that is to be used in the numerically estimating the derivative
        /// of the function.</param>
        /// <returns>An estimate of the derivative of function f at x, based on a central difference approximation
        /// that uses offsets of h and -h on either side of x.</returns>
        public static double DerivativeOh4Central1(Func<double, double> f, double x, double h)
        {
            // A zero step would divide by zero, so 0.01 is used in its place.
            h = h == 0 ? 0.01 : h;
            return (f.Invoke(x - (2.0 * h)) - (8.0 * f.Invoke(x - h)) + (8.0 * f.Invoke(x + h)) - f.Invoke(x + (2.0 * h))) / 12.0 / h;
        }

        //------------------------------------------------------------------------
        // Method that implements the Secant method
        // Reference: Young, D & Greaves, J, Computational Science Education Project, 1995
        //------------------------------------------------------------------------
        public static double SecantMethod(Func<double, double> f, double a, double b, double epsilon)
        {
            double X0 = a;
            double X1 = b;
            double FX1 = f.Invoke(b);
            double FX0 = f.Invoke(a);
            double Xn;
            int iterations = 0;
            // There is no iteration cap. The loop stops only when |f(X1)| <= epsilon.
            while (Math.Abs(FX1) > epsilon)    // signal to noise
            {
                Xn = X1 - (X1 - X0) * FX1 / (FX1 - FX0);
                X0 = X1;
                X1 = Xn;
                FX1 = f.Invoke(X1);
                FX0 = f.Invoke(X0);
                iterations++;
                // From the 11th pass on, epsilon is multiplied by 0.5*iterations each pass (×5.5,
                // then ×6, and so on), so the tolerance loosens very quickly.
                if (iterations > 10) epsilon = epsilon * 0.5 * iterations;
            }
            return X1;
        }

        //------------------------------------------------------------------------
        // Method that implements the False Position method
        // Reference: Young, D & Greaves, J, Computational Science Education Project, 1995
        //------------------------------------------------------------------------
        public static double FalsePositionMethod(Func<double, double> f, double a, double b, double epsilon)
        {
            double X0 = a;
            double X1 = b;
            // FX1 is never updated, so every sign test below compares against the sign of the
            // original f(b).
            double FX1 = f.Invoke(b);
            double Xn;
            while (Math.Abs(X1 - X0) > epsilon)     // signal to noise
            {

                Xn = X1 - (X1 - X0) * f.Invoke(X1) / (f.Invoke(X1) - f.Invoke(X0));
                // A new point with the same sign as f(b) replaces X1; otherwise it replaces X0.
                // This keeps the root bracketed when f(a) and f(b) differ in sign.
                if (FX1 * f.Invoke(Xn) > 0)
                    X1 = Xn;
                else
                    X0 = Xn;
                if (Math.Abs(f.Invoke(Xn)) < epsilon)
                {
                    break;
                }
            }
            // One more interpolation on the final bracket is returned, rather than either
            // endpoint.
            Xn = X1 - (X1 - X0) * f.Invoke(X1) / (f.Invoke(X1) - f.Invoke(X0));  // Additional iteration added to catch point at x=0
            return Xn;
        }

        //------------------------------------------------------------------------
        // Method that implements the Fixed Point IterationMethod
        // Reference: Young, D & Greaves, J, Computational Science Education Project, 1995
        //------------------------------------------------------------------------
        public static double FixedPointMethod(Func<double, double> f, double x0, double epsilon, int nMaxIter)
        {
            // Imposes an initial guess
            var xp = x0;

            // Initialize x
            var x = x0;

            // Initialize Indent
            var indent = 0.0;

            // This loop will keep running until the difference between x and Xp is less than epsilon, or
            // the number of repetitions is equal to nMaxIter
            for (int n = 0; n < nMaxIter; n++)
            {
                x = f.Invoke(xp);
                indent = Math.Abs(xp - x);

                xp = x;
                // This stops when one step changes x by less than epsilon, not when f(x) is small.
                if (indent < epsilon)
                {
                    break;
                }
            }
            // If nMaxIter <= 0, indent stays 0, so x0 is returned without an exception.
            if (indent > epsilon)
                throw new Exception("Solution not found!");

            return xp;
        }

        //------------------------------------------------------------------------
        // Method that implements the Newton-Raphson method
        // Reference: Young, D & Greaves, J, Computational Science Education Project, 1995
        //------------------------------------------------------------------------
        public static double NewtonRaphsonMethod(Func<double, double> f, Func<double, double> fprime, double x0, double epsilon)
        {
            double err = f.Invoke(x0);
            double x = x0;
            // There is no iteration cap, and fprime returning 0 at some x gives an infinite step.
            while (Math.Abs(f.Invoke(x)) > epsilon)   // signal to noise
            {
                x -= err / fprime.Invoke(x);
                err = f.Invoke(x);
            }
            return x;
        }

        //------------------------------------------------------------------------
        // Method that implements Romberg Integration
        // Reference: http://www.codecogs.com/d-ox/maths/integration/romberg/implementation.php
        //------------------------------------------------------------------------
        public static double RombergIntegration(Func<double, double> f, double a, double b, int maxIterations, double tolerance)
        {
            // Let's start building the rows
            int n = 2;                // The number of panels
            double h = (b - a);         // The width of the panel       
            double areatrapeziums = 0;    // The area of the trapeziums
            int i = 0;                  // Counter
            // Rows and columns are indexed from 1, so index 0 is unused. maxIterations must be at
            // least 2, because row[2,2] is always written.
            double[,] row = new double[maxIterations + 1, maxIterations + 1]; // Stores the results

            // Find the TrapeziumRule
            row[1, 1] = h * (f.Invoke(a) + f.Invoke(b)) / 2;
            h = h / 2;   // Halve the area of the trapezium            

            // Find the 2nd row first
            row[2, 1] = row[1, 1] / 2 + h * f.Invoke(a + h);  // Top row
            // This is the first Richardson step, (4*T2 - T1)/3, which equals Simpson's rule on 2
            // panels.
            row[2, 2] = (4 * row[2, 1] - row[1, 1]) / 3;   // Bottom row

            // Now for the rest..
            for (i = 3; i <= maxIterations; i++)
            {
                // At row i there are 2^(i-1) panels. Only the odd-numbered points are new, and the
                // even ones are already inside row[i-1,1].
                n = 2 * n;
                h = h / 2;
                areatrapeziums = 0;

                // Find value of areatrapeziums
                for (int j = 1; j <= n; j += 2)
                {
                    areatrapeziums = areatrapeziums + f.Invoke(a + j * h);
                }

                row[i, 1] = row[i - 1, 1] / 2 + h * areatrapeziums;

                double pow = 4;

                // for columns
                for (int j = 2; j <= i; j++)
                {
                    // Column j removes the next error term with factor 4^(j-1): 4, 16, 64 and so
                    // on.
                    row[i, j] = (pow * row[i, j - 1] - row[i - 1, j - 1]) / (pow - 1);
                    pow = 4 * pow;
                }

                // Check if we're done
                if (Math.Abs(row[i, i] - row[i, i - 1]) < tolerance * Math.Abs(row[i, i]))
                {
                    areatrapeziums = row[i, i];
                    return areatrapeziums;
                }
            }

            // To make sure we return something..
            areatrapeziums = row[i - 1, i - 1];
            // When the loop exits without converging, i is maxIterations + 1, so the last diagonal
            // entry is returned. With maxIterations = 2 that entry is row[2,2].
            return areatrapeziums;
        }
    }
}

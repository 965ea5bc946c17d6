// Stand-in for the CoolProp property library (CoolPropNameSpace.CoolProp), written from its
// callers in 001_CalcCoil. It is a plain property model built from published constants and
// generalized correlations, not CoolProp's code, and only the members the callers use exist.
//   PropsSI  - refrigerants (Refrigerants.cs), water and glycol solutions (Brines.cs), SI units
//   HAProps  - humid air in CoolProp's legacy units (HumidAir.cs)
//   Props1SI - constants of a refrigerant
using System;

namespace CoolPropNameSpace
{
    public static class CoolProp
    {
        /// <summary>Property <paramref name="output"/> of <paramref name="fluid"/> at the state fixed by two inputs, SI units.</summary>
        public static double PropsSI(string output, string name1, double value1, string name2, double value2, string fluid)
        {
            if (string.IsNullOrWhiteSpace(fluid)) throw new ArgumentException("CoolProp stand-in: no fluid name given");
            if (string.IsNullOrWhiteSpace(output)) throw new ArgumentException("CoolProp stand-in: no output name given");
            if (Brine.IsBrine(fluid)) return Brine.Parse(fluid).Props(output.Trim(), name1, value1, name2, value2);
            return Refrigerant.Get(fluid).Props(output.Trim(), name1, value1, name2, value2);
        }

        /// <summary>Humid-air property in legacy units: T K, H kJ/kg dry air, W kg/kg, R 0-1, P kPa, K kW/(m K).</summary>
        public static double HAProps(string output, string name1, double value1, string name2, double value2, string name3, double value3)
        {
            return HumidAir.Props(output, name1, value1, name2, value2, name3, value3);
        }

        /// <summary>A constant of a refrigerant: "pcrit" (Pa), "Tcrit" (K), "rhocrit" (kg/m3), "molemass" (kg/mol), "acentric".</summary>
        public static double Props1SI(string fluid, string output)
        {
            if (string.IsNullOrWhiteSpace(fluid)) throw new ArgumentException("CoolProp stand-in: no fluid name given");
            return Refrigerant.Get(fluid).Constant(output);
        }

        // Bisection for f(x) = 0 on [a, b]; f(a) and f(b) must differ in sign.
        internal static double Solve(Func<double, double> f, double a, double b, string what)
        {
            double fa = f(a), fb = f(b);
            if (fa == 0) return a;
            if (fb == 0) return b;
            if (double.IsNaN(fa) || double.IsNaN(fb) || fa * fb > 0)
                throw new ArgumentException("CoolProp stand-in: " + what + " is out of the model's range");
            for (int i = 0; i < 200 && b - a > 1e-10 * (1 + Math.Abs(a)); i++)
            {
                double m = 0.5 * (a + b), fm = f(m);
                if (fm == 0) return m;
                if (fa * fm < 0) { b = m; } else { a = m; fa = fm; }
            }
            return 0.5 * (a + b);
        }
    }
}

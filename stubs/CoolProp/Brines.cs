// Stand-in for the CoolProp property library: water and the incompressible glycol solutions
// ("Water", "INCOMP::MEG-x%", "INCOMP::MPG-x%", x = mass percent, '.' or ',' decimals; also
// "INCOMP::MEG[0.355]"). Written from the callers in 001_CalcCoil; a plain property model, not
// CoolProp's code. Inputs are T (K) and P (Pa); the liquids are taken as incompressible, so P is
// only checked. Outputs: T_FREEZE (K), D (kg/m3), C (J/kg/K), V (Pa s), L (W/m/K).
//   water      density: Thiesen's formula; cp: a quartic fitted to IAPWS values 0-100 degC;
//              viscosity: the Vogel-type 2.414e-5 * 10^(247.8/(T-140)); conductivity: a quadratic in T
//   glycols    pure-glycol properties (linear in t, Vogel viscosity) mixed with water by mass fraction:
//              specific volume with an excess term, cp with an excess term, viscosity by
//              Grunberg-Nissan (mole fractions), conductivity by Filippov
//   freezing   a cubic in mass fraction fitted to the ASHRAE Handbook freezing points
// Viscosity below the freezing point is +Infinity (the solution is frozen).
using System;
using System.Globalization;

namespace CoolPropNameSpace
{
    internal sealed class Brine
    {
        const double Mw = 0.018015;
        readonly string name;
        readonly int kind;   // 0 water, 1 ethylene glycol (MEG), 2 propylene glycol (MPG)
        readonly double x;   // glycol mass fraction 0..0.6

        Brine(string name, int kind, double x) { this.name = name; this.kind = x > 0 ? kind : 0; this.x = x; }

        static bool IsWaterName(string f)
        {
            return f.Equals("Water", StringComparison.OrdinalIgnoreCase) || f.Equals("HEOS::Water", StringComparison.OrdinalIgnoreCase)
                || f.Equals("INCOMP::Water", StringComparison.OrdinalIgnoreCase) || f.Equals("H2O", StringComparison.OrdinalIgnoreCase);
        }

        public static bool IsBrine(string fluid)
        {
            string f = fluid.Trim();
            return IsWaterName(f) || f.StartsWith("INCOMP::", StringComparison.OrdinalIgnoreCase);
        }

        public static Brine Parse(string fluid)
        {
            string f = fluid.Trim();
            if (IsWaterName(f)) return new Brine(fluid, 0, 0);
            string body = f.Substring(8), kindName, number;
            double scale;
            int dash = body.IndexOf('-'), br = body.IndexOf('[');
            if (dash > 0 && body.EndsWith("%")) { kindName = body.Substring(0, dash); number = body.Substring(dash + 1, body.Length - dash - 2); scale = 0.01; }
            else if (br > 0 && body.EndsWith("]")) { kindName = body.Substring(0, br); number = body.Substring(br + 1, body.Length - br - 2); scale = 1; }
            else throw new ArgumentException("CoolProp stand-in: unknown fluid '" + fluid + "' (use INCOMP::MEG-x% or INCOMP::MPG-x%)");
            int kind = kindName.Equals("MEG", StringComparison.OrdinalIgnoreCase) ? 1 : kindName.Equals("MPG", StringComparison.OrdinalIgnoreCase) ? 2 : -1;
            if (kind < 0) throw new ArgumentException("CoolProp stand-in: unknown incompressible fluid '" + fluid + "' (MEG and MPG are known)");
            double v;
            if (!double.TryParse(number.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out v))
                throw new ArgumentException("CoolProp stand-in: cannot read the fraction in '" + fluid + "'");
            v *= scale;
            if (v < 0 || v > 0.6 + 1e-9) throw new ArgumentException("CoolProp stand-in: mass fraction " + v + " of '" + fluid + "' is outside 0..0.6");
            return new Brine(fluid, kind, v);
        }

        public double Props(string output, string name1, double value1, string name2, double value2)
        {
            string a = (name1 ?? "").Trim().ToUpperInvariant(), b = (name2 ?? "").Trim().ToUpperInvariant();
            double T, P;
            if (a == "T" && b == "P") { T = value1; P = value2; }
            else if (a == "P" && b == "T") { T = value2; P = value1; }
            else throw new ArgumentException("CoolProp stand-in: " + name + " takes the inputs T and P, not (" + name1 + ", " + name2 + ")");
            if (!(T > 173.15 && T < 473.15) || !(P > 0)) throw new ArgumentException("CoolProp stand-in: state T = " + T + " K, P = " + P + " Pa is out of range for " + name);
            double t = T - 273.15;
            switch (output.ToUpperInvariant())
            {
                case "T": return T;
                case "P": return P;
                case "T_FREEZE": case "TFREEZE": return TFreeze();
                case "D": case "DMASS": return Density(t);
                case "C": case "CPMASS": return Cp(t);
                case "V": case "VISCOSITY": return T < TFreeze() - 1e-9 ? double.PositiveInfinity : Viscosity(T);
                case "L": case "CONDUCTIVITY": return Conductivity(t, T);
                default: throw new ArgumentException("CoolProp stand-in: unknown output '" + output + "' for " + name + " (outputs: T_FREEZE, D, C, V, L)");
            }
        }

        double TFreeze()
        {
            if (kind == 1) return 273.15 + x * (-28.5616 + x * (-33.7302 - 88.1054 * x));
            if (kind == 2) return 273.15 + x * (-24.1466 + x * (-35.4365 - 97.5783 * x));
            return 273.15;
        }

        static double WaterDensity(double t) { return 1000 * (1 - (t + 288.9414) / (508929.2 * (t + 68.12963)) * (t - 3.9863) * (t - 3.9863)); }
        static double WaterCp(double t) { return 1000 * (4.219413 + t * (-2.941424e-3 + t * (7.271882e-5 + t * (-7.234071e-7 + t * 2.870047e-9)))); }
        static double WaterViscosity(double T) { return 2.414e-5 * Math.Pow(10, 247.8 / (T - 140)); }
        static double WaterConductivity(double T) { return -0.5752 + 6.397e-3 * T - 8.151e-6 * T * T; }

        double GlycolMolarMass { get { return kind == 1 ? 0.06207 : 0.07609; } }

        double Density(double t)
        {
            if (kind == 0) return WaterDensity(t);
            double rg = kind == 1 ? 1127.2 - 0.70 * t : 1051.0 - 0.75 * t;
            double excess = kind == 1 ? 4.4e-5 : 7.3e-5;   // m3/kg, contraction on mixing
            return 1 / ((1 - x) / WaterDensity(t) + x / rg - excess * x * (1 - x));
        }

        double Cp(double t)
        {
            if (kind == 0) return WaterCp(t);
            double cg = kind == 1 ? 2290 + 4.5 * t : 2400 + 5.0 * t;
            double excess = kind == 1 ? 200 : 850;
            return (1 - x) * WaterCp(t) + x * cg + excess * x * (1 - x);
        }

        double Viscosity(double T)
        {
            if (kind == 0) return WaterViscosity(T);
            double lg = kind == 1 ? -11.2874 + 1301.86 / (T - 116.52) : -10.6233 + 971.36 / (T - 167.67);
            double g = kind == 1 ? 3.0 : 7.0;   // Grunberg-Nissan interaction parameter
            double ng = x / GlycolMolarMass, nw = (1 - x) / Mw, xg = ng / (ng + nw);
            return Math.Exp((1 - xg) * Math.Log(WaterViscosity(T)) + xg * lg + xg * (1 - xg) * g);
        }

        double Conductivity(double t, double T)
        {
            if (kind == 0) return WaterConductivity(T);
            double lw = WaterConductivity(T), lg = kind == 1 ? 0.256 + 1.0e-4 * t : 0.2016 - 0.8e-4 * t;
            return (1 - x) * lw + x * lg - 0.72 * x * (1 - x) * Math.Abs(lw - lg);
        }
    }
}

// Stand-in for the CoolProp property library: HAProps, humid air in CoolProp's legacy units.
// Written from the callers in 001_CalcCoil; a plain property model, not CoolProp's code.
// Units: T, B (wet bulb), D (dew point) in K; H in kJ/kg dry air; W in kg/kg dry air; R as 0..1;
// P in kPa; V in m3/kg dry air; S, C in kJ/(kg dry air K); M in Pa s; K in kW/(m K).
// Model: the ideal-gas psychrometric equations of the ASHRAE Handbook (Fundamentals, ch. 1):
// Hyland-Wexler saturation pressure over ice (below 0 degC) and water, W = 0.621945 pw/(p - pw),
// h = 1.006 t + W (2501 + 1.86 t) (dry air 0 at 0 degC, liquid water 0 at 0 degC), the ASHRAE
// wet-bulb relation; transport properties: Sutherland (air), linear fits (water vapour), Wilke mixing.
// Any two of T, R, W, H, B, D together with P fix the state.
using System;

namespace CoolPropNameSpace
{
    internal static class HumidAir
    {
        const double Eps = 0.621945, Ra = 0.287042, Rv = 0.461520;   // kJ/(kg K)
        const double Mair = 28.966, Mh2o = 18.015;

        static string Key(string n)
        {
            switch ((n ?? "").Trim().ToUpperInvariant())
            {
                case "T": case "TDB": case "T_DB": return "T";
                case "B": case "TWB": case "T_WB": case "WETBULB": return "B";
                case "D": case "TDP": case "T_DP": case "DEWPOINT": return "D";
                case "R": case "RH": case "RELHUM": return "R";
                case "W": case "OMEGA": case "HUMRAT": return "W";
                case "H": case "HDA": case "ENTHALPY": return "H";
                case "P": return "P";
                case "V": case "VDA": return "V";
                case "S": case "SDA": case "ENTROPY": return "S";
                case "C": case "CP": return "C";
                case "M": case "VISC": case "MU": return "M";
                case "K": case "CONDUCTIVITY": return "K";
                default: throw new ArgumentException("CoolProp stand-in: unknown humid-air property '" + n + "' (T, B, D, R, W, H, P, V, S, C, M, K)");
            }
        }

        // Saturation pressure, kPa (Hyland-Wexler; over ice below 0 degC).
        public static double Pws(double T)
        {
            double ln = T < 273.15
                ? -5.6745359e3 / T + 6.3925247 + T * (-9.6778430e-3 + T * (6.2215701e-7 + T * (2.0747825e-9 - 9.4840240e-13 * T))) + 4.1635019 * Math.Log(T)
                : -5.8002206e3 / T + 1.3914993 + T * (-4.8640239e-2 + T * (4.1764768e-5 - 1.4452093e-8 * T)) + 6.5459673 * Math.Log(T);
            return Math.Exp(ln) / 1000;
        }

        static double WFromPw(double pw, double p) { return pw >= p ? double.PositiveInfinity : Eps * pw / (p - pw); }
        static double PwFromW(double w, double p) { return p * w / (Eps + w); }

        // Humidity ratio of air at dry bulb T whose thermodynamic wet bulb is Tb.
        static double WFromWetBulb(double T, double Tb, double p)
        {
            double t = T - 273.15, tb = Tb - 273.15, ws = WFromPw(Pws(Tb), p);
            return tb >= 0
                ? ((2501 - 2.326 * tb) * ws - 1.006 * (t - tb)) / (2501 + 1.86 * t - 4.186 * tb)
                : ((2830 - 0.24 * tb) * ws - 1.006 * (t - tb)) / (2830 + 1.86 * t - 2.1 * tb);
        }

        // Humidity ratio at dry bulb T implied by one other input.
        static double WAt(double T, string key, double v, double p)
        {
            double t = T - 273.15;
            switch (key)
            {
                case "W": return v;
                case "R": return WFromPw(v * Pws(T), p);
                case "H": return (v - 1.006 * t) / (2501 + 1.86 * t);
                case "B": return WFromWetBulb(T, v, p);
                case "D": return WFromPw(Pws(v), p);
                default: throw new ArgumentException("CoolProp stand-in: '" + key + "' cannot be an input of HAProps");
            }
        }

        static double SolveT(Func<double, double> f)
        {
            double a = 173.15, fa = f(a);
            for (double b = a + 2; b <= 473.15 + 1e-9; b += 2)
            {
                double fb = f(b);
                if (fa * fb <= 0) return CoolProp.Solve(f, a, b, "humid-air state");
                a = b; fa = fb;
            }
            throw new ArgumentException("CoolProp stand-in: no humid-air state between -100 and 200 degC matches the inputs");
        }

        public static double Props(string output, string name1, double value1, string name2, double value2, string name3, double value3)
        {
            string[] k = { Key(name1), Key(name2), Key(name3) };
            double[] v = { value1, value2, value3 };
            int ip = Array.IndexOf(k, "P");
            if (ip < 0) throw new ArgumentException("CoolProp stand-in: HAProps needs P (kPa) among its inputs");
            double p = v[ip];
            if (!(p > 0)) throw new ArgumentException("CoolProp stand-in: HAProps pressure must be positive (kPa)");
            int i1 = ip == 0 ? 1 : 0, i2 = ip == 2 ? 1 : 2;
            if (k[i1] == k[i2] || k[i1] == "P" || k[i2] == "P") throw new ArgumentException("CoolProp stand-in: HAProps needs two different inputs besides P");
            if (k[i2] == "T") { int s = i1; i1 = i2; i2 = s; }
            double T, W;
            if (k[i1] == "T") { T = v[i1]; W = WAt(T, k[i2], v[i2], p); }
            else
            {
                string ka = k[i1], kb = k[i2];
                double va = v[i1], vb = v[i2];
                T = SolveT(x => WAt(x, ka, va, p) - WAt(x, kb, vb, p));
                W = WAt(T, ka == "W" || ka == "D" ? ka : kb, ka == "W" || ka == "D" ? va : vb, p);
            }
            if (!(T > 150 && T < 500) || !(W >= 0) || double.IsInfinity(W))
                throw new ArgumentException("CoolProp stand-in: humid-air state out of range (T = " + T + " K, W = " + W + ")");
            return Output(Key(output), T, W, p);
        }

        static double Output(string key, double T, double W, double p)
        {
            double t = T - 273.15, pw = PwFromW(W, p);
            switch (key)
            {
                case "T": return T;
                case "P": return p;
                case "W": return W;
                case "R": return pw / Pws(T);
                case "H": return 1.006 * t + W * (2501 + 1.86 * t);
                case "V": return Ra * T * (1 + 1.607858 * W) / p;
                case "C": return 1.006 + 1.86 * W;
                case "S":
                    double s = 1.006 * Math.Log(T / 273.15) - Ra * Math.Log((p - pw) / 101.325);
                    if (W > 0) s += W * (2501 / 273.15 + 1.86 * Math.Log(T / 273.15) - Rv * Math.Log(pw / 0.6112));
                    return s;
                case "D":
                    if (!(pw > 0)) throw new ArgumentException("CoolProp stand-in: dry air (W = 0) has no dew point");
                    return CoolProp.Solve(x => Pws(x) - pw, 150, 500, "dew point");
                case "B":
                    if (W >= WFromPw(Pws(T), p)) return T;
                    return CoolProp.Solve(x => WFromWetBulb(T, x, p) - W, 150, T, "wet-bulb temperature");
                case "M":
                case "K":
                    double xv = pw / p;
                    double ma = 1.716e-5 * Math.Pow(T / 273.15, 1.5) * (273.15 + 110.4) / (T + 110.4);
                    double mv = 9.2e-6 + 3.07e-8 * t;
                    double fav = Phi(ma, mv, Mair, Mh2o), fva = Phi(mv, ma, Mh2o, Mair);
                    double da = (1 - xv) + xv * fav, dv = xv + (1 - xv) * fva;
                    if (key == "M") return (1 - xv) * ma / da + xv * mv / dv;
                    double la = 0.02414 * Math.Pow(T / 273.15, 1.5) * (273.15 + 194) / (T + 194);
                    double lv = 0.0171 + 7.7e-5 * t;
                    return ((1 - xv) * la / da + xv * lv / dv) / 1000;
                default: throw new ArgumentException("CoolProp stand-in: HAProps cannot output '" + key + "'");
            }
        }

        // Wilke's interaction factor.
        static double Phi(double mi, double mj, double Mi, double Mj)
        {
            double r = 1 + Math.Sqrt(mi / mj) * Math.Pow(Mj / Mi, 0.25);
            return r * r / Math.Sqrt(8 * (1 + Mi / Mj));
        }
    }
}

// Stand-in for the CoolProp property library: the refrigerant part of PropsSI and Props1SI.
// Written from the callers in 001_CalcCoil; a plain property model, not CoolProp's code.
//
// Each fluid is described only by published constants (critical temperature, pressure and
// density, acentric factor, molar mass, dipole moment, molecular groups). Everything else follows
// from generalized correlations, chosen so that the pieces agree with each other:
//   vapour pressure        Lee-Kesler
//   saturated liquid       Rackett with Z_RA = Z_c from the critical constants (for a blend the
//                          mole-fraction average of its components' Z_c); pressure effect neglected
//   vapour (T,P)           Peng-Robinson: density and enthalpy departure
//   ideal-gas cp           Joback group contributions (mass-weighted over the components of a blend)
//   latent heat            Clausius-Clapeyron from the three terms above, so that
//                          h_liq(T) = h_vap(T, psat) - L(T): enthalpy is continuous at saturation
//   subcooled liquid       h = h_liq,sat(T) + v (P - psat(T))
//   cp                     the temperature derivative of the same enthalpy functions
//   vapour viscosity       Chung et al. (dilute gas)
//   vapour conductivity    Chung et al. (dilute) + Stiel-Thodos dense-gas term
//   liquid viscosity       Letsou-Stiel;  liquid conductivity: Sato-Riedel
//   surface tension        Brock-Bird
// Enthalpy reference: 200 kJ/kg for saturated liquid at 0 degC (the IIR convention).
// The blends R404A, R407C and R410A are treated as pseudo-pure fluids with the published
// pseudo-critical constants of their pseudo-pure equations of state: there is no temperature glide,
// bubble and dew points coincide.
using System;
using System.Collections.Generic;

namespace CoolPropNameSpace
{
    internal sealed class Refrigerant
    {
        const double R = 8.314462618;   // J/(mol K)

        // Joback group contributions to the ideal-gas heat capacity, J/(mol K): a, b, c, d.
        // Group order: -CH3, -CH2-, >CH-, >C<, -F, -Cl
        static readonly double[,] JobackGroups =
        {
            { 19.5,   -8.08e-3,  1.53e-4, -9.67e-8 },
            { -0.909,  9.50e-2, -5.44e-5,  1.19e-8 },
            { -23.0,   2.04e-1, -2.65e-4,  1.20e-7 },
            { -66.2,   4.27e-1, -6.41e-4,  3.01e-7 },
            { 26.5,   -9.13e-2,  1.91e-4, -1.03e-7 },
            { 33.3,   -9.63e-2,  1.87e-4, -9.96e-8 },
        };
        static readonly double[] JobackBase = { -37.93, 0.210, -3.91e-4, 2.06e-7 };

        // A pure substance: critical temperature K, pressure Pa, density kg/m3, molar mass kg/mol,
        // dipole moment (debye), Joback group counts.
        sealed class Substance
        {
            public readonly double Tc, Pc, RhoC, M, Dipole, Zc;
            public readonly int[] Groups;
            public Substance(double tc, double pc, double rhoc, double m, double dipole, params int[] groups)
            {
                Tc = tc; Pc = pc; RhoC = rhoc; M = m; Dipole = dipole; Groups = groups;
                Zc = Pc * M / (RhoC * R * Tc);
            }
        }

        //                                           Tc       pc       rhoc    M         dipole  CH3 CH2 CH C F Cl
        static readonly Substance R22s = new Substance(369.295, 4.990e6, 523.84, 0.086468, 1.458, 0, 0, 1, 0, 2, 1);   // CHClF2
        static readonly Substance R32s = new Substance(351.255, 5.782e6, 424.00, 0.052024, 1.978, 0, 1, 0, 0, 2, 0);   // CH2F2
        static readonly Substance R125s = new Substance(339.173, 3.6177e6, 573.58, 0.120022, 1.563, 0, 0, 1, 1, 5, 0); // CHF2-CF3
        static readonly Substance R134as = new Substance(374.21, 4.0593e6, 511.90, 0.102032, 2.058, 0, 1, 0, 1, 4, 0); // CH2F-CF3
        static readonly Substance R143as = new Substance(345.857, 3.761e6, 431.00, 0.084041, 2.340, 1, 0, 0, 1, 3, 0); // CH3-CF3

        static readonly Dictionary<string, Refrigerant> Fluids = new Dictionary<string, Refrigerant>(StringComparer.OrdinalIgnoreCase);

        static Refrigerant()
        {
            // Pure fluids: name, acentric factor, substance.
            Add(new Refrigerant("R22", R22s.Tc, R22s.Pc, R22s.RhoC, 0.2208, new[] { 1.0 }, new[] { R22s }));
            Add(new Refrigerant("R32", R32s.Tc, R32s.Pc, R32s.RhoC, 0.2769, new[] { 1.0 }, new[] { R32s }));
            Add(new Refrigerant("R134a", R134as.Tc, R134as.Pc, R134as.RhoC, 0.32684, new[] { 1.0 }, new[] { R134as }));
            // Blends, pseudo-pure: name, pseudo-critical Tc K, pc Pa, rhoc kg/m3 and acentric factor of
            // the blend's pseudo-pure equation of state, components with their mass fractions.
            Add(new Refrigerant("R410A", 344.494, 4.9012e6, 459.03, 0.296, new[] { 0.5, 0.5 }, new[] { R32s, R125s }));
            Add(new Refrigerant("R407C", 359.345, 4.6317e6, 453.43, 0.363, new[] { 0.23, 0.25, 0.52 }, new[] { R32s, R125s, R134as }));
            Add(new Refrigerant("R404A", 345.27, 3.7349e6, 482.16, 0.293, new[] { 0.44, 0.52, 0.04 }, new[] { R125s, R143as, R134as }));
        }

        static void Add(Refrigerant r) { Fluids[r.Name] = r; }

        public static Refrigerant Get(string fluid)
        {
            string f = fluid.Trim();
            if (f.StartsWith("HEOS::", StringComparison.OrdinalIgnoreCase)) f = f.Substring(6);
            Refrigerant r;
            if (Fluids.TryGetValue(f, out r)) return r;
            throw new ArgumentException("CoolProp stand-in: unknown fluid '" + fluid + "' (known: "
                + string.Join(", ", Fluids.Keys) + ", Water, INCOMP::MEG-x%, INCOMP::MPG-x%)");
        }

        public readonly string Name;
        readonly double Tc, Pc, RhoC, Omega, M, Dipole, Vc;
        readonly double[] cp = new double[4];   // ideal-gas cp = cp0 + cp1 T + cp2 T^2 + cp3 T^3, J/(kg K)
        readonly double ac, b, kappa, zra;      // Peng-Robinson and Rackett parameters
        readonly double hOffset, Tb;            // enthalpy reference offset; normal boiling point

        Refrigerant(string name, double tc, double pc, double rhoc, double omega, double[] massFractions, Substance[] parts)
        {
            Name = name; Tc = tc; Pc = pc; RhoC = rhoc; Omega = omega;
            double molesPerKg = 0;
            for (int i = 0; i < parts.Length; i++) molesPerKg += massFractions[i] / parts[i].M;
            M = 1 / molesPerKg;
            for (int i = 0; i < parts.Length; i++)
            {
                double moleFraction = massFractions[i] / parts[i].M * M;
                Dipole += moleFraction * parts[i].Dipole;
                zra += moleFraction * parts[i].Zc;
                for (int k = 0; k < 4; k++)
                {
                    double molar = JobackBase[k];
                    for (int g = 0; g < 6; g++) molar += parts[i].Groups[g] * JobackGroups[g, k];
                    cp[k] += massFractions[i] * molar / parts[i].M;
                }
            }
            Vc = M / RhoC;
            ac = 0.45724 * R * R * Tc * Tc / Pc;
            b = 0.07780 * R * Tc / Pc;
            kappa = 0.37464 + 1.54226 * Omega - 0.26992 * Omega * Omega;
            hOffset = 0;
            hOffset = 200000 - HLiq(273.15, Psat(273.15));
            Tb = Tsat(101325);
        }

        public double Constant(string output)
        {
            switch ((output ?? "").Trim().ToLowerInvariant())
            {
                case "pcrit": case "p_critical": return Pc;
                case "tcrit": case "t_critical": return Tc;
                case "rhocrit": case "rhomass_critical": return RhoC;
                case "molemass": case "molar_mass": case "m": return M;
                case "acentric": return Omega;
                default: throw new ArgumentException("CoolProp stand-in: unknown constant '" + output + "' for " + Name);
            }
        }

        // ---- saturation ----
        static double LnPr(double tr, double omega)
        {
            double t6 = Math.Pow(tr, 6), lt = Math.Log(tr);
            double f0 = 5.92714 - 6.09648 / tr - 1.28862 * lt + 0.169347 * t6;
            double f1 = 15.2518 - 15.6875 / tr - 13.4721 * lt + 0.43577 * t6;
            return f0 + omega * f1;
        }

        double Psat(double T) { return Pc * Math.Exp(LnPr(Math.Min(T / Tc, 1), Omega)); }

        double DPsatDT(double T)
        {
            double tr = Math.Min(T / Tc, 1), t5 = Math.Pow(tr, 5);
            double d0 = 6.09648 / (tr * tr) - 1.28862 / tr + 6 * 0.169347 * t5;
            double d1 = 15.6875 / (tr * tr) - 13.4721 / tr + 6 * 0.43577 * t5;
            return Psat(T) * (d0 + Omega * d1) / Tc;
        }

        double Tsat(double P)
        {
            if (!(P > 0) || P >= Pc)
                throw new ArgumentException("CoolProp stand-in: pressure " + P + " Pa has no saturation state for " + Name + " (pc = " + Pc + " Pa)");
            double lp = Math.Log(P / Pc);
            return CoolProp.Solve(t => LnPr(t / Tc, Omega) - lp, 0.3 * Tc, Tc, "saturation temperature");
        }

        // Saturated liquid density, Rackett.
        double RhoLiq(double T)
        {
            double tr = Math.Min(T / Tc, 1);
            return Pc * M / (R * Tc) / Math.Pow(zra, 1 + Math.Pow(1 - tr, 2.0 / 7));
        }

        // ---- Peng-Robinson vapour ----
        double ZVap(double T, double P, out double A, out double B)
        {
            double sq = 1 + kappa * (1 - Math.Sqrt(T / Tc));
            A = ac * sq * sq * P / (R * R * T * T);
            B = b * P / (R * T);
            // Z^3 + a2 Z^2 + a1 Z + a0 = 0; the largest real root is the vapour.
            double a2 = -(1 - B), a1 = A - 3 * B * B - 2 * B, a0 = -(A * B - B * B - B * B * B);
            double q = (3 * a1 - a2 * a2) / 9, r = (9 * a2 * a1 - 27 * a0 - 2 * a2 * a2 * a2) / 54;
            double disc = q * q * q + r * r;
            if (disc > 0)
            {
                double s = Math.Sqrt(disc);
                return Cbrt(r + s) + Cbrt(r - s) - a2 / 3;
            }
            double th = Math.Acos(Math.Max(-1, Math.Min(1, r / Math.Sqrt(-q * q * q))));
            return 2 * Math.Sqrt(-q) * Math.Cos(th / 3) - a2 / 3;
        }

        static double Cbrt(double x) { return x < 0 ? -Math.Pow(-x, 1.0 / 3) : Math.Pow(x, 1.0 / 3); }

        double RhoVap(double T, double P) { double A, B; return P * M / (ZVap(T, P, out A, out B) * R * T); }

        double CpIdeal(double T) { return cp[0] + T * (cp[1] + T * (cp[2] + T * cp[3])); }

        double HIdeal(double T)   // integral of cp from 273.15 K, J/kg
        {
            Func<double, double> f = t => t * (cp[0] + t * (cp[1] / 2 + t * (cp[2] / 3 + t * cp[3] / 4)));
            return f(T) - f(273.15);
        }

        double HVap(double T, double P)
        {
            double A, B, z = ZVap(T, P, out A, out B);
            double sa = Math.Sqrt(T / Tc), sq = 1 + kappa * (1 - sa);
            double a = ac * sq * sq, dadT = -ac * kappa * sq / Math.Sqrt(T * Tc);
            double s2 = Math.Sqrt(2);
            double dep = R * T * (z - 1) + (T * dadT - a) / (2 * s2 * b) * Math.Log((z + (1 + s2) * B) / (z + (1 - s2) * B));
            return hOffset + HIdeal(T) + dep / M;
        }

        // Clausius-Clapeyron with the vapour and liquid volumes above.
        double Latent(double T)
        {
            if (T >= Tc) return 0;
            double ps = Psat(T);
            return Math.Max(0, T * (1 / RhoVap(T, ps) - 1 / RhoLiq(T)) * DPsatDT(T));
        }

        double HLiq(double T, double P)
        {
            double ps = Psat(T);
            return HVap(T, ps) - Latent(T) + (P - ps) / RhoLiq(T);
        }

        // ---- transport and surface tension ----
        double ViscVap(double T)   // Chung et al., dilute gas, Pa s
        {
            double vc = Vc * 1e6, mr = 131.3 * Dipole / Math.Sqrt(vc * Tc);
            double fc = 1 - 0.2756 * Omega + 0.059035 * Math.Pow(mr, 4);
            double ts = 1.2593 * T / Tc;
            double om = 1.16145 * Math.Pow(ts, -0.14874) + 0.52487 * Math.Exp(-0.77320 * ts) + 2.16178 * Math.Exp(-2.43787 * ts);
            return 40.785e-7 * fc * Math.Sqrt(M * 1000 * T) / (Math.Pow(vc, 2.0 / 3) * om);
        }

        double CondVap(double T, double P)   // Chung et al. dilute + Stiel-Thodos dense-gas term, W/(m K)
        {
            double alpha = CpIdeal(T) * M / R - 2.5, tr = T / Tc;
            double beta = 0.7862 - 0.7109 * Omega + 1.3168 * Omega * Omega, z = 2 + 10.5 * tr * tr;
            double psi = 1 + alpha * (0.215 + 0.28288 * alpha - 1.061 * beta + 0.26665 * z) / (0.6366 + beta * z + 1.061 * alpha * beta);
            double l0 = 3.75 * psi * ViscVap(T) * R / M;
            double rr = RhoVap(T, P) / RhoC, zc = Pc * Vc / (R * Tc);
            double gamma = 210 * Math.Pow(Tc * Math.Pow(M * 1000, 3) / Math.Pow(Pc / 1e5, 4), 1.0 / 6);
            double dense = rr < 0.5 ? 1.22e-2 * (Math.Exp(0.535 * rr) - 1) : 1.14e-2 * (Math.Exp(0.67 * rr) - 1.069);
            return l0 + dense / (gamma * Math.Pow(zc, 5));
        }

        double ViscLiq(double T)   // Letsou-Stiel, Pa s
        {
            double tr = Math.Min(T / Tc, 1);
            double xi = Math.Pow(Tc, 1.0 / 6) / (Math.Sqrt(M * 1000) * Math.Pow(Pc / 101325, 2.0 / 3));
            double e0 = 0.015174 - 0.02135 * tr + 0.0075 * tr * tr, e1 = 0.042552 - 0.07674 * tr + 0.0340 * tr * tr;
            return 1e-3 * (e0 + Omega * e1) / xi;
        }

        double CondLiq(double T)   // Sato-Riedel, W/(m K)
        {
            double tr = Math.Min(T / Tc, 1), tbr = Tb / Tc;
            return 1.11 / Math.Sqrt(M * 1000) * (3 + 20 * Math.Pow(1 - tr, 2.0 / 3)) / (3 + 20 * Math.Pow(1 - tbr, 2.0 / 3));
        }

        double SurfaceTension(double T)   // Brock-Bird, N/m
        {
            if (T >= Tc) return 0;
            double tbr = Tb / Tc, pcBar = Pc / 1e5;
            double q = 0.1196 * (1 + tbr * Math.Log(pcBar / 1.01325) / (1 - tbr)) - 0.279;
            return 1e-3 * Math.Pow(pcBar, 2.0 / 3) * Math.Pow(Tc, 1.0 / 3) * q * Math.Pow(1 - T / Tc, 11.0 / 9);
        }

        // ---- states ----
        // Q in [0,1]: saturated / two-phase at T; Q = -1: liquid; Q = 2: vapour or supercritical.
        struct State { public double T, P, Q; }

        static string InputKey(string n)
        {
            string k = (n ?? "").Trim();
            switch (k.ToUpperInvariant())
            {
                case "T": return "T";
                case "P": return "P";
                case "Q": return "Q";
                case "H": case "HMASS": return "H";
                default: throw new ArgumentException("CoolProp stand-in: unknown input '" + n + "' (inputs: T, P, Q, H)");
            }
        }

        public double Props(string output, string name1, double value1, string name2, double value2)
        {
            string a = InputKey(name1), c = InputKey(name2);
            if (string.CompareOrdinal(a, c) > 0) { string t = a; a = c; c = t; double v = value1; value1 = value2; value2 = v; }
            // now ordered alphabetically: H<P<Q<T
            State s;
            if (a == "Q" && c == "T") s = FromTQ(value2, value1);
            else if (a == "P" && c == "Q") s = FromTQ(Tsat(value1), value2, value1);
            else if (a == "P" && c == "T") s = FromTP(value2, value1);
            else if (a == "H" && c == "P") s = FromPH(value2, value1);
            else throw new ArgumentException("CoolProp stand-in: input pair (" + name1 + ", " + name2 + ") is not supported (use T-Q, P-Q, T-P or P-H)");
            return Output(output, s);
        }

        State FromTQ(double T, double q, double p = double.NaN)
        {
            if (!(T > 0.3 * Tc) || T >= Tc) throw new ArgumentException("CoolProp stand-in: T = " + T + " K has no saturation state for " + Name + " (Tc = " + Tc + " K)");
            if (!(q >= 0 && q <= 1)) throw new ArgumentException("CoolProp stand-in: quality must be within 0..1, got " + q);
            return new State { T = T, P = double.IsNaN(p) ? Psat(T) : p, Q = q };
        }

        State FromTP(double T, double P)
        {
            if (!(T > 0.3 * Tc) || !(P > 0)) throw new ArgumentException("CoolProp stand-in: state T = " + T + " K, P = " + P + " Pa is out of range for " + Name);
            bool vapour = T >= Tc ? true : P < Psat(T);
            return new State { T = T, P = P, Q = vapour ? 2 : -1 };
        }

        State FromPH(double P, double h)
        {
            if (!(P > 0)) throw new ArgumentException("CoolProp stand-in: pressure must be positive for " + Name);
            if (P >= Pc) return new State { T = CoolProp.Solve(t => HVap(t, P) - h, 0.5 * Tc, 4 * Tc, "P,H state"), P = P, Q = 2 };
            double ts = Tsat(P), hl = HLiq(ts, P), hv = HVap(ts, P);
            if (h < hl) return new State { T = CoolProp.Solve(t => HLiq(t, P) - h, 0.3 * Tc, ts, "P,H state (liquid)"), P = P, Q = -1 };
            if (h > hv) return new State { T = CoolProp.Solve(t => HVap(t, P) - h, ts, ts + 600, "P,H state (vapour)"), P = P, Q = 2 };
            return new State { T = ts, P = P, Q = hv > hl ? (h - hl) / (hv - hl) : 0 };
        }

        double Output(string output, State s)
        {
            switch (output.ToUpperInvariant())
            {
                case "T": return s.T;
                case "P": return s.P;
                case "Q": return s.Q >= 0 && s.Q <= 1 ? s.Q : -1;
                case "I": case "SURFACE_TENSION": return SurfaceTension(s.T);
                case "D": case "DMASS": return Phase('D', s);
                case "H": case "HMASS": return Phase('H', s);
                case "C": case "CPMASS": return Phase('C', s);
                case "L": case "CONDUCTIVITY": return Phase('L', s);
                case "V": case "VISCOSITY": return Phase('V', s);
                default: throw new ArgumentException("CoolProp stand-in: unknown output '" + output + "' for " + Name + " (outputs: T, P, Q, D, H, C, L, V, I)");
            }
        }

        // A property of the state: single phase directly; saturated states from the phase named by Q;
        // inside the dome the specific volume and enthalpy mix by quality (the transport
        // properties and cp are quality-weighted as a plain estimate).
        double Phase(char what, State s)
        {
            if (s.Q < 0) return Single(what, s.T, s.P, false);
            if (s.Q > 1) return Single(what, s.T, s.P, true);
            double liq = s.Q < 1 ? Single(what, s.T, s.P, false) : 0, vap = s.Q > 0 ? Single(what, s.T, s.P, true) : 0;
            if (what == 'D') return 1 / ((1 - s.Q) / (s.Q < 1 ? liq : 1) + s.Q / (s.Q > 0 ? vap : 1));
            return (1 - s.Q) * liq + s.Q * vap;
        }

        double Single(char what, double T, double P, bool vapour)
        {
            switch (what)
            {
                case 'D': return vapour ? RhoVap(T, P) : RhoLiq(T);
                case 'H': return vapour ? HVap(T, P) : HLiq(T, P);
                case 'C':
                    const double dt = 0.01;
                    if (vapour) return (HVap(T + dt, P) - HVap(T - dt, P)) / (2 * dt);
                    return (HLiq(Math.Min(T + dt, Tc), P) - HLiq(T - dt, P)) / (Math.Min(T + dt, Tc) - T + dt);
                case 'L': return vapour ? CondVap(T, P) : CondLiq(T);
                default: return vapour ? ViscVap(T) : ViscLiq(T);
            }
        }
    }
}

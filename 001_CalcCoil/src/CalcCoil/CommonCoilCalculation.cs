using System;
using System.Globalization;
using System.Linq;
using CoolPropNameSpace;

namespace CalcCoil
{
    /// <summary>
    /// Shared constants, tables and property and heat-transfer functions of the coil calculators.
    /// Units: temperatures °C, relative humidity %, humidity ratio g/kg dry air, enthalpy kJ/kg dry
    /// air, specific heat kJ/(kg·K), capacities kW, pressure Pa, lengths mm, areas m².
    /// </summary>
    public static class CommonCoilCalculation
    {
        #region Enums
        /// <summary>
        /// Operating mode. The name is printed at the start of the product code.
        /// </summary>
        public enum KoiloRezimas
        {
            HW,     // hot water, heating
            CW,     // chilled water, cooling
            DX,     // direct expansion, evaporator
            CD      // condenser
        }

        /// <summary>
        /// Refrigerant distribution: 1, 2, 2, 3, 4 and 6 steps.
        /// </summary>
        public enum RefrigerantStepsConfiguration
        {
            OneStep,
            TwoStepsIL,
            TwoStepsFC,
            ThreeStepsIL,
            FourStepsMC,
            SixStepsMC
        }

        /// <summary>
        /// Refrigerants by their CoolProp names. The order follows the refrigerant list of the
        /// reversible window, whose maximum condensing temperatures 64, 64, 70, 85, 100 and 64 °C
        /// each stay below the critical temperature of the fluid at that index.
        /// </summary>
        public enum RefrigerantType
        {
            R410A,
            R32,
            R407C,
            R22,
            R134a,
            R404A
        }
        #endregion

        #region Constants
        public const int CoilSideRight = 0;
        public const int CoilSideLeft = 1;
        public const int CoilSideBack = 2;

        public const int CoilTypeBasic = 0;
        public const int CoilTypeCWT = 1;
        public const int CoilTypeCDE = 2;
        public const int CoilTypeHotPure_m2 = 3;
        public const int CoilTypeHotS3366_m3 = 4;
        public const int CoilTypeHot25_30m1 = 5;
        public const int CoilTypeHot25_30kondenseris = 6;

        public const int GeometryType19mm = 0;      // G1
        public const int GeometryType16mm = 1;      // G2

        public const int outPTypeAirOutT = 0;
        public const int outPTypeCoilCapacity = 1;
        public const int outPTypeRowsNumber = 2;

        public const int fOutPTypeWaterOutT = 0;
        public const int fOutPTypeWaterFlowRate = 1;
        #endregion

        #region Tables
        /// <summary>
        /// Column 0: index into the thread-name table (R½ … R3), column 1: connection size in
        /// inches. Sizes 3.5 and 4 use two headers.
        /// </summary>
        public static readonly double[,] ConnectionSizes = new double[,]
        {
            {0, 0.5},
            {1, 0.75},
            {2, 1},
            {3, 1.25},
            {4, 1.5},
            {5, 2},
            {6, 2.5},
            {7, 3},
            {8, 3.5},
            {9, 4}
        };

        /// <summary>
        /// Column 0: index, column 1: fin pitch in mm.
        /// </summary>
        public static readonly double[,] FinPitches = new double[,]
        {
            {0, 1.6},
            {1, 1.8},
            {2, 2.0},
            {3, 2.2},
            {4, 2.4},
            {5, 2.6},
            {6, 2.8},
            {7, 3.0},
            {8, 3.2},
            {9, 3.4},
            {10, 3.6},
            {11, 3.8},
            {12, 4.0}
        };

        /// <summary>
        /// The connection sizes of ConnectionSizes, column 1.
        /// </summary>
        public static readonly double[] _availableConnectionSizes = { 0.5, 0.75, 1, 1.25, 1.5, 2, 2.5, 3, 3.5, 4 };

        /// <summary>
        /// The fin pitches of FinPitches, column 1, written with the same literals.
        /// </summary>
        public static readonly double[] _availableFinPitches = { 1.6, 1.8, 2.0, 2.2, 2.4, 2.6, 2.8, 3.0, 3.2, 3.4, 3.6, 3.8, 4.0 };
        #endregion

        #region Psychrometrics
        // Moist air on the reference of CoolProp's HAProps: dry air and liquid water at 0 °C,
        // h = 1.006·t + 0.001·W·(2501 + 1.86·t) with W in g/kg. Saturation pressure by
        // Hyland-Wexler (ASHRAE), over ice below 0 °C.

        /// <summary>
        /// Ratio of the molar masses of water and dry air, times 1000 for g/kg.
        /// </summary>
        private const double MolarMassRatio = 621.945;

        private static double SaturationPressure(double t)
        {
            double T = t + 273.15;
            if (t < 0)
                return Math.Exp(-5.6745359e3 / T + 6.3925247 - 9.6778430e-3 * T + 6.2215701e-7 * T * T
                    + 2.0747825e-9 * Math.Pow(T, 3) - 9.4840240e-13 * Math.Pow(T, 4) + 4.1635019 * Math.Log(T));
            return Math.Exp(-5.8002206e3 / T + 1.3914993 - 4.8640239e-2 * T + 4.1764768e-5 * T * T
                - 1.4452093e-8 * Math.Pow(T, 3) + 6.5459673 * Math.Log(T));
        }

        private static double HumidityRatio(double t, double rh, double p)
        {
            double pw = 0.01 * rh * SaturationPressure(t);
            return MolarMassRatio * pw / (p - pw);
        }

        private static double VapourPressure(double w, double p)
        {
            return p * w / (MolarMassRatio + w);
        }

        /// <summary>
        /// Humidity ratio in g/kg dry air. rh = 100 gives saturation.
        /// </summary>
        public static double GetHumidityRatio(double t, double rh, int p)
        {
            return HumidityRatio(t, rh, p);
        }

        /// <summary>
        /// Relative humidity in %.
        /// </summary>
        public static double GetRelHumFromHumRatio(double t, double w, double p)
        {
            return 100 * VapourPressure(w, p) / SaturationPressure(t);
        }

        /// <summary>
        /// Enthalpy in kJ/kg dry air.
        /// </summary>
        public static double GetEnthalpy(double t, double w, double p)
        {
            return 1.006 * t + 0.001 * w * (2501 + 1.86 * t);
        }

        /// <summary>
        /// Temperature from enthalpy and humidity ratio.
        /// </summary>
        public static double GetTempFromHumRatio(double h, double w, double p)
        {
            return (h - 2.501 * w) / (1.006 + 0.00186 * w);
        }

        /// <summary>
        /// Humidity ratio from temperature and enthalpy.
        /// </summary>
        public static double GetHumidityRatioFromEnthalpy(double t, double h, int p)
        {
            return 1000 * (h - 1.006 * t) / (2501 + 1.86 * t);
        }

        /// <summary>
        /// Dew point in °C, the temperature whose saturation pressure equals the vapour pressure.
        /// </summary>
        public static double GetDewTemp(double t, double rh, int p)
        {
            double pw = 0.01 * rh * SaturationPressure(t);
            if (pw <= 0) return double.NegativeInfinity;
            double low = -100, high = 200;
            for (int i = 0; i < 50; i++)
            {
                double mid = 0.5 * (low + high);
                if (SaturationPressure(mid) < pw) low = mid;
                else high = mid;
            }
            return 0.5 * (low + high);
        }

        /// <summary>
        /// Specific heat of moist air in kJ/(kg·K) per kg dry air.
        /// </summary>
        public static double GetSpecAirHeatCapacity(double t, double rh, int p)
        {
            return GetSpecAirHeatCapacityFromHumRatio(t, HumidityRatio(t, rh, p), p);
        }

        public static double GetSpecAirHeatCapacityFromHumRatio(double t, double w, int p)
        {
            return 1.006 + 0.00186 * w;
        }

        /// <summary>
        /// Density of moist air in kg/m³, from the ideal-gas law for both components.
        /// </summary>
        public static double GetAirDensity(int p, double t, double rh)
        {
            double pw = 0.01 * rh * SaturationPressure(t);
            return ((p - pw) / 287.055 + pw / 461.52) / (t + 273.15);
        }

        /// <summary>
        /// Vapour mole fraction of moist air.
        /// </summary>
        private static double VapourMoleFraction(double t, double rh, int p)
        {
            return Math.Min(1, 0.01 * rh * SaturationPressure(t) / p);
        }

        /// <summary>
        /// Dynamic viscosity of moist air in Pa·s: Sutherland's law for dry air, water vapour
        /// linear in t, mixed by the Herning-Zipperer rule (√M weights 5.38 and 4.24).
        /// </summary>
        public static double GetAirDynamicViscosity(double t, double rh, int p)
        {
            double T = t + 273.15;
            double muAir = 1.716e-5 * Math.Pow(T / 273.15, 1.5) * (273.15 + 110.4) / (T + 110.4);
            double muVapour = (8.75 + 0.0353 * t) * 1e-6;
            double y = VapourMoleFraction(t, rh, p);
            return ((1 - y) * muAir * 5.38 + y * muVapour * 4.24) / ((1 - y) * 5.38 + y * 4.24);
        }

        /// <summary>
        /// Thermal conductivity of moist air in W/(m·K): Sutherland form for dry air, water vapour
        /// linear in t, mixed by mole fraction.
        /// </summary>
        public static double GetAirThermalConductivity(double t, double rh, int p)
        {
            double T = t + 273.15;
            double kAir = 0.0241 * Math.Pow(T / 273.15, 1.5) * (273.15 + 194) / (T + 194);
            double kVapour = 0.0176 + 7.2e-5 * t;
            double y = VapourMoleFraction(t, rh, p);
            return (1 - y) * kAir + y * kVapour;
        }

        /// <summary>
        /// Sensible duty in kW, positive for heating and cooling. With LatentAirCapacity it adds up
        /// to the enthalpy change of the air.
        /// </summary>
        public static double SensibleAirCapacity(double m, double tIn, double tOut, double wIn, double wOut, int p)
        {
            return m * GetSpecAirHeatCapacityFromHumRatio(tOut, wOut, p) * Math.Abs(tIn - tOut);
        }

        /// <summary>
        /// Latent duty in kW of the moisture removed, wIn - wOut.
        /// </summary>
        public static double LatentAirCapacity(double m, double wIn, double wOut, double tIn, double tOut, int p)
        {
            return m * 0.001 * (wIn - wOut) * (2501 + 1.86 * tIn);
        }

        /// <summary>
        /// Outlet temperature of air heated by q kW at a constant humidity ratio.
        /// </summary>
        public static double GetAirOutTempFromCapacity(double q, double tIn, double m, double w, int p)
        {
            return tIn + q / (m * GetSpecAirHeatCapacityFromHumRatio(tIn, w, p));
        }

        /// <summary>
        /// Coil surface (apparatus dew point) temperature: where the straight process line through
        /// the inlet and outlet states meets the curve of k·100 % relative humidity.
        /// </summary>
        public static double GetCoolerSurfTempFromTotalCapacity(double tIn, double tOut, double wIn, double wOut, double k, int p)
        {
            if (Math.Abs(tIn - tOut) < 1e-9)
                return GetDewTemp(tOut, GetRelHumFromHumRatio(tOut, wOut, p), p);

            double slope = (wIn - wOut) / (tIn - tOut);
            // true where the saturation curve lies above the line
            Func<double, bool> above = t => HumidityRatio(t, 100 * k, p) >= wOut + slope * (t - tOut);

            // The surface lies below the outlet unless the outlet is supersaturated. Step in 1 K
            // until the side changes, then halve the interval.
            bool start = above(tOut);
            double step = start ? -1 : 1;
            double limit = start ? -100 : Math.Max(tIn, tOut);
            double a = tOut, b = tOut + step;
            while (above(b) == start)
            {
                if ((step < 0 && b <= limit) || (step > 0 && b >= limit)) return limit;
                a = b;
                b += step;
            }
            for (int i = 0; i < 40; i++)
            {
                double mid = 0.5 * (a + b);
                if (above(mid) == start) a = mid;
                else b = mid;
            }
            return 0.5 * (a + b);
        }

        /// <summary>
        /// Outlet temperature on the straight line between the inlet and the saturated surface
        /// state, for the outlet enthalpy hIn - q/m. The surface state is given by hSurf, so k is
        /// not needed here.
        /// </summary>
        public static double GetCoolerAirOutTempFromTotalCapacity(double hIn, double hSurf, double q, double m, double tSurf, double tIn, double k, int p)
        {
            double hOut = hIn - q / m;
            // A surface at or above the inlet dew point stays dry: the air cools at its own humidity.
            double wIn = GetHumidityRatioFromEnthalpy(tIn, hIn, p);
            if (HumidityRatio(tSurf, 100 * k, p) >= wIn) return GetTempFromHumRatio(hOut, wIn, p);
            return tSurf + (tIn - tSurf) * (hOut - hSurf) / (hIn - hSurf);
        }

        /// <summary>
        /// The same straight line for one row: from the previous row state (tPrev, hPrev) to the
        /// surface saturated at k·100 %.
        /// </summary>
        public static double GetCoolerAirOutTempFromEnthOut(double tPrev, double hPrev, double h, double tSurf, double k, int p)
        {
            double hSurf = GetEnthalpy(tSurf, HumidityRatio(tSurf, 100 * k, p), p);
            return tSurf + (tPrev - tSurf) * (h - hSurf) / (hPrev - hSurf);
        }

        /// <summary>
        /// Total duty in kW for an outlet temperature, with the outlet humidity on the straight
        /// line to the surface state at rhSurf.
        /// </summary>
        public static double GetCoolerCapacityFromSurfaceTemp(double m, double tIn, double tOut, double tSurf, double wIn, double rhSurf, int p)
        {
            double wSurf = HumidityRatio(tSurf, rhSurf, p);
            double wOut = wIn;
            if (wSurf < wIn && tIn != tSurf)
                wOut = Math.Min(wIn, wSurf + (wIn - wSurf) * (tOut - tSurf) / (tIn - tSurf));
            return m * (GetEnthalpy(tIn, wIn, p) - GetEnthalpy(tOut, wOut, p));
        }

        /// <summary>
        /// Adiabatic mixing of two air streams, weighted by their dry-air mass flows. Outputs: the
        /// mixed flow in the unit of q1 and q2, enthalpy, humidity ratio, temperature and relative
        /// humidity.
        /// </summary>
        public static void AirMixCalc(double q1, double q2, double t1, double t2, double rh1, double rh2, double p,
            out double qm, out double hm, out double xm, out double tm, out double rhm)
        {
            double w1 = HumidityRatio(t1, rh1, p);
            double w2 = HumidityRatio(t2, rh2, p);
            // dry-air mass flows, from the dry-air density p_a/(R_a·T)
            double m1 = q1 * (p - VapourPressure(w1, p)) / (287.055 * (t1 + 273.15));
            double m2 = q2 * (p - VapourPressure(w2, p)) / (287.055 * (t2 + 273.15));

            xm = (m1 * w1 + m2 * w2) / (m1 + m2);
            hm = (m1 * GetEnthalpy(t1, w1, p) + m2 * GetEnthalpy(t2, w2, p)) / (m1 + m2);
            tm = GetTempFromHumRatio(hm, xm, p);
            rhm = GetRelHumFromHumRatio(tm, xm, p);
            qm = (m1 + m2) * 287.055 * (tm + 273.15) / (p - VapourPressure(xm, p));
        }
        #endregion

        #region Air velocity
        /// <summary>
        /// Face velocity in m/s over the finned face.
        /// </summary>
        public static double GetAirVelocity(double m, double t, double rh, int p, int finnedLength, int finnedHeight)
        {
            return m / (GetAirDensity(p, t, rh) * finnedLength * finnedHeight * 1e-6);
        }

        /// <summary>
        /// Face velocity from the typed size (type 0 overall, 1 finned) before the header is
        /// chosen. An overall length is taken with one circuit and the smallest header, which gives
        /// the largest finned length the final header can leave.
        /// </summary>
        public static double GetAirVelocityPreliminary(double m, double t, double rh, int p, int typedHeight, int heightType, int typedLength, int lengthType)
        {
            int finnedHeight = heightType == 0
                ? FinnedHeight(OverallHeightSelected(typedHeight), FlangeSelected(typedHeight))
                : FinnedHeight(typedHeight);
            int finnedLength = lengthType == 0
                ? FinnedLength(1, typedLength, ManifoldCalculated(ConnectionSizes[0, 1]), CoilTypeBasic)
                : Math.Min(Math.Max(typedLength, MinFinnedLength), MaxFinnedLength);
            return GetAirVelocity(m, t, rh, p, finnedLength, finnedHeight);
        }
        #endregion

        #region Water / glycol
        // glycolType 0 water, 2 ethylene glycol (MEG), 4 propylene glycol (MPG); massFraction 0-0.6;
        // p in Pa. The properties come from CoolProp, as the freezing point does in the coil
        // classes.

        private static string LiquidName(int glycolType, double massFraction)
        {
            if (glycolType == 0 || massFraction == 0) return "Water";
            string percent = (100 * massFraction).ToString(CultureInfo.InvariantCulture) + "%";
            switch (glycolType)
            {
                case 2: return "INCOMP::MEG-" + percent;
                case 4: return "INCOMP::MPG-" + percent;
                default: throw new ArgumentOutOfRangeException(nameof(glycolType), glycolType, "0, 2 or 4 expected");
            }
        }

        private static double LiquidProperty(string output, double t, int glycolType, double massFraction, int p)
        {
            return CoolProp.PropsSI(output, "T", t + 273.15, "P", p, LiquidName(glycolType, massFraction));
        }

        /// <summary>
        /// Density in kg/m³.
        /// </summary>
        public static double GetWaterDensity(double t, int glycolType, double massFraction, int p)
        {
            return LiquidProperty("D", t, glycolType, massFraction, p);
        }

        /// <summary>
        /// Dynamic viscosity in Pa·s. CoolProp gives +∞ below the freezing point, which the
        /// callers read as frozen fluid.
        /// </summary>
        public static double GetWaterDynamicViscosity(double t, int glycolType, double massFraction, int p)
        {
            return LiquidProperty("V", t, glycolType, massFraction, p);
        }

        /// <summary>
        /// Specific heat in kJ/(kg·K).
        /// </summary>
        public static double GetWaterHeatCapacity(double t, int glycolType, double massFraction, int p)
        {
            return 0.001 * LiquidProperty("C", t, glycolType, massFraction, p);
        }

        /// <summary>
        /// Thermal conductivity in W/(m·K).
        /// </summary>
        public static double GetWaterThermalConductivity(double t, int glycolType, double massFraction, int p)
        {
            return LiquidProperty("L", t, glycolType, massFraction, p);
        }

        /// <summary>
        /// Mass fraction of glycol in a mixture given by the volume fraction of the unmixed
        /// components at t.
        /// </summary>
        public static double MassRatioFromVol(double t, int glycolType, double volumeFraction, int p)
        {
            // Pure glycol densities in kg/m³ (handbook values: MEG 1113 and MPG 1036 kg/m³ near
            // 20-25 °C, 0.7 kg/m³ less per K).
            double glycolDensity;
            switch (glycolType)
            {
                case 2: glycolDensity = 1127.5 - 0.7 * t; break;
                case 4: glycolDensity = 1053.0 - 0.7 * t; break;
                default: throw new ArgumentOutOfRangeException(nameof(glycolType), glycolType, "2 or 4 expected");
            }
            double glycolMass = volumeFraction * glycolDensity;
            return glycolMass / (glycolMass + (1 - volumeFraction) * GetWaterDensity(t, 0, 0, p));
        }

        /// <summary>
        /// Mass flow in kg/s that carries q kW between tIn and tOut.
        /// </summary>
        public static double WaterMassFlowFromCapacity(double q, double tIn, double tOut, int glycolType, double massFraction, int p)
        {
            return q / (GetWaterHeatCapacity(0.5 * (tIn + tOut), glycolType, massFraction, p) * Math.Abs(tIn - tOut));
        }

        /// <summary>
        /// Volume flow in l/h that carries q kW between tIn and tOut.
        /// </summary>
        public static double WaterVolFlowFromCapacity(double q, double tIn, double tOut, int glycolType, double massFraction, int p)
        {
            return 3600000 * WaterMassFlowFromCapacity(q, tIn, tOut, glycolType, massFraction, p)
                / GetWaterDensity(0.5 * (tIn + tOut), glycolType, massFraction, p);
        }

        /// <summary>
        /// Duty in kW of m kg/s between tIn and tOut.
        /// </summary>
        public static double TotalWaterCapacity(double m, double tIn, double tOut, int glycolType, double massFraction, int p)
        {
            return m * GetWaterHeatCapacity(0.5 * (tIn + tOut), glycolType, massFraction, p) * Math.Abs(tIn - tOut);
        }

        /// <summary>
        /// Outlet fluid temperature for q kW at a volume flow in l/h. Heating the air (HW, CD) cools
        /// the fluid, cooling it (CW, DX) warms the fluid. Properties are taken at the mean
        /// temperature.
        /// </summary>
        public static double GetWaterTempFromFlow(double tIn, double q, double flowRate, int glycolType, double massFraction, KoiloRezimas mode, int p)
        {
            double sign = (mode == KoiloRezimas.HW || mode == KoiloRezimas.CD) ? -1 : 1;
            double tOut = tIn;
            for (int i = 0; i < 3; i++)
            {
                double tMean = 0.5 * (tIn + tOut);
                double m = flowRate * GetWaterDensity(tMean, glycolType, massFraction, p) / 3600000;
                tOut = tIn + sign * q / (m * GetWaterHeatCapacity(tMean, glycolType, massFraction, p));
            }
            return tOut;
        }
        #endregion

        #region Heat transfer and surfaces
        /// <summary>
        /// Re from a diameter in mm.
        /// </summary>
        public static double GetReynoldsNumber(double d, double v, double rho, double mu)
        {
            return rho * v * 0.001 * d / mu;
        }

        /// <summary>
        /// Pr from cp in kJ/(kg·K).
        /// </summary>
        public static double GetPrandtlNumber(double mu, double cp, double k)
        {
            return 1000 * mu * cp / k;
        }

        /// <summary>
        /// In-tube Nusselt number over a tube of length L: Hausen (thermal entry) below Re 2300,
        /// Gnielinski with the (d/L)^(2/3) entry term from Re 10000, linear between (VDI
        /// Heat Atlas).
        /// </summary>
        public static double GetNusseltNumber(double re, double pr, double di, int length)
        {
            double dl = di / length;
            Func<double, double> laminar = r =>
            {
                double gz = r * pr * dl;
                return 3.66 + 0.0668 * gz / (1 + 0.04 * Math.Pow(gz, 2 / 3d));
            };
            Func<double, double> turbulent = r =>
            {
                double f = Math.Pow(0.79 * Math.Log(r) - 1.64, -2);
                return f / 8 * (r - 1000) * pr / (1 + 12.7 * Math.Sqrt(f / 8) * (Math.Pow(pr, 2 / 3d) - 1)) * (1 + Math.Pow(dl, 2 / 3d));
            };
            if (re <= 2300) return laminar(re);
            if (re >= 10000) return turbulent(re);
            double g = (re - 2300) / 7700;
            return (1 - g) * laminar(2300) + g * turbulent(10000);
        }

        /// <summary>
        /// h_i in W/(m²·K) from a bore in mm.
        /// </summary>
        public static double getInsideHeatTransfCoef(double nu, double k, double di)
        {
            return nu * k / (0.001 * di);
        }

        /// <summary>
        /// Water-side fouling resistance in m²·K/W (TEMA values for treated cooling water: 0.000176
        /// at low velocity, 0.000088 in turbulent flow).
        /// </summary>
        public static double GetFoulingFactor(double re)
        {
            return re < 10000 ? 0.000176 : 0.000088;
        }

        /// <summary>
        /// Wall resistance of the copper tube in m²·K/W, referred to the inside surface (k = 340
        /// W/(m·K), Cu-DHP tube copper).
        /// </summary>
        public static double getTubeWallheatResistance(double di, double dout)
        {
            return 0.001 * 0.5 * di * Math.Log(dout / di) / 340;
        }

        /// <summary>
        /// Overall coefficient U in W/(m²·K) referred to the external surface. The inside terms
        /// (wall, inside fouling, film) are scaled by A_ext/A_int.
        /// </summary>
        public static double getCoilHeatTransferCoef(double ho, double rFo, double rFin, double rWall, double rFi, double extIntRatio, double hi)
        {
            return 1 / (1 / ho + rFo + rFin + (rWall + rFi + 1 / hi) * extIntRatio);
        }

        public static double GetExtIntArearatio(double extArea, double intArea)
        {
            return extArea / intArea;
        }

        /// <summary>
        /// Both faces of one fin plate of one row in m²: the finned height times the row pitch,
        /// less the tube holes. Row pitch 25.98 mm, as the fin efficiency and the tube bank use.
        /// </summary>
        public static double getFinnTransferArea(int finnedHeight, double dout, int tubesPerHeight)
        {
            return 2 * (finnedHeight * 25.98 - tubesPerHeight * Math.PI / 4 * dout * dout) * 1e-6;
        }

        /// <summary>
        /// Fin collar area of one row in m²: one collar of one pitch per tube and fin.
        /// </summary>
        public static double getKakliukuPlotas(int tubesPerHeight, int finsNumber, double dout, double finPitch)
        {
            return tubesPerHeight * finsNumber * Math.PI * dout * finPitch * 1e-6;
        }

        /// <summary>
        /// External area of one row in m².
        /// </summary>
        public static double getAreaPerOneRow(double finArea, int finsNumber, double collarArea)
        {
            return finArea * finsNumber + collarArea;
        }

        /// <summary>
        /// External area of one row in m², from the fin plates and their collars.
        /// </summary>
        public static double getOneRowExternalArea(int finnedHeight, double dout, int tubesPerHeight, int finsNumber, double finPitch)
        {
            return getAreaPerOneRow(getFinnTransferArea(finnedHeight, dout, tubesPerHeight), finsNumber,
                getKakliukuPlotas(tubesPerHeight, finsNumber, dout, finPitch));
        }

        /// <summary>
        /// Area of one fin plate of one row with its collars in m².
        /// </summary>
        public static double getOneFinAreaPerRow(double finArea, double oneCollarArea, int tubesPerHeight)
        {
            return finArea + oneCollarArea * tubesPerHeight;
        }

        /// <summary>
        /// Inside area of one row in m².
        /// </summary>
        public static double GetOneRowInternalSurfaceArea(double di, int length, int tubesPerHeight)
        {
            return Math.PI * di * length * tubesPerHeight * 1e-6;
        }

        public static double getTotalSurfaceArea(int rows, double oneRowArea)
        {
            return rows * oneRowArea;
        }

        /// <summary>
        /// External area in m² for q kW with a reserve in %.
        /// </summary>
        public static double getSurfaceneeded(double q, double reserve, double u, double lmtd)
        {
            return 1000 * q * (1 + 0.01 * reserve) / (u * lmtd);
        }

        /// <summary>
        /// The fractional row count.
        /// </summary>
        public static double getActualRowNumber(double surfaceNeeded, double oneRowArea)
        {
            return surfaceNeeded / oneRowArea;
        }

        /// <summary>
        /// The smallest allowed row count not below rows. Every count from 1 to 12 is built.
        /// </summary>
        public static int getCalculatedRowNumber(double rows)
        {
            return (int)Math.Min(12, Math.Max(1, Math.Ceiling(rows)));
        }

        /// <summary>
        /// Capacity in kW of an area at U and LMTD.
        /// </summary>
        public static double getMaxCapacity(double area, double u, double lmtd)
        {
            return 0.001 * u * area * lmtd;
        }

        /// <summary>
        /// Reserve of qMax over q in %.
        /// </summary>
        public static double getReserve(double qMax, double q)
        {
            return 100 * (qMax - q) / q;
        }

        /// <summary>
        /// Log mean temperature difference in K; flowMode 0 counterflow, 1 parallel flow. Zero when
        /// the end differences cross.
        /// </summary>
        public static double GetLogMeanTempDif(int flowMode, double tAirIn, double tAirOut, double tWaterIn, double tWaterOut)
        {
            double d1 = flowMode == 0 ? tWaterIn - tAirOut : tWaterIn - tAirIn;
            double d2 = flowMode == 0 ? tWaterOut - tAirIn : tWaterOut - tAirOut;
            if (d1 * d2 <= 0) return 0;
            d1 = Math.Abs(d1);
            d2 = Math.Abs(d2);
            if (Math.Abs(d1 - d2) < 1e-9) return d1;
            return (d1 - d2) / Math.Log(d1 / d2);
        }

        /// <summary>
        /// Effectiveness of a cross-flow exchanger with both streams unmixed.
        /// </summary>
        public static double crossFlowEfficienct(double ntu, double cRatio)
        {
            if (cRatio < 1e-9) return 1 - Math.Exp(-ntu);
            return 1 - Math.Exp(Math.Pow(ntu, 0.22) / cRatio * (Math.Exp(-cRatio * Math.Pow(ntu, 0.78)) - 1));
        }
        #endregion


        #region Hydraulics

        /// <summary>
        /// Standard gravity, the same 9.80665 the calculators use.
        /// </summary>
        private const double Gravity = 9.80665;

        /// <summary>
        /// Mean velocity in one tube when the flow is shared by the given number of circuits. For
        /// example, 0.001 m3/s through 10 circuits of 8.92 mm gives 1.6 m/s.
        /// </summary>
        public static double getFluidVelocity(double volFlowRate, double inDiameter, int circuits)
        {
            if (circuits <= 0 || inDiameter <= 0) return 0;
            double area = 0.25 * Math.PI * Math.Pow(0.001 * inDiameter, 2);
            return volFlowRate / (circuits * area);
        }

        /// <summary>
        /// Darcy friction factor. Churchill's equation (1977) covers the laminar range (64/Re),
        /// the transition region and the turbulent range of Colebrook with one expression, so the
        /// factor stays continuous across Re 2000–4000. Roughness and diameter are both in mm.
        /// </summary>
        public static double FrictionFactor(double diameter, double reynoldsNumber, double roughness)
        {
            if (reynoldsNumber <= 0 || diameter <= 0) return 0;
            double a = Math.Pow(2.457 * Math.Log(1.0 / (Math.Pow(7.0 / reynoldsNumber, 0.9) + 0.27 * roughness / diameter)), 16);
            double b = Math.Pow(37530.0 / reynoldsNumber, 16);
            return 8 * Math.Pow(Math.Pow(8.0 / reynoldsNumber, 12) + Math.Pow(a + b, -1.5), 1.0 / 12.0);
        }

        /// <summary>
        /// Head loss in m along one circuit. A circuit holds tubesPerHeight * rows / circuits
        /// straight tubes of the finned length.
        /// </summary>
        public static double FrictionalHeadLoss(double frictionFactor, int tubesPerHeight, int rows, int finnedLength, int circuits, double inDiameter, double velocity)
        {
            if (circuits <= 0 || inDiameter <= 0) return 0;
            double circuitLength = (double)tubesPerHeight * rows / circuits * 0.001 * finnedLength;
            return frictionFactor * circuitLength / (0.001 * inDiameter) * velocity * velocity / (2 * Gravity);
        }

        /// <summary>
        /// Head loss in m of a loss coefficient K at the given velocity, K * v² / 2g. The callers
        /// pass either a bend coefficient or K = f * L / D for a header.
        /// </summary>
        public static double FrictionalHeadLoss(double lossCoefficient, double velocity)
        {
            return lossCoefficient * velocity * velocity / (2 * Gravity);
        }

        /// <summary>
        /// Pressure drop in kPa of a head loss in m, rho * g * h / 1000.
        /// </summary>
        public static double frictionalPressureDrop(double density, double headLoss)
        {
            return density * Gravity * headLoss * 0.001;
        }

        /// <summary>
        /// Loss coefficient of one return bend. A standard engineering value: the close return bend
        /// of Crane TP-410, K = 50 * fT, where fT is the fully turbulent friction factor of the
        /// tube bore with the drawn-copper roughness of 0.0015 mm the callers use for the tubes.
        /// For 8.92 mm this gives K ≈ 0.66.
        /// </summary>
        public static double PdAtBendCoef(double inDiameter)
        {
            if (inDiameter <= 0) return 0;
            double fT = 0.25 / Math.Pow(Math.Log10(0.0015 / (3.7 * inDiameter)), 2);
            return 50 * fT;
        }

        /// <summary>
        /// Pressure drop of one bend in kPa, from its head loss.
        /// </summary>
        public static double OneBendPd(double density, double headLoss)
        {
            return frictionalPressureDrop(density, headLoss);
        }

        /// <summary>
        /// Return bends along one circuit: one fewer than the circuit's tubes. For example, 20
        /// tubes by 4 rows in 10 circuits gives 8 tubes and 7 bends per circuit.
        /// </summary>
        public static int BendsNumber(int tubesPerHeight, int rows, int circuits)
        {
            if (circuits <= 0) return 0;
            return Math.Max(tubesPerHeight * rows / circuits - 1, 0);
        }

        /// <summary>
        /// Pressure drop in kPa of the bends of one circuit.
        /// </summary>
        public static double BendsPd(int bendsNumber, double oneBendPd)
        {
            return bendsNumber * oneBendPd;
        }

        /// <summary>
        /// Diameter ratio beta of the tube bore to the header bore.
        /// </summary>
        public static double HeaderDiameterRatio(double tubeInDiameter, double headerInDiameter)
        {
            if (headerInDiameter <= 0) return 0;
            return tubeInDiameter / headerInDiameter;
        }

        /// <summary>
        /// Discharge coefficient of the tube opening in the header wall. A standard engineering
        /// value: the sharp-edged orifice equation of ISO 5167 at high Reynolds numbers
        /// (Stolz), Cd = 0.5959 + 0.0312 * beta^2.1 - 0.184 * beta^8, about 0.60.
        /// </summary>
        public static double DischargeCoeficient(double diameterRatio)
        {
            double beta = Math.Max(0, Math.Min(diameterRatio, 1));
            return 0.5959 + 0.0312 * Math.Pow(beta, 2.1) - 0.184 * Math.Pow(beta, 8);
        }

        /// <summary>
        /// Entrance head loss in m of an opening with the given discharge coefficient,
        /// (1 / Cd² - 1) * v² / 2g. A loss-free opening (Cd = 1) gives zero.
        /// </summary>
        public static double FrictionalHeadLossEntrance(double dischargeCoeficient, double velocity)
        {
            if (dischargeCoeficient <= 0) return 0;
            return (1 / (dischargeCoeficient * dischargeCoeficient) - 1) * velocity * velocity / (2 * Gravity);
        }

        /// <summary>
        /// Coil pressure drop in kPa: tube friction, bends, header friction and header entrance.
        /// </summary>
        public static double TotalCoilPd(double tubesPd, double bendsPd, double headerPd, double entrancePd)
        {
            return tubesPd + bendsPd + headerPd + entrancePd;
        }

        /// <summary>
        /// Circuit counts a serpentine of rows by tubesPerHeight can be built with, in ascending
        /// order. A count must share all tubes out evenly, with an even number of tubes per
        /// circuit so that inlet and outlet end on the header side, and at least one tube per row,
        /// because every circuit runs from the last row to the first (CircSolver ends a circuit in
        /// row 0 or 1). So the count is at most tubesPerHeight, one circuit per tube of a row. An
        /// odd tube total gives an empty list, and the windows then ask for a typed count.
        /// Example: 2 rows by 6 tubes gives {1, 2, 3, 6}.
        /// </summary>
        public static int[] hydraulicCircuits(int rows, int tubesPerHeight)
        {
            if (rows <= 0 || tubesPerHeight <= 0) return new int[0];
            int tubes = rows * tubesPerHeight;
            return Enumerable.Range(1, tubesPerHeight)
                .Where(c => tubes % c == 0 && (tubes / c) % 2 == 0)
                .ToArray();
        }

        #endregion

        #region Headers, connections and distributors

        /// <summary>
        /// Standard header outside diameters in mm. From the header price table of the water coil
        /// (22 … 88.9) and the two-header sizes 106 and 126 the calculators split in two. Parallel
        /// to the connection codes _availableConnectionSizes, as in Datalist's header table
        /// {22,"½"} … {88.9,"3"}; 3.5 and 4 mean two R2½ or two R3 headers.
        /// </summary>
        private static readonly double[] _headerOutDiameters = { 22, 28, 35, 42, 54, 64, 76.1, 88.9, 106, 126 };

        /// <summary>
        /// Header bores in mm. The walls follow from the header mass per metre in the water coil's
        /// price table (0.590 kg/m at 22 mm is 22 × 1, then 1.5 mm walls to 42 and 2 mm above).
        /// 106 and 126 stand for two 76.1 or two 88.9 headers, so their bore is the one with the
        /// flow area of the pair, 72.1·√2 and 84.9·√2.
        /// </summary>
        private static readonly double[] _headerInDiameters = { 20, 25, 32, 39, 50, 60, 72.1, 84.9, 101.96, 120.07 };

        /// <summary>
        /// Distributor inlet sizes in mm with their bores and connection codes in inches, from the
        /// evaporator's distributor table (cuDistTopic) and its connection steps.
        /// </summary>
        private static readonly double[] _distribOutDiameters = { 12.7, 15.875, 19.05, 22.225, 28.575 };
        private static readonly double[] _distribInDiameters = { 10.7, 13.8, 16.8, 19.8, 25.0 };
        private static readonly double[] _distribConnectionSizes = { 0.5, 0.625, 0.75, 0.875, 1.125 };

        /// <summary>
        /// Bore in mm of the 3/16" capillary (4.75 × 0.9, the evaporator's 2.9625 mm feed tube)
        /// that the distributor passage is sized for.
        /// </summary>
        private const double CapillaryInDiameter = 2.9625;

        /// <summary>
        /// Index of the first table value not below x, or the last index when x is above them all.
        /// A small tolerance lets table values passed back in match themselves.
        /// </summary>
        private static int FirstNotBelow(double[] table, double x)
        {
            for (int i = 0; i < table.Length; i++)
            {
                if (table[i] >= x - 1e-6) return i;
            }
            return table.Length - 1;
        }

        /// <summary>
        /// Smallest bore in mm that keeps the flow at or below the velocity limit. For example,
        /// 0.001 m3/s at 1.19 m/s needs 32.7 mm. The result is passed to headerInDiameter or
        /// distribInDiameter.
        /// </summary>
        public static double maxHeaderSize(double volFlowRate, double maxVelocity)
        {
            if (volFlowRate <= 0 || maxVelocity <= 0) return 0;
            return 1000 * Math.Sqrt(4 * volFlowRate / (Math.PI * maxVelocity));
        }

        /// <summary>
        /// Bore in mm of a standard header. A standard outside diameter (the given-connection path
        /// passes HeaderSize) gives that header's own bore. Any other value is a required bore from
        /// maxHeaderSize and gives the smallest header whose bore is at least that, or the
        /// largest header.
        /// </summary>
        public static double headerInDiameter(double size)
        {
            for (int i = 0; i < _headerOutDiameters.Length; i++)
            {
                if (Math.Abs(_headerOutDiameters[i] - size) < 1e-6) return _headerInDiameters[i];
            }
            return _headerInDiameters[FirstNotBelow(_headerInDiameters, size)];
        }

        /// <summary>
        /// Mean velocity in m/s of the flow in a bore given in mm.
        /// </summary>
        public static double actualHeaderVelocity(double volFlowRate, double inDiameter)
        {
            return getFluidVelocity(volFlowRate, inDiameter, 1);
        }

        /// <summary>
        /// Outside diameter in mm of the standard header with this bore.
        /// </summary>
        public static double headerOutDiameter(double inDiameter)
        {
            return _headerOutDiameters[FirstNotBelow(_headerInDiameters, inDiameter)];
        }

        /// <summary>
        /// Header outside diameter in mm for a connection code. Zero, no connection chosen yet,
        /// gives zero. A code between table values takes the next larger header.
        /// </summary>
        public static double ManifoldCalculated(double connectionSize)
        {
            if (connectionSize <= 0) return 0;
            return _headerOutDiameters[FirstNotBelow(_availableConnectionSizes, connectionSize)];
        }

        /// <summary>
        /// Connection code for a header outside diameter, the inverse of ManifoldCalculated.
        /// </summary>
        public static double ConnectSizeCalculated(double headerOutDiameter)
        {
            if (headerOutDiameter <= 0) return 0;
            return _availableConnectionSizes[FirstNotBelow(_headerOutDiameters, headerOutDiameter)];
        }

        /// <summary>
        /// Bore in mm of the smallest distributor inlet whose bore is at least the required one.
        /// </summary>
        public static double distribInDiameter(double size)
        {
            return _distribInDiameters[FirstNotBelow(_distribInDiameters, size)];
        }

        /// <summary>
        /// Outside diameter in mm of the distributor inlet with this bore.
        /// </summary>
        public static double distribOutDiameter(double inDiameter)
        {
            return _distribOutDiameters[FirstNotBelow(_distribInDiameters, inDiameter)];
        }

        /// <summary>
        /// Connection in inches of a distributor inlet size in mm, taken from the table so that
        /// the value matches the evaporator's connection steps exactly.
        /// </summary>
        public static double DistribSizeCalculated(double size)
        {
            return _distribConnectionSizes[FirstNotBelow(_distribOutDiameters, size)];
        }

        /// <summary>
        /// Passage diameter in mm of a distributor feeding this many circuits through the given
        /// inlet connection (inches). The passage has the flow area of all the capillary bores,
        /// rounded up to a whole mm. It must fit the inlet bore, and the inlet bore may be at most
        /// twice the passage (a 4:1 area contraction). Returns 0 when the connection is too small
        /// (the caller goes one size up) and -1 when it is too big (one size down). The smallest
        /// connection is never too big and the largest never too small, so the caller's search
        /// always ends. Example: 16 circuits need a 12 mm passage, which fits 5/8", 3/4" and 7/8".
        /// </summary>
        public static int distribTubeDiameter(int circuitsPerStep, double connectionSize)
        {
            int index = FirstNotBelow(_distribConnectionSizes, connectionSize);
            double inletBore = _distribInDiameters[index];
            int passage = (int)Math.Ceiling(Math.Sqrt(Math.Max(circuitsPerStep, 1)) * CapillaryInDiameter);

            if (passage > inletBore)
            {
                if (index < _distribConnectionSizes.Length - 1) return 0;
                return (int)Math.Floor(inletBore);
            }
            if (inletBore > 2 * passage && index > 0) return -1;
            return passage;
        }

        /// <summary>
        /// Minimum evaporator circuits from the liquid-equivalent velocity in one tube. A standard
        /// engineering value: 0.2 m/s, about 200–250 kg/(m²·s) of mass flux for the liquid
        /// densities of the common refrigerants. The flow is the mass flow over the liquid density.
        /// </summary>
        public static int GetEvaporatorMinCircNumber(double volFlowRate, double inDiameter)
        {
            const double maxLiquidVelocity = 0.2;
            double oneTubeVelocity = getFluidVelocity(volFlowRate, inDiameter, 1);
            return Math.Max(1, (int)Math.Ceiling(oneTubeVelocity / maxLiquidVelocity));
        }

        /// <summary>
        /// Minimum condenser circuits from the capacity one circuit can carry. A standard
        /// engineering value: a mass flux of 300 kg/(m²·s) per circuit, rejecting about 200 kJ per
        /// kg from hot gas to subcooled liquid, which gives 3.7 kW per G1 and 6.8 kW per G2
        /// circuit.
        /// </summary>
        public static int GetCondenserMinCircNumber(double capacity, int geometryType)
        {
            const double maxMassFlux = 300;
            const double heatPerKg = 200;
            double area = 0.25 * Math.PI * Math.Pow(0.001 * GetInsideTubeDiameter(geometryType), 2);
            double circuitCapacity = maxMassFlux * area * heatPerKg;
            return Math.Max(1, (int)Math.Ceiling(capacity / circuitCapacity));
        }

        /// <summary>
        /// Minimum water circuits so that the tube velocity stays under the copper erosion limit.
        /// Standard engineering values: 1.5 m/s for water above 60 °C, 2.5 m/s for colder water and
        /// for glycol mixtures. The split follows the caller's own test (both temperatures at most
        /// 60 °C, or glycol).
        /// </summary>
        public static int GetWaterMinCircuitsNumber(double oneTubeVelocity, double waterInT, double waterOutT, int glycolType)
        {
            double maxVelocity = ((waterInT <= 60 && waterOutT <= 60) || glycolType != 0) ? 2.5 : 1.5;
            return Math.Max(1, (int)Math.Ceiling(oneTubeVelocity / maxVelocity));
        }

        #endregion

        #region Geometry, casing and materials

        /// <summary>
        /// Tube pitch across the face, mm (Pt = 30, as in the tube-bank coil).
        /// </summary>
        private const int TubePitch = 30;

        /// <summary>
        /// Fin depth of one row, mm (the 27.5683 mm the price code uses per row).
        /// </summary>
        private const double RowDepth = 27.56833333333333;

        /// <summary>
        /// Height and length limits, mm, from the windows' input masks: finned height 180–2400,
        /// overall height 220–2480, finned length 240–2429.
        /// </summary>
        private const int MinFinnedHeight = 180, MaxFinnedHeight = 2400;
        private const int MinOverallHeight = 220, MaxOverallHeight = 2480;
        private const int MinFinnedLength = 240, MaxFinnedLength = 2429;

        /// <summary>
        /// Side flange opposite the headers, mm (LeftRightFlange = 40 in every calculator).
        /// </summary>
        private const int SideFlange = 40;

        /// <summary>
        /// Top and bottom flanges for a typed overall height, the casing types C20, C30, C40 and
        /// C50 of Datalist and the freon window.
        /// </summary>
        private static readonly int[] _topBottomFlanges = { 20, 30, 40, 50 };

        /// <summary>
        /// Smallest flange that leaves a finned height of whole tubes within the limits, or 0.
        /// </summary>
        private static int FlangeForOverallHeight(int overallHeight)
        {
            foreach (int flange in _topBottomFlanges)
            {
                int finned = overallHeight - 2 * flange;
                if (finned % TubePitch == 0 && finned >= MinFinnedHeight && finned <= MaxFinnedHeight) return flange;
            }
            return 0;
        }

        /// <summary>
        /// Default top and bottom flange in mm for a typed overall height: the smallest flange that
        /// leaves whole tubes at the 30 mm pitch. For example, 1000 mm gives 20 (960 finned), 1010
        /// gives 40 (930) and 1020 gives 30 (960).
        /// </summary>
        public static int FlangeSelected(int typedHeight)
        {
            return FlangeForOverallHeight(OverallHeightSelected(typedHeight));
        }

        /// <summary>
        /// Finned height in mm: held within 180–2400 and rounded down to whole tubes. For example,
        /// 615 gives 600 (20 tubes).
        /// </summary>
        public static int FinnedHeight(int height)
        {
            int h = Math.Max(MinFinnedHeight, Math.Min(height, MaxFinnedHeight));
            return h - h % TubePitch;
        }

        /// <summary>
        /// Finned height in mm of an overall height less both flanges.
        /// </summary>
        public static int FinnedHeight(int overallHeight, int flange)
        {
            return FinnedHeight(overallHeight - 2 * flange);
        }

        /// <summary>
        /// Overall height in mm for a typed overall height: held within 220–2480 and rounded down
        /// to the nearest height that one of the flanges 20, 30, 40 or 50 turns into whole tubes.
        /// Every multiple of 10 from 240 up qualifies, so 1005 gives 1000 and 230 gives 220.
        /// </summary>
        public static int OverallHeightSelected(int height)
        {
            int h = Math.Max(MinOverallHeight, Math.Min(height, MaxOverallHeight));
            h -= h % 10;
            while (h > MinOverallHeight && FlangeForOverallHeight(h) == 0) h -= 10;
            return h;
        }

        /// <summary>
        /// Overall height in mm of a finned height with both flanges.
        /// </summary>
        public static int OverallHeightSelected(int finnedHeight, int flange)
        {
            return finnedHeight + 2 * flange;
        }

        /// <summary>
        /// Physical header diameter in mm. The two-header codes 106 and 126 stand for two 76.1 or
        /// two 88.9 headers.
        /// </summary>
        private static double PhysicalHeaderDiameter(double headerOD)
        {
            if (Math.Abs(headerOD - 106) < 1e-6) return 76.1;
            if (Math.Abs(headerOD - 126) < 1e-6) return 88.9;
            return headerOD;
        }

        /// <summary>
        /// Flange on the header side in mm: the same 40 mm as the other side plus room for the
        /// header. One circuit has no header (its connections sit on the tube ends), so it keeps
        /// 40. This matches the windows' limits: 320 overall for 240 finned with no header, and
        /// 2600 overall for 2429 finned with an 88.9 header. The CWT and CDE allowances are added
        /// by the callers.
        /// </summary>
        private static int HeaderSideFlange(double headerOD, int circuits)
        {
            if (circuits <= 1 || headerOD <= 0) return SideFlange;
            return SideFlange + (int)Math.Ceiling(PhysicalHeaderDiameter(headerOD) - 1e-9);
        }

        /// <summary>
        /// Finned length in mm of a typed overall length, less the side flange and the header-side
        /// flange, held within 240–2429. coilType does not change it (see HeaderSideFlange).
        /// </summary>
        public static int FinnedLength(int circuits, int typedOverallLength, double headerOD, int coilType)
        {
            int finned = typedOverallLength - SideFlange - HeaderSideFlange(headerOD, circuits);
            return Math.Max(MinFinnedLength, Math.Min(finned, MaxFinnedLength));
        }

        /// <summary>
        /// Overall length in mm of a finned length with the side and header-side flanges, the
        /// inverse of FinnedLength.
        /// </summary>
        public static int OverallCoilLength(int finnedLength, double headerOD, int circuits, int coilType)
        {
            return finnedLength + SideFlange + HeaderSideFlange(headerOD, circuits);
        }

        /// <summary>
        /// Tubes in one row at the 30 mm pitch. For example, 615 mm gives 20.
        /// </summary>
        public static int TubesQuantPerHeight(int finnedHeight)
        {
            return finnedHeight / TubePitch;
        }

        /// <summary>
        /// Tubes in the whole coil.
        /// </summary>
        public static int TubesQuantPCoil(int tubesPerHeight, int rows)
        {
            return tubesPerHeight * rows;
        }

        /// <summary>
        /// Fins on the finned length, counted as the factory report does: the fins that fit less
        /// one. For example, 1000 mm at 2.5 mm gives 399.
        /// </summary>
        public static int getNoOfFins(int finnedLength, double finPitch)
        {
            if (finPitch <= 0) return 0;
            return Math.Max((int)(Math.Floor(finnedLength / finPitch) - 1), 0);
        }

        /// <summary>
        /// Fin thickness in mm. Datalist stocks 0.1 and 0.15 mm plain foil and only 0.15 mm
        /// hydrophobic (GOLD) foil. The hydrophobic foil is 0.15. Otherwise pitches under 2.0 mm
        /// take 0.1, so that the fin closes at most 5 % of the gap, and above that G1 (9.52 mm
        /// tube) takes 0.1 and G2 (12.7 mm tube) 0.15. Blygold is a coating on plain foil.
        /// </summary>
        public static double FinsAlThickness(int geometryType, double finPitch, int foilType)
        {
            if (foilType == 2) return 0.15;
            if (finPitch < 2.0) return 0.1;
            return geometryType == 0 ? 0.1 : 0.15;
        }

        /// <summary>
        /// Outside diameter in mm of the finned tube: G1 9.52, G2 12.7 (Datalist).
        /// </summary>
        public static double GetOutsideTubeDiameter(int geometryType)
        {
            return geometryType == 0 ? 9.52 : 12.7;
        }

        /// <summary>
        /// Bore in mm of the finned tube: G1 9.52 × 0.3, G2 12.7 × 0.35 (Datalist).
        /// </summary>
        public static double GetInsideTubeDiameter(int geometryType)
        {
            return geometryType == 0 ? 9.52 - 2 * 0.3 : 12.7 - 2 * 0.35;
        }

        /// <summary>
        /// Outside diameter in mm of the header connection stubs: G1 9.52, G2 12.7 (Datalist).
        /// </summary>
        public static double GetOutsideCopperTubeDiameter(int geometryType)
        {
            return geometryType == 0 ? 9.52 : 12.7;
        }

        /// <summary>
        /// Bore in mm of the header connection stubs: G1 9.52 × 0.4, G2 12.7 × 0.5 (Datalist).
        /// </summary>
        public static double GetInsideCopperTubeDiameter(int geometryType)
        {
            return geometryType == 0 ? 9.52 - 2 * 0.4 : 12.7 - 2 * 0.5;
        }

        /// <summary>
        /// Error code of a preferred casing depth that cannot hold the rows and headers.
        /// </summary>
        private const int CasingTooShallowError = 218;

        /// <summary>
        /// Smallest chain of depth dimensions for header columns of the given diameters: from the
        /// air-inlet edge to the centre of each column in turn and on to the air-outlet edge, so
        /// n columns give n + 1 dimensions. Columns stand gap apart and gap clear of the casing
        /// walls (the gap the callers pass, 15 mm, their distance between headers).
        /// </summary>
        private static double[] HeaderChain(double[] columns, int gap)
        {
            int n = columns.Length;
            double[] chain = new double[n + 1];
            chain[0] = gap + 0.5 * columns[0];
            for (int i = 1; i < n; i++) chain[i] = 0.5 * (columns[i - 1] + columns[i]) + gap;
            chain[n] = 0.5 * columns[n - 1] + gap;
            return chain;
        }

        /// <summary>
        /// Fits a chain of depth dimensions into the casing. The fin pack (27.5683 mm per row)
        /// keeps gap to each wall as well, and a freezing sensor takes one more gap on the
        /// leaving-air side. The standard depth is the larger need rounded up to 10 mm. A preferred
        /// depth (non-zero) is used as typed when it is large enough, and otherwise gives error
        /// 218. The headers stay centred and the spare depth goes to the two edge dimensions.
        /// Returns {error, dimensions…, total}, the dimensions padded with zeros to slots.
        /// </summary>
        private static int[] CasingDepthChain(int prefCasingDepth, double[] chain, int rows, bool freezingSensor, int gap, int slots)
        {
            int[] result = new int[slots + 2];
            int n = chain.Length - 1;

            double sensor = freezingSensor ? gap : 0;
            double need = Math.Max(chain.Sum(), rows * RowDepth + 2 * gap) + sensor;

            int depth;
            if (prefCasingDepth > 0)
            {
                if (prefCasingDepth < need - 1e-9)
                {
                    result[0] = CasingTooShallowError;
                    return result;
                }
                depth = prefCasingDepth;
            }
            else
            {
                depth = (int)Math.Ceiling(need / 10 - 1e-9) * 10;
            }

            double spare = depth - sensor - chain.Sum();
            chain[0] += 0.5 * spare;
            chain[n] += 0.5 * spare + sensor;

            // Whole millimetres, with the last dimension taking the rounding so that the chain
            // adds up to the depth.
            int sum = 0;
            for (int i = 0; i < n; i++)
            {
                result[i + 1] = (int)Math.Round(chain[i], MidpointRounding.AwayFromZero);
                sum += result[i + 1];
            }
            result[n + 1] = depth - sum;
            result[slots + 1] = depth;
            return result;
        }

        /// <summary>
        /// Casing depth of a water coil: {error, A, B, C, total} in mm. A runs from the air-inlet
        /// edge to the first header, B from header to header and C on to the air-outlet edge. With
        /// one circuit there is no header: the connections sit on the circuit's first and last
        /// tubes, so B is the depth between the first and last rows. coilType does not change the
        /// layout, because the callers add the CDE drop eliminator to C themselves. Error 218: the
        /// preferred depth is too small.
        /// </summary>
        public static int[] ManifoldDimensions(int prefCasingDepth, double headerOD, bool freezingSensor, int rows, int circuits, int coilType, int gap)
        {
            double[] chain;
            if (circuits <= 1)
            {
                chain = new double[] { gap, Math.Max(rows - 1, 0) * RowDepth, gap };
            }
            else
            {
                double d = PhysicalHeaderDiameter(headerOD);
                chain = HeaderChain(new double[] { d, d }, gap);
            }
            return CasingDepthChain(prefCasingDepth, chain, rows, freezingSensor, gap, 3);
        }

        /// <summary>
        /// Header columns across the depth for each step layout: interlaced steps (IL) stand side
        /// by side, face-split steps (FC) stack in one column, and the MC layouts stack two rows of
        /// 2 or 3 interlaced steps. So at most 3 inlet and 3 outlet columns, the seven dimensions
        /// A–G.
        /// </summary>
        private static int ColumnsPerSide(RefrigerantStepsConfiguration steps, out int stepsCount)
        {
            switch (steps)
            {
                case RefrigerantStepsConfiguration.TwoStepsIL: stepsCount = 2; return 2;
                case RefrigerantStepsConfiguration.TwoStepsFC: stepsCount = 2; return 1;
                case RefrigerantStepsConfiguration.ThreeStepsIL: stepsCount = 3; return 3;
                case RefrigerantStepsConfiguration.FourStepsMC: stepsCount = 4; return 2;
                case RefrigerantStepsConfiguration.SixStepsMC: stepsCount = 6; return 3;
                default: stepsCount = 1; return 1;
            }
        }

        /// <summary>
        /// Column widths of one side: the widest of the steps stacked in each column.
        /// </summary>
        private static double[] SideColumns(double[] diameters, int columns, int stepsCount)
        {
            double[] widths = new double[columns];
            for (int s = 0; s < stepsCount && s < diameters.Length; s++)
            {
                widths[s % columns] = Math.Max(widths[s % columns], PhysicalHeaderDiameter(diameters[s]));
            }
            return widths;
        }

        /// <summary>
        /// Casing depth of a refrigerant coil: {error, A, B, C, D, E, F, G, total} in mm. The
        /// outlet columns stand on the air-inlet side and the inlet columns on the air-outlet side
        /// (counterflow), laid out as in ManifoldDimensions; unused dimensions are 0.
        /// </summary>
        private static int[] RefrigerantManifoldDimensions(int prefCasingDepth, double[] inletDiameters, double[] outletDiameters, RefrigerantStepsConfiguration steps, int rows, int gap)
        {
            int stepsCount;
            int columns = ColumnsPerSide(steps, out stepsCount);
            double[] outlet = SideColumns(outletDiameters, columns, stepsCount);
            double[] inlet = SideColumns(inletDiameters, columns, stepsCount);
            return CasingDepthChain(prefCasingDepth, HeaderChain(outlet.Concat(inlet).ToArray(), gap), rows, false, gap, 7);
        }

        /// <summary>
        /// Casing depth of a condenser: {error, A … G, total} in mm, with the hot-gas inlet
        /// headers and the liquid outlet headers. coilType does not change the layout. Error 218:
        /// the preferred depth is too small.
        /// </summary>
        public static int[] CondenserManifoldDimensions(int prefCasingDepth, double[] inletHeaderOD, double[] outletHeaderOD, RefrigerantStepsConfiguration steps, int rows, int coilType, int gap)
        {
            return RefrigerantManifoldDimensions(prefCasingDepth, inletHeaderOD, outletHeaderOD, steps, rows, gap);
        }

        /// <summary>
        /// Casing depth of an evaporator: {error, A … G, total} in mm, with the distributors and
        /// their capillaries on the inlet side and the suction headers on the outlet side.
        /// coilType does not change the layout. Error 218: the preferred depth is too small.
        /// </summary>
        public static int[] EvaporatorManifoldDimensions(int prefCasingDepth, double[] distributorAndCapilDiam, double[] outletHeaderOD, RefrigerantStepsConfiguration steps, int rows, int coilType, int gap)
        {
            return RefrigerantManifoldDimensions(prefCasingDepth, distributorAndCapilDiam, outletHeaderOD, steps, rows, gap);
        }

        #endregion
    }
}

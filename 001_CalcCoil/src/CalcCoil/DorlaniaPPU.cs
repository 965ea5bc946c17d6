/*
 * Sizes a pump-and-valve unit for a water or glycol coil circuit. The public constructor turns a
 * flow or a capacity into a volume flow. It then picks a control valve Kvs from a fixed series so
 * that valve authority ends in (0.3, 0.8], and asks SiurblioSkaiciavimas for a pump from
 * pressure-tier tables at that Kvs position. Results land in output properties and a product code,
 * which is priced from parallel name and price tables. A failure sets ErrorCode, which loads a
 * message from an embedded XML list, and the constructor returns with later outputs left at their
 * defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Reflection;
using System.IO;
using CalcCoil;


namespace CalcCoil
{
    public class DorlaniaPPU
    {


        /// <summary>
        /// Volume flow scaled by 0.001 from LiquidVolFlowRate. SiurblioSkaiciavimas reads it, so it
        /// must be set before that call, both in the public constructor and on the
        /// internal-constructor path.
        /// </summary>
        internal double LiquidVolFlowRateCubMeters;
        private double LiquidMassFlowRate;
        /// <summary>
        /// Internal fluid code passed to CommonCoilCalculation: 0 for plain water, otherwise 2 or
        /// 4, mapped from the caller's glycolType.
        /// </summary>
        private int GlycolType;
        /// <summary>
        /// Keeps the caller's glycolType exactly as given, before it is mapped to GlycolType.
        /// </summary>
        private int GlycolTypeExtended;
        private double GlycolMassFraction;
        /// <summary>
        /// Set only for the volume-percent glycol inputs (types 1 and 3); otherwise it stays 0.
        /// </summary>
        private double GlycolVolumeFraction;

        internal string PumpCodeName;
        internal string PumpCodeNameAlias;
        /// <summary>
        /// Pressure difference the valve is sized against, in the same kPa scale as coilPresure:
        /// either the coil drop (at least 10) or the available differential less the elevation loss
        /// term.
        /// </summary>
        private double valvePD;
        private double PumpMaxPressure;

        private double kvDetermination;
        private double kvOptimal;        //optimali kvs reikšmė
        private double dpOptimal;      //dp optimalaus vožtuvo
        private double pvSystemOptimal;     //pv optimalaus vožtuvo sistemoje
        private double pvCoilOptimal;       //pv optimalaus vožtuvo prie ritinio
        /// <summary>
        /// Ascending Kvs series. Its index is shared with DNlist, ConnectSizes and the columns of
        /// both pump tables, so all four must keep the same length and order.
        /// </summary>
        internal static double[] KvsList = new double[] { 0.4, 0.63, 1, 1.6, 2.5, 4, 6.3, 10, 16, 25, 40, 60, 90, 150 };

        private double kvOneSizeUp;    //padiduotas vožtuvas
        private double dpOneSizeUp;    //dp padidinto vožtuvo
        private double pvSystemOneSizeUp;  //pv padidinto vožtuvo sistemoje
        private double pvCoilOneSizeUp;    //pv padidinto vožtuvo ties ritiniais


        private double kvOneSizeDown;    //sumažintas vožtuvas
        private double dpOneSizeDown;    //dp sumažinto vožtuvo
        private double pvSystemOneSizeDown;  //pv mažinto vožtuvo sistemoje
        private double pvCoilOneSizeDown;    //pv mažinto vožtuvo ties ritiniais

        //pasirinkimai
        private double kvSystemBest;    //geriausias vožtuvo dydis tai sistemai
        private double kvCoilBest;      //geriausias vožtuvo dydis tai ritiniui
        private double dpSystemBest;    //geriausios sistemos paso krytis
        private double dpCoilBest;      //geriausio ritinio paso krytis
        private double pvSystemBest;    //pv sistemos
        private double pvCoilBest;      //pv ritinio

        private double WaterInT;
        private double WaterOutT;
        /// <summary>
        /// Backing field for ErrorCode; 0 until some step fails.
        /// </summary>
        private int _errorCode;
        private int DN;


        /// <summary>
        /// Parallel to finalPrices by index. It lists only HW, three-way, right-side codes; the
        /// lookup folds CW and left-side codes onto these before searching.
        /// </summary>
        internal static string[] finalNames = new string[]
        {
            "PPU-HW-3R-15-0.4-W1",
            "PPU-HW-3R-15-0.63-W1",
            "PPU-HW-3R-15-1-W2",
            "PPU-HW-3R-15-1.6-W2",
            "PPU-HW-3R-15-2.5-W2",
            "PPU-HW-3R-20-4-W2",
            "PPU-HW-3R-20-4-W3",
            "PPU-HW-3R-20-4-W4",
            "PPU-HW-3R-25-6.3-W2",
            "PPU-HW-3R-25-6.3-W3",
            "PPU-HW-3R-25-6.3-W4",
            "PPU-HW-3R-25-10-W3",
            "PPU-HW-3R-25-10-W5",
            "PPU-HW-3R-32-16-W3",
            "PPU-HW-3R-32-16-W5",
            "PPU-HW-3R-32-16-W6",
            "PPU-HW-3R-40-25-W3",
            "PPU-HW-3R-40-25-W5",
            "PPU-HW-3R-40-25-W7",
            "PPU-HW-3R-40-25-W8",
            "PPU-HW-3R-50-40-W7",
            "PPU-HW-3R-50-40-W8",
            "PPU-HW-3R-50-40-W9"
        };

        internal static int[] finalPrices = new int[]
        {
            411,
            411,
            411,
            432,
            443,
            485,
            590,
            825,
            510,
            616,
            849,
            849,
            894,
            914,
            960,
            1214,
            994,
            1040,
            1286,
            1803,
            1437,
            1958,
            2228
        };

        #region PampsApibreziamas

        /// <summary>
        /// Main pump choices. Each row is one pressure tier, per its comment, and each column
        /// matches a KvsList index. An empty string means no pump at that tier, and rows are tried
        /// top to bottom.
        /// </summary>
        private static string[][] SiurbliaiPagrindiniai = new string[][]
        { 
            //10kPa
            new string[] { "Y15104","Y15104","Y15106","Y15106","Y15106","Y15106","Y15106","Y25108","Y25108","Y25108","M400508","M400508","ST401012","ST651012"},
            //30kPa
            new string[] { "", "", "", "", "", "Y25108","Y25108","M250510","M250510","M250510","ST401012","ST401012","ST501009","ST801012"},
            //50kPa
            new string[] { "", "", "", "", "", "M250507","M250507", "", "M300512","M400508","ST501009","ST501009","ST501012","STD801012"},
            //70kPa
            new string[] { "", "", "", "", "", "", "", "", "", "ST401012", "", "ST501012","ST651012",""},
            //100kPa
            new string[] { "", "", "", "", "", "", "", "", "","","","ST651012","ST801012",""}
        };

        /// <summary>
        /// Fallback pump choices, read only when no main-table pump fits. Any pick from here adds a
        /// non-standard warning.
        /// </summary>
        private static string[][] SiurbliaiPapildomi = new string[][]     
        { 
            //10kPa
            new string[] { "", "", "", "","","","","","","","","","","",""},
            //30kPa
            new string[] { "Y15106","Y15106","Y25108","Y25108","Y25108","", "","","","","","","",""},
            //50kPa
            new string[] { "Y25108","Y25108", "", "", "", "","","M300512","","","","","",""},
            //70kPa
            new string[] { "", "", "","", "", "M250510","M250510","","M400508" , "" ,"" ,"","",""}, 
            //100kPa
            new string[] { "", "", "","","", "","","","" , "" ,"" ,"","",""}
        };

        /// <summary>
        /// PumpNames, PumpNamesAlias, PumpCodes, and the pumpCurves and maxgpms arrays in
        /// SiurblioSkaiciavimas are parallel by index. A name from the pump tables is turned into
        /// that index with Array.IndexOf.
        /// </summary>
        private static string[] PumpNames = new string[] 
        { 
            "Y15104",
            "Y15106",
            "Y25108",
            "M250507",
            "M250510",
            "M300512",
            "M400508",
            "ST401012",
            "ST501009",
            "ST501012",
            "ST651012",
            "ST801012",
            "STD801012"
        }; //common to List

        private static string[] PumpNamesAlias = new string[]
        {
            "W1",
            "W2",
            "W3",
            "W4",
            "W5",
            "W6",
            "W7",
            "W8",
            "W9",
            "W10",
            "W11",
            "W12",
            "W13"
        };

        private static string[] PumpCodes = new string[]
        {
            "Yonos Pico 15/1-4 [130mm]",
            "Yonos Pico 15/1-6 [130mm]",
            "Yonos Pico 25/1-8",
            "Yonos MAXO 25/0,5-7",
            "Yonos MAXO 25/0,5-10",
            "Yonos MAXO 30/0,5-12",
            "Yonos MAXO 40/0,5-8",

            "STRATOS 40 / 1-12",
            "STRATOS 50 / 1-9",
            "STRATOS 50 / 1-12",
            "STRATOS 65 / 1-12",
            "STRATOS 80 / 1-12",
            "STRATOS D 80 / 1-12"
            };

        /// <summary>
        /// Connection DN for each KvsList index; it feeds the product code and picks the CW price
        /// factor.
        /// </summary>
        internal static int[] DNlist = new int[] { 15, 15, 15, 15, 15, 20, 25, 25, 32, 40, 50, 50, 65, 80 };

        internal static string[] ConnectSizes = new string[] { "R½", "R½", "R½", "R½", "R½", "R¾", "R1", "R1", "R1¼ ", "R1½", "R2", "R2", "R2½", "R3" };

        #endregion

        #region output Properties

        public string InspSide { get; private set; }
        public double Kvs { get; private set; }
        public string PumpType = "EC";
        public int ValveType
        {
            get; private set;
        }
        public double FinalValvePD { get; private set; }
        public double LiquidVolFlowRate { get; private set; }
        public double TotalCapacity { get; private set; }
        /// <summary>
        /// Set by the public constructor as coilPresure + 3. It has an internal setter so the
        /// internal-constructor path can set it before SiurblioSkaiciavimas.
        /// </summary>
        public double SecCircuitPD { get; internal set; }
        public double PrimCircPD { get; private set; }
        public double Authority { get; private set; }
        public string PumpFullCode { get; private set; }
        public double SafetyOnPressure { get; private set; }
        public string ConnectionSize { get; private set; }
        public CommonCoilCalculation.KoiloRezimas Rezimas { get; private set; }
        public double PrimeCost { get; private set; }
        public string PPUCode { get; private set; }
        public string WarningMessage { get; private set; }
        /// <summary>
        /// Assigning a code also fills ErrorMessage. The constructor treats any assignment as a
        /// stop and returns right after it.
        /// </summary>
        public int ErrorCode
        {
            set
            {
                // The field must be assigned before SetErrorMessage runs, because that method
                // looks up _errorCode rather than its parameter.
                _errorCode = value;
                SetErrorMessage(_errorCode);
            }
            get { return _errorCode; }
        }
        public string ErrorMessage { get; internal set; }
        #endregion


        static Func<double, double> fy;
        static Func<double, double> fz;

        /// <summary>
        /// An empty unit for DorlaniaPPULCHX, which sets the flow and SecCircuitPD and calls
        /// SiurblioSkaiciavimas to choose its pump.
        /// </summary>
        internal DorlaniaPPU() { }

        /// <summary>
        /// Order matters here: glycol check, flow, valve pressure, Kvs choice, authority
        /// correction, then pump, code and price. Each stage reads fields the earlier ones set, and
        /// an error return skips all later stages.
        /// </summary>
        public DorlaniaPPU(double waterFlowRateCapacity, int flowCapacityType,
            double tempin, double tempout, double coilPresure, double pressDiff,
             double elevation, double pressLoss, int glycolType = 0, double glycolRatio = 0, int valveType = 1, int operationSide = 0)
        {
            GlycolTypeExtended = glycolType;

            WaterInT = tempin;
            WaterOutT = tempout;

            // glycolRatio is a percent, accepted from 0 to 60 inclusive; it is scaled by 0.01
            // below.
            if (glycolRatio < 0 || glycolRatio > 60)
            {
                ErrorCode = 216;
                return;
            }

            // A zero ratio means plain water for any glycolType, even one the switch below would
            // reject.
            if (glycolType == 0 || glycolRatio == 0)
            {
                GlycolType = 0;
                GlycolMassFraction = 0;
            }
            else
            {
                // Odd types give a volume percent, converted to a mass fraction at the inlet
                // temperature and 101325 Pa. Even types give a mass percent, used directly. Types
                // 1 and 2 map to fluid 2, types 3 and 4 to fluid 4.
                switch (glycolType)
                {
                    case 1:
                        GlycolType = 2;
                        GlycolMassFraction = CommonCoilCalculation.MassRatioFromVol(WaterInT, GlycolType, 0.01 * glycolRatio, 101325);
                        GlycolVolumeFraction = 0.01 * glycolRatio;
                        break;
                    case 2:
                        GlycolType = 2;
                        GlycolMassFraction = 0.01 * glycolRatio;
                        break;
                    case 3:
                        GlycolType = 4;
                        GlycolMassFraction = CommonCoilCalculation.MassRatioFromVol(WaterInT, GlycolType, 0.01 * glycolRatio, 101325);
                        GlycolVolumeFraction = 0.01 * glycolRatio;
                        break;
                    case 4:
                        GlycolType = 4;
                        GlycolMassFraction = 0.01 * glycolRatio;
                        break;
                    default:
                        ErrorCode = 214;
                        return;
                }
            }          
            

            
            // 0 gives "R"; any other value gives "L".
            this.InspSide = (operationSide == 0 ? "R" : "L");
            // Density is taken at the mean of inlet and outlet temperature, at 200000 Pa, the same
            // pressure the capacity calls use.
            double WaterDensity = CommonCoilCalculation.GetWaterDensity((0.5 * (WaterInT + WaterOutT)), GlycolType, GlycolMassFraction, 200000);

            // flowCapacityType 0 means the first argument is volume flow; any other value means it
            // is capacity, and flow is derived from it.
            if (flowCapacityType == 0)
            {
                LiquidVolFlowRate = waterFlowRateCapacity;
                // Multiplying by density and dividing by 3600000 treats LiquidVolFlowRate as
                // litres per hour, giving kg/s when density is in kg/m³.
                LiquidMassFlowRate = LiquidVolFlowRate * WaterDensity / 3600000;
                TotalCapacity = CommonCoilCalculation.TotalWaterCapacity(LiquidMassFlowRate, WaterInT, WaterOutT, GlycolType, GlycolMassFraction, 200000);
            }
            else
            {
                TotalCapacity = waterFlowRateCapacity;
                LiquidVolFlowRate = CommonCoilCalculation.WaterVolFlowFromCapacity(TotalCapacity, WaterInT, WaterOutT, GlycolType, GlycolMassFraction, 200000);
                LiquidMassFlowRate = LiquidVolFlowRate * WaterDensity / 3600000;
            }           


            // Litres per hour to m³/h, the unit the Kv relation below expects. For example, 1000
            // l/h gives 1.
            LiquidVolFlowRateCubMeters = LiquidVolFlowRate * 0.001;

            // A zero pressDiff sizes against the coil drop, never less than 10. Nonzero values
            // below 10 (including negatives) are rejected with 241.
            if (pressDiff == 0)
                valvePD = Math.Max(coilPresure, 10);
            else if (pressDiff >= 10)
            {
                // Subtracts elevation × pressLoss / 1000. A negative product would raise valvePD
                // above pressDiff, and a large one would drive it to zero or below; both give 244.
                valvePD = pressDiff - 0.001 * elevation * pressLoss;

                if (valvePD > pressDiff || valvePD <= 0)
                {
                    ErrorCode = 244;
                    return;
                }
            }
            else
            {
                ErrorCode = 241;
                return;
            }

            /****vožtuvo skaičiavimas****/

            kvDetermination = LiquidVolFlowRateCubMeters / Math.Sqrt(0.01 * valvePD);





            // Kv = Q / √Δp, with Q in m³/h and Δp in bar (kPa × 0.01). The nearest series value is
            // taken, and on a tie the smaller one wins, since OrderBy is stable. Example: Q = 1,
            // valvePD = 20 gives 2.236, which snaps to 2.5.
            kvOptimal = KvsList.OrderBy(x => (Math.Abs(x - kvDetermination))).First();

            // The inverse relation gives the real drop at the chosen size. Example: (1/2.5)² × 100
            // = 16 kPa.
            dpOptimal = (Math.Pow((LiquidVolFlowRateCubMeters / (kvOptimal)), 2)) * 100;

            // Authority is the valve drop over valve plus the rest of the circuit. Example:
            // 16/(16+20) = 0.444.
            pvSystemOptimal = dpOptimal / (dpOptimal + valvePD);
            pvCoilOptimal = dpOptimal / (dpOptimal + coilPresure);

            // Position of kvOptimal in KvsList. It is the starting point for the neighbour sizes
            // and for the correction loop below.
            int indVals = Array.IndexOf(KvsList, kvOptimal);

            // At either end of the series, the missing neighbour is replaced by kvOptimal itself,
            // so the three candidates stay valid.
            if (indVals == 0)
            {
                kvOneSizeDown = kvOptimal;
                kvOneSizeUp = KvsList[indVals + 1];
            }
            else if (indVals > 0 && indVals < KvsList.Length - 1)
            {
                kvOneSizeDown = KvsList[indVals - 1];
                kvOneSizeUp = KvsList[indVals + 1];
            }
            else
            {
                kvOneSizeDown = KvsList[indVals - 1];
                kvOneSizeUp = kvOptimal;
            }

            // Example, continued: one size down (1.6) gives 39.06 kPa and authority 0.661. One
            // size up (4) gives 6.25 kPa and authority 0.238.
            dpOneSizeDown = (Math.Pow((LiquidVolFlowRateCubMeters / kvOneSizeDown), 2)) * 100;
            pvSystemOneSizeDown = dpOneSizeDown / (dpOneSizeDown + valvePD);
            pvCoilOneSizeDown = dpOneSizeDown / (dpOneSizeDown + coilPresure);

            dpOneSizeUp = (Math.Pow((LiquidVolFlowRateCubMeters / kvOneSizeUp), 2)) * 100;
            pvSystemOneSizeUp = dpOneSizeUp / (dpOneSizeUp + valvePD);
            pvCoilOneSizeUp = dpOneSizeUp / (dpOneSizeUp + coilPresure);

            // Picks the candidate with authority closest to 0.5; ties keep list order, so Optimal
            // wins first. Example: 0.444, 0.661 and 0.238 give 0.444, so Kvs 2.5.
            pvCoilBest = new List<double>() { pvCoilOptimal, pvCoilOneSizeDown, pvCoilOneSizeUp }.OrderBy(x => (Math.Abs(x - 0.5))).First();

            // The equality checks map the winning authority back to its Kvs and drop. When two
            // candidates share a value, the earlier branch is taken.
            if (pvCoilBest == pvCoilOptimal)
            {
                kvCoilBest = kvOptimal;
                dpCoilBest = dpOptimal;
            }
            else if (pvCoilBest == pvCoilOneSizeDown)
            {
                kvCoilBest = kvOneSizeDown;
                dpCoilBest = dpOneSizeDown;
            }
            else
            {
                kvCoilBest = kvOneSizeUp;
                dpCoilBest = dpOneSizeUp;
            }

            // Same choice as above, but against valvePD instead of the coil drop. It is used when
            // a differential pressure was given.
            pvSystemBest = new List<double>() { pvSystemOptimal, pvSystemOneSizeDown, pvSystemOneSizeUp }.OrderBy(x => (Math.Abs(x - 0.5))).First();

            if (pvSystemBest == pvSystemOptimal)
            {
                kvSystemBest = kvOptimal;
                dpSystemBest = dpOptimal;
            }
            else if (pvSystemBest == pvSystemOneSizeDown)
            {
                kvSystemBest = kvOneSizeDown;
                dpSystemBest = dpOneSizeDown;
            }
            else
            {
                kvSystemBest = kvOneSizeUp;
                dpSystemBest = dpOneSizeUp;
            }

            //selection
            if (pressDiff == 0)
            {
                // pressDiff 0 means only the coil drop counts, so the coil-based candidate is
                // used.
                Authority = pvCoilBest;
                Kvs = kvCoilBest;
                FinalValvePD = dpCoilBest;
            }
            else
            {
                Authority = pvSystemBest;
                Kvs = kvSystemBest;
                FinalValvePD = dpSystemBest;
            }


            // Runs until authority is in (0.3, 0.8]. Each pass moves to the next larger Kvs from
            // indVals, which lowers the drop and the authority. Reaching the end of the series
            // without a fit gives 242.
            while ((Authority <= 0.3 || Authority > 0.8))
            {
                if (indVals >= KvsList.Length - 1)
                {
                    ErrorCode = 242;
                    return;
                }

                // Pre-increment moves the index before reading, so the current size is never
                // retried.
                Kvs = KvsList[++indVals];
                FinalValvePD = Math.Pow((LiquidVolFlowRateCubMeters / Kvs), 2) * 100;
                Authority = (pressDiff == 0 ? FinalValvePD / (FinalValvePD + coilPresure) : FinalValvePD / (FinalValvePD + valvePD));

                // Catches a last-size step that still misses the range; without it the loop-top
                // check would report the same 242 one pass later.
                if ((Authority <= 0.3 || Authority > 0.8) & indVals == KvsList.Length - 1)
                {
                    ErrorCode = 242;
                    return;
                }
            }

            // WarningMessage starts as null, and C# string concatenation treats null as empty, so
            // += is enough.
            if (Kvs > 40)
                WarningMessage += "Selected product (Kvs > 40) currently is not produced. ";

            // Re-syncs the index with the final Kvs. The selection or the loop may have moved away
            // from kvOptimal's position, and DN, connection and pump columns all follow this
            // index.
            indVals = Array.IndexOf(KvsList, Kvs);

            // The secondary circuit needs the coil drop plus a fixed 3 kPa. It must be set before
            // the pump check, which compares the pump head against it.
            SecCircuitPD = (coilPresure) + 3;
            SiurblioSkaiciavimas(indVals);

            // Equal temperatures fall to CW.
            Rezimas = (WaterInT > WaterOutT ? CommonCoilCalculation.KoiloRezimas.HW : CommonCoilCalculation.KoiloRezimas.CW);

            // Any pressDiff still here is either 0 or at least 10, because other values returned
            // earlier.
            if (pressDiff == 0) PrimCircPD = 0;
            else if (pressDiff >= 10) PrimCircPD = valvePD;

            DN = DNlist[indVals];
            ValveType = valveType;
            // Invariant culture keeps "2.5" with a dot in every locale. Example: HW, valveType 1,
            // side R, index 4 and alias W2 give "PPU-HW-3R-15-2.5-W2".
            PPUCode = "PPU-" + Rezimas.ToString() + "-" + (ValveType == 0 ? "2" : "3") + InspSide + "-" + DN.ToString(System.Globalization.CultureInfo.InvariantCulture) + "-" + Kvs.ToString(System.Globalization.CultureInfo.InvariantCulture) + "-" + PumpCodeNameAlias;
            ConnectionSize = ConnectSizes[indVals];
            // CW and left-side codes are folded onto the HW right-side list. Codes with a two-way
            // valve ("2") find no entry, so PrimeCost stays 0.
            int indPPU = Array.IndexOf(finalNames, PPUCode.Replace("CW", "HW").Replace("L-", "R-"));

            if (indPPU >= 0)
            {
                // Example: the code above is at finalNames[4], so the price is finalPrices[4]. For
                // CW it is raised by 7% when DN ≤ 25, otherwise by 6%.
                PrimeCost = finalPrices[indPPU];
                if (Rezimas == CommonCoilCalculation.KoiloRezimas.CW)
                    PrimeCost *= (DN <= 25 ? 1.07 : 1.06);
            }
        } //skaičiavimai+

        /// <summary>
        /// indeksas is a KvsList position and selects the column in both pump tables. The first
        /// pump in table and row order that passes the flow and head checks is taken. If none
        /// passes, 243 is set and the pump outputs are left unset.
        /// </summary>
        internal void SiurblioSkaiciavimas(int indeksas)
        {
            // Per pump: three coefficients of a quadratic in flow (m³/h), then an upper cap
            // applied to its result.
            double[][] pumpCurves = new double[][]
                { 
                    new double[] { 0.055029,    -1.4575,       3.898,      4},
                    new double[] { 0.014374,    -1.5272,       6.2377,     6},
                    new double[] { 0.085298,    -2.2049,       9.7983,     7.5},
                    new double[] { 0.018211,    -1.3644,       11.228,     7},
                    new double[] { 0.0155,      -1.4683,       14.556,     9.9},
                    new double[] { -0.032967,   -0.67423,      15.704,     10.8},
                    new double[] { -0.012573,   -0.40126,      11.78,      8},
                    new double[] { 0.0014544,   -0.65633,      15.839,     12.5},
                    new double[] { -0.0014448,  -0.32337,      11.649,     9},
                    new double[] { -0.0029327,  -0.29744,      13.833,     11.5},
                    new double[] { -0.0018426,  -0.13324,      11.545,     10},
                    new double[] { -0.0018347,  -0.079973,     15.206,     12.5},
                    new double[] { -0.00026973, -0.082987,     16.315,     12}
                };


            // Per-pump flow limit, compared with LiquidVolFlowRateCubMeters; the flow must be
            // strictly below it.
            double[] maxgpms = { 2.4, 3.6, 4.8, 7.2, 8, 10.5, 14.5, 18, 23, 27, 38, 60, 100 };

            for (int j = 0; j <= SiurbliaiPagrindiniai.GetLength(0) - 1; j++)
            {
                string pump = SiurbliaiPagrindiniai[j][indeksas];

                if (pump != string.Empty)
                {
                    int pumpIndex = Array.IndexOf(PumpNames, pump);
                    double maxVolFlow = maxgpms[pumpIndex];
                    string currPumpCode = PumpCodes[pumpIndex];

                    // Pump head at this flow from the quadratic, capped by the fourth coefficient.
                    double PumpMaxPressure1 = Math.Min((pumpCurves[pumpIndex][0]) * (Math.Pow(LiquidVolFlowRateCubMeters, 2)) + (pumpCurves[pumpIndex][1]) * LiquidVolFlowRateCubMeters + (pumpCurves[pumpIndex][2]), pumpCurves[pumpIndex][3]);
                    // Dividing by 9.80665 turns the kPa requirement into metres of water head, so
                    // it can be compared with the curve value.
                    double safetyOnPressureCoef = PumpMaxPressure1 - SecCircuitPD / 9.80665;

                    // All three must hold: flow under the limit, positive head, and head above the
                    // secondary circuit need.
                    if (LiquidVolFlowRateCubMeters < maxVolFlow && PumpMaxPressure1 > 0 && safetyOnPressureCoef > 0)
                    {
                        PumpCodeName = pump;
                        PumpCodeNameAlias = PumpNamesAlias[pumpIndex];
                        PumpFullCode = currPumpCode;
                        // Converts the head back to kPa. SafetyOnPressure is the kPa margin left
                        // over the secondary circuit drop.
                        PumpMaxPressure = PumpMaxPressure1 * 9.80665;
                        SafetyOnPressure = PumpMaxPressure - SecCircuitPD;
                        return;
                    }
                }
            }

            // Reached only when no main-table pump passed. It uses the same checks and outputs,
            // plus a warning.
            for (int j = 0; j <= SiurbliaiPapildomi.GetLength(0) - 1; j++)
            {
                string pump = SiurbliaiPapildomi[j][indeksas];

                if (pump != string.Empty)
                {
                    int pumpIndex = Array.IndexOf(PumpNames, pump);
                    double maxVolFlow = maxgpms[pumpIndex];

                    string currPumpCode = PumpCodes[pumpIndex];

                    double PumpMaxPressure1 = Math.Min(pumpCurves[pumpIndex][0] * Math.Pow(LiquidVolFlowRateCubMeters, 2) + pumpCurves[pumpIndex][1] * LiquidVolFlowRateCubMeters + pumpCurves[pumpIndex][2], pumpCurves[pumpIndex][3] );
                    double safetyOnPressureCoef = PumpMaxPressure1 - SecCircuitPD / 9.80665;

                    if (LiquidVolFlowRateCubMeters < maxVolFlow && PumpMaxPressure1 > 0 && safetyOnPressureCoef > 0)
                    {
                        PumpCodeName = pump;
                        PumpCodeNameAlias = PumpNamesAlias[pumpIndex];
                        PumpFullCode = currPumpCode;
                        PumpMaxPressure = PumpMaxPressure1 * 9.80665;
                        SafetyOnPressure = PumpMaxPressure - SecCircuitPD;
                        WarningMessage += "Selected PPU is not standard. For quotation please contact DORLANIA sales departament.";
                        return;
                    }
                }
            }
            // Reached only when neither table gave a fitting pump for this column.
            ErrorCode = 243;
        } //pumpAutoSelect

        /// <summary>
        /// Reads the embedded XML list on every call and takes the message text under the element
        /// named "code" followed by the number.
        /// </summary>
        private void SetErrorMessage(int errorCode)
        {
            Assembly asm = Assembly.GetExecutingAssembly();
            Stream stream = asm.GetManifestResourceStream("CalcCoil.errorlist.xml");
            StreamReader s = new StreamReader(stream);
            string response1 = s.ReadToEnd();
            XmlDocument XMLReply1 = new XmlDocument();
            XMLReply1.LoadXml(response1);

            // Expects root/codeN/message in the XML. A code with no element there makes an indexer
            // return null, and the InnerText read then throws.
            ErrorMessage = XMLReply1["root"]["code" + _errorCode]["message"].InnerText;
        }
    }
}

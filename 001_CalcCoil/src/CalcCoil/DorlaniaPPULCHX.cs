using System;
using System.Globalization;
using System.Linq;


namespace CalcCoil
{
    /// <summary>
    /// Sizes the pump and valve unit of a run-around loop (a supply coil and an exhaust coil on one
    /// fluid loop) in the constructor, as DorlaniaPPU does for a single coil, whose valve sizes,
    /// pumps, prices and error messages it uses. An early return after ErrorCode is set leaves the
    /// later outputs at their defaults.
    /// </summary>
    public class DorlaniaPPULCHX
    {
        // Holds the pump choice and the error code and message.
        private readonly DorlaniaPPU ppu = new DorlaniaPPU();

        #region output Properties

        /// <summary>0 is the three-way valve, 1 the frequency converter (no valve).</summary>
        public int OperationType { get; private set; }
        public bool WithCasing { get; private set; }
        public string InspSide { get; private set; }
        public double LiquidVolFlowRate { get; private set; }
        public double Kvs { get; private set; }
        public double FinalValvePD { get; private set; }
        public double Authority { get; private set; }
        public int ValveDN { get; private set; }
        public string ConnectionSize { get; private set; }
        public double SecCircuitPD { get { return ppu.SecCircuitPD; } }
        public string PumpCodeName { get { return ppu.PumpCodeName; } }
        public string PumpType { get { return ppu.PumpType; } }
        public int PumpDN { get; private set; }
        public double SafetyOnPressure { get { return ppu.SafetyOnPressure; } }
        public string PPUCode { get; private set; }
        public double PrimeCost { get; private set; }
        public string WarningMessage { get; private set; }
        public int ErrorCode { get { return ppu.ErrorCode; } }
        public string ErrorMessage { get { return ppu.ErrorMessage; } }
        #endregion

        /// <param name="flowOrCapacity">Loop flow in l/h.</param>
        /// <param name="pd1">Pressure drop of the supply coil's side of the loop, kPa.</param>
        /// <param name="pd2">Pressure drop of the exhaust coil's side of the loop, kPa.</param>
        /// <param name="withCasing">1 with casing, 0 without.</param>
        /// <param name="operationType">0 three-way valve, 1 frequency converter.</param>
        /// <param name="inspectSide">0 gives side "R", any other "L", as in DorlaniaPPU.</param>
        public DorlaniaPPULCHX(double flowOrCapacity, double pd1, double pd2, int withCasing, int operationType, int inspectSide)
        {
            OperationType = operationType;
            WithCasing = withCasing == 1;
            InspSide = (inspectSide == 0 ? "R" : "L");
            LiquidVolFlowRate = flowOrCapacity;

            if (flowOrCapacity <= 0 || pd1 < 0 || pd2 < 0)
            {
                ppu.ErrorCode = 246;
                return;
            }

            // l/h to m³/h, the unit of the Kv formula and the pump curves.
            double q = ppu.LiquidVolFlowRateCubMeters = 0.001 * flowOrCapacity;
            double[] kvs = DorlaniaPPU.KvsList;

            // The three-way valve bypasses the supply coil, so the flow it varies is that coil's: it
            // is sized and its authority reckoned against pd1, as DorlaniaPPU does against the coil
            // drop when no differential is given. The valve drop is (Q/Kvs)² bar, ×100 in kPa.
            Func<int, double> dp = i => Math.Pow(q / kvs[i], 2) * 100;
            Func<int, double> pv = i => dp(i) / (dp(i) + pd1);
            double kvDetermination = q / Math.Sqrt(0.01 * Math.Max(pd1, 10));
            int ind = Array.IndexOf(kvs, kvs.OrderBy(x => Math.Abs(x - kvDetermination)).First());

            // Of the nearest size and its two neighbours the authority closest to 0.5 wins (on a
            // tie the nearest, then the smaller). A valve outside 0.3 to 0.8 is stepped up a size.
            ind = new[] { ind, Math.Max(ind - 1, 0), Math.Min(ind + 1, kvs.Length - 1) }.OrderBy(i => Math.Abs(pv(i) - 0.5)).First();
            while (OperationType == 0 && (pv(ind) <= 0.3 || pv(ind) > 0.8))
            {
                if (ind == kvs.Length - 1)
                {
                    ppu.ErrorCode = 242;
                    return;
                }
                ind++;
            }

            // With the frequency converter there is no valve: the size only sets the pipework, the
            // connections and the pump column.
            Kvs = kvs[ind];
            FinalValvePD = dp(ind);
            Authority = pv(ind);
            ValveDN = DorlaniaPPU.DNlist[ind];
            ConnectionSize = DorlaniaPPU.ConnectSizes[ind];

            // The pump drives the whole loop: both coils, the open valve and DorlaniaPPU's fixed
            // 3 kPa for the unit's own pipework.
            ppu.SecCircuitPD = pd1 + pd2 + (OperationType == 0 ? FinalValvePD : 0) + 3;
            ppu.SiurblioSkaiciavimas(ind);
            if (ErrorCode != 0)
                return;

            WarningMessage = (Kvs > 40 ? "Selected product (Kvs > 40) currently is not produced. " + ppu.WarningMessage : ppu.WarningMessage);
            // The pump name carries its DN after the letters: Y15104 is DN 15, STD801012 DN 80.
            PumpDN = int.Parse(new string(PumpCodeName.SkipWhile(char.IsLetter).Take(2).ToArray()));

            string kvsText = Kvs.ToString(CultureInfo.InvariantCulture);
            PPUCode = "PPU-LCHX-" + (OperationType == 0 ? "3" : "F") + InspSide + "-" + ValveDN + "-" + (OperationType == 0 ? kvsText + "-" : "") + ppu.PumpCodeNameAlias + (WithCasing ? "-C" : "");

            // LCHX units have no price rows of their own: the price is that of DorlaniaPPU's heating
            // unit with the same size, valve and pump, and 0 when it has none.
            int indPPU = Array.IndexOf(DorlaniaPPU.finalNames, "PPU-HW-3R-" + ValveDN + "-" + kvsText + "-" + ppu.PumpCodeNameAlias);
            if (indPPU >= 0)
                PrimeCost = DorlaniaPPU.finalPrices[indPPU];
        }
    }
}

using System;
using System.Globalization;
using System.Linq;
using CalcCoil;
using Xunit;
using Steps = CalcCoil.CommonCoilCalculation.RefrigerantStepsConfiguration;

// The calculators of 001 as the windows call them: constructor, then Calculation. The coils are
// 600 × 1000 mm finned (overall sizes are not used, so the flanges and headers do not move the
// face), 3000 m³/h, fin pitch 2.4 unless said. The checks work from the inputs with textbook
// values: the air side from h = 1.006·t + W·(2501 + 1.86·t)/1000 and Magnus' saturation pressure,
// the water side from cp = 4.19 kJ/(kg·K) and ρ ≈ 1000 − 0.0046·(t − 4)² kg/m³.
public class CalcCoilTests
{
    internal const int P = 101325;

    // WaterCoil.calculate_Click: height, its type, length, its type, fin pitch, hold, m³/h, air in
    // t/RH, outlet value and type (0 °C, 1 kW, 2 rows), water in, water out value and type (0 °C,
    // 1 l/h), preferred kPa, circuits, connection (0 auto), geometry, coil type, flange, connection
    // length, freeze sensor, casing depth, flow variant, fluid type, glycol %, three zeros, reserve,
    // reserve type, Pa, inspection side, foil.
    internal static DorlaniaWaterCoil Water(double tIn, double rh, double outValue, int outType, double wIn, double wOut,
        double pd = 20, int circuits = 0, double finPitch = 2.4, double air = 3000, double connection = 0, int geometry = 0,
        int coilType = 0, int fluid = 0, double glycol = 0, int heightType = 1, int lengthType = 1, int inspection = 0, int finPitchType = 1)
        => new DorlaniaWaterCoil(600, heightType, 1000, lengthType, finPitch, finPitchType, air, tIn, rh, outValue, outType, wIn, wOut, 0,
            pd, circuits, connection, geometry, coilType, 40, 150, false, 0, 0, fluid, glycol, 0, 0, 0, 0, 0, P, inspection, 0);

    internal static DorlaniaWaterCoil Calculated(DorlaniaWaterCoil k) { if (k.ErrorCode == 0) k.Calculation(k); return k; }

    // EvaporatorCoil / CondenserCoil windows (fields of EvaporatorSaver / CondenserSaver): sizes,
    // fin pitch, hold, air, outlet, the refrigerant temperatures, kPa, circuits, steps and their
    // capacities, geometry, coil type, flange, connection length, casing depth, flow variant,
    // refrigerant (0 = R410A), three zeros, reserve, its type, Pa, inspection side, foil.
    internal static DorlaniaEvaporatorCoil Evaporator(double tIn = 27, double air = 3000, double outValue = 16, int outType = 0,
        double evaporating = 7, Steps steps = Steps.OneStep, double[] stepCapacities = null, int circuits = 0)
    {
        var k = new DorlaniaEvaporatorCoil(600, 1, 1000, 1, 2.4, 1, air, tIn, 50, outValue, outType, evaporating, 45, 5, 5, circuits == 0 ? 30 : 0, circuits,
            steps, stepCapacities, 0, 0, 40, 150, 0, 0, 0, 0, 0, 0, 0, 0, P, 0, 0);
        if (k.ErrorCode == 0) k.Calculation(k);
        return k;
    }

    internal static DorlaniaCondenserCoil Condenser(double tIn = 30, double air = 3000, double outValue = 40, int outType = 0,
        int height = 600, Steps steps = Steps.OneStep, double[] stepCapacities = null, int circuits = 0)
    {
        var k = new DorlaniaCondenserCoil(height, 1, 1000, 1, 2.4, 1, air, tIn, 40, outValue, outType, 48, 5, 70, circuits == 0 ? 30 : 0, circuits,
            steps, stepCapacities, 0, 0, 40, 150, 0, 0, 0, 0, 0, 0, 0, 0, P, 0, 0);
        if (k.ErrorCode == 0) k.Calculation(k);
        return k;
    }

    // DorlaniaTubeBankCoil as its window builds it (no fin pitch: the tube bank has none), calculated.
    internal static DorlaniaTubeBankCoil TubeBank(double tIn, double outValue, double wIn, double wOut, double air = 3000, int outType = 0)
    {
        var k = new DorlaniaTubeBankCoil(600, 1, 1000, 1, air, tIn, 50, outValue, outType, wIn, wOut, 0, 20, 0, 0, 0, 0, 40, 150, false, 0, 0, 0, 0, 0, 0, 0, 0, 0, P, 0, 0);
        k.Calculation(k);
        return k;
    }

    static double HumidityRatio(double t, double rh) // g/kg
    {
        double pw = 0.01 * rh * 610.94 * Math.Exp(17.625 * t / (t + 243.04));
        return 621.945 * pw / (P - pw);
    }

    static double Enthalpy(double t, double w) => 1.006 * t + 0.001 * w * (2501 + 1.86 * t);

    static double AirMass(double m3h) => m3h * 1.2 / 3600;

    static double WaterKw(double litresPerHour, double tIn, double tOut)
    {
        double tm = 0.5 * (tIn + tOut);
        return litresPerHour / 3.6e6 * (1000 - 0.0046 * (tm - 4) * (tm - 4)) * 4.19 * Math.Abs(tIn - tOut);
    }

    static void Near(double expected, double actual, double relative)
        => Assert.InRange(actual, expected - relative * Math.Abs(expected), expected + relative * Math.Abs(expected));

    static void Between(double value, double a, double b) => Assert.InRange(value, Math.Min(a, b), Math.Max(a, b));

    // A built coil: error 0, its circuits one of the serpentines of its rows and tubes, the air
    // and water sides carrying the duty, and the leaving air between the air and water inlets.
    static void AssertWaterCoil(DorlaniaWaterCoil k, double airM3h)
    {
        Assert.Equal(0, k.ErrorCode);
        Assert.Contains(k.CircuitsNumber, CommonCoilCalculation.hydraulicCircuits(k.RowsNumber, k.TubesNumberPerHeight));
        double wIn = HumidityRatio(k.AirInT, k.AirInRh);
        double wOut = k.koiloRezimas == CommonCoilCalculation.KoiloRezimas.HW ? wIn : k.HumRatioOut;
        Near(k.totalCapacity, AirMass(airM3h) * Math.Abs(Enthalpy(k.AirInT, wIn) - Enthalpy(k.AirOutT, wOut)), 0.03);
        Near(k.totalCapacity, WaterKw(k.WaterFlowRate, k.WaterInT, k.WaterOutT), 0.03);
        Between(k.AirOutT, k.AirInT, k.WaterInT);
    }

    [Fact]
    public void WaterCoilHeatingReachesTheLeavingAirWithinThePressureDrop()
    {
        var k = Calculated(Water(-10, 50, 25, 0, 80, 60));
        AssertWaterCoil(k, 3000);
        Assert.Equal(CommonCoilCalculation.KoiloRezimas.HW, k.koiloRezimas);
        Assert.Equal(25, k.AirOutT, 6);
        Assert.Equal(0, k.CondensateFlowRate);
        Assert.InRange(k.ReserveOnCapacity, 0, 1000);
        Assert.InRange(k.TotalCoilPd, 0.1, 1.15 * 20);
        Assert.Matches($@"^HW-G10-{k.RowsNumber:00}R-1000-0600-\d{{3}}-1×{k.CircuitsNumber:00}C-24F-M1-C40-IS1-XX-1×R[½¾1-4]+/1×R", k.coilNomenclature);
        // A typed 3½" connection is two R2½ headers.
        Assert.EndsWith("-2×R2½/2×R2½", Calculated(Water(-10, 50, 25, 0, 80, 60, connection: 3.5)).coilNomenclature);
    }

    [Fact]
    public void WaterCoilCoolingDehumidifiesAndCarriesTheLatentDuty()
    {
        var k = Calculated(Water(28, 50, 16, 0, 7, 12, pd: 30));
        AssertWaterCoil(k, 3000);
        Assert.Equal(CommonCoilCalculation.KoiloRezimas.CW, k.koiloRezimas);
        Assert.Equal(16, k.AirOutT, 6);
        Assert.InRange(k.HumRatioOut, 0, HumidityRatio(28, 50) - 1);
        Assert.InRange(k.AirOutRh, 50, 100);
        Near(k.CondensateFlowRate, AirMass(3000) * (HumidityRatio(28, 50) - k.HumRatioOut) * 3.6, 0.03);
        Assert.InRange(k.shr, 0.5, 0.9);
        Assert.InRange(k.TotalCoilPd, 0.1, 1.15 * 30);
        Assert.StartsWith($"CW-G10-{k.RowsNumber:00}R-1000-0600-", k.coilNomenclature);
    }

    [Fact]
    public void TubeBankHeatsOnBareTubes()
    {
        var k = TubeBank(-10, 10, 80, 60);
        Assert.Equal(0, k.ErrorCode);
        Assert.Equal(10, k.AirOutT, 6);
        double wIn = HumidityRatio(-10, 50);
        Near(k.totalCapacity, AirMass(3000) * (Enthalpy(10, wIn) - Enthalpy(-10, wIn)), 0.03);
        Near(k.totalCapacity, WaterKw(k.WaterFlowRate, 80, 60), 0.03);
        Assert.InRange(k.RowsNumber, 1, 12);
        Assert.StartsWith($"HW-G1X-{k.RowsNumber:00}R-1000-0600-", k.coilNomenclature);
    }

    [Fact]
    public void TubeBankInRowsModeHeatsAsFarAsTheTypedRowsGo()
    {
        // Rows mode (type 2): twelve rows heat further than eight and still leave the air well
        // below the 80 °C water.
        DorlaniaTubeBankCoil eight = TubeBank(-10, 8, 80, 60, outType: 2), twelve = TubeBank(-10, 12, 80, 60, outType: 2);
        Assert.Equal((0, 0, 8, 12), (eight.ErrorCode, twelve.ErrorCode, eight.RowsNumber, twelve.RowsNumber));
        Assert.InRange(twelve.AirOutT, eight.AirOutT + 1, 60);
    }

    [Fact]
    public void ChangeOverSharesOneGeometryThatMeetsBothDuties()
    {
        // ChangeOver.calculate_Click: the same size, fin pitch and kPa for both, heater first.
        var heater = Water(-10, 50, 25, 0, 80, 60);
        var cooler = Water(28, 50, 16, 0, 7, 12);
        var co = new DorlaniaChangeOverCoil(heater, cooler);
        co.Calculation();
        DorlaniaWaterCoil h = co.HeaterOutputCoil, c = co.CoolerOutputCoil;
        AssertWaterCoil(h, 3000);
        AssertWaterCoil(c, 3000);
        Assert.Equal((h.RowsNumber, h.CircuitsNumber, h.ConnectionSize, h.FinnedHeight, h.FinnedLength),
            (c.RowsNumber, c.CircuitsNumber, c.ConnectionSize, c.FinnedHeight, c.FinnedLength));
        Assert.InRange(h.RowsNumber, Math.Max(heater.RowsNumber, cooler.RowsNumber), 12);
        Assert.Equal(25, h.AirOutT, 6);
        Assert.Equal(16, c.AirOutT, 6);
        Assert.InRange(h.ReserveOnCapacity, 0, 1000);
        Assert.InRange(c.ReserveOnCapacity, 0, 1000);
    }

    [Fact]
    public void ChangeOverAddsARowWhenTheSharedGeometryFallsShortOfACapacity()
    {
        // Capacity mode: the cooler (2 rows, 5 circuits) has to take the heater's 10 circuits and
        // then falls short of 10 kW, so the pair needs a third row.
        var heater = Water(-10, 50, 30, 1, 60, 50, pd: 50);
        var cooler = Water(28, 50, 10, 1, 7, 12, pd: 50);
        var co = new DorlaniaChangeOverCoil(heater, cooler);
        co.Calculation();
        DorlaniaWaterCoil h = co.HeaterOutputCoil, c = co.CoolerOutputCoil;
        Assert.Equal((0, 0), (h.ErrorCode, c.ErrorCode));
        Assert.Equal((2, 2), (heater.RowsNumber, cooler.RowsNumber));
        Assert.Equal(3, h.RowsNumber);
        Assert.Equal((h.RowsNumber, h.CircuitsNumber), (c.RowsNumber, c.CircuitsNumber));
        Assert.InRange(h.MaxCapacityByTemperatures, 30, 1000);
        Assert.InRange(c.MaxCapacityByTemperatures, 10, 1000);
    }

    [Fact]
    public void RunAroundByRowsMovesTheSameDutyFromExhaustToSupplyAroundOneLoop()
    {
        // RunAround.calculate_Click in "Number of rows": 4 rows, 10 circuits (one of the offered
        // serpentines), loop temperature and flow left to the calculator, ethylene glycol 30 %
        // (fluid index 1 + 1).
        var rc = new RunAroundCalculator(600, 600, 1, 1000, 1000, 1, 2.4, 2.4, 1, 3000, 3000, -5, 22, 80, 40, 4, 4, 2, 0, 0, 0, 0,
            0, 0, 10, 10, 0, 0, 0, 0, 0, 0, 0, 0, 0, 2, 30, 0, 0, 0, P, 0, 0, 0, 0);
        DorlaniaWaterCoil s = rc.supplyCoil, e = rc.exhaustCoil;
        Assert.Equal((0, 0), (s.ErrorCode, e.ErrorCode));
        Assert.Equal((4, 4, 10, 10), (s.RowsNumber, e.RowsNumber, s.CircuitsNumber, e.CircuitsNumber));
        Assert.Equal(CommonCoilCalculation.KoiloRezimas.HW, s.koiloRezimas);
        Assert.Equal(CommonCoilCalculation.KoiloRezimas.CW, e.koiloRezimas);
        Assert.Equal((s.WaterInT, s.WaterOutT, s.WaterFlowRate), (e.WaterOutT, e.WaterInT, e.WaterFlowRate));
        Between(s.WaterInT, -5, 22);
        Between(s.WaterOutT, -5, 22);
        Assert.InRange(s.AirOutT, -4, e.AirOutT);
        Assert.InRange(e.AirOutT, s.AirOutT, 21);
        Near(s.totalCapacity, e.totalCapacity, 0.01);
        double w = HumidityRatio(-5, 80);
        Near(s.totalCapacity, AirMass(3000) * (Enthalpy(s.AirOutT, w) - Enthalpy(-5, w)), 0.03);
    }

    [Fact]
    public void EvaporatorCoolsTheAirWithTheRefrigerantsDuty()
    {
        var k = Evaporator();
        Assert.Equal(0, k.ErrorCode);
        Assert.Equal(CommonCoilCalculation.KoiloRezimas.DX, k.koiloRezimas);
        Assert.Equal(16, k.AirOutT, 3);
        Assert.Contains(k.CircuitsNumber, CommonCoilCalculation.hydraulicCircuits(k.RowsNumber, k.TubesNumberPerHeight));
        Near(k.totalCapacity, AirMass(3000) * (Enthalpy(27, HumidityRatio(27, 50)) - Enthalpy(16, k.HumRatioOut)), 0.03);
        Near(k.totalCapacity, k.RefrigerantFlowRate * (k.RefrCycle.Point61.Enthalpy - k.RefrCycle.Point5.Enthalpy), 0.01);
        Assert.Equal(7 + 5, k.RefrCycle.Point61.Temperature, 1);
        Assert.InRange(k.CondensateFlowRate, 0.1, 100);
        Assert.InRange(k.TotalCoilPd, 0.01, 1.15 * 30);
        Assert.StartsWith($"DX-G10-{k.RowsNumber:00}R-1000-0600-", k.coilNomenclature);
    }

    [Fact]
    public void EvaporatorCoolsAirBelowFreezing()
    {
        // A cold room: 2 °C / 50 % air on a −10 °C evaporator, to a typed outlet of −3 °C and of
        // −2.2 °C at 1000 m³/h, and with a typed 6 kW. The outlet is the air's, below zero.
        double w = HumidityRatio(2, 50);
        foreach (var (k, air) in new[] { (Evaporator(tIn: 2, outValue: -3, evaporating: -10), 3000.0),
                                         (Evaporator(tIn: 2, air: 1000, outValue: -2.2, evaporating: -10), 1000),
                                         (Evaporator(tIn: 2, outValue: 6, outType: 1, evaporating: -10), 3000) })
        {
            Assert.Equal(0, k.ErrorCode);
            Assert.InRange(k.AirOutT, -9.9, -1);
            Near(k.totalCapacity, AirMass(air) * (Enthalpy(2, w) - Enthalpy(k.AirOutT, k.HumRatioOut)), 0.03);
        }
    }

    [Fact]
    public void EachStepsDistributorIsSizedForItsOwnCircuits()
    {
        // 900 mm, two steps of 17 kW: 7 and 8 circuits, the first step's header resized. Up to
        // 7 circuits a step's distributor is 30 mm; 8 give 8·9/3.14 + 8.
        var k = new DorlaniaEvaporatorCoil(900, 1, 1000, 1, 2.4, 1, 4500, 27, 50, 34, 1, 7, 45, 5, 5, 30, 0,
            Steps.TwoStepsIL, new double[] { 17, 17, 0, 0, 0, 0 }, 0, 0, 40, 150, 0, 0, 0, 0, 0, 0, 0, 0, P, 0, 0);
        k.Calculation(k);
        Assert.Equal((0, 7, 8), (k.ErrorCode, k.circuitsPerSteps[0], k.circuitsPerSteps[1]));
        var diameters = (double[])typeof(DorlaniaEvaporatorCoil).GetField("distributorDiam", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(k);
        Assert.Equal(new[] { 30, 8 * 9 / 3.14 + 8 }, diameters.Take(2));
    }

    [Fact]
    public void EvaporatorsDistributorCodeIsAcceptedByFactoryReport()
    {
        // Two steps: "count×D<inlet>-<passage>-<circuits>-<capillary>" blocks that FactoryReport
        // matches against the nomenclature's steps and circuits (it is internal in ZendeNia).
        var k = Evaporator(outValue: 17, outType: 1, steps: Steps.TwoStepsIL);
        Assert.Equal(0, k.ErrorCode);
        Assert.Matches(@"^\d×D(12|58|34|78|118)-\d+-\d+-(316|14)(_\d×D(12|58|34|78|118)-\d+-\d+-(316|14))*$", k.DistributorCode);
        Assert.Equal(string.Empty, RalneTecTests.FactoryReportError(k.coilNomenclature, k.StepsConfiguration, k.ConnectionLength, k.DistributorCode));
    }

    [Fact]
    public void EvaporatorInRowsModeGivesWhatTheTypedRowsGive()
    {
        var k = Evaporator(outValue: 4, outType: 2);
        Assert.Equal(0, k.ErrorCode);
        Assert.Equal(4, k.RowsNumber);
        Assert.InRange(k.ReserveOnCapacity, -0.5, 0.5);
        Assert.InRange(k.AirOutT, 7, 27);
        Near(k.totalCapacity, AirMass(3000) * (Enthalpy(27, HumidityRatio(27, 50)) - Enthalpy(k.AirOutT, k.HumRatioOut)), 0.03);
        // A typed circuit count is the one the code, price and weight are for.
        k = Evaporator(outValue: 4, outType: 2, circuits: 8);
        Assert.Equal((0, 4, 8), (k.ErrorCode, k.RowsNumber, k.CircuitsNumber));
        Assert.Matches("^DX-G10-04R-1000-0600-\\d{3}-1×8C-", k.coilNomenclature);
    }

    [Fact]
    public void CondenserInRowsModeCarriesWhatTheTypedRowsGive()
    {
        // Rows 3 and 6 circuits typed: the duty is what they give, and air and refrigerant agree on it.
        var k = Condenser(outValue: 3, outType: 2, circuits: 6);
        Assert.Equal(0, k.ErrorCode);
        Assert.InRange(k.ReserveOnCapacity, -0.5, 0.5);
        Assert.InRange(k.AirOutT, 31, 47.5);
        double w = HumidityRatio(30, 40);
        Near(k.totalCapacity, AirMass(3000) * (Enthalpy(k.AirOutT, w) - Enthalpy(30, w)), 0.03);
        Near(k.totalCapacity, k.RefrigerantFlowRate * (k.RefrCycle.Point23.Enthalpy - k.RefrCycle.Point4.Enthalpy), 0.01);
        Assert.InRange(k.TotalCoilPd, 0.01, 100);
        Assert.Matches("^CD-G10-03R-1000-0600-\\d{3}-1×6C-", k.coilNomenclature);
    }

    [Fact]
    public void CondenserShortOfCircuitsNeedsTheSurfaceItsRowsGive()
    {
        // 40 kW on 550 mm wants 11 circuits, more than its rows offer: the largest count is
        // taken, and the surface needed stays that of the duty with the rows' own reserve.
        var k = Condenser(air: 8800, outValue: 40, outType: 1, height: 550);
        Assert.Equal(0, k.ErrorCode);
        Assert.True(k.CircuitsNumber < CommonCoilCalculation.GetCondenserMinCircNumber(40, 0));
        Assert.InRange(k.SurfaceNeeded, 0.5 * k.TotalSurfaceArea, k.TotalSurfaceArea);
    }

    [Fact]
    public void CondenserHeatsTheAirWithTheRefrigerantsDuty()
    {
        var k = Condenser();
        Assert.Equal(0, k.ErrorCode);
        Assert.Equal(CommonCoilCalculation.KoiloRezimas.CD, k.koiloRezimas);
        Assert.Equal(40, k.AirOutT, 3);
        Assert.Contains(k.CircuitsNumber, CommonCoilCalculation.hydraulicCircuits(k.RowsNumber, k.TubesNumberPerHeight));
        double w = HumidityRatio(30, 40);
        Near(k.totalCapacity, AirMass(3000) * (Enthalpy(40, w) - Enthalpy(30, w)), 0.03);
        Near(k.totalCapacity, k.RefrigerantFlowRate * (k.RefrCycle.Point23.Enthalpy - k.RefrCycle.Point4.Enthalpy), 0.01);
        Assert.Equal(48 - 5, k.RefrCycle.Point4.Temperature, 0);
        Assert.InRange(k.TotalCoilPd, 0.01, 1.15 * 30);
        Assert.StartsWith($"CD-G10-{k.RowsNumber:00}R-1000-0600-", k.coilNomenclature);
    }

    [Fact]
    public void PpuSizesTheValveForTheFlowAndItsCapacity()
    {
        // ppuwindow: flow or capacity, its type (0 l/h), water in/out, coil kPa, no main pump
        // (pressure, distance, losses 0), fluid, glycol, valve type, inspection side.
        var p = new DorlaniaPPU(2000, 0, 80, 60, 20, 0, 0, 0, 0, 0, 1, 0);
        Assert.Equal(0, p.ErrorCode);
        Near(WaterKw(2000, 80, 60), p.TotalCapacity, 0.02);
        Assert.InRange(p.Authority, 0.3, 0.8);
        Assert.Equal(Math.Pow(2.0 / p.Kvs, 2) * 100, p.FinalValvePD, 6);
        Assert.Equal(p.FinalValvePD / (p.FinalValvePD + 20), p.Authority, 6);
        Assert.Matches($@"^PPU-HW-3R-\d+-{p.Kvs.ToString(CultureInfo.InvariantCulture)}-W\d$", p.PPUCode);
        Assert.Equal(23, p.SecCircuitPD, 6);

        // The same duty given in kW comes back as the same flow.
        var q = new DorlaniaPPU(p.TotalCapacity, 1, 80, 60, 20, 0, 0, 0, 0, 0, 1, 0);
        Assert.Equal(0, q.ErrorCode);
        Assert.Equal(2000, q.LiquidVolFlowRate, 6);
        Assert.Equal(p.PPUCode, q.PPUCode);
    }

    [Fact]
    public void ProductNomenclatureRatesTheCatalogueCoilAtItsRowsAndCircuits()
    {
        // DorlaniaProduct.calculate_Click with a catalogue record: 600 × 1000, fin pitch 20 (× 0.1),
        // 10 circuits, 2 rows, R¾ connections, G1, M1, flange 40, no freeze sensor, depth 0, IS1.
        var n = new DorlaniaProductNomenclature(600, 1000, Math.Round(20 * 0.1, 1), 3000, -10, 50, 25, 0, 80, 60, 0,
            10, 2, 0.75, 0, 0, 40, 150, false, 0, 0, 0, 0, 0, 0, 0, 0d, 0, P, 0, 0);
        var k = n.ac;
        AssertWaterCoil(k, 3000);
        Assert.Equal((2, 10, 0.75), (k.RowsNumber, k.CircuitsNumber, k.ConnectionSize));
        Assert.InRange(k.ReserveOnCapacity, 0, 1000);
        Assert.Matches(@"^HW-G10-02R-1000-0600-\d{3}-1×10C-20F-M1-C40-IS1-XX-1×R¾/1×R¾$", k.coilNomenclature);
    }

    [Fact]
    public void InputsOutsideTheTablesAreRefusedBeforeCalculating()
    {
        void Refused(int code, DorlaniaWaterCoil k)
        {
            Assert.Equal(code, k.ErrorCode);
            Assert.False(string.IsNullOrEmpty(k.ErrorMessage));
        }
        Refused(203, Water(-10, 50, 25, 0, 80, 60, finPitch: 2.5));
        Refused(201, Water(-10, 50, 25, 0, 80, 60, heightType: 2));
        Refused(202, Water(-10, 50, 25, 0, 80, 60, lengthType: 2));
        Refused(204, Water(-10, 50, 25, 0, 80, 60, finPitchType: 2));
        Refused(205, Water(-10, 50, 25, 3, 80, 60));
        Refused(207, Water(-10, 50, 25, 0, 80, 60, connection: 0.6));
        Refused(214, Water(-10, 50, 25, 0, 80, 60, fluid: 5, glycol: 30));
        Refused(216, Water(-10, 50, 25, 0, 80, 60, fluid: 2, glycol: 70));
        Refused(238, Water(-10, 50, 25, 0, 80, 78));
        Refused(222, Water(-10, 50, 25, 0, 80, 60, coilType: 3, inspection: 1));
        Refused(223, Water(-10, 50, 25, 0, 80, 60, coilType: 1, inspection: 2));
        // The refrigerant coils take the same fin pitch table.
        Assert.Equal(203, new DorlaniaEvaporatorCoil(600, 1, 1000, 1, 2.5, 1, 3000, 27, 50, 16, 0, 7, 45, 5, 5, 30, 0).ErrorCode);
        Assert.Equal(203, new DorlaniaCondenserCoil(600, 1, 1000, 1, 2.5, 1, 3000, 30, 40, 40, 0, 48, 5, 70, 30, 0).ErrorCode);
    }

    [Fact]
    public void AirFasterThan5MetresPerSecondIsRefused()
    {
        // 12000 m³/h through 0.6 m² is about 5.6 m/s. The tube bank and the refrigerant coils look
        // at the velocity after sizing, so their duties are small enough to size.
        Assert.Equal(217, Calculated(Water(20, 50, 35, 0, 80, 60, air: 12000)).ErrorCode);
        Assert.Equal(217, TubeBank(20, 23, 80, 60, air: 12000).ErrorCode);
        Assert.Equal(217, Evaporator(air: 12000, outValue: 25).ErrorCode);
        Assert.Equal(217, Condenser(air: 12000, outValue: 32).ErrorCode);
    }

    [Fact]
    public void TemperaturesOnTheWrongSideAreRefused()
    {
        Assert.Equal(208, Calculated(Water(80, 50, 25, 0, 80, 60)).ErrorCode);
        Assert.Equal(209, Calculated(Water(-10, 50, -20, 0, 80, 60)).ErrorCode);
        Assert.Equal(210, Calculated(Water(28, 50, 30, 0, 7, 12)).ErrorCode);
        Assert.Equal(211, Calculated(Water(-10, 50, 25, 0, 80, 90)).ErrorCode);
        Assert.Equal(212, Calculated(Water(28, 50, 16, 0, 7, 2)).ErrorCode);
        Assert.Equal(230, TubeBank(28, 16, 7, 12).ErrorCode);
        Assert.Equal(234, Evaporator(tIn: 5).ErrorCode);
        Assert.Equal(231, Condenser(tIn: 50, outValue: 55).ErrorCode);
        Assert.Equal(235, Condenser(outValue: 25).ErrorCode);
    }

    [Fact]
    public void TooFewCircuitsForTheFluidVelocityAreRefused()
    {
        // Rows mode with a typed circuit count: one circuit would carry 2000 l/h at several m/s.
        Assert.Equal(239, Calculated(Water(-10, 50, 2, 2, 80, 60, circuits: 1)).ErrorCode);
        Assert.Equal(232, Calculated(Water(-10, 50, 2, 2, 80, 60, circuits: 1, geometry: 1)).ErrorCode);
    }

    [Fact]
    public void FluidLimitsAreRefused()
    {
        // Plain water and 10 % ethylene glycol freeze at −5 °C; 40 % does not.
        Assert.Equal(229, Water(25, 50, 10, 0, -5, -1).ErrorCode);
        Assert.Equal(229, Water(25, 50, 10, 0, -5, -1, fluid: 2, glycol: 10).ErrorCode);
        Assert.Equal(0, Water(25, 50, 10, 0, -5, -1, fluid: 2, glycol: 40).ErrorCode);
        // 6200 l/h through an R½ header is faster than 2 m/s.
        Assert.Equal(224, Calculated(Water(-10, 50, 25, 0, 80, 75, connection: 0.5)).ErrorCode);
        // Air heated to 79.5 °C by 80/60 water needs more than 12 rows.
        Assert.Equal(228, Calculated(Water(-10, 50, 79.5, 0, 80, 60)).ErrorCode);
    }

    [Fact]
    public void InRowsModeTheCapacityIsWhatTheRowsGive()
    {
        // Heating, wet cooling and dry cooling (the surface above the 7.8 °C dew point of
        // 22 °C / 40 %): the reported duty is the rows' own maximum.
        foreach (var k in new[] { Water(-10, 50, 2, 2, 80, 60, circuits: 10), Water(28, 50, 4, 2, 7, 12, circuits: 10),
                                  Water(22, 40, 4, 2, 10, 17, circuits: 10) })
        {
            Calculated(k);
            AssertWaterCoil(k, 3000);
            Assert.InRange(k.ReserveOnCapacity, -0.5, 0.5);
            Assert.InRange(k.WaterVelocity, 0.1, 2.5);
        }
    }

    [Fact]
    public void RefrigerantStepsMustAddUpAndFitTheCircuits()
    {
        Assert.Equal(237, Evaporator(outValue: 17, outType: 1, steps: Steps.TwoStepsIL, stepCapacities: new double[] { 8, 8, 0, 0, 0, 0 }).ErrorCode);
        Assert.Equal(237, Condenser(outValue: 10, outType: 1, steps: Steps.TwoStepsIL, stepCapacities: new double[] { 5, 4, 0, 0, 0, 0 }).ErrorCode);
        // 1.1 + 2.2 is 3.3000000000000003 in doubles: the steps do add up to 3.3.
        Assert.Equal(0, Condenser(outValue: 3.3, outType: 1, steps: Steps.TwoStepsIL, stepCapacities: new double[] { 1.1, 2.2, 0, 0, 0, 0 }).ErrorCode);

        // Six steps want 12 circuits, but 300 mm (10 tubes) offers at most 10: the condenser
        // still ends on a serpentine its rows and tubes can take, with every step fed.
        var k = Condenser(height: 300, steps: Steps.SixStepsMC);
        Assert.Equal(0, k.ErrorCode);
        Assert.Contains(k.CircuitsNumber, CommonCoilCalculation.hydraulicCircuits(k.RowsNumber, k.TubesNumberPerHeight));
        // The product code lists the steps as count × circuits, e.g. 2×1C_4×2C.
        var groups = System.Text.RegularExpressions.Regex.Match(k.coilNomenclature, @"-((\d+)×(\d+)C(_(\d+)×(\d+)C)*)-24F-").Groups[1].Value
            .Split('_').Select(g => g.TrimEnd('C').Split('×').Select(int.Parse).ToArray()).ToArray();
        Assert.Equal(6, groups.Sum(g => g[0]));
        Assert.Equal(k.CircuitsNumber, groups.Sum(g => g[0] * g[1]));
        Assert.InRange(k.TotalCoilPd, 0.001, 1.15 * 30);
    }

    [Fact]
    public void PpuRefusesPressuresItCannotWorkWith()
    {
        Assert.Equal(241, new DorlaniaPPU(2000, 0, 80, 60, 20, 5, 0, 0).ErrorCode);
        Assert.Equal(244, new DorlaniaPPU(2000, 0, 80, 60, 20, 40, 10, -100).ErrorCode);
        Assert.Equal(244, new DorlaniaPPU(2000, 0, 80, 60, 20, 40, 10, 5000).ErrorCode);
        Assert.Equal(216, new DorlaniaPPU(2000, 0, 80, 60, 20, 0, 0, 0, 2, 70).ErrorCode);
        Assert.Equal(242, new DorlaniaPPU(400000, 0, 80, 60, 20, 0, 0, 0).ErrorCode);
    }
}

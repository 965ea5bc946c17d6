using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using CalcCoil;
using RalneTec;
using RalneTec.Classes_etc;
using Xunit;
using static RalneTec.Units;

// The non-WPF code under ZendeNia's jobs. OperationBuffer is not here: its Undo and Redo reach the
// CircuitingTool window and its TubeHole controls through Application.Current, which cannot run
// without WPF.
public class RalneTecTests
{
    // FactoryReport as factoryReportGenerator_Click makes it (it is internal in ZendeNia): the
    // message it leaves when the nomenclature, steps or distributor code do not match its tables.
    internal static object FactoryReportError(string nomenclature, CommonCoilCalculation.RefrigerantStepsConfiguration steps,
        int connectionLength, string distributorCode)
    {
        Type factoryReport = typeof(WindowTypes).Assembly.GetType("RalneTec.Classes_etc.FactoryReport");
        object report = Activator.CreateInstance(factoryReport, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
            new object[] { nomenclature, steps, connectionLength, distributorCode }, null);
        return factoryReport.GetField("errorMessage").GetValue(report);
    }

    [Fact]
    public void EncryptDecrypt_GivesRegistrationTextsBack()
    {
        // RegisterWindow's key and texts: the profile file it writes (code, machine id, time, price
        // factor on their own lines), longer than the key, and a code starting with 'V', which
        // encrypts under the key's 'P' to U+0085, a character Trim() removes.
        const string key = "PROFILE-ENCRYPTION-KEY";
        string profile = string.Join(Environment.NewLine, "AB12C-34DEF", "BFEBFBFF000906EA-1A2B3C4D", "1700000000.123", "1,25");
        foreach (string plain in new[] { profile, "V1234-ABCDE" })
        {
            string encrypted = GlobVar.EncryptDecrypt(true, plain, key);
            Assert.NotEqual(plain, encrypted);
            Assert.Equal(plain, GlobVar.EncryptDecrypt(false, encrypted, key));
        }
    }

    [Fact]
    public void PsychroUnitConversions_RoundTripAndKnownValues()
    {
        // Every unit Psychro's lists offer comes back to the value it left.
        foreach (TemperatureDimensions u in Enum.GetValues(typeof(TemperatureDimensions)))
            Assert.Equal(25, Conversions.TempConvert(u, TemperatureDimensions.C, Conversions.TempConvert(TemperatureDimensions.C, u, 25)), 9);
        foreach (PressureDimensions u in Enum.GetValues(typeof(PressureDimensions)))
            Assert.Equal(101325, Conversions.PressConvert(u, PressureDimensions.Pa, Conversions.PressConvert(PressureDimensions.Pa, u, 101325)), 6);
        foreach (RelativeHumidityDimensions u in Enum.GetValues(typeof(RelativeHumidityDimensions)))
            Assert.Equal(0.5, Conversions.RelHumConvert(u, RelativeHumidityDimensions.ratio, Conversions.RelHumConvert(RelativeHumidityDimensions.ratio, u, 0.5)), 12);
        foreach (HumidityRatioDimensions u in Enum.GetValues(typeof(HumidityRatioDimensions)))
            Assert.Equal(0.0099, Conversions.HumRatioConvert(u, HumidityRatioDimensions.kgkg, Conversions.HumRatioConvert(HumidityRatioDimensions.kgkg, u, 0.0099)), 12);
        foreach (EnthalpyDimensions u in Enum.GetValues(typeof(EnthalpyDimensions)))
            Assert.Equal(50.3, Conversions.EnthalpyConvert(u, EnthalpyDimensions.kJkg, Conversions.EnthalpyConvert(EnthalpyDimensions.kJkg, u, 50.3)), 9);

        // One known value a unit: 25 °C in each temperature scale.
        var t25 = new (TemperatureDimensions, double)[] { (TemperatureDimensions.K, 298.15), (TemperatureDimensions.F, 77),
            (TemperatureDimensions.R, 536.67), (TemperatureDimensions.Rø, 20.625), (TemperatureDimensions.N, 8.25),
            (TemperatureDimensions.De, 112.5), (TemperatureDimensions.Ré, 20) };
        foreach (var (u, v) in t25)
            Assert.Equal(v, Conversions.TempConvert(TemperatureDimensions.C, u, 25), 9);
        // Psychro's pressure box in Pa to HAProps' kPa; its output in kPa back to the Pa shown.
        Assert.Equal(101.325, Conversions.PressConvert(PressureDimensions.Pa, PressureDimensions.kPa, 101325), 9);
        Assert.Equal(101325, Conversions.PressConvert(PressureDimensions.kPa, PressureDimensions.Pa, 101.325), 6);
        // A foot of mercury is twelve inches of it.
        Assert.Equal(12 * 3386.389, Conversions.PressConvert(PressureDimensions.ftHg, PressureDimensions.Pa, 1), 1);
        Assert.Equal(0.5, Conversions.RelHumConvert(RelativeHumidityDimensions.proc, RelativeHumidityDimensions.ratio, 50), 12);
        Assert.Equal(9.9, Conversions.HumRatioConvert(HumidityRatioDimensions.kgkg, HumidityRatioDimensions.gkg, 0.0099), 9);
        Assert.Equal(7000, Conversions.HumRatioConvert(HumidityRatioDimensions.kgkg, HumidityRatioDimensions.grainslb, 1), 3);
        Assert.Equal(1, Conversions.HumRatioConvert(HumidityRatioDimensions.kgkg, HumidityRatioDimensions.lblb, 1), 12);
        Assert.Equal(50300, Conversions.EnthalpyConvert(EnthalpyDimensions.kJkg, EnthalpyDimensions.Jkg, 50.3), 6);
        Assert.Equal(2.326, Conversions.EnthalpyConvert(EnthalpyDimensions.btulb, EnthalpyDimensions.kJkg, 1), 12);
        Assert.Equal(4.1868, Conversions.EnthalpyConvert(EnthalpyDimensions.calgm, EnthalpyDimensions.kJkg, 1), 12);
    }

    [Fact]
    public void HAProps_KnownAirState_InPsychrosOrderAndUnits()
    {
        // 25 °C, 50 %, 101.325 kPa as humAirProps passes them: K, ratio, kPa.
        double[] r = PsychroProps.HAProps("T", 298.15, "R", 0.5, "P", 101.325);

        Assert.Equal(12, r.Length);
        Assert.Equal(298.15, r[0], 6);                // dry bulb, K
        Assert.Equal(17.9 + 273.15, r[1], 1);         // wet bulb, K
        Assert.Equal(13.9 + 273.15, r[2], 1);         // dew point, K
        Assert.Equal(101.325, r[3], 6);               // pressure, kPa
        Assert.Equal(0.858, r[4], 3);                 // volume, m³/kg dry air
        Assert.Equal(0.5, r[5], 6);                   // relative humidity, 0..1
        Assert.Equal(0.00988, r[6], 5);               // humidity ratio, kg/kg
        Assert.Equal(50.3, r[7], 1);                  // enthalpy, kJ/kg
        Assert.InRange(r[8], 0.05, 0.25);             // entropy, kJ/(kg·K)
        Assert.Equal(1.024, r[9], 3);                 // specific heat, kJ/(kg·K)
        Assert.InRange(r[10], 1.80e-5, 1.88e-5);      // viscosity, Pa·s
        Assert.InRange(r[11], 2.50e-5, 2.65e-5);      // conductivity, kW/(m·K): Psychro shows 1000× it in W/(m·K)

        // SecondProp_SelectionChanged: the same state given by its dew point (Psychro's first
        // second property) has the same humidity.
        Assert.Equal(0.5, PsychroProps.HAProp("R", "T", 298.15, "D", r[2], "P", 101.325), 6);
        Assert.Equal(r[6], PsychroProps.HAProp("W", "T", 298.15, "D", r[2], "P", 101.325), 9);
    }

    [Fact]
    public void HAProps_UnsolvableStateWhileTypingIsNotANumber()
    {
        // Psychro recalculates on every keystroke: the "6" of an enthalpy of 60 kJ/kg at 30 °C
        // has no humid-air state, and neither has the "9" (Pa) of a new pressure of 98000.
        Assert.All(PsychroProps.HAProps("T", 303.15, "H", 6, "P", 101.325), v => Assert.False(double.IsFinite(v)));
        Assert.False(double.IsFinite(PsychroProps.HAProp("W", "T", 303.15, "R", 0.5, "P", 0.009)));
    }

    [Fact]
    public void FactoryReport_TakesTheCalculatedWaterCoilsNomenclature()
    {
        // A heating coil as WaterCoil.calculate_Click builds it (the window's default combos), then
        // FactoryReport as factoryReportGenerator_Click makes it. MakeReport, which builds the
        // material list, takes the WPF window and cannot run here.
        var awc = new DorlaniaWaterCoil(600, 0, 1000, 0, CommonCoilCalculation.FinPitches[4, 1], 0, 3000, -15, 80, 25, 0,
            80, 60, 0, 15, 0, 0, 0, 0, 0, 150, false, 0, 0, 0, 0, 0, 0, 0, 0, 0, 101325, 0, 0);
        awc.Calculation(awc);
        Assert.Equal(0, awc.ErrorCode);

        Assert.Equal(string.Empty, FactoryReportError(awc.coilNomenclature, CommonCoilCalculation.RefrigerantStepsConfiguration.OneStep, awc.ConnectionLength, ""));
    }

    [Fact]
    public void FactoryReportsCasingPartsKeepTheFinHeight()
    {
        // The casing as MakeReport builds and lists it: a 1020 mm fin height holds the "02" that
        // numbers the left side panel.
        var casing = (IEnumerable)Activator.CreateInstance(typeof(WindowTypes).Assembly.GetType("RalneTec.Classes_etc.Korpusas"), "G1", "C20", 100, 1000, 1020, 4);
        Assert.Equal(new object[] { "CK_S_2_100_1000_C1_01", "CK_38_2_100_B1_1020_02(4R)", "CK_38_2_100_B1_1020_03(4R)" },
            casing.Cast<object>().Where(p => p != null).Select(p => p.GetType().GetField("pavadinimas").GetValue(p)));
    }
}

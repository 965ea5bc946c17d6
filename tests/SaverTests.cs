using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml.Linq;
using RalneTec.Classes_etc;
using Xunit;

// Each project window's saver, written as its IssaugomFaila (or SaveBtn_Click) writes it, opened
// as StartWindow.ReadWindowsType opens it and read back as its NuskaitomFaila reads it.
public class SaverTests
{
    // Writes the saver with DataContractSerializer (Reversible's with its settings; PPU_LCHX's
    // NetDataContractSerializer, which .NET 10 lacks, writes the same elements plus z:Type
    // attributes), checks that the root's element wt names the window, and reads the saver back.
    static T RoundTrip<T>(T saveas, WindowTypes window, DataContractSerializerSettings settings = null)
    {
        settings ??= new DataContractSerializerSettings();
        string file = Path.GetTempFileName();
        try
        {
            using (Stream stream = File.Create(file))
            {
                new DataContractSerializer(saveas.GetType(), settings).WriteObject(stream, saveas);
            }
            Assert.Equal(window.ToString(), XDocument.Load(file).Root.Elements().First(el => el.Name.LocalName == "wt").Value);
            T saved;
            using (Stream stream = File.OpenRead(file))
            {
                saved = (T)new DataContractSerializer(typeof(T), settings).ReadObject(stream);
            }
            Assert.Equal(window, typeof(T).GetField("wt").GetValue(saved));
            return saved;
        }
        finally
        {
            File.Delete(file);
        }
    }

    // Every field comes back; texts never as null, as NuskaitomFaila calls Replace on them.
    static void AssertSameFields<T>(T expected, T actual)
    {
        foreach (FieldInfo f in typeof(T).GetFields())
        {
            if (f.FieldType == typeof(string[]))
                Assert.True(((string[])f.GetValue(expected)).SequenceEqual((string[])f.GetValue(actual)), f.Name);
            else
                Assert.True(Equals(f.GetValue(expected), f.GetValue(actual)), f.Name);
        }
    }

    // Gives every input field its own value, as a filled-in window would.
    static T Filled<T>(T saver)
    {
        int i = 1;
        foreach (FieldInfo f in typeof(T).GetFields())
        {
            if (f.FieldType == typeof(int)) f.SetValue(saver, i++);
            else if (f.FieldType == typeof(string)) f.SetValue(saver, "12,5" + i++);
            else if (f.FieldType == typeof(bool)) f.SetValue(saver, true);
        }
        return saver;
    }

    [Fact]
    public void WaterCoilProject_ReadsBackAsWaterCoilWroteIt()
    {
        // The arguments in IssaugomFaila's order: a filled-in window (decimal comma, every combo
        // moved), and a new one (index 0, unchecked, empty texts, -1 for the unselected flange and
        // hidden circuits combos) whose defaults DataContract leaves out of the file.
        var filled = new WaterCoilSaver(1, "1000", 1, "600", 1, 4, true, 1, 3, "15,5", 2, "101325", 1, "10", 2, "3000,5",
            "-15", "80", 2, "25", "80", 1, "60,5", 1, "30", 3, 1, 2, "150", 1, 1, "300", 1, 2, 2);
        var fresh = new WaterCoilSaver(0, "", 0, "", 0, 4, false, 0, -1, "", 0, "101325", 0, "0", 0, "",
            "", "", 0, "", "", 0, "", 0, "0", 0, 0, -1, "150", 1, 0, "", 0, 0, 0);

        foreach (var saveas in new[] { filled, fresh })
            AssertSameFields(saveas, RoundTrip(saveas, WindowTypes.wc));
    }

    [Fact]
    public void ChangeOverSaver_RoundTripsEveryInput()
    {
        var saveas = Filled(new ChangeOverSaver());
        AssertSameFields(saveas, RoundTrip(saveas, WindowTypes.co));
    }

    [Fact]
    public void RunAroundSaver_RoundTripsEveryInput()
    {
        var saveas = Filled(new RunAroundSaver());
        AssertSameFields(saveas, RoundTrip(saveas, WindowTypes.ra));
    }

    [Fact]
    public void Savers_RoundTripUntouchedInputs()
    {
        // Zero indices, unchecked boxes and empty texts, as in a new window; -1 for an empty combo.
        var co = new ChangeOverSaver { LengthValue = "", CircuitsValue = -1, Flange = -1 };
        var ra = new RunAroundSaver { LengthValueSupply = "", CircuitsValueSupply = -1, FlangeSupply = -1 };

        AssertSameFields(co, RoundTrip(co, WindowTypes.co));
        AssertSameFields(ra, RoundTrip(ra, WindowTypes.ra));
    }

    // A filled-in condenser or evaporator window: every combo on its own index, numbers as typed
    // (either separator), manual circuiting with four of six steps filled.
    static readonly string[] steps = { "10,5", "10.5", "7", "3", "", "" };

    [Fact]
    public void CondenserSaver_RoundTripsEveryInput()
    {
        var saveas = new CondenserSaver(1, "1200", 1, "600", 4, true, 1, 2, "30", "101325", 1, "10", 2, "1,2",
            "25", "40", 1, "25,5", "45", "3", "70", 3, 4, 1, 2, "150", 1, "250", 1, 1, 2, 4, 1, steps);
        AssertSameFields(saveas, RoundTrip(saveas, WindowTypes.cc));
    }

    [Fact]
    public void EvaporatorSaver_RoundTripsEveryInput()
    {
        var saveas = new EvaporatorSaver(1, "1200", 1, "600", 4, true, 1, 2, "30", "101325", 1, "10", 2, "1,2",
            "28", "50", 1, "25,5", "5", "45", "3", "6", 3, 4, 1, 2, "150", 1, "250", 1, 1, 2, 4, 1, steps);
        AssertSameFields(saveas, RoundTrip(saveas, WindowTypes.ec));
    }

    [Fact]
    public void Savers_RoundTripANewWindow()
    {
        // Zero indices, an unticked box and empty texts; -1 for the empty circuit list and the
        // flange that overall height leaves unchosen; six empty step boxes.
        string[] empty = Enumerable.Repeat(string.Empty, 6).ToArray();
        var cc = new CondenserSaver(0, "", 0, "", 4, false, 0, -1, "30", "101325", 0, "0", 0, "", "", "", 0, "",
            "", "", "", 0, 0, 0, -1, "150", 0, "Standard", 0, 0, 0, 0, 0, empty);
        var ec = new EvaporatorSaver(0, "", 0, "", 4, false, 0, -1, "30", "101325", 0, "0", 0, "", "", "", 0, "",
            "", "", "", "", 0, 0, 0, -1, "150", 0, "Standard", 0, 0, 0, 0, 0, empty);

        AssertSameFields(cc, RoundTrip(cc, WindowTypes.cc));
        AssertSameFields(ec, RoundTrip(ec, WindowTypes.ec));
    }

    [Fact]
    public void ReversibleSaver_RoundTripsAsTheWindowWritesAndReadsIt()
    {
        var saveas = new ReversibleSaver(1, "1000", 0, "600", 3, true, 2, "101325", 1, "10", 0, "3000", "3200", "15", "27", "50", "45",
            0, "30", "15", "5", "45", "46", "3", "4", "5", "70", 2, 1, 1, 2, "150", 1, "400", 1, 2, 3, 4, 1,
            new[] { "1", "2", "3", "4", "5", "6" }, "user", 42);
        // IssaugomFaila and NuskaitomFaila: DataContractSerializer(type, null, int.MaxValue, false, true, null).
        var settings = new DataContractSerializerSettings { MaxItemsInObjectGraph = int.MaxValue, PreserveObjectReferences = true };
        AssertSameFields(saveas, RoundTrip(saveas, WindowTypes.rc, settings));
    }

    [Fact]
    public void CircuitingToolSaver_RoundTripsAsTheWindowWritesAndReadsIt()
    {
        var saved = RoundTrip(new CircuitingToolSaver("12", "4", 6, 1), WindowTypes.ct);
        Assert.Equal("12", saved.TubesNumber);
        Assert.Equal("4", saved.RowsNumber);
        Assert.Equal(6, saved.CircuitsNumber);
        Assert.Equal(1, saved.InspSide);
    }

    [Theory]
    [InlineData("2000,5", "10", "12.5", 1, 1, true)]
    [InlineData("", "", "", 0, 0, false)]
    public void PPULCHXToolSaver_RoundTripsTheInputs(string flow, string pd1, string pd2, int operType, int side, bool casing)
    {
        var saved = RoundTrip(new PPULCHXToolSaver(flow, pd1, pd2, operType, side, casing), WindowTypes.pl);
        Assert.Equal(new object[] { flow, pd1, pd2, operType, side, casing },
            new object[] { saved.FlowRateValue, saved.HydrPD1, saved.HydrPD2, saved.OperType, saved.InspectionSide, saved.WithCasing });
    }

    [Fact]
    public void DorlaniaProductSaver_RoundTripsAsTheWindowWritesAndReadsIt()
    {
        // As IssaugomFaila: the Heating and refrigerant fields stay null.
        var saved = RoundTrip(new DorlaniaProductSaver(1, 2, 1, "0,9", null, "28", null, "50", null, 1, "18,5", null, "7", null, 1, "0,6",
            null, 3, "30", "101325", null, null, null, null, null, null, null, 0, 0, 1), WindowTypes.ap);
        Assert.Equal(1, saved.ProductGroup);
        Assert.Equal(2, saved.DorlaniaProductsList);
        Assert.Equal(1, saved.FlowRateDim);
        Assert.Equal("0,9", saved.AirFlowRate);
        Assert.Equal("28", saved.AirInletTemp);
        Assert.Equal("50", saved.AirInletRH);
        Assert.Equal(1, saved.OutletParameter);
        Assert.Equal("18,5", saved.OutlTempCapacityRowsValue);
        Assert.Equal("7", saved.WaterInletTemp);
        Assert.Equal(1, saved.WaterOutParameter);
        Assert.Equal("0,6", saved.WaterOutValue);
        Assert.Equal(3, saved.FluidType);
        Assert.Equal("30", saved.GlycolRatio);
        Assert.Equal("101325", saved.AtmPressure);
        Assert.Equal(1, saved.FlowVariant);
        Assert.Null(saved.AirFlowRateHeating);
        Assert.Null(saved.CondensationTemp);
    }
}

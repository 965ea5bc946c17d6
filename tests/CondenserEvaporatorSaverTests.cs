using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml.Linq;
using RalneTec.Classes_etc;
using Xunit;

public class CondenserEvaporatorSaverTests
{
    // Writes the saver as CondenserCoil/EvaporatorCoil.IssaugomFaila does and reads it back as
    // their NuskaitomFaila does; also returns the file's text.
    static T RoundTrip<T>(T saveas, out string xml)
    {
        string file = Path.GetTempFileName();
        try
        {
            DataContractSerializer serializer = new DataContractSerializer(saveas.GetType());
            using (Stream stream = File.Create(file))
            {
                serializer.WriteObject(stream, saveas);
            }
            xml = File.ReadAllText(file);
            using (Stream stream = File.OpenRead(file))
            {
                return (T)new DataContractSerializer(typeof(T)).ReadObject(stream);
            }
        }
        finally
        {
            File.Delete(file);
        }
    }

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

    // The window type as StartWindow.ReadWindowsType reads it: the root's element wt.
    static string WindowType(string xml)
    {
        return XDocument.Parse(xml).Root.Elements().First(el => el.Name.LocalName == "wt").Value;
    }

    // A filled-in window: every combo on its own index, numbers as typed (either separator),
    // manual circuiting with four of six steps filled.
    static readonly string[] steps = { "10,5", "10.5", "7", "3", "", "" };

    [Fact]
    public void CondenserSaver_RoundTripsEveryInput()
    {
        var saveas = new CondenserSaver(1, "1200", 1, "600", 4, true, 1, 2, "30", "101325", 1, "10", 2, "1,2",
            "25", "40", 1, "25,5", "45", "3", "70", 3, 4, 1, 2, "150", 1, "250", 1, 1, 2, 4, 1, steps);
        string xml;
        var saved = RoundTrip(saveas, out xml);

        Assert.Equal(WindowTypes.cc, saved.wt);
        Assert.Equal("cc", WindowType(xml));
        AssertSameFields(saveas, saved);
    }

    [Fact]
    public void EvaporatorSaver_RoundTripsEveryInput()
    {
        var saveas = new EvaporatorSaver(1, "1200", 1, "600", 4, true, 1, 2, "30", "101325", 1, "10", 2, "1,2",
            "28", "50", 1, "25,5", "5", "45", "3", "6", 3, 4, 1, 2, "150", 1, "250", 1, 1, 2, 4, 1, steps);
        string xml;
        var saved = RoundTrip(saveas, out xml);

        Assert.Equal(WindowTypes.ec, saved.wt);
        Assert.Equal("ec", WindowType(xml));
        AssertSameFields(saveas, saved);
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
        string xml;

        var savedCc = RoundTrip(cc, out xml);
        Assert.Equal("cc", WindowType(xml));
        AssertSameFields(cc, savedCc);

        var savedEc = RoundTrip(ec, out xml);
        Assert.Equal("ec", WindowType(xml));
        AssertSameFields(ec, savedEc);
    }
}

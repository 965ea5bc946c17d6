using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using RalneTec.Classes_etc;
using Xunit;

public class SaverTests
{
    // Writes and reads the saver as ChangeOver/RunAround's SaveBtn_Click and NuskaitomFaila do.
    static T RoundTrip<T>(T saveas)
    {
        string file = Path.GetTempFileName();
        try
        {
            DataContractSerializer serializer = new DataContractSerializer(saveas.GetType());
            using (Stream stream = File.Create(file))
            {
                serializer.WriteObject(stream, saveas);
            }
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

    static void AssertSameFields<T>(T expected, T actual)
    {
        foreach (FieldInfo f in typeof(T).GetFields())
            Assert.True(Equals(f.GetValue(expected), f.GetValue(actual)), f.Name);
    }

    [Fact]
    public void ChangeOverSaver_RoundTripsEveryInput()
    {
        var saveas = Filled(new ChangeOverSaver());
        var saved = RoundTrip(saveas);

        Assert.Equal(WindowTypes.co, saved.wt);
        AssertSameFields(saveas, saved);
    }

    [Fact]
    public void RunAroundSaver_RoundTripsEveryInput()
    {
        var saveas = Filled(new RunAroundSaver());
        var saved = RoundTrip(saveas);

        Assert.Equal(WindowTypes.ra, saved.wt);
        AssertSameFields(saveas, saved);
    }

    [Fact]
    public void Savers_RoundTripUntouchedInputs()
    {
        // Zero indices, unchecked boxes and empty texts, as in a new window; -1 for an empty combo.
        var co = new ChangeOverSaver { LengthValue = "", CircuitsValue = -1, Flange = -1 };
        var ra = new RunAroundSaver { LengthValueSupply = "", CircuitsValueSupply = -1, FlangeSupply = -1 };

        AssertSameFields(co, RoundTrip(co));
        AssertSameFields(ra, RoundTrip(ra));
        Assert.Equal(WindowTypes.ra, RoundTrip(ra).wt);
    }
}

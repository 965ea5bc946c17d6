/*
 * Checks the language dictionaries and sketch files under 004_RalneTec/src. That folder is found
 * by climbing from the test output directory to the first folder holding RalneTec.sln. One test
 * compares the keys of the three language files and scans the sources for every key they read. The
 * other collects the sketch codes of coils calculated by the CalcCoilTests helpers and requires a
 * XAML file for each code.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using Steps = CalcCoil.CommonCoilCalculation.RefrigerantStepsConfiguration;

public class ResourcesTests
{
    internal static string Root()
    {
        var dir = new DirectoryInfo(System.AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(dir.FullName, "RalneTec.sln"))) dir = dir.Parent;
        return dir.FullName;
    }

    internal static string Src => Path.Combine(Root(), "004_RalneTec", "src");

    /// <summary>
    /// Only x:Key values made of word characters are taken. Sorting them lets files that list the
    /// same keys in a different order compare equal.
    /// </summary>
    static string[] Keys(string language) =>
        Regex.Matches(File.ReadAllText(Path.Combine(Src, "Resources", language + ".xaml")), "x:Key=\"(\\w+)\"")
            .Select(m => m.Groups[1].Value).OrderBy(k => k).ToArray();

    [Fact]
    public void LanguageDictionaries_DefineTheSameKeysAndEveryKeyTheCodeReads()
    {
        var english = Keys("English");
        Assert.Equal(english, Keys("Lithuanian"));
        Assert.Equal(english, Keys("Russian"));

        // The code reads the language dictionary (MergedDictionaries[2] or a local copy of it),
        // binds DynamicResource keys, and names report cells after the key that translates them.
        var patterns = new[] {
            "MergedDictionaries\\[2\\]\\[\"(\\w+)\"\\]",
            "\\b(?:s1|dict|res|langList|resourceDictionary|currentLanguageDict|rd)\\[\"(\\w+)\"\\]",
            "DynamicResource (\\w+)",
            "\\.Name = \"(\\w+)\"" };
        var files = Directory.GetFiles(Src, "*.cs", SearchOption.AllDirectories)
            .Concat(Directory.GetFiles(Path.Combine(Src, "WINDOWS"), "*.xaml"));
        // Every pattern captures the key in group 1, so all matches from all files reduce to one
        // distinct set of key names.
        var read = files.SelectMany(f => patterns.SelectMany(p => Regex.Matches(File.ReadAllText(f), p)))
            .Select(m => m.Groups[1].Value)
            .Where(k => k != "PPULCHXsketchToTranslate") // a Paragraph's name, not a cell's
            .Distinct();
        // Except leaves the keys the code reads but English does not define. Because Lithuanian
        // and Russian must equal English, this one check covers all three dictionaries.
        Assert.Empty(read.Except(english));
    }

    [Fact]
    public void EverySketchCodeOfTheTestedCoilsHasItsFile()
    {
        var codes = new[] {
            CalcCoilTests.Calculated(CalcCoilTests.Water(-10, 50, 25, 0, 80, 60)).SketchCode,
            CalcCoilTests.Calculated(CalcCoilTests.Water(28, 50, 16, 0, 7, 12, pd: 30, coilType: 2, inspection: 1)).SketchCode,
            CalcCoilTests.TubeBank(-10, 10, 80, 60).SketchCode,
            CalcCoilTests.Evaporator().SketchCode,
            CalcCoilTests.Condenser(height: 300, steps: Steps.SixStepsMC).SketchCode };
        // The code is the assertion's message, so a failure names the missing sketch.
        Assert.All(codes, code => Assert.True(File.Exists(Path.Combine(Src, "schemos", code + ".xaml")), code));
    }
}

/*
 * Checks the product catalogue in amprod.sqlite against the DorlaniaProduct window. The
 * productGroup combo's items must equal the table's distinct coilgroup values, and every product
 * of every group must calculate without error when it is rebuilt the way the window builds it.
 * XamlGroups supplies both the expected set and, through Groups, the theory's cases, so a group in
 * the XAML that is missing from the database fails both tests. For each product, one open
 * connection runs three queries in turn: its defaults by name, its ID, then its nomenclature row,
 * whose fields feed DorlaniaProductNomenclature.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using CalcCoil;
using Xunit;

public class ProductTests
{
    // App.config's amprodConnectionString: the shipped 004_RalneTec/src/amprod.sqlite lies next to
    // ZendeNia.exe, and so next to the tests.
    const string AmprodConnectionString = "Data Source=|DataDirectory|amprod.sqlite;Version=3;";

    // The items of the window's productGroup combo.
    static List<string> XamlGroups() =>
        Regex.Match(File.ReadAllText(Path.Combine(ResourcesTests.Src, "WINDOWS", "DorlaniaProduct.xaml")), "<ComboBox x:Name=\"productGroup\".*?</ComboBox>", RegexOptions.Singleline)
            .Value.Split("<ComboBoxItem Content=\"").Skip(1).Select(item => item.Substring(0, item.IndexOf('"'))).ToList();

    [Fact]
    public void ProductGroupItems_AreTheShippedGroups()
    {
        var groups = new List<string>();
        using (SQLiteConnection con = new SQLiteConnection(AmprodConnectionString))
        {
            con.Open();
            SQLiteCommand cmd = new SQLiteCommand("SELECT DISTINCT coilgroup FROM ProductData", con);
            using (SQLiteDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read()) groups.Add((string)reader["coilgroup"]);
            }
        }
        // Both lists are sorted, so item order does not matter. A group repeated in the XAML still
        // fails, because DISTINCT leaves the database side without repeats.
        Assert.Equal(groups.OrderBy(g => g), XamlGroups().OrderBy(g => g));
    }

    /// <summary>
    /// Each XAML item becomes one theory case. The file is read when xUnit enumerates the data, not
    /// inside the test.
    /// </summary>
    public static IEnumerable<object[]> Groups() => XamlGroups().Select(g => new object[] { g });

    [Theory]
    [MemberData(nameof(Groups))]
    public void ShippedProducts_CalculateAsTheWindowBuildsThem(string group)
    {
        using (SQLiteConnection con = new SQLiteConnection(AmprodConnectionString))
        {
            con.Open();
            SQLiteCommand cmd = new SQLiteCommand(con);

            // As fillProductsList.
            var names = new List<string>();
            cmd.CommandText = "SELECT name FROM ProductData WHERE coilgroup = @coilgroup";
            cmd.Parameters.Clear();
            cmd.Parameters.AddWithValue("@coilgroup", group);
            using (SQLiteDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read()) names.Add((string)reader["name"]);
            }
            // An empty list means the combo offers a group that has no products.
            Assert.NotEmpty(names);

            foreach (string name in names)
            {
                // As DorlaniaProductsList_SelectionChanged: the defaults go into the boxes as text.
                string flow, airInTemp, airInRh, airOutTemp, waterInTemp, waterOutTemp;
                // A fresh command per name keeps cmd free for the ID and nomenclature queries
                // below. The using block closes this reader before cmd runs again.
                SQLiteCommand selectCommand = new SQLiteCommand(con);
                selectCommand.CommandText = "SELECT * FROM ProductData WHERE name = @name";
                selectCommand.Parameters.AddWithValue("@name", name);
                using (SQLiteDataReader reader = selectCommand.ExecuteReader())
                {
                    Assert.True(reader.Read());
                    // The defaults pass through text, as they do in the window's boxes, and are
                    // turned back into numbers with double.Parse when the nomenclature is built.
                    flow = reader["flow"].ToString();
                    airInTemp = reader["airintemp"].ToString();
                    airInRh = reader["airinrh"].ToString();
                    airOutTemp = reader["airouttemp"].ToString();
                    waterInTemp = reader["waterintemp"].ToString();
                    waterOutTemp = reader["waterouttemp"].ToString();
                }

                // As calculate_Click with the window's defaults: m³/h, outlet temperature, fluid
                // outlet temperature, counterflow, water, 101325 Pa.
                cmd.CommandText = "SELECT ID FROM ProductData WHERE name = @name";
                // cmd already holds @coilgroup from the names query. Clearing it, and clearing
                // again before @id, keeps only the one parameter each statement names.
                cmd.Parameters.Clear();
                cmd.Parameters.AddWithValue("@name", name);
                // ExecuteScalar returns the first column of the first row. That object is passed
                // unchanged as @id.
                object productId = cmd.ExecuteScalar();
                cmd.CommandText = "SELECT * FROM nomenclature WHERE ID = @id";
                cmd.Parameters.Clear();
                cmd.Parameters.AddWithValue("@id", productId);
                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {
                    Assert.True(reader.Read());
                    // The stored fin pitch is scaled by 0.1 and rounded to one decimal, so a
                    // stored 24 becomes 2.4.
                    DorlaniaProductNomenclature nomenclature = new DorlaniaProductNomenclature(
                        (int)reader["height"],
                        (int)reader["length"],
                        Math.Round((int)reader["finpitch"] * 0.1, 1),
                        double.Parse(flow), double.Parse(airInTemp), double.Parse(airInRh), double.Parse(airOutTemp), 0,
                        double.Parse(waterInTemp), double.Parse(waterOutTemp), 0,
                        (int)reader["circuits"],
                        (int)reader["rows"],
                        (double)reader["intletsize"],
                        (int)reader["geom"],
                        (int)reader["coiltype"],
                        (int)reader["flange"],
                        150,
                        Convert.ToBoolean(reader["freezsen"]),
                        (int)reader["depth"],
                        0, 0, 0d,
                        0, 0, 0, 0d, 0,
                        101325,
                        (int)reader["inspside"],
                        0);

                    // ac is the water coil that the nomenclature constructor calculated. Its
                    // fields carry the results checked below.
                    DorlaniaWaterCoil coil = nomenclature.ac;
                    Assert.True(coil.ErrorCode == 0, name + ": " + coil.ErrorMessage);
                    // Precision 1 requires the coil to reach the product's outlet air temperature
                    // to one decimal place.
                    Assert.Equal(double.Parse(airOutTemp), coil.AirOutT, 1);
                    Assert.Equal((int)reader["rows"], coil.RowsNumber);
                    // The chosen circuit count must be one that hydraulicCircuits offers for the
                    // coil's rows and tubes per height.
                    Assert.Contains(coil.CircuitsNumber, CommonCoilCalculation.hydraulicCircuits(coil.RowsNumber, coil.TubesNumberPerHeight));
                    Assert.True(coil.totalCapacity > 0);
                    Assert.False(string.IsNullOrEmpty(coil.coilNomenclature));
                }
            }
        }
    }
}

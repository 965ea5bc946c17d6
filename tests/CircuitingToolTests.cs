using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using CircuitsSolver;
using Xunit;

public class CircuitingToolTests
{
    [Fact]
    public void StoredLayout_ReadAsAutoSolveReadsIt_IsTheSolversLayout()
    {
        // As CircuitingTool.AutoSolve, with App.config's circuitingConnectionString: the shipped
        // 004_RalneTec/src/circuiting.sqlite lies next to ZendeNia.exe, and so next to the tests.
        byte[] blob;
        using (SQLiteConnection sqlite_conn = new SQLiteConnection("Data Source=|DataDirectory|circuiting.sqlite;Version=3;"))
        {
            sqlite_conn.Open();
            SQLiteCommand cmd = new SQLiteCommand(sqlite_conn);
            cmd.CommandText = "SELECT * FROM CircuitsToExport WHERE CircName = @circName";
            cmd.Parameters.AddWithValue("@circName", "4R8T4C");
            using (SQLiteDataReader reader = cmd.ExecuteReader())
            {
                Assert.True(reader.Read());
                blob = (byte[])reader["Solutions"];
            }
        }

        // Type names the net48 program resolves: List`1 as a system (mscorlib) class, not one of
        // .NET's own System.Private.CoreLib, and CoilTube from the assembly CircuitsSolver.
        string names = Encoding.ASCII.GetString(blob);
        Assert.DoesNotContain("System.Private.CoreLib", names);
        Assert.Contains("System.Collections.Generic.List`1[[CircuitsSolver.CoilTube[,], CircuitsSolver, Version=", names);

        var stored = (List<CoilTube[,]>)new BinaryFormatter().Deserialize(new MemoryStream(blob));
        var solver = new CircSolver(4, 8, 4, 1);
        solver.Solve();
        Assert.Equal(solver.GerosMatricos.Count, stored.Count);
        Assert.Equal(solver.GerosMatricos[0].GetLength(1), stored[0].GetLength(1));
        Assert.Equal(solver.GerosMatricos[0].Cast<CoilTube>(), stored[0].Cast<CoilTube>());
    }
}

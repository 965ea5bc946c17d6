// Makes 004_RalneTec/src/circuiting.sqlite, the table CircuitsToExport that CircuitingTool.AutoSolve
// reads: for each rows × tubes coil and each circuit count the tool offers for it
// (CommonCoilCalculation.hydraulicCircuits), CircSolver's GerosMatricos as BinaryFormatter bytes,
// keyed "{rows}R{tubes}T{circuits}C". Side 1 only: the key has no side, and the tool mirrors the
// layout for IS2. Coils with no layout, and those the solver does not finish within Limit, are left
// out. Run from the repository root: dotnet run --project 002_CircuitsSolver/CircuitsExport
using System.Diagnostics;
using System.Runtime.Serialization.Formatters.Binary;
using CalcCoil;
using CircuitsSolver;
using Microsoft.Data.Sqlite;

if (args.Length > 0)
{
    // The solving process: reads "rows tubes circuits" lines and answers each with a line of the
    // serialized layouts in base64, empty when there is none. The main process kills it when a
    // coil takes too long.
    for (string line; (line = Console.ReadLine()) != null;)
    {
        int[] n = line.Split(' ').Select(int.Parse).ToArray();
        var solver = new CircSolver(n[0], n[1], n[2], 1);
        solver.Solve();
        var bytes = new MemoryStream();
        if (solver.GerosMatricos.Count > 0) new BinaryFormatter().Serialize(bytes, solver.GerosMatricos);
        Console.WriteLine(Convert.ToBase64String(bytes.ToArray()));
    }
    return;
}

const int MaxRows = 8, MaxTubes = 40;
var limit = TimeSpan.FromSeconds(2);
string file = Path.Combine("004_RalneTec", "src", "circuiting.sqlite");
File.Delete(file);
using var db = new SqliteConnection("Data Source=" + file + ";Pooling=False");
db.Open();
new SqliteCommand("CREATE TABLE CircuitsToExport(CircName TEXT PRIMARY KEY, Solutions BLOB)", db).ExecuteNonQuery();
using var transaction = db.BeginTransaction();
var insert = new SqliteCommand("INSERT INTO CircuitsToExport(CircName, Solutions) VALUES (@circName, @solutions)", db, transaction);
Process solving = null;
int stored = 0;
for (int rows = 1; rows <= MaxRows; rows++)
{
    // The search grows with the circuit length, so once a length has been too slow for these rows,
    // longer circuits are not tried.
    int slowLength = int.MaxValue;
    for (int tubes = 1; tubes <= MaxTubes; tubes++)
    {
        foreach (int circuits in CommonCoilCalculation.hydraulicCircuits(rows, tubes).Where(c => rows * tubes / c < slowLength))
        {
            string circName = rows + "R" + tubes + "T" + circuits + "C";
            solving ??= Process.Start(new ProcessStartInfo("dotnet", $"\"{Environment.GetCommandLineArgs()[0]}\" solve") { RedirectStandardInput = true, RedirectStandardOutput = true });
            var time = Stopwatch.StartNew();
            solving.StandardInput.WriteLine($"{rows} {tubes} {circuits}");
            var answer = solving.StandardOutput.ReadLineAsync();
            if (!answer.Wait(limit))
            {
                solving.Kill();
                solving = null;
                slowLength = rows * tubes / circuits;
                Console.WriteLine($"{circName} over {limit.TotalSeconds} s, left out");
                continue;
            }
            if (answer.Result == "")
            {
                Console.WriteLine($"{circName} no layout");
                continue;
            }
            insert.Parameters.Clear();
            insert.Parameters.AddWithValue("@circName", circName);
            insert.Parameters.AddWithValue("@solutions", Convert.FromBase64String(answer.Result));
            insert.ExecuteNonQuery();
            stored++;
            Console.WriteLine($"{circName} {time.ElapsedMilliseconds} ms");
        }
    }
}
solving?.Kill();
transaction.Commit();
Console.WriteLine($"{stored} coils stored in {file}");

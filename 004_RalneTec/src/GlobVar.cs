/*
 * Holds shared helpers: a circuit lookup in a SQLite database, a check that a MySQL connection
 * opens, and a character-shift cipher with a repeating key. HoleProperty only groups a hole state
 * with two indices.
 */
using System;
using System.Windows;
using System.Data.SQLite;
using System.Windows.Resources;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Security.Cryptography;
using System.Runtime.Serialization.Json;
using RalneTec.Classes_etc;
using MySql.Data.MySqlClient;

namespace RalneTec {
  public struct HoleProperty {
    public holesState Busena;
    public int KonturoN;
    public int TaskoN;
    public HoleProperty(holesState busena, int konturon, int taskon) {
      Busena = busena;
      KonturoN = konturon;
      TaskoN = taskon;
    }
  }
}

namespace RalneTec.Classes_etc {
  public static class GlobVar {
    public static double SuperKoeficientas { get; set; }
    public const string SifrRaktas = "<encryption-key>";
    public const string RegAddress = "http://www.vendor.example/Update/kompakt/aCoil/Registracija2.php";
    public static bool circuitingExists(int RowsNumber, int TubesPerHeight, int TotalCircuits) {
      bool egzistuoja = false;
      // For 2 rows, 12 tubes and 6 circuits, the looked-up name is 2R12T6C, and any matching row
      // returns true.
      string circuit = RowsNumber + "R" + TubesPerHeight + "T" + TotalCircuits + "C";
      SQLiteConnection conn = new SQLiteConnection(Properties.Settings.Default.circuitingConnectionString);
      conn.Open();
      SQLiteCommand command = new SQLiteCommand(conn);
      command.CommandText = "SELECT * FROM CircuitsToExport WHERE CircName = @circName";
      command.Parameters.AddWithValue("@circName", circuit);
      SQLiteDataReader rdr = command.ExecuteReader();
      if (rdr.Read()) {
        egzistuoja = true;
      }
      rdr.Close();
      conn.Close();
      return egzistuoja;
    }
    /// <summary>
    /// Returns 1 when the connection opens and closes, and 0 on any exception, including bad
    /// connection settings.
    /// </summary>
    public static int vietiniai() {
      try {
        MySqlConnection mcon = new MySqlConnection(Properties.Settings.Default.localConnectionString);
        mcon.Open();
        mcon.Close();
        return 1;
      }
      catch (Exception) { }
      return 0;
    }
    /// <summary>
    /// Shifts each character by its key character minus 33, with the key repeating along the text,
    /// and decrypting with the same key reverses this. Example: 'A' (65) with key character 'B'
    /// (66) encrypts to 98, which is 'b'.
    /// </summary>
    public static string EncryptDecrypt(bool enc, string stringas, string Raktas) {
      int NPO = 33;
      int KRT = 0;
      int kodas;
      int kodasRakto;
      string Rezultatas = string.Empty;
      stringas = stringas.Trim(' ', '\t', '\n', '\v', '\f', '\r'); // ASCII white space only: a cipher text may begin or end with U+0085 or U+00A0
      for (int i = 0; i < stringas.Length; i++) {
        kodas = (int)stringas[i];
        kodasRakto = (int)Raktas[KRT];
        if (enc)
          Rezultatas += (char)(kodas + kodasRakto - NPO);
        else
          Rezultatas += (char)(kodas - kodasRakto + NPO);
        KRT++;
        if (KRT == Raktas.Length)
          KRT = 0;
      }
      return Rezultatas;
    }
  }
}

/*
 * Builds parts lists for a coil. Each class takes coil parameters in its constructor and creates
 * elementas entries for one group of parts: casing panels, tube and foil, inlet connections,
 * outlet connections, and extras. Each class stores its entries in an array with a fixed order.
 * Each class is also its own IEnumerable and IEnumerator over that array, so foreach visits every
 * slot in order, including null slots for parts that were not created, while Count reports only
 * the non-null ones. GetEnumerator resets the cursor and returns the same object, so two loops
 * over one instance at the same time share one cursor. FactoryReportData just holds one instance
 * of each group.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Text;

namespace RalneTec.Classes_etc {
  /// <summary>
  /// Casing parts: a sheet with quantity 2, left and right side panels, and, for large coils only,
  /// a partition. Each part is named by an underscore-joined code built from the constructor
  /// arguments.
  /// </summary>
  class Korpusas : IEnumerable, IEnumerator {
    int position = -1;
    elementas[] elementList;
    public elementas skydasVirsApac, skydasKaire, skydasDesine, pertvara;
    public Korpusas(string coilType, string caseType, int depth, int finLength, int finHeight, int rowsNumber) {
      StringBuilder sb = new StringBuilder();
      sb.Append("CK").Append("_");
      sb.Append("S").Append("_");
      string casingType;
      // Maps the case type to a one-character code: C20 gives 2, C30 gives 1, and C40, CWT and CDE
      // give 3. Any other value, null included, gives 5.
      if (caseType == "C20")
        casingType = "2";
      else if (caseType == "C30")
        casingType = "1";
      else if (caseType == "C40" || caseType == "CWT" || caseType == "CDE")
        casingType = "3";
      else
        casingType = "5";
      // With caseType C30, depth 400 and finLength 1200, the code becomes CK_S_1_400_1200_C1_01.
      sb.Append(casingType).Append("_");
      sb.Append(depth).Append("_");
      sb.Append(finLength).Append("_");
      sb.Append("C1").Append("_");
      sb.Append("01");
      string buhKodas = "?buhkodas";
      skydasVirsApac = new elementas(sb.ToString(), "SKARDA CINKUOTA 1.5x1250x2500", Medziaga.Cinkuota_skarda, Matmuo.vnt, 2, buhKodas, string.Empty);
      sb = new StringBuilder();
      sb.Append("CK").Append("_");
      // A coilType of exactly G1 gives 38, and every other value gives 12.
      string coilTypeGeom = coilType == "G1" ? "38" : "12";
      sb.Append(coilTypeGeom).Append("_");
      sb.Append(casingType).Append("_");
      sb.Append(depth).Append("_");
      sb.Append("B1").Append("_");
      sb.Append(finHeight).Append("_");
      sb.Append("02");
      // With coilType G1, casing code 1, depth 400, finHeight 600 and 2 rows, the left panel code
      // is CK_38_1_400_B1_600_02(2R).
      sb.Append("(" + rowsNumber + "R)");
      buhKodas = "?buhkodas";
      skydasKaire = new elementas(sb.ToString(), "SKARDA CINKUOTA 1.5x1250x2500", Medziaga.Cinkuota_skarda, Matmuo.vnt, 1, buhKodas, string.Empty);
      // The search text includes the opening parenthesis, so only the trailing suffix changes. A
      // finHeight such as 1502 puts 02 inside the code, but the 02 followed by a parenthesis
      // occurs only once.
      sb.Replace("02(", "03(");
      buhKodas = "?buhkodas";
      skydasDesine = new elementas(sb.ToString(), "SKARDA CINKUOTA 1.5x1250x2500", Medziaga.Cinkuota_skarda, Matmuo.vnt, 1, buhKodas, string.Empty);
      // The builder is switched to 04 whether or not a partition is then created.
      sb.Replace("03(", "04(");
      buhKodas = "?buhkodas";
      // A partition appears when either fin dimension reaches 1500. It takes quantity 2 when
      // finHeight reaches 1500, or when finLength does on a single-row coil. Example: finLength
      // 1600, finHeight 800 and 2 rows give one partition.
      if (finHeight >= 1500 || finLength >= 1500) {
        pertvara = new elementas(sb.ToString(), "SKARDA CINKUOTA 1.5x1250x2500", Medziaga.Cinkuota_skarda, Matmuo.vnt, 1, buhKodas, string.Empty);
        if (finHeight >= 1500 || (finLength >= 1500 && rowsNumber == 1)) {
          pertvara.kiekis = 2;
        }
      }
      // pertvara stays null for smaller coils, so the last slot is null and is still visited by
      // MoveNext.
      elementList = new elementas[] { skydasVirsApac, skydasKaire, skydasDesine, pertvara };
    }
    public int Count {
      get { return elementList.Where(x => x != null).Count(); }
    }
    public object Current {
      get { return elementList[position]; }
    }
    /// <summary>
    /// Increments before comparing, so the first call moves the cursor from -1 to 0. It returns
    /// true for null slots as well, so Current may be null.
    /// </summary>
    public bool MoveNext() {
      position++;
      return (position < elementList.Length);
    }
    public void Reset() { position = 0; }
    #region IEnumerable Members
    public IEnumerator GetEnumerator() {
      position = -1;
      return this;
    }
    #endregion
  }

  class Korys : IEnumerable, IEnumerator {
    int position = -1;
    elementas[] elementList;
    public elementas vamzdys, aliumFolija;
    /// <summary>
    /// Tube and foil entries. The tube quantity is the tube length in metres (Matmuo.m), and the
    /// foil quantity is its weight in kilograms (Matmuo.kg).
    /// </summary>
    public Korys(string coilType, string geomType, string foilType, double folijosStoris, double vazdelioIlgis, double folijosSvoris, string matmuoGamybai1, string matmuoGamybai2) {
      // Every branch below overwrites the name, description and accounting code, so the coilType
      // passed as the initial name never survives.
      vamzdys = new elementas(coilType, "", Medziaga.Varis, Matmuo.m, vazdelioIlgis, "", matmuoGamybai1.ToString());
      if (geomType == "G1") {
        // Under geometry G1, DX coils get a different tube entry from all other coil types; any
        // geometry other than G1 gets the 12,7 tube.
        if (coilType == "DX") {
          vamzdys.pavadinimas = "G1_DX";
          vamzdys.apibudinimas = "Varinis vamzdelis 9,52×0,3×0,2 (CU-DHPR220-440IG)";
          vamzdys.buhKodas = "791400049";
        }
        else {
          vamzdys.pavadinimas = "G1";
          vamzdys.apibudinimas = "Varinis vamzdelis 9,52×0,3 (CU-DHPR220-430LWC)";
          vamzdys.buhKodas = "791400050";
        }
      }
      else {
        vamzdys.pavadinimas = "G2";
        vamzdys.apibudinimas = "Varinis vamzdelis 12,7×0,35 (CU-DHPR220)";
        vamzdys.buhKodas = "791400052";
      }
      // A foilType of X means no foil, and aliumFolija then stays null in the list.
      if (foilType != "X") {
        aliumFolija = new elementas("G_" + foilType, "", Medziaga.Aliuminis, Matmuo.kg, folijosSvoris, "", matmuoGamybai2);
        if (foilType == "0") {
          // This is an exact double comparison: only 0.1 picks the 0,1 strip, and every other
          // thickness gets the 0,15 strip entry.
          if (folijosStoris == 0.1) {
            aliumFolija.apibudinimas = "AL. FOLIJOS JUOSTA 0,1×331";
            aliumFolija.buhKodas = "791500113";
          }
          else {
            aliumFolija.apibudinimas = "AL. FOLIJOS JUOSTA 0,15×331";
            aliumFolija.buhKodas = "79150014";
          }
        }
        else if (foilType == "1") {
          aliumFolija.apibudinimas = "";
          aliumFolija.medziaga = Medziaga.Aliuminis_hidrofilinis;
        }
        else if (foilType == "2") {
          aliumFolija.apibudinimas = "ALIUMINIO FOLIJA 0,15×331 GOLD";
          aliumFolija.medziaga = Medziaga.Aliuminis_hidrofobinis;
          aliumFolija.buhKodas = "79150028";
        }
      }
      elementList = new elementas[] { vamzdys, aliumFolija };
    }
    public int Count {
      get { return elementList.Where(x => x != null).Count(); }
    }
    public object Current {
      get { return elementList[position]; }
    }
    public bool MoveNext() {
      position++;
      return (position < elementList.Length);
    }
    public void Reset() { position = 0; }
    #region IEnumerable Members
    public IEnumerator GetEnumerator() {
      position = -1;
      return this;
    }
    #endregion
  }

  class PajungimasIn : IEnumerable, IEnumerator {
    int position = -1;
    elementas[] elementList;
    public elementas[] Paskirstytojas;
    public elementas[] KapilVamzdis;
    public elementas[] Kolektorius;
    public elementas KolektAtvamzdis, SrieginisPajungimas, flansPajungimas;
    /// <summary>
    /// Inlet-side parts. DX coils get a distributor and a capillary tube per distributors entry.
    /// Other coil types get one collector per filled inlet entry. Both cases get a collector stub,
    /// and HW and CW coils also get a threaded connection.
    /// </summary>
    public PajungimasIn(string coilType, string[] distributors, int overallHeight, string[] konkretusIejimai, string geomType) {
      string buhKodas = "";
      string pavadinimas = "";
      // Empty arrays keep the Length sums used to size elementList valid when a branch below is
      // skipped.
      Paskirstytojas = new elementas[0];
      KapilVamzdis = new elementas[0];
      Kolektorius = new elementas[0];
      if (coilType == "DX") {
        Paskirstytojas = new elementas[distributors.Length];
        KapilVamzdis = new elementas[distributors.Length];
        int dist_area = 0, dist_pakopos = 0;
        // Each distributors string is read as dash-separated fields. The first character must be a
        // digit, the third field an integer, and the fourth field is compared with 316. Example:
        // 2-A-8-316 adds 2×8 = 16 to dist_area and 2 to dist_pakopos.
        for (int i = 0; i < distributors.Length; i++) {
          dist_area += ((int)Char.GetNumericValue(distributors[i][0])) * Int32.Parse(distributors[i].Split('-')[2]);
          dist_pakopos += (int)Char.GetNumericValue(distributors[i][0]);
        }
        for (int j = 0; j < distributors.Length; j++) {
          buhKodas = "?buhkodas";
          Paskirstytojas[j] = new elementas("Paskirstytojas. Pakopa " + j, distributors[j], Medziaga.Žalvaris, Matmuo.vnt, (int)Char.GetNumericValue(distributors[j][0]), "", "");
          KapilVamzdis[j] = new elementas("Kapiliarinis vamzdys", "", Medziaga.Varis, Matmuo.m, 0, "", "");
          // The length in metres is 0.85 × overallHeight (in mm, hence × 0.001) × first digit ×
          // third field. Example: overallHeight 1000 with 2-A-8-316 gives about 0.85 × 1 × 2 × 8 =
          // 13.6 m.
          KapilVamzdis[j].kiekis = 0.85 * overallHeight * 0.001 * (int)Char.GetNumericValue(distributors[j][0]) * Int32.Parse(distributors[j].Split('-')[2]);
          // Dividing back by both factors gives the length of one capillary, which for that
          // example is about 0.85.
          KapilVamzdis[j].matmuoGamybai = Convert.ToString(KapilVamzdis[j].kiekis / Int32.Parse(distributors[j].Split('-')[2]) / (int)Char.GetNumericValue(distributors[j][0]));
          if (distributors[j].Split('-')[3] == "316") {
            KapilVamzdis[j].apibudinimas = "VARINIS VAMZDIS 4.75X0.9 KAPILIARINIS";
            KapilVamzdis[j].buhKodas = "791400060";
          }
          else {
            KapilVamzdis[j].apibudinimas = "VARINIS VAMZDIS 6.35X1 KAPILIARINIS";
            KapilVamzdis[j].buhKodas = "791400061";
          }
        }
      }
      // kon counts the non-null entries, but the loop below reads indices 0 to kon-1, so filled
      // entries must come first.
      int kon = konkretusIejimai.Where(x => x != null).Count();
      if (coilType != "DX") {
        Kolektorius = new elementas[kon];
        // The table pairs each collector diameter in mm with an inch label. An entry matches
        // either column, and the stored result is always the mm value, so both "¾" and "28" give
        // 28. The values 76.1 and 88.9 are turned into text with the current culture's decimal
        // separator.
        object[,] kltr = new object[8, 2] { { 22, "½" }, { 28, "¾" }, { 35, "1" }, { 42, "1¼" }, { 54, "1½" }, { 64, "2" }, { 76.1, "2½" }, { 88.9, "3" } };
        String Kolectorius_DN_mm = string.Empty;
        // When no row matches, Kolectorius_DN_mm keeps the previous entry's value, or the empty
        // string for the first entry.
        for (int j = 0; j < kon; j++) {
          for (int i = 0; i < 8; i++) {
            if (kltr[i, 0].ToString() == konkretusIejimai[j]) {
              Kolectorius_DN_mm = kltr[i, 0].ToString(); break;
            }
            else if (kltr[i, 1].ToString() == konkretusIejimai[j]) {
              Kolectorius_DN_mm = kltr[i, 0].ToString(); break;
            }
          }
          buhKodas = "?buhkodas";
          pavadinimas = "";
          Kolektorius[j] = new elementas(Kolectorius_DN_mm + " mm kolektorius", "Varin. vamzdis Cu-DHP R290; 210 REF. 28x1,5x5000mm", Medziaga.Varis, Matmuo.m, 0, "", "");
        }
      }
      // The stub tube description and accounting code depend only on whether the geometry is G1.
      pavadinimas = geomType == "G1" ? "Varinis vamzdelis 9,52x0,4 (CU-DHP R220-430LWC)" : "Varinis vamzdelis 12,7x0,5 (CU-DHP R220)";
      buhKodas = geomType == "G1" ? "791400051" : "791400053";
      KolektAtvamzdis = new elementas("Atvamzdis kolektoriaus pajungimui", pavadinimas, Medziaga.Varis, Matmuo.kg, 0, buhKodas, "");
      // The threaded connection is named after the first inlet entry, and its quantity is the
      // number of filled entries.
      if (coilType == "HW" || coilType == "CW") {
        SrieginisPajungimas = new elementas("Srieginis pajungimas", "R" + konkretusIejimai[0].ToString(), Medziaga.Žalvaris, Matmuo.vnt, kon, "", "");
      }
      // Layout: distributors, then capillaries, then collectors, then three fixed slots. Example:
      // a DX coil with 2 distributors has 7 slots, with the stub at index 4 and the threaded and
      // flange slots at 5 and 6, both null here.
      elementList = new elementas[Paskirstytojas.Length + KapilVamzdis.Length + Kolektorius.Length + 3];
      for (int y = 0; y < Paskirstytojas.Length; y++)
        elementList[y] = Paskirstytojas[y];
      for (int y = 0; y < KapilVamzdis.Length; y++)
        elementList[Paskirstytojas.Length + y] = KapilVamzdis[y];
      for (int y = 0; y < Kolektorius.Length; y++)
        elementList[Paskirstytojas.Length + KapilVamzdis.Length + y] = Kolektorius[y];
      elementList[Paskirstytojas.Length + KapilVamzdis.Length + Kolektorius.Length] = KolektAtvamzdis;
      elementList[Paskirstytojas.Length + KapilVamzdis.Length + Kolektorius.Length + 1] = SrieginisPajungimas;
      elementList[Paskirstytojas.Length + KapilVamzdis.Length + Kolektorius.Length + 2] = flansPajungimas;
    }

    public int Count {
      get { return elementList.Where(x => x != null).Count(); }
    }
    public object Current {
      get { return elementList[position]; }
    }
    public bool MoveNext() {
      position++;
      return (position < elementList.Length);
    }
    public void Reset() { position = 0; }
    #region IEnumerable Members
    public IEnumerator GetEnumerator() {
      position = -1;
      return this;
    }
    #endregion
  }

  class PajungimasIs : IEnumerable, IEnumerator {
    int position = -1;
    elementas[] elementList;
    public elementas[] Kolektorius;
    public elementas KolektAtvamzdis, SrieginisPajungimas, flansPajungimas;
    /// <summary>
    /// Outlet-side parts. Unlike the inlet side, this builds one collector per filled outlet entry
    /// for every coil type, with the same table lookup, the same stub and the same HW/CW threaded
    /// connection.
    /// </summary>
    public PajungimasIs(string coilType, string[] konkretusIsejimai, string geomType) {
      string buhKodas = "", pavadinimas = "";
      int kon = konkretusIsejimai.Where(x => x != null).Count();
      Kolektorius = new elementas[kon];
      object[,] kltr = new object[8, 2] { { 22, "½" }, { 28, "¾" }, { 35, "1" }, { 42, "1¼" }, { 54, "1½" }, { 64, "2" }, { 76.1, "2½" }, { 88.9, "3" } };
      String Kolectorius_DN_mm = string.Empty;
      // As on the inlet side, the filled outlet entries must come first, and an unmatched entry
      // keeps the previous diameter text.
      for (int j = 0; j < kon; j++) {
        for (int i = 0; i < 8; i++) {
          if (kltr[i, 0].ToString() == konkretusIsejimai[j]) {
            Kolectorius_DN_mm = kltr[i, 0].ToString(); break;
          }
          else if (kltr[i, 1].ToString() == konkretusIsejimai[j]) {
            Kolectorius_DN_mm = kltr[i, 0].ToString(); break;
          }
        }
        buhKodas = "?buhkodas";
        pavadinimas = "";
        Kolektorius[j] = new elementas(Kolectorius_DN_mm + " mm kolektorius", pavadinimas, Medziaga.Varis, Matmuo.m, 0, buhKodas, "");
      }
      pavadinimas = geomType == "G1" ? "Varinis vamzdelis 9,52x0,4 (CU-DHP R220-430LWC)" : "Varinis vamzdelis 12,7x0,5 (CU-DHP R220)";
      buhKodas = geomType == "G1" ? "791400051" : "791400053";
      KolektAtvamzdis = new elementas("Atvamzdis kolektoriaus pajungimui", pavadinimas, Medziaga.Varis, Matmuo.kg, 0, buhKodas, "");
      if (coilType == "HW" || coilType == "CW") {
        SrieginisPajungimas = new elementas("Srieginis pajungimas", "R" + konkretusIsejimai[0].ToString(), Medziaga.Žalvaris, Matmuo.vnt, kon, "", "");
      }
      // Example: 2 outlets give 5 slots: two collectors, then the stub, the threaded connection
      // and the flange slot.
      elementList = new elementas[Kolektorius.Length + 3];
      for (int y = 0; y < Kolektorius.Length; y++)
        elementList[y] = Kolektorius[y];
      elementList[Kolektorius.Length] = KolektAtvamzdis;
      elementList[Kolektorius.Length + 1] = SrieginisPajungimas;
      elementList[Kolektorius.Length + 2] = flansPajungimas;
    }

    public int Count {
      get { return elementList.Where(x => x != null).Count(); }
    }
    public object Current {
      get { return elementList[position]; }
    }
    public bool MoveNext() {
      position++;
      return (position < elementList.Length);
    }
    public void Reset() { position = 0; }
    #region IEnumerable Members
    public IEnumerator GetEnumerator() {
      position = -1;
      return this;
    }
    #endregion
  }

  class Papildomai : IEnumerable, IEnumerator {
    int position = -1;
    elementas[] elementList;
    public elementas Vonele, LasuGaudytuvas, FreezSensorAtvamzdys;
    /// <summary>
    /// Extra parts. A Vonele is added for casings CWT and CDE, and an entry named LasuGaudytuvas
    /// only for CDE. An entry named FreezSensorAtvamzdys is added only when freezSensor is true.
    /// Parts not added stay as null slots.
    /// </summary>
    public Papildomai(string korpusoTipas, bool freezSensor) {
      string buhKodas;
      if (korpusoTipas == "CWT" || korpusoTipas == "CDE") {
        buhKodas = "?buhkodas";
        Vonele = new elementas("Vonelė", "Ner.Pl 1.5x1250x2500 AISI304 matinis", Medziaga.Nerudijantis_plienas_AISI_304, Matmuo.m2, 0, buhKodas, "");
      }
      if (korpusoTipas == "CDE") {
        buhKodas = "?buhkodas";
        LasuGaudytuvas = new elementas("Lašų gaudytuvas", "", Medziaga.Plastikas, Matmuo.m, 0, buhKodas, "");
      }
      if (freezSensor) {
        buhKodas = "?buhkodas";
        FreezSensorAtvamzdys = new elementas("Priežušaliminio jutiklio atvamzdis", "", Medziaga.Varis_žalvaris, Matmuo.vnt, 1, buhKodas, "");
      }
      elementList = new elementas[] { Vonele, LasuGaudytuvas, FreezSensorAtvamzdys };
    }
    public int Count {
      get { return elementList.Where(x => x != null).Count(); }
    }
    public object Current {
      get { return elementList[position]; }
    }
    public bool MoveNext() {
      position++;
      return (position < elementList.Length);
    }
    public void Reset() { position = 0; }
    #region IEnumerable Members
    public IEnumerator GetEnumerator() {
      position = -1;
      return this;
    }
    #endregion
  }

  /// <summary>
  /// Only holds one object per part group. Nothing is created here, so each field is null until the
  /// caller assigns it.
  /// </summary>
  class FactoryReportData {
    public Korpusas korpusas;
    public Korys korys;
    public PajungimasIn pajungimasIn;
    public PajungimasIs pajungimasIs;
    public Papildomai papildomai;
  }
}

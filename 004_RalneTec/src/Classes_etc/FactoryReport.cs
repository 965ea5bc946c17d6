/*
 * Turns a dash-separated coil nomenclature string into a parts table and shows it as a landscape
 * report. The constructor splits the nomenclature into geometry, circuit, fin-pitch, casing and
 * inlet/outlet fields and checks that the step counts in those fields agree with each other and
 * with the distributor string, writing any mismatch to errorMessage. MakeReport then turns the
 * parsed fields into part groups held in a FactoryReportData. setDocument lays those groups out as
 * a FlowDocument table, converts it to an in-memory XPS document and creates the Report window.
 * MakeReport has to run after the constructor, because it reads only the fields the constructor
 * filled.
 */
using CalcCoil;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Controls;
using System.IO;
using System.IO.Packaging;
using System.Windows.Xps.Packaging;
using System.Windows.Xps;
using System.Xml;
using System.Windows.Markup;

namespace RalneTec.Classes_etc
{
    /// <summary>
    /// Holds the parsed nomenclature between construction and MakeReport; the report itself comes
    /// into being only when MakeReport calls setDocument.
    /// </summary>
    class FactoryReport
    {
        public Window wnd; // į šitą langą vežti reporto langą
        public Report factReport; // čia bus finalinis langas
        /// <summary>
        /// Created fresh by each MakeReport call and read by setDocument, which turns each of its
        /// part groups into a block of table rows.
        /// </summary>
        FactoryReportData frData;
        /// <summary>
        /// Dash-separated nomenclature fields; the constructor reads indexes 0 to 12, so a string
        /// with fewer than 13 fields throws an index exception.
        /// </summary>
        private string[] nomenclatures;
        private string coilType; // tipas: CD, DX ir kt.
        private string geomType; // geometrija, pvz. G1
        private string foilType; // plokštelių tipas; X - be plokštelių
        private int rowsNumber; // eilučių skaičius
        private int finnedLength; // finneduojamas ilgis
        private int finnedHeight; // finneduojamas aukštis
        private int coilDepth; // išilginė eilučių dimensija
        int[] konturuSkaicius; // vamzdžio kontūrų skaičius kiekvienoje eilutėje (iki 6 eilučių)
        double finPitch; // plokštelių atstumas
        string koiloTipas; // koilo tipas
        string korpusoTipas; // tipas korpuso: CWT, CDE, C40 ir kt.
        string inspSide; // pusė, kuri bus atidaroma
        bool freezSensor; // true - numatytos vietos freezestato davikliui
        string[] konkretusIejimai; // pagrindinio kolektoriaus jungiamo vamzdelio vieno konturo įėjimas į besifinneduojanti kaktine dali
        string[] konkretusIsejimai; // pagrindinio kolektoriaus jungiamo vamzdelio vieno konturo išėjimas iš ispsifinneduojancios kaktines dalies
        int stepuSkaicius; // kontūrų skaičius, reikalingas validuoti, jei unikalus stepas pateiktas ir prie iejimų, ir prie išėjimų
        int connectionLength; // įėjimo ir išėjimo jungiamojo vamzdelio ilgis
        string[] distributors; // array'us, kuriam saugosis informacija apie distributorius

        public string errorMessage; // laikinas variable errorMessage'ui; prasideda nuo tuščio stringo
        public FlowDocument flowDocument; // setDocument sukurtas flow dokumentas

        /// <summary>
        /// Parses the nomenclature field by field into the private fields and checks that they
        /// agree. On the first inconsistency it sets errorMessage and returns, so every field after
        /// that point keeps its default value. A DX coil with an empty distributor string stops
        /// before any geometry is parsed.
        /// </summary>
        public FactoryReport(string nomenclature, CommonCoilCalculation.RefrigerantStepsConfiguration sc, int connectLength, string distribs)
        {
            this.errorMessage = string.Empty;

            this.nomenclatures = nomenclature.Split('-');
            this.coilType = nomenclatures[0];
            if (coilType == "DX")
            {
                if (distribs == string.Empty)
                {
                    this.errorMessage = "DXams butina nurodyti paskirstytojus";
                    return;
                }
            }
            // The second field packs geometry and foil together; for a field "G13", geomType is
            // "G1" and foilType is "3".
            this.geomType = nomenclatures[1].Substring(0, 2);
            this.foilType = nomenclatures[1].Substring(2, 1);
            // Only the first two characters of the third field are read as the row count, so a
            // field "04xx" gives 4.
            this.rowsNumber = int.Parse(nomenclatures[2].Substring(0, 2));
            this.finnedLength = int.Parse(nomenclatures[3]);
            this.finnedHeight = int.Parse(nomenclatures[4]);
            this.coilDepth = int.Parse(nomenclatures[5]);

            // konkretaus konturų unikalumo analizė
            string str = nomenclatures[6];
            // The array has six slots, so the blocks together may describe at most six rows. A
            // seventh row would index past the end and throw. Slots left unfilled stay 0, which
            // keeps the later Sum() correct.
            this.konturuSkaicius = new int[6];
            string[] blokai = str.Split('_'); // skaido informacijos stirnga į blokus su informacija
            int n = blokai.Length; // iš eilės einančių blokų su informacija skaičius
            int m; // iš eilės einančių blokų su tuo pačiu stepų unikaliu skaičiumi
            int counter = 0;
            int k, q;
            for (k = 0; k < n; k++) // k skaičiuoja iš eilės einančius blokus su informacija
            {
                // The block's first character gives how many consecutive rows share its circuit
                // count. GetNumericValue returns -1 for a non-digit, so such a block adds no rows.
                m = (int)Char.GetNumericValue(blokai[k][0]); // iš eilės einančių eilučių skaičius su tuo pačiu stepų skaičiumi
                for (q = 0; q < m; q++) // q apibrėžia konkretų blokų skaičių/konkrečią eilutę pirmajame simbolyje
                {
                    // The circuit count is read after skipping two leading characters and dropping
                    // the last one. For block "3A12B", m is 3 and "12" is written to three
                    // consecutive slots.
                    konturuSkaicius[counter] = int.Parse(blokai[k].Substring(2, blokai[k].Length - 3));
                    counter += 1;
                }
            }
            // Total rows described by the blocks; later it is compared with the row counts taken
            // from the inlet, outlet and distributor fields.
            this.stepuSkaicius = counter; // stepu skaičius, iš kurio bus sekama ar yra priskirti konkretūs įėjimai/išėjimai
            // baigiasi konkretūs konturų unikalumo analizė

            // Plokšteliu atstumo apskaičiavimas
            string sbFilt = nomenclatures[7];
            // A leading 'X' means no fins, so the pitch is set to infinity. Otherwise the last
            // character is dropped and the number is divided by ten: "25x" gives 2.5. Double.Parse
            // follows the current culture.
            if (sbFilt[0] == 'X')
            {
                finPitch = Double.PositiveInfinity;
            }
            else
            {
                finPitch = Double.Parse(sbFilt.Remove(sbFilt.Length - 1)) / 10;
            }

            this.koiloTipas = nomenclatures[8];
            this.korpusoTipas = nomenclatures[9];
            this.inspSide = nomenclatures[10];
            this.freezSensor = nomenclatures[11] == "FS"; // boolean: true, jei freezestato davliko sakeles numatyta

            // konkretaus iejimo pasirinkimas
            string str2 = nomenclatures[12].Replace("R", "");
            // 'R' characters are removed, then the field is split at '/' into an inlet part and an
            // outlet part. A field without '/' makes index [1] throw.
            string forIn = str2.Split('/')[0];
            string forOut = str2.Split('/')[1];
            string[] blokaiIn = forIn.Split('_'); // skaido informacijos stirnga į blokus su informacija
            string[] blokaiOut = forOut.Split('_'); // skaido informacijos stirnga į blokus su informacija
            this.konkretusIejimai = new string[6];
            this.konkretusIsejimai = new string[6];
            int inNo = blokaiIn.Length; // iš eilės einančių blokų su informacija skaičius
            int outNo = blokaiOut.Length;

            counter = 0;
            for (k = 0; k < inNo; k++) // k skaičiuoja iš eilės einančius blokus su informacija
            {
                m = (int)Char.GetNumericValue(blokaiIn[k][0]); // iš eilės einančių eilučių skaičius su tuo pačiu stepų skaičiumi
                for (q = 0; q < m; q++) // q apibrėžia konkretų blokų skaičių/konkrečią eilutę pirmajame simbolyje
                {
                    // The inlet text is everything after the first two characters of the block.
                    // Block "2A5" stores "5" in two consecutive slots.
                    konkretusIejimai[counter] = blokaiIn[k].Substring(2, blokaiIn[k].Length - 2);
                    counter += 1;
                }
            }
            // Only CD and DX coils must name an inlet for each row; other coil types go on even
            // when the counts differ.
            if (counter != stepuSkaicius)
            {
                if (coilType == "CD" || coilType == "DX")
                {
                    this.errorMessage = "Nesutampa stepu skaicius nurodytas prie konturu skaiciaus ir prie iejimu";
                    return; // jei skaičiai nesutampa, išeinama iš konstruktoriaus
                }

            }

            // The outlets are parsed the same way as the inlets, and the same CD/DX-only count
            // check follows.
            counter = 0;
            for (k = 0; k < outNo; k++) // k skaičiuoja iš eilės einančius blokus su informacija
            {
                m = (int)Char.GetNumericValue(blokaiOut[k][0]); // iš eilės einančių eilučių skaičius su tuo pačiu stepų skaičiumi
                for (q = 0; q < m; q++) // q apibrėžia konkretų blokų skaičių/konkrečią eilutę pirmajame simbolyje
                {
                    konkretusIsejimai[counter] = blokaiOut[k].Substring(2, blokaiOut[k].Length - 2);
                    counter += 1;
                }
            }
            if (counter != stepuSkaicius)
            {
                if (coilType == "CD" || coilType == "DX")
                {
                    this.errorMessage = "Nesutampa stepu skaicius nurodytas prie konturu skaiciaus ir prie isejimu";
                    return; // jei skaičiai nesutampa, išeinama iš konstruktoriaus
                }

            }

            this.connectionLength = connectLength;

            // Each '_'-separated distributor entry starts with a count digit, and its third
            // '-'-separated field gives circuits per distributor. An entry with first digit 2 and
            // third field 4 adds 2 to connNo and 8 to circNo.
            if (distribs != string.Empty)
            {
                distributors = distribs.Split('_');
                int connNo = 0;
                int circNo = 0;
                for (int i = 0; i < distributors.Length; i++)
                {
                    int no = (int)Char.GetNumericValue(distributors[i][0]);
                    connNo += (int)no;
                    circNo += (int)(no * int.Parse(distributors[i].Split('-')[2]));
                }

                // The distributor counts must add up to the number of rows from the circuit field.
                if (connNo != stepuSkaicius)
                {
                    this.errorMessage = "Nesutampa stepu skaicius nurodytas nomenklaturoje ir paskirstytoje";
                    return; // jei skaičiai nesutampa, išeinama iš konstruktoriaus
                }

                // Rows times circuits over all distributors must equal the summed circuit counts
                // of the six slots.
                if (konturuSkaicius.Sum() != circNo)
                {
                    this.errorMessage = "Nesutampa konturu skaicius nurodytas nomenklaturoje ir paskirstytoje";
                    return; // jei skaičiai nesutampa, išeinama iš konstruktoriaus
                }
            }
            else
            {
                // An empty array rather than null, so MakeReport can hand distributors to
                // PajungimasIn for coils without distributors.
                this.distributors = new string[0];
            }

        }

        /// <summary>
        /// Builds every part group from the parsed fields in a fixed order, then calls setDocument,
        /// which assigns factReport. Only after that is factReport shown. The window is stored so
        /// setDocument can pass it to the Report.
        /// </summary>
        public void MakeReport(Window wnd)
        {
            this.wnd = wnd;
            this.frData = new FactoryReportData();

            //  KORPUSAS
            this.frData.korpusas = new Korpusas(koiloTipas, korpusoTipas, coilDepth, finnedLength, finnedHeight, rowsNumber);
            // Worked example with finnedLength 1000, rowsNumber 4 and finnedHeight 600.
            // (25+1000+10+26)·1.015 is 1076.915, which rounds up to 1077. Then
            // 1.12·1077/1000·4·600/30 is 96.4992, and rounding to two places gives 96.50.
            double korpAeM = 1.12 * Math.Ceiling((25 + finnedLength + 10 + 26) * 1.015) / 1000 * rowsNumber * finnedHeight / 30;
            korpAeM = Math.Round(korpAeM, 2, MidpointRounding.AwayFromZero);

            //  KORYS
            int korysVamzIlgis = (int)Math.Ceiling((25 + finnedLength + 10 + 26) * 1.015);
            string korvamzOpc = "Vamzdelio ilgis: " + korysVamzIlgis + " mm";

            int plokNo = 0;
            double landuM3 = 0;
            double aluminM3 = 0;
            // Fin quantities are computed only when the foil type is not "X". Otherwise the count,
            // volume and thickness stay 0, so the fin mass also comes out 0.
            if (this.foilType != "X")
            {
                // Fins that fit along the finned length, minus one: 1000 mm at a 2.5 mm pitch
                // gives floor(400) − 1 = 399.
                plokNo = (int)(Math.Floor(finnedLength / finPitch) - 1);
                landuM3 = finnedHeight * 27.568333333333332 * rowsNumber * plokNo / 1000000; // plokšteliu tūris m3
                // G1 geometry is passed as 0 and any other geometry as 1. foilType must be a digit
                // here, or int.Parse throws.
                aluminM3 = CommonCoilCalculation.FinsAlThickness(geomType == "G1" ? 0 : 1, this.finPitch, int.Parse(foilType)); // aliuminio sluoksnio storis
            }
            // Multiplies volume, thickness and the constants, adds a factor of 1.05 and rounds to
            // two decimals, with midpoints rounded away from zero.
            double plokStM = Math.Round(1.05 * landuM3 * aluminM3 / 1000 * 2720, 2, MidpointRounding.AwayFromZero); // plokštelių masė su atsarga, kg
            string korplokOpc = "Plokštelių sk.: " + plokNo + "; atstumas tarp pl.: " + finPitch + " mm";
            this.frData.korys = new Korys(coilType, geomType, foilType, aluminM3, korpAeM, plokStM, korvamzOpc, korplokOpc);

            int mtext;
            // The three named casing types use a fixed 40. For other types the text after the
            // first character is parsed as the number, so "C50" gives 50.
            if (korpusoTipas == "C40" || korpusoTipas == "CWT" || korpusoTipas == "CDE")
            {
                mtext = 40; // jei korpusas C40, CWT ar CDE, imama 40 mm
            }
            else
            {
                mtext = int.Parse(korpusoTipas.Substring(1)); // kitu atveju - skaičius be pirmojo simbolio
            }

            // The inlet group gets the finned height plus that value on both sides: height 600
            // with "C50" gives 700.
            this.frData.pajungimasIn = new PajungimasIn(coilType, distributors, finnedHeight + 2 * mtext, konkretusIejimai, geomType);
            this.frData.pajungimasIs = new PajungimasIs(coilType, konkretusIsejimai, geomType);

            //  PAPILDOMAI
            this.frData.papildomai = new Papildomai(korpusoTipas, freezSensor);

            setDocument(frData);
            this.factReport.Show();
        }

        void setDocument(FactoryReportData frData)
        {
            // settings.xml must sit in the application base directory. It is opened read-only and
            // with FileShare.None, so it fails if another process holds the file open.
            string configPath = System.AppDomain.CurrentDomain.BaseDirectory + "settings.xml";
            FileStream fs = new FileStream(configPath, FileMode.Open, FileAccess.Read, FileShare.None);
            StreamReader sr = new StreamReader(fs);
            string xmlData = sr.ReadToEnd();
            fs.Close();

            XmlDocument doc = new XmlDocument();
            // With the resolver set to null, no external DTDs or entities are fetched while the
            // settings are loaded.
            doc.XmlResolver = null;
            doc.LoadXml(xmlData);

            // Each lookup walks root/report/<key>/value. If an element is missing, the indexer
            // returns null, and using the node then throws.
            XmlNode _operator = doc["root"]["report"]["name"]["value"];
            XmlNode notes     = doc["root"]["report"]["notes"]["value"];
            XmlNode offer     = doc["root"]["report"]["offer"]["value"];
            XmlNode reference = doc["root"]["report"]["reference"]["value"];
            // A blank operator name is replaced with the logged-in Windows user name. The change
            // is made only in the in-memory XmlDocument and is not saved back to the file.
            if (string.IsNullOrWhiteSpace(_operator.InnerText))
                _operator.InnerText = Environment.UserName;

            // Row 0 of the table is the header, so partNo serves as both the printed item number
            // and the index of the row being filled.
            int partNo = 1;

            // nustatykime koks šriftas
            FontFamily fface;
            int refSize = 12;
            // Uses Calibri when System.Drawing lists exactly one installed family with that name,
            // and falls back to Times New Roman otherwise.
            if (System.Drawing.FontFamily.Families.Select(f => f.Name).Where(f => f == "Calibri").Count() == 1)
            {
                fface = new FontFamily("Calibri");
            }
            else
            {
                fface = new FontFamily("Times New Roman");
            }


            this.flowDocument = new FlowDocument(); // finalinis dokumentas
            // In WPF units of 1/96 inch, the height works out to about 793.7, keeping the 297:210
            // A4 ratio. With ColumnWidth equal to the page width the content stays in one column.
            this.flowDocument.PageWidth = 1122.51968503937;               //  A4 Landscape
            this.flowDocument.PageHeight = flowDocument.PageWidth / 297 * 210;
            this.flowDocument.ColumnWidth = flowDocument.PageWidth;
            // Left padding is 72 units (0.75 inch) and the other sides are 28.8 (0.3 inch).
            this.flowDocument.PagePadding = new Thickness(72, 28.8, 28.8, 28.8);

            this.flowDocument.TextAlignment = TextAlignment.Center;
            Paragraph firstHeader = new Paragraph();
            firstHeader.Margin = new Thickness(0);
            firstHeader.TextAlignment = TextAlignment.Right;
            {
                InlineUIContainer logoContainer = new InlineUIContainer();
                Canvas logoSchema = new Canvas();
                // The logo canvas is loaded as XAML from a component resource through a relative
                // pack URI. If that resource cannot be found, loading the logo fails.
                logoSchema = (Canvas)XamlReader.Load(new XmlTextReader(Application.GetResourceStream(new Uri("ZendeNia;component/schemos/logo.xaml", UriKind.Relative)).Stream));
                logoContainer.Child = logoSchema;
                
                firstHeader.Inlines.Add(logoContainer);
            }
            Paragraph secondHeader = new Paragraph(new Run("VĖDINIMO ĮRANGA • VENTILIĀCIJAS IEKĀRTAS • VENTILATION EQUIPMENT • ВЕНТИЛЯЦИОННОЕ ОБОРУДОВАНИЕ • DIE LUFTUNGSANLAGE • L'EQUIPEMENT DE VENTILATION • URZĄDZENIA WENTYLACYJNE • VĖDINIMO ĮRANGA"));
            secondHeader.Margin = new Thickness(0);
            secondHeader.TextAlignment = TextAlignment.Right;
            secondHeader.FontFamily = fface;
            // Calibri gets 7-point text and Times New Roman 6.
            if (fface.Source == "Calibri")
            {
                secondHeader.FontSize = 7;
            }
            else
            {
                secondHeader.FontSize = 6;
            }
            // An opaque blue, given as ARGB 255, 32, 65, 154.
            secondHeader.Foreground = new SolidColorBrush(Color.FromArgb(255,32,65,154));


            Table table2 = new Table();    
            table2.Margin = new Thickness(0,7,0,0);
            table2.FontFamily = fface;
            table2.FontSize = refSize;
            table2.CellSpacing = 5;
            // Nine columns: the group label first, then the eight fields of elementas. The fixed
            // widths add up to 925 units.
            for (int i = 0; i < 9 /* COLUMNS NO */; i++) table2.Columns.Add(new TableColumn());

            table2.Columns[0].Width = new GridLength(75);
            table2.Columns[1].Width = new GridLength(25);
            table2.Columns[2].Width = new GridLength(170);
            table2.Columns[3].Width = new GridLength(260);
            table2.Columns[4].Width = new GridLength(100);
            table2.Columns[5].Width = new GridLength(45);
            table2.Columns[6].Width = new GridLength(35);
            table2.Columns[7].Width = new GridLength(75);
            table2.Columns[8].Width = new GridLength(140);


            table2.RowGroups.Add(new TableRowGroup());
            table2.RowGroups[0].Rows.Add(new TableRow());

            #region
            TableRow headRow = table2.RowGroups[0].Rows[0];
            headRow.Cells.Add(new TableCell(new Paragraph(new Run("Grupė"))));
            headRow.Cells[0].FontWeight = System.Windows.FontWeights.DemiBold;
            headRow.Cells.Add(new TableCell(new Paragraph(new Run("Nr."))));
            headRow.Cells.Add(new TableCell(new Paragraph(new Run("Pavadinimas"))));
            headRow.Cells.Add(new TableCell(new Paragraph(new Run("Apibūdinimas"))));
            headRow.Cells.Add(new TableCell(new Paragraph(new Run("Medžiaga"))));
            headRow.Cells.Add(new TableCell(new Paragraph(new Run("Matmuo"))));
            headRow.Cells.Add(new TableCell(new Paragraph(new Run("Kiekis"))));
            headRow.Cells.Add(new TableCell(new Paragraph(new Run("Buh. kodas"))));
            headRow.Cells.Add(new TableCell(new Paragraph(new Run("Matmuo gamybai"))));
            #endregion
            flowDocument.TextAlignment = TextAlignment.Left; // toliau lygiuojama kairėje

            #region
            // Each group adds one row of eight cells per non-null item, in the order number, name,
            // description, material, dimension, quantity, accounting code and production
            // dimension.
            foreach (elementas korp in this.frData.korpusas)
            {
                if (korp != null)
                { // null atveju neįrašinėjama
                    table2.RowGroups[0].Rows.Add(new TableRow());
                    TableRow curRow = table2.RowGroups[0].Rows[partNo];

                    curRow.Cells.Add(new TableCell(new Paragraph(new Run(partNo.ToString()))));
                    curRow.Cells.Add(new TableCell(new Paragraph(new Run(korp.pavadinimas))));
                    curRow.Cells.Add(new TableCell(new Paragraph(new Run(korp.apibudinimas))));
                    curRow.Cells.Add(new TableCell(new Paragraph(new Run(korp.medziaga.ToString().Replace("_", " ")))));
                    curRow.Cells.Add(new TableCell(new Paragraph(new Run(korp.matmuo.ToString()))));
                    curRow.Cells.Add(new TableCell(new Paragraph(new Run(korp.kiekis.ToString()))));
                    curRow.Cells.Add(new TableCell(new Paragraph(new Run(korp.buhKodas))));
                    curRow.Cells.Add(new TableCell(new Paragraph(new Run(korp.matmuoGamybai))));

                    partNo += 1;
                }
            }
            // partNo − Count points back to the first row added for this group when every item
            // produced a row. The label cell inserted there spans Count rows, so the group's other
            // rows shift their eight cells into columns 1 to 8.
            table2.RowGroups[0].Rows[partNo - frData.korpusas.Count].Cells.Insert(0, new TableCell(new Paragraph(new Run("Korpusas"))));
            table2.RowGroups[0].Rows[partNo - frData.korpusas.Count].Cells[0].RowSpan = frData.korpusas.Count;
            table2.RowGroups[0].Rows[partNo - frData.korpusas.Count].Cells[0].FontWeight = System.Windows.FontWeights.DemiBold;

            foreach (elementas korp in this.frData.korys)
            {
                if (korp != null)
                { // null atveju neįrašinėjama
                    table2.RowGroups[0].Rows.Add(new TableRow());
                    TableRow curRow = table2.RowGroups[0].Rows[partNo];

                    curRow.Cells.Add(new TableCell(new Paragraph(new Run(partNo.ToString()))));
                    curRow.Cells.Add(new TableCell(new Paragraph(new Run(korp.pavadinimas))));
                    curRow.Cells.Add(new TableCell(new Paragraph(new Run(korp.apibudinimas))));
                    curRow.Cells.Add(new TableCell(new Paragraph(new Run(korp.medziaga.ToString().Replace("_", " ")))));
                    curRow.Cells.Add(new TableCell(new Paragraph(new Run(korp.matmuo.ToString()))));
                    curRow.Cells.Add(new TableCell(new Paragraph(new Run(korp.kiekis.ToString()))));
                    curRow.Cells.Add(new TableCell(new Paragraph(new Run(korp.buhKodas))));
                    curRow.Cells.Add(new TableCell(new Paragraph(new Run(korp.matmuoGamybai))));

                    partNo += 1;
                }
            }
            // The same label-and-span step as above, for the second group.
            table2.RowGroups[0].Rows[partNo - frData.korys.Count].Cells.Insert(0, new TableCell(new Paragraph(new Run("Korys"))));
            table2.RowGroups[0].Rows[partNo - frData.korys.Count].Cells[0].RowSpan = frData.korys.Count;
            table2.RowGroups[0].Rows[partNo - frData.korys.Count].Cells[0].FontWeight = System.Windows.FontWeights.DemiBold;

            foreach (elementas korp in this.frData.pajungimasIn)
            {
                if (korp != null)
                { // null atveju neįrašinėjama
                    table2.RowGroups[0].Rows.Add(new TableRow());
                    TableRow curRow = table2.RowGroups[0].Rows[partNo];

                    curRow.Cells.Add(new TableCell(new Paragraph(new Run(partNo.ToString()))));
                    curRow.Cells.Add(new TableCell(new Paragraph(new Run(korp.pavadinimas))));
                    curRow.Cells.Add(new TableCell(new Paragraph(new Run(korp.apibudinimas))));
                    curRow.Cells.Add(new TableCell(new Paragraph(new Run(korp.medziaga.ToString().Replace("_", " ")))));
                    curRow.Cells.Add(new TableCell(new Paragraph(new Run(korp.matmuo.ToString()))));
                    curRow.Cells.Add(new TableCell(new Paragraph(new Run(korp.kiekis.ToString()))));
                    curRow.Cells.Add(new TableCell(new Paragraph(new Run(korp.buhKodas))));
                    curRow.Cells.Add(new TableCell(new Paragraph(new Run(korp.matmuoGamybai))));

                    partNo += 1;
                }
            }
            // The inlet group gets its label cell the same way.
            table2.RowGroups[0].Rows[partNo - frData.pajungimasIn.Count].Cells.Insert(0, new TableCell(new Paragraph(new Run("Pajungimas įėjime"))));
            table2.RowGroups[0].Rows[partNo - frData.pajungimasIn.Count].Cells[0].RowSpan = frData.pajungimasIn.Count;
            table2.RowGroups[0].Rows[partNo - frData.pajungimasIn.Count].Cells[0].FontWeight = System.Windows.FontWeights.DemiBold;

            foreach (elementas korp in this.frData.pajungimasIs)
            {
                if (korp != null)
                { // null atveju neįrašinėjama
                    table2.RowGroups[0].Rows.Add(new TableRow());
                    TableRow curRow = table2.RowGroups[0].Rows[partNo];

                    curRow.Cells.Add(new TableCell(new Paragraph(new Run(partNo.ToString()))));
                    curRow.Cells.Add(new TableCell(new Paragraph(new Run(korp.pavadinimas))));
                    curRow.Cells.Add(new TableCell(new Paragraph(new Run(korp.apibudinimas))));
                    curRow.Cells.Add(new TableCell(new Paragraph(new Run(korp.medziaga.ToString().Replace("_", " ")))));
                    curRow.Cells.Add(new TableCell(new Paragraph(new Run(korp.matmuo.ToString()))));
                    curRow.Cells.Add(new TableCell(new Paragraph(new Run(korp.kiekis.ToString()))));
                    curRow.Cells.Add(new TableCell(new Paragraph(new Run(korp.buhKodas))));
                    curRow.Cells.Add(new TableCell(new Paragraph(new Run(korp.matmuoGamybai))));

                    partNo += 1;
                }
            }
            // The outlet group gets its label cell the same way.
            table2.RowGroups[0].Rows[partNo - frData.pajungimasIs.Count].Cells.Insert(0, new TableCell(new Paragraph(new Run("Pajungimas išėjime"))));
            table2.RowGroups[0].Rows[partNo - frData.pajungimasIs.Count].Cells[0].RowSpan = frData.pajungimasIs.Count;
            table2.RowGroups[0].Rows[partNo - frData.pajungimasIs.Count].Cells[0].FontWeight = System.Windows.FontWeights.DemiBold;

            foreach (elementas korp in this.frData.papildomai)
            {
                if (korp != null)
                { // null atveju neįrašinėjama
                    table2.RowGroups[0].Rows.Add(new TableRow());
                    TableRow curRow = table2.RowGroups[0].Rows[partNo];

                    curRow.Cells.Add(new TableCell(new Paragraph(new Run(partNo.ToString()))));
                    curRow.Cells.Add(new TableCell(new Paragraph(new Run(korp.pavadinimas))));
                    curRow.Cells.Add(new TableCell(new Paragraph(new Run(korp.apibudinimas))));
                    curRow.Cells.Add(new TableCell(new Paragraph(new Run(korp.medziaga.ToString().Replace("_", " ")))));
                    curRow.Cells.Add(new TableCell(new Paragraph(new Run(korp.matmuo.ToString()))));
                    curRow.Cells.Add(new TableCell(new Paragraph(new Run(korp.kiekis.ToString()))));
                    curRow.Cells.Add(new TableCell(new Paragraph(new Run(korp.buhKodas))));
                    curRow.Cells.Add(new TableCell(new Paragraph(new Run(korp.matmuoGamybai))));

                    partNo += 1;
                }
            }

            // Only this group is checked for being empty. With Count 0, partNo − 0 would point one
            // row past the last row and indexing it would throw.
            if (frData.papildomai.Count > 0)
            {
                table2.RowGroups[0].Rows[partNo - frData.papildomai.Count].Cells.Insert(0, new TableCell(new Paragraph(new Run("Papildomai"))));
                table2.RowGroups[0].Rows[partNo - frData.papildomai.Count].Cells[0].RowSpan = frData.papildomai.Count;
                table2.RowGroups[0].Rows[partNo - frData.papildomai.Count].Cells[0].FontWeight = System.Windows.FontWeights.DemiBold;
            }
            #endregion
            
            // Blocks are added in this order, so the logo sits above the heading line and the
            // heading above the parts table.
            flowDocument.Blocks.Add(firstHeader); // logotipas
            flowDocument.Blocks.Add(secondHeader); // antraštė
            flowDocument.Blocks.Add(table2); // detalių lentelė


            #region convert flowDocument to XPS
            
            // The XPS output is held only in memory; nothing is written to disk.
            MemoryStream xpsInMemory = new MemoryStream(); // temp file
            using (Package package = Package.Open(xpsInMemory, FileMode.Create, FileAccess.ReadWrite))
            {
                // create an XPS document from the package
                Uri packageUri = new Uri("pack://InMemoryDocument.xps");
                try
                {
                    // A previous call may have registered the same URI, so it is removed first;
                    // PackageStore.AddPackage throws for a URI that is already registered.
                    PackageStore.RemovePackage(packageUri);
                } 
                catch (Exception)
                {
                    throw;
                }
                PackageStore.AddPackage(packageUri, package);

                using (XpsDocument xpsDoc = new XpsDocument(package, CompressionOption.Fast, packageUri.AbsoluteUri))
                {
                    XpsDocumentWriter writer = XpsDocument.CreateXpsDocumentWriter(xpsDoc);
                    // The writer paginates the FlowDocument using the page size and padding set
                    // above.
                    writer.Write((flowDocument as IDocumentPaginatorSource).DocumentPaginator);

                // The Report is created while xpsDoc is still open, and it receives the
                // FlowDocument and owner window as well.
                factReport = new Report(xpsDoc, flowDocument, wnd);

                xpsDoc.Close();
                }
            }
            #endregion
        }

    }       //  class FactoryReport pabaiga

    /// <summary>
    /// One row of the parts table. Its seven fields fill columns 2 to 8 in declaration order, and
    /// the material's ToString text has underscores replaced by spaces when shown.
    /// </summary>
    class elementas
    {
        public string pavadinimas;
        public string apibudinimas;
        public Medziaga medziaga;
        public Matmuo matmuo;
        public double kiekis;
        public string buhKodas;
        public string matmuoGamybai;

        public elementas(string pavad, string apibud, Medziaga medz, Matmuo matm, double kiek, string buhaltKodas, string matmGam)
        {
            this.pavadinimas = pavad;
            this.apibudinimas = apibud;
            this.medziaga = medz;
            this.matmuo = matm;
            this.kiekis = kiek;
            this.buhKodas = buhaltKodas;
            this.matmuoGamybai = matmGam;
        }
    }
}

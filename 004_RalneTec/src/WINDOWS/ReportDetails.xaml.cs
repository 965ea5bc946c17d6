/*
 * Dialog that edits the header cells of a Report window's flow document and stores which of those
 * values to remember in settings.xml beside the executable. Window_Loaded fills the boxes from
 * fixed cells of the third block of the parent's document and the checkboxes from the XML file.
 * applyReport_Click writes the checkbox state and remembered values back to the XML, rewrites the
 * same cells plus the price cells, then renders the document into an in-memory XPS package shown
 * in the parent's viewer. Edits to the discount and price factor boxes are saved to application
 * settings and recompute the final cost.
 */
using System;
using System.IO.Packaging;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using System.Xml;
using Elysium;
using System.Windows.Input;

namespace RalneTec {
    /// <summary>
    /// Interaction logic for ReportDetails.xaml
    /// </summary>
    public partial class reportDetails : Elysium.Controls.Window {
        /// <summary>
        /// Must be a Report; both Window_Loaded and applyReport_Click cast it and read its public
        /// flowDocument field.
        /// </summary>
        Window wnd;
        public reportDetails(Window window) {
            InitializeComponent();
            this.wnd = window;
        }
        
        private void Window_Loaded(object sender, RoutedEventArgs e) {
            string path = AppDomain.CurrentDomain.BaseDirectory + "settings.xml";
            // FileShare.None opens the file exclusively, so another open handle on settings.xml
            // makes this throw an IOException.
            FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.None);
            StreamReader sr = new StreamReader(fs);
            string docString = sr.ReadToEnd();
            fs.Close();
            XmlDocument XMLDocument = new XmlDocument();
            // With no resolver, external DTDs and entities referenced by the file are not fetched.
            XMLDocument.XmlResolver = null;
            XMLDocument.LoadXml(docString);

            Report parent = (Report) wnd;
            var fDoc = parent.flowDocument;
            // The document's third block must be a Table; fewer than three blocks makes First
            // throw, and any other block type fails the cast.
            Table firstTable = (Table)fDoc.Blocks.Skip(2).First();

            // Row 3, cell 1 holds the report name; each cell read below must start with a
            // Paragraph whose first inline is a Run, or the casts fail.
            TableCell tc = firstTable.RowGroups[0].Rows[3].Cells[1];

            Paragraph par = (Paragraph)tc.Blocks.FirstBlock;
            Run run = (Run)par.Inlines.FirstInline;
            reportName.Text = run.Text;

            tc = firstTable.RowGroups[0].Rows[1].Cells[1];
            par = (Paragraph)tc.Blocks.FirstBlock;
            run = (Run)par.Inlines.FirstInline;
            reportNotes.Text = run.Text;

            tc = firstTable.RowGroups[0].Rows[0].Cells[1];
            par = (Paragraph)tc.Blocks.FirstBlock;
            run = (Run)par.Inlines.FirstInline;
            reportOffer.Text = run.Text;

            tc = firstTable.RowGroups[0].Rows[0].Cells[3];
            par = (Paragraph)tc.Blocks.FirstBlock;
            run = (Run)par.Inlines.FirstInline;
            reportReference.Text = run.Text;

            // Each indexer returns null for a missing child element, so the next step throws if
            // any of these elements is absent.
            XmlNode nameRemember = XMLDocument["root"]["report"]["name"]["remember"];
            XmlNode notesRemember = XMLDocument["root"]["report"]["notes"]["remember"];
            XmlNode offerRemember = XMLDocument["root"]["report"]["offer"]["remember"];
            XmlNode referenceRemember = XMLDocument["root"]["report"]["reference"]["remember"];
            XmlNode showPrice = XMLDocument["root"]["report"]["showPrice"];

            // Only the exact, case-sensitive text "yes" checks a box; "Yes" or an empty element
            // leaves it unchecked.
            saveName.IsChecked = (nameRemember.InnerText == "yes") ? true : false;
            saveNotes.IsChecked = (notesRemember.InnerText == "yes") ? true : false;
            saveOffer.IsChecked = (offerRemember.InnerText == "yes") ? true : false;
            saveReference.IsChecked = (referenceRemember.InnerText == "yes") ? true : false;
            this.showPrice.IsChecked = (showPrice.InnerText == "yes") ? true : false;

            // Shows the cost before the price factor and discount, e.g. primeCost 100 and koefW
            // 1.2 give "120.00" in the current culture's number format.
            primeCostValue.Text = (Properties.Settings.Default.primeCost * Properties.Settings.Default.koefW).ToString("0.00");
            // Setting these texts raises the boxes' TextChanged handlers, which save the values
            // again and fill finalCostValue.
            discount.Text = Properties.Settings.Default.discount.ToString();
            priceFactor.Text = Properties.Settings.Default.priceFactor.ToString("0.00");
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e) {
            base.OnMouseLeftButtonDown(e);
            if (e.ButtonState == MouseButtonState.Pressed) {
                DragMove();
            }
        }
        private void applyReport_Click(object sender, RoutedEventArgs e) {
            string path = AppDomain.CurrentDomain.BaseDirectory + "settings.xml";
            FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.None);
            StreamReader sr = new StreamReader(fs);
            String docString = sr.ReadToEnd();
            fs.Close();
            XmlDocument XMLDocument = new XmlDocument();
            XMLDocument.XmlResolver = null;
            XMLDocument.LoadXml(docString);

            XmlNode nameValue = XMLDocument["root"]["report"]["name"]["value"];
            XmlNode notesValue = XMLDocument["root"]["report"]["notes"]["value"];
            XmlNode offerValue = XMLDocument["root"]["report"]["offer"]["value"];
            XmlNode referenceValue = XMLDocument["root"]["report"]["reference"]["value"];
            XmlNode nameRemember = XMLDocument["root"]["report"]["name"]["remember"];
            XmlNode notesRemember = XMLDocument["root"]["report"]["notes"]["remember"];
            XmlNode offerRemember = XMLDocument["root"]["report"]["offer"]["remember"];
            XmlNode referenceRemember = XMLDocument["root"]["report"]["reference"]["remember"];
            XmlNode showPrice = XMLDocument["root"]["report"]["showPrice"];

            // An unchecked box clears the stored value as well as setting its flag to "no".
            if (saveName.IsChecked == true) {
                nameValue.InnerText = reportName.Text;
                nameRemember.InnerText = "yes";
            }
            else {
                nameValue.InnerText = string.Empty;
                nameRemember.InnerText = "no";
            }

            if (saveNotes.IsChecked == true) {
                notesValue.InnerText = reportNotes.Text;
                notesRemember.InnerText = "yes";
            }
            else {
                notesValue.InnerText = string.Empty;
                notesRemember.InnerText = "no";
            }

            if (saveOffer.IsChecked == true) {
                offerValue.InnerText = reportOffer.Text;
                offerRemember.InnerText = "yes";
            }
            else {
                offerValue.InnerText = string.Empty;
                offerRemember.InnerText = "no";
            }

            if (saveReference.IsChecked == true) {
                referenceValue.InnerText = reportReference.Text;
                referenceRemember.InnerText = "yes";
            }
            else {
                referenceValue.InnerText = string.Empty;
                referenceRemember.InnerText = "no";
            }

            if (this.showPrice.IsChecked == true) {
                showPrice.InnerText = "yes";
            }
            else {
                showPrice.InnerText = "no";
            }

            // The XML is saved before the document is rebuilt, so the remembered values persist
            // even if the XPS rendering below fails.
            XMLDocument.Save(path);

            MemoryStream ms = new MemoryStream();
            Package container = Package.Open(ms, FileMode.Create, FileAccess.ReadWrite);
            Uri tempPackageUri = new Uri("pack://InMemoryDocument.xps");
            try {
                // Drops a package left under this URI by an earlier apply, because AddPackage
                // refuses a URI that is already in the store.
                PackageStore.RemovePackage(tempPackageUri);
            }
            catch (Exception) {
                throw;
            }
            PackageStore.AddPackage(tempPackageUri, container);
            XpsDocument xpsd = new XpsDocument(container, CompressionOption.Fast, tempPackageUri.AbsoluteUri);
            XpsDocumentWriter xw = XpsDocument.CreateXpsDocumentWriter(xpsd);

            Report parent = (Report)wnd;
            // Reads the same public field as parent.flowDocument; GetField with no binding flags
            // finds only public members, so the field must stay public.
            var fDoc = (FlowDocument)typeof(Report).GetField("flowDocument").GetValue(parent);
            Table firstTable = (Table)parent.flowDocument.Blocks.Skip(2).First();

            TableCell tc = firstTable.RowGroups[0].Rows[1].Cells[1];
            tc.Blocks.Clear();
            // Line breaks become spaces so the notes stay on one line, e.g. "a\r\nb" becomes "a
            // b" with two spaces.
            tc.Blocks.Add(new Paragraph(new Run(reportNotes.Text.Replace("\r", " ").Replace("\n", " "))));

            tc = firstTable.RowGroups[0].Rows[0].Cells[1];
            tc.Blocks.Clear();
            tc.Blocks.Add(new Paragraph(new Run(reportOffer.Text)));

            tc = firstTable.RowGroups[0].Rows[0].Cells[3];
            tc.Blocks.Clear();
            tc.Blocks.Add(new Paragraph(new Run(reportReference.Text)));

            tc = firstTable.RowGroups[0].Rows[3].Cells[1];
            tc.Blocks.Clear();
            tc.Blocks.Add(new Paragraph(new Run(reportName.Text)));

            tc = firstTable.RowGroups[0].Rows[0].Cells[5];
            tc.Blocks.Clear();
            // Price shown in the report, e.g. primeCost 100, koefW 1.2 and priceFactor 1.5 give
            // 180.00.
            double priceWithFactor = Properties.Settings.Default.primeCost * Properties.Settings.Default.koefW * Properties.Settings.Default.priceFactor;
            // The three price cells are cleared in every case, so with showPrice unchecked they
            // are left empty rather than keeping old values.
            if (this.showPrice.IsChecked == true) {
                tc.Blocks.Add(new Paragraph(new Run(priceWithFactor.ToString("0.00"))));
            }
            tc = firstTable.RowGroups[0].Rows[1].Cells[3];
            tc.Blocks.Clear();
            if (this.showPrice.IsChecked == true) {
                tc.Blocks.Add(new Paragraph(new Run(discount.Text)));
            }
            tc = firstTable.RowGroups[0].Rows[2].Cells[2];
            tc.Blocks.Clear();
            if (this.showPrice.IsChecked == true) {
                // Uses whatever skaiciuotKaina last wrote into finalCostValue.
                tc.Blocks.Add(new Paragraph(new Run(finalCostValue.Text)));
            }
            

            // Paginates the live flow document into the XPS package, then hands the viewer the
            // resulting fixed document sequence.
            xw.Write(((IDocumentPaginatorSource)fDoc).DocumentPaginator);
            parent.docViewer.Document = xpsd.GetFixedDocumentSequence();
            xpsd.Close();
        }

        private void discount_TextChanged(object sender, TextChangedEventArgs e) {
            int discountInt = Properties.Settings.Default.discount;
            // TryParse overwrites discountInt with 0 when the text does not parse, so an empty box
            // or "12a" stores 0 rather than the previous discount.
            int.TryParse(discount.Text, out discountInt);
            Properties.Settings.Default.discount = discountInt;
            Properties.Settings.Default.Save();
            skaiciuotKaina();
        }

        private void priceFactor_TextChanged(object sender, TextChangedEventArgs e) {
            double priceFactorInt = Properties.Settings.Default.priceFactor;
            // Parsing uses the current culture's decimal separator; unparsable text stores 0.
            double.TryParse(priceFactor.Text, out priceFactorInt);
            Properties.Settings.Default.priceFactor = priceFactorInt;
            Properties.Settings.Default.Save();
            skaiciuotKaina();
        }

        /// <summary>
        /// Computes primeCost × koefW × priceFactor × (100 − discount) / 100, e.g. 100 × 1.2 × 1.5
        /// with discount 10 gives 162.00; a discount above 100 gives a negative result.
        /// </summary>
        private void skaiciuotKaina() {
            double kaina = Properties.Settings.Default.primeCost
                    * Properties.Settings.Default.koefW
                    * Properties.Settings.Default.priceFactor
                    * 0.01
                    * (100 - Properties.Settings.Default.discount);
            finalCostValue.Text = kaina.ToString("0.00");
        }
    }
}

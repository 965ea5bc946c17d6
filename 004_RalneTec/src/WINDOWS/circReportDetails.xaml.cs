/*
 * Lets the user enter a coil ID and code, writes them into the table of the Report window passed
 * to the constructor, and re-renders that report. On apply, the report's flow document is
 * paginated into an in-memory XPS package registered under a fixed pack URI. The resulting fixed
 * document then replaces what the report's viewer shows.
 */
using System;
using System.Linq;
using System.IO;
using System.IO.Packaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Data;

using System.Windows.Xps.Packaging;
using System.Windows.Xps;

using System.Printing;
using System.Windows.Input;
using System.Drawing.Printing;

namespace RalneTec
{
    /// <summary>
    /// Логика взаимодействия для circReportDetails.xaml
    /// </summary>
    public partial class circReportDetails : Elysium.Controls.Window
    {
        /// <summary>
        /// Owning window; it must be a Report by the time apply is clicked, or the cast in
        /// applyReport_Click throws.
        /// </summary>
        Window wnd;
        public circReportDetails(Window window)
        {
            InitializeComponent();
            wnd = window;
        }
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // Left-clicking anywhere on the window body starts a drag move.
            if (e.ButtonState == MouseButtonState.Pressed) DragMove();
        }

        private void applyReport_Click(object sender, RoutedEventArgs e)
        {

            MemoryStream memoryStream = new MemoryStream();
            Package package = Package.Open(memoryStream, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite);
            Uri documentUri = new Uri("pack://InMemoryDocument.xps");

            try
            {
                // Clears any package left under the same URI by an earlier click, since AddPackage
                // rejects a URI that is already registered.
                PackageStore.RemovePackage(documentUri);
            }
            catch (Exception)
            {
                throw;
            }

            //Add package
            PackageStore.AddPackage(documentUri, package);
            XpsDocument doc = new XpsDocument(package, CompressionOption.Fast, documentUri.AbsoluteUri);
            XpsDocumentWriter xdw = XpsDocument.CreateXpsDocumentWriter(doc); //writes the document


            Report rep = (Report)this.wnd;
            // Reads the field through reflection, so Report must expose a public instance field
            // named flowDocument; otherwise GetField returns null and this line throws.
            System.Windows.Documents.FlowDocument flowDoc = (System.Windows.Documents.FlowDocument)typeof(Report).GetField("flowDocument").GetValue(rep);

            // Takes the third block as the table; a document with fewer than three blocks makes
            // First throw.
            Table tab = (Table)flowDoc.Blocks.Skip(2).First();
             
            // The coil ID goes in the second cell of the second row of the first row group, and
            // the code goes in the fourth cell of that row.
            TableCell cell = tab.RowGroups[0].Rows[1].Cells[1]; 
            cell.Blocks.Clear();
            cell.Blocks.Add(new Paragraph(new Run(this.coilID.Text)));

            TableCell cell2 = tab.RowGroups[0].Rows[1].Cells[3];
            cell2.Blocks.Clear();
            cell2.Blocks.Add(new Paragraph(new Run(this.coilCode.Text)));

            xdw.Write(((IDocumentPaginatorSource)flowDoc).DocumentPaginator);

            rep.docViewer.Document = doc.GetFixedDocumentSequence();
            doc.Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}

/*
 * Shows a finished report in docViewer, and lets the user switch its language, export it to PDF,
 * print it, or open a details dialog. The constructor takes the rendered XPS pages for display,
 * plus the source FlowDocument and the opening window. The language combo box is first set from
 * settings.xml. A later change rewrites the named table cells in the FlowDocument, renders it
 * again into an in-memory XPS package, and swaps that into the viewer. Export and print both work
 * from whatever fixed document the viewer currently holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Xps.Packaging;
using System.Windows.Shapes;
using System.Windows.Xps.Serialization;
using System.Windows.Xps;
using System.IO;
using System.Printing;
using PdfSharp.Xps;
using System.IO.Packaging;
using System.Xml;
using System.Windows.Markup;

namespace RalneTec
{
    public partial class Report : Elysium.Controls.Window
    {
        /// <summary>
        /// The editable source of the report: table cells with a Name act as keys into the chosen
        /// language dictionary, and this document is rendered again after each language change.
        /// </summary>
        public FlowDocument flowDocument;
        /// <summary>
        /// The window that opened the report; projectDetails reads its Name to choose a details
        /// dialog.
        /// </summary>
        Window wnd;
       
        public Report(XpsDocument xpsDocument, FlowDocument fd, Window window)
        {
                  InitializeComponent();
                  docViewer.Document = xpsDocument.GetFixedDocumentSequence();
                  flowDocument = fd;
                  wnd = window;
        }

        void exportToPdf(object sender, RoutedEventArgs e)
        {
            // Get PDF file path
            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();

            // Set filter for file extension and default file extension 
            dlg.Filter = "PDF Files (*.pdf)|*.pdf|All Files (*.*)|*.*";
            dlg.DefaultExt = "pdf";
            dlg.AddExtension = true;

            bool? result = dlg.ShowDialog();
            // ShowDialog returns false or null when the dialog is cancelled, so only a confirmed
            // choice goes on to write a file.
            if (result == true && result != null)
            {
                // init memory stream
                MemoryStream stream = new MemoryStream();

                // save report document to memory stream
                Package pack = System.IO.Packaging.Package.Open(stream, FileMode.Create, FileAccess.ReadWrite);
                XpsDocument doc = new XpsDocument(pack);
                XpsDocumentWriter xpdw = XpsDocument.CreateXpsDocumentWriter(doc);
                xpdw.Write(docViewer.Document.DocumentPaginator);
                // Closing the document and then the package writes the XPS parts into the memory
                // stream, before PdfSharp opens that same stream.
                doc.Close();
                pack.Close();

                // load xps document from memory stream, convert to pdf
                PdfSharp.Xps.XpsModel.XpsDocument convertDoc = PdfSharp.Xps.XpsModel.XpsDocument.Open(stream);

                // The filter also offers All Files, so a name such as "report.txt" reaches the
                // else branch and becomes "report.pdf".
                if (System.IO.Path.GetExtension(dlg.FileName).ToLower() == ".pdf")
                {
                    XpsConverter.Convert(convertDoc, dlg.FileName, 0);
                }
                else
                {
                    // automatically change extension to pdf if file doesn't have it
                    dlg.FileName = System.IO.Path.ChangeExtension(dlg.FileName, "pdf");
                    XpsConverter.Convert(convertDoc, dlg.FileName, 0);
                }

                // open pdf in default associated application
                System.Diagnostics.Process.Start(dlg.FileName);
            }
        }    

        void ToolBar_Loaded(object sender, RoutedEventArgs e)
        {
            ToolBar toolBar = sender as ToolBar;

            // OverflowGrid and MainPanelBorder are looked up by name in the toolbar's template,
            // and FindName gives null when a template lacks them, hence the checks.
            FrameworkElement overflowGrid =toolBar.Template.FindName("OverflowGrid", toolBar) as FrameworkElement;
            if (overflowGrid != null)
            {
                overflowGrid.Visibility = Visibility.Collapsed;
            }

            FrameworkElement mainPanelBorder = toolBar.Template.FindName("MainPanelBorder", toolBar) as FrameworkElement;
            if (mainPanelBorder != null)
            {
                mainPanelBorder.Margin = new Thickness(0);
            }

            // First() throws if the toolbar holds no ComboBox.
            var cbSelectedLanguage =
              toolBar.Items.OfType<ComboBox>().First();


            // The language comes from the text of root/style/language in settings.xml, beside the
            // executable.
            string path = AppDomain.CurrentDomain.BaseDirectory + "settings.xml";
            FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.None);

            StreamReader r = new StreamReader(fs);
            string xmlString = r.ReadToEnd();
            fs.Close();

            XmlDocument XML = new XmlDocument();
            XML.LoadXml(xmlString);

            XmlElement languageNode = XML["root"]["style"]["language"];

            ResourceDictionary resource = new ResourceDictionary();

            // The indexes assume the combo box lists en, lt and ru in that order, and any other
            // value, such as "de", falls back to index 0.
            if (languageNode.InnerText.ToLower() == "en")
            {
                cbSelectedLanguage.SelectedIndex = 0;
            }
            else if(languageNode.InnerText.ToLower() == "lt")
            {
                cbSelectedLanguage.SelectedIndex = 1;
            }
            else if(languageNode.InnerText.ToLower() == "ru")
            {
                cbSelectedLanguage.SelectedIndex = 2;
            }
            else
            {
                cbSelectedLanguage.SelectedIndex = 0;
            }
        }

        void help_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("manual.pdf");
        }
                
        void projectDetails(object sender, ExecutedRoutedEventArgs e)
        {
            // A report opened from the window named circuitingWindow gets circReportDetails, and
            // any other gets reportDetails; both are modal and receive this report.
            if(wnd.Name == "circuitingWindow")
            {
                circReportDetails report = new circReportDetails(this);
                report.ShowDialog();
                return;
            }
            reportDetails report2 = new reportDetails(this);
            report2.ShowDialog();
        }

        void reportLanguage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cbLanguage = sender as ComboBox;
            // During SelectionChanged, Text still holds the old choice while AddedItems[0] holds
            // the new one, so the two can be compared.
            string previousItem = cbLanguage.Text;
            string newItem = ((e.AddedItems[0] as ComboBoxItem).Content as string);

            // if same language selected or window was opened first time
            if (newItem == previousItem || previousItem == string.Empty)
                return;

            ResourceDictionary rd = new ResourceDictionary();
            if (newItem.ToLower() == "en")
            {
                rd.Source = new Uri("..\\Resources\\English.xaml", UriKind.Relative);
            }
            else if (newItem.ToLower() == "lt"  )
            {
                rd.Source = new Uri("..\\Resources\\Lithuanian.xaml", UriKind.Relative);
            }
            else if (newItem.ToLower() == "ru"  )
            {
                rd.Source = new Uri("..\\Resources\\Russian.xaml", UriKind.Relative);
            }
                       
            MemoryStream stream = new MemoryStream();
            Package pack = System.IO.Packaging.Package.Open(stream, FileMode.Create, FileAccess.ReadWrite);
            // Each language change registers its package under this one URI, so the previous
            // registration is removed first, because AddPackage does not accept a URI that is
            // already in use.
            Uri packageUri = new Uri("pack://InMemoryDocument.xps");            
            
            try
            {
                PackageStore.RemovePackage(packageUri);
            }
            catch (Exception)
            {
                throw;
            }
            PackageStore.AddPackage(packageUri, pack);
            // Passing the pack URI lets the fixed document resolve its parts through PackageStore
            // after this method returns.
            XpsDocument xpsDoc = new XpsDocument(pack, CompressionOption.Fast, packageUri.AbsoluteUri);
            XpsDocumentWriter xpsDW = XpsDocument.CreateXpsDocumentWriter(xpsDoc);

            // Only cells of top-level Table blocks are searched; each named cell's content is
            // replaced by one paragraph holding the dictionary entry with the same key, so a cell
            // named "Date" gets rd["Date"].
            var cellsWithName = from x in flowDocument.Blocks.OfType<Table>().SelectMany(x => x.RowGroups).SelectMany(x => x.Rows).SelectMany(x => x.Cells) where (x.Name != string.Empty) select x;
            var p = cellsWithName.ToArray();
            for (int i = 0; i < p.Length; i++)
            {
                p[i].Blocks.Clear();
                p[i].Blocks.Add(new Paragraph(new Run((string)rd[p[i].Name])));            
            }

            // Paginating the updated FlowDocument into the package yields the translated fixed
            // pages that the viewer shows next.
            xpsDW.Write(((IDocumentPaginatorSource)flowDocument).DocumentPaginator);
            docViewer.Document = xpsDoc.GetFixedDocumentSequence();
            xpsDoc.Close();
        }

        void PrintDoc(object sender, ExecutedRoutedEventArgs e)
        {
            PrintDialog printDialog = new PrintDialog();
            // The dialog starts on the default queue and that queue's default ticket, before the
            // user changes anything.
            printDialog.PrintQueue = LocalPrintServer.GetDefaultPrintQueue();
            printDialog.PrintTicket = printDialog.PrintQueue.DefaultPrintTicket;

            FixedDocumentSequence seq = this.docViewer.Document as FixedDocumentSequence;
            // Orientation follows the first page: for example, a page 1123 wide and 794 high is
            // wider than it is tall, so Landscape is chosen.
            printDialog.PrintTicket.PageOrientation = seq.DocumentPaginator.GetPage(0).Size.Width > seq.DocumentPaginator.GetPage(0).Size.Height ? PageOrientation.Landscape : PageOrientation.Portrait;

            var dialogResult = printDialog.ShowDialog();

            if (dialogResult.GetValueOrDefault() == true && dialogResult != null)
            {
                // Copying the ticket onto the sequence carries the user's choices into the job;
                // WriteAsync returns at once while printing goes on in the background.
                seq.PrintTicket = printDialog.PrintTicket;

                XpsDocumentWriter xpsdw = PrintQueue.CreateXpsDocumentWriter(printDialog.PrintQueue);
                xpsdw.WriteAsync(seq, printDialog.PrintTicket);
            }
        }        
    }
}

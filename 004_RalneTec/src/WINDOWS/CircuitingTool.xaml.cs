/*
 * A window for laying out the refrigerant circuits of a coil, given its tubes per height, rows,
 * circuit count and inspection side. drawCircuiting_Click first runs DrawEmptyCanvas, which checks
 * the inputs, builds the grid of TubeHole controls, wires zoom and mouse handlers and resets the
 * bound counters. AutoSolve then looks up a stored solution in SQLite by a name built from those
 * counts, and piestiSprendima replays it by simulating left clicks on the matching holes.
 * setCircDocument builds an A4 FlowDocument holding a front view and a mirrored back view of the
 * grid, writes it to an in-memory XPS package and opens a Report. exportToPdf reuses that
 * flowDocument, so a report has to be built before exporting.
 */
namespace RalneTec
{
    using Elysium.Controls;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data.SQLite;
    using System.Diagnostics;
    using System.IO;
    using System.IO.Packaging;
    using System.Linq;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Markup;
    using System.Windows.Media;
    using System.Windows.Resources;
    using System.Windows.Shapes;
    using System.Windows.Xps;
    using System.Windows.Xps.Packaging;
    using PdfSharp.Xps;
    using XpsDocument = System.Windows.Xps.Packaging.XpsDocument;
    using XmlDocument = System.Xml.XmlDocument;
    using CalcCoil;
    using CircuitsSolver;

    public partial class CircuitingTool : Elysium.Controls.Window, INotifyPropertyChanged
    {
        public double totalCounterRate;
        /// <summary>
        /// Undo/redo history. DrawEmptyCanvas replaces it with a fresh OperationBuffer on every
        /// rebuild, so undo never reaches back into an earlier grid. It stays null until the first
        /// build, which is why the undo and redo handlers check it.
        /// </summary>
        public OperationBuffer buferis;
        /// <summary>
        /// Parsed copies of the input fields, set by DrawEmptyCanvas. AutoSolve and piestiSprendima
        /// read these fields rather than the text boxes.
        /// </summary>
        public int TubesPerHeight;
        public int RowsNumber;
        /// <summary>
        /// Index chosen in inspSide. In piestiSprendima, 0 keeps solution row coordinates as they
        /// are and 1 mirrors them. The report uses it to pick its view headings.
        /// </summary>
        public int InspectionSide;
        /// <summary>
        /// Solution grid loaded by AutoSolve, indexed [row, position], where position runs up to 2
        /// * TubesPerHeight. A cell whose c is -1 takes part in no circuit and is skipped.
        /// </summary>
        private CircuitsSolver.CoilTube[,] sprendimas;
        private Ellipse rightClickedPoint;
        /// <summary>
        /// Hole that the context-menu actions work on. A right-click sets it, and so does crcalc
        /// for every hole it replays, so menu handlers act on whichever hole was targeted last.
        /// </summary>
        private TubeHole rightClickedTubeHole;
        /// <summary>
        /// Every TubeHole that is a direct child of the current canvas. It is used for right-click
        /// hit testing and for finding holes by Xpos/Ypos.
        /// </summary>
        private TubeHole[] holesCollection;
        /// <summary>
        /// Tubes that can be put into circuits: rows times tubes, rounded down to an even number.
        /// </summary>
        private int notBlankedTubes;
        /// <summary>
        /// True while the pointer is inside the canvas. scrollCanvas_PreviewMouseWheel uses it to
        /// choose between zooming and scrolling.
        /// </summary>
        private bool mouseOverCanvas;
        private int totalCircuits;
        private int completedCircuits;
        private int tubesPerCircuit;
        private int tubesRemaining;
        private double serpentine;
        private double counterFlowRate;

	    public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Notifies bindings by property name. With no subscribers the event is null and nothing is
        /// raised.
        /// </summary>
        private void OnPropertyChanged(string property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }

        /// <summary>
        /// The six counters below all raise PropertyChanged in their setters so bound UI refreshes.
        /// They raise it even when the new value equals the old one.
        /// </summary>
        public int TotalCircuits
        {
            get
            {
                return totalCircuits;
            }

            set
            {
                totalCircuits = value;
                OnPropertyChanged("TotalCircuits");
            }
        }

        public int CompletedCircuits
        {
            get
            {
                return completedCircuits;
            }

            set
            {
                completedCircuits = value;
                OnPropertyChanged("CompletedCircuits");
            }
        }

        public int TubesPerCircuit
        {
            get
            {
                return tubesPerCircuit;
            }

            set
            {
                tubesPerCircuit = value;
                OnPropertyChanged("TubesPerCircuit");
            }
        }

        public int TubesRemaining
        {
            get
            {
                return tubesRemaining;
            }

            set
            {
                tubesRemaining = value;
                OnPropertyChanged("TubesRemaining");
            }
        }

        public double Serpentine
        {
            get
            {
                return serpentine;
            }

            set
            {
                serpentine = value;
                OnPropertyChanged("Serpentine");
            }
        }

        public double CounterFlowRate
        {
            get
            {
                return counterFlowRate;
            }

            set
            {
                counterFlowRate = value;
                OnPropertyChanged("CounterFlowRate");
            }
        }


        /// <summary>
        /// Plain constructor: loads the XAML layout and leaves every input editable.
        /// </summary>
        public CircuitingTool()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Opens the tool for a coil whose geometry is already fixed. It fills the four inputs and
        /// then disables them, so the user can only draw and not change the sizes.
        /// </summary>
        public CircuitingTool(int rows, int tubes, int circuits, int inspectionSide)
            : this()
        {
            // Setting tubes and rows raises their TextChanged handlers, which refill the circuit
            // list before the circuit count is written into it.
            tubesNumber.Text = tubes.ToString();
            rowsNumber.Text = rows.ToString();
            circuitsNumber.Text = circuits.ToString();
            inspSide.SelectedIndex = inspectionSide;
            tubesNumber.IsEnabled = false;
            rowsNumber.IsEnabled = false;
            circuitsNumber.IsEnabled = false;
            inspSide.IsEnabled = false;
        }

        #region windowControls

        /// <summary>
        /// A left press that reaches this override starts a window drag. DragMove returns only
        /// after the button is released.
        /// </summary>
        protected override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (e.ButtonState == System.Windows.Input.MouseButtonState.Pressed)
            {
                DragMove();
            }
        }
        #endregion

        /// <summary>
        /// Order matters: AutoSolve finds holes through holesCollection and reads the counters, all
        /// of which DrawEmptyCanvas has just rebuilt.
        /// </summary>
        private void drawCircuiting_Click(object sender, RoutedEventArgs e)
        {
            DrawEmptyCanvas();
            
            AutoSolve();
        }

        /// <summary>
        /// Validates the tube and row fields, builds a fresh grid canvas inside scrollCanvas, hooks
        /// zoom and mouse handling onto it, and resets every counter and the undo history.
        /// </summary>
        private void DrawEmptyCanvas()
        {
            // Empty fields are painted red. ClearValue puts back the style's own background rather
            // than forcing a colour.
            if (tubesNumber.Text == String.Empty)           tubesNumber.Background = Brushes.Red;
            else                                            tubesNumber.ClearValue(Control.BackgroundProperty);
            if (rowsNumber.Text == String.Empty)            rowsNumber.Background = Brushes.Red;
            else                                            rowsNumber.ClearValue(Control.BackgroundProperty);
            
            if (tubesNumber.Text == String.Empty || rowsNumber.Text == String.Empty)
            {
                // Title and text come from the third merged resource dictionary, the same one
                // setCircDocument reads as langList.
                string messageTitle = (string)System.Windows.Application.Current.Resources.MergedDictionaries[2]["error"];
                string messageText = (string)System.Windows.Application.Current.Resources.MergedDictionaries[2]["emptyFields"];
                MessageDialog EmptyFieldMessagebox = new MessageDialog(messageTitle, messageText, Left, Top, ActualWidth, ActualHeight, WindowState);
                EmptyFieldMessagebox.Owner = this;
                // The arrow cursor is forced while the modal dialog is shown, and the override is
                // removed once the dialog closes.
                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
                EmptyFieldMessagebox.ShowDialog();
                System.Windows.Input.Mouse.OverrideCursor = null;
				return;
            }
            // Int32.Parse throws FormatException on text that is not a whole number.
            TubesPerHeight = Int32.Parse(tubesNumber.Text);
            RowsNumber = Int32.Parse(rowsNumber.Text);
            TotalCircuits = Int32.Parse(circuitsNumber.Text);
            InspectionSide = inspSide.SelectedIndex;

            // CircuitingCanvas creates the grid of holes for these sizes. The canvas it returns
            // replaces whatever scrollCanvas showed before.
            CircuitingCanvas circuitingCanvas = new CircuitingCanvas(TubesPerHeight, RowsNumber, TotalCircuits, InspectionSide);
            Canvas cnvs = circuitingCanvas.drawCanvas();
            scrollCanvas.Content = cnvs;
            // The canvas scales with the zoom slider that the mouse wheel moves.
            var zoom = new ScaleTransform();
            // Both axes are bound to the same slider value, so zooming keeps the aspect ratio.
            // Because it is a LayoutTransform, the ScrollViewer measures the scaled size and its
            // scrollbars follow the zoom.
            System.Windows.Data.BindingOperations.SetBinding(zoom, ScaleTransform.ScaleXProperty, new System.Windows.Data.Binding("Value") { Source = uiScaleSlider });
            System.Windows.Data.BindingOperations.SetBinding(zoom, ScaleTransform.ScaleYProperty, new System.Windows.Data.Binding("Value") { Source = uiScaleSlider });
            cnvs.LayoutTransform = zoom;

            cnvs.MouseEnter += canvas_MouseEnter;
            cnvs.MouseLeave += canvas_MouseLeave;
            cnvs.MouseWheel += canvas_MouseWheel;
            cnvs.MouseRightButtonDown += canvas_MouseRightButtonDown;

            // Only direct TubeHole children of the canvas are collected. The array order is the
            // order of the canvas children.
            holesCollection = new TubeHole[cnvs.Children.OfType<TubeHole>().Count()];
            holesCollection = cnvs.Children.OfType<TubeHole>().ToArray();

            // Example: 3 rows by 5 tubes gives 15, which is odd, so 14 tubes can be used. With 2
            // circuits, TubesPerCircuit is 14 / 2 = 7, using integer division, and Serpentine is 2
            // * 3 / 14 ≈ 0.43. A circuit count of 0 throws DivideByZeroException at the integer
            // division.
            notBlankedTubes = RowsNumber * TubesPerHeight % 2 == 0 ? RowsNumber * TubesPerHeight : RowsNumber * TubesPerHeight - 1;
            TubesPerCircuit = notBlankedTubes / TotalCircuits;
            Serpentine = (double)TotalCircuits * (double)RowsNumber / notBlankedTubes;

            // Progress restarts: no circuit is completed yet, and the current circuit still needs
            // all its tubes.
            CompletedCircuits = 0;
            CounterFlowRate = 0;
            TubesRemaining = TubesPerCircuit;


            buferis = new OperationBuffer();

            scrollCanvas.Refresh();
        }

        /// <summary>
        /// Checks one text box and folds the answer into the running flag. A box that is blank,
        /// enabled and visible is painted red and makes the result false. Any other box has its
        /// mark cleared and returns the flag unchanged, so chained calls give false if any one box
        /// failed.
        /// </summary>
        private static bool tusciuTextBoxuPaieska(bool neraTusciu, TextBox tb)
        {
            if (String.IsNullOrWhiteSpace(tb.Text) && tb.IsEnabled && tb.IsVisible)
            {
                tb.Background = Brushes.Red;
                neraTusciu = false;
            }
            else            tb.ClearValue(Control.BackgroundProperty);

            return neraTusciu;
        }


        #region canvasControls
        private void canvas_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            mouseOverCanvas = false;
        }

        private void canvas_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            mouseOverCanvas = true;
        }

        /// <summary>
        /// Finds the hole under a right-click and opens a menu for it. The click is converted to
        /// canvas coordinates, and the first hole whose centre lies less than half its width and
        /// half its height away is chosen. Example: a hole at left 24 with width 20 matches only
        /// clicks with X strictly between 24 and 44. A click outside every hole opens no menu.
        /// </summary>
        private void canvas_MouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Canvas cnv = sender as Canvas;
            Point ClickedPoint = e.GetPosition(cnv);

            Point pirmasElem = holesCollection[0].TranslatePoint(new Point(0, 0), cnv);
            double x1 = pirmasElem.X;
            double dy = holesCollection[0].myTubeHole.Width;
            double y1 = holesCollection[0].TranslatePoint(new Point(0, 0), cnv).Y;
            double dx = holesCollection[0].myTubeHole.Height;

            rightClickedTubeHole = holesCollection.Where(s => {
                Point elementoPoz = s.TranslatePoint(new Point(0, 0), cnv);

                return Math.Abs(elementoPoz.X + s.myTubeHole.Width * .5 - ClickedPoint.X) < s.myTubeHole.Width * .5 &&
                    Math.Abs(s.TranslatePoint(new Point(0, 0), cnv).Y + s.myTubeHole.Height * .5 - ClickedPoint.Y) < s.myTubeHole.Height * .5;
            }).FirstOrDefault();


            if (rightClickedTubeHole == null) return;

            // A new menu is built on every click. Only Inlet, Outlet and Blank have handlers; the
            // clear, copy and paste items are disabled.
            ContextMenu contextMenu = new ContextMenu();

            MenuItem Inlet = new MenuItem();
            Inlet.Header = "Inlet";
            Inlet.Click += new RoutedEventHandler(inletItem_Click);

            MenuItem Outlet = new MenuItem();
            Outlet.Header = "Outlet";
            Outlet.Click += new RoutedEventHandler(outletItem_Click);

            MenuItem Blank = new MenuItem();
            Blank.Header = "Blank";
            Blank.Click += new RoutedEventHandler(blankItem_Click);

            MenuItem Clear_point = new MenuItem();
            Clear_point.Header = "Clear point";
            Clear_point.IsEnabled = false;

            MenuItem Clear_circuit = new MenuItem();
            Clear_circuit.Header = "Clear circuit";
            Clear_circuit.IsEnabled = false;

            MenuItem Copy_circuit = new MenuItem();
            Copy_circuit.Header = "Copy circuit";
            Copy_circuit.IsEnabled = false;

            MenuItem Paste_circuit = new MenuItem();
            Paste_circuit.Header = "Paste circuit";
            Paste_circuit.IsEnabled = false;


            contextMenu.Items.Add(Inlet);
            contextMenu.Items.Add(Outlet);
            contextMenu.Items.Add(Blank);
            contextMenu.Items.Add(new Separator());
            contextMenu.Items.Add(Clear_point);
            contextMenu.Items.Add(new Separator());
            contextMenu.Items.Add(Clear_circuit);
            contextMenu.Items.Add(Copy_circuit);
            contextMenu.Items.Add(Paste_circuit);

            // The menu is attached to the hole's ellipse and opened at once, so it appears without
            // a second click.
            rightClickedPoint = rightClickedTubeHole.myTubeHole;
            rightClickedPoint.ContextMenu = contextMenu;
            contextMenu.IsOpen = true;
        }

        private void blankItem_Click(object sender, RoutedEventArgs e)
        {
            BlankPoint();
        }

        /// <summary>
        /// Only a hole that is not yet connected can be blanked. Inlets, outlets, connected holes
        /// and holes already blank stay as they are.
        /// </summary>
        private void BlankPoint()
        {
            if (rightClickedTubeHole.holeState != holesState.notYetConnected) return;

            rightClickedTubeHole.holeState = holesState.blank;
        }

        private void outletItem_Click(object sender, RoutedEventArgs e)
        {
            EndCircuit();
        }

        /// <summary>
        /// Marks the hole as an outlet whatever its current state.
        /// </summary>
        private void EndCircuit()
        {
            rightClickedTubeHole.holeState = holesState.outlet;
        }

        private void inletItem_Click(object sender, RoutedEventArgs e)
        {
            // Marks the hole as an inlet whatever its current state, as EndCircuit does an outlet.
            rightClickedTubeHole.holeState = holesState.inlet;
        }

        /// <summary>
        /// Each wheel event moves the zoom by 0.1 in the direction of the turn, however large Delta
        /// is. The slider clamps the value to its own range.
        /// </summary>
        private void canvas_MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            uiScaleSlider.Value += e.Delta > 0 ? .1 : -.1;
        }

        /// <summary>
        /// Puts the cursor in the tube field so typing can start at once.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            tubesNumber.Focus();
        }
        #endregion

        #region other stuff
        /// <summary>
        /// Loads the inspection-side diagram from a XAML resource each time the tooltip loads and
        /// shows it inside inspSideViewBox.
        /// </summary>
        private void inspSideToolTipLoaded(object sender, RoutedEventArgs e)
        {
            Uri uri = new Uri("ZendeNia;component/schemos/inspectionsides.xaml", UriKind.Relative);
            StreamResourceInfo sri = Application.GetResourceStream(uri);
            Viewbox v = (Viewbox)XamlReader.Load(new System.Xml.XmlTextReader(sri.Stream));

            inspSideViewBox.Child = v;
        }

        /// <summary>
        /// Changing tubes or rows changes which circuit counts are possible.
        /// </summary>
        private void tubesNumber_TextChanged(object sender, TextChangedEventArgs e)
        {
            availableCircuitCalc();
        }

        private void rowsNumber_TextChanged(object sender, TextChangedEventArgs e)
        {
            availableCircuitCalc();
        }

        /// <summary>
        /// Rebuilds the allowed circuit counts whenever tubes or rows change and selects the first
        /// one. If either field is empty or not a whole number, the list is cleared.
        /// </summary>
        private void availableCircuitCalc()
        {
            int r, t;
            if (!Int32.TryParse(rowsNumber.Text, out r) || !Int32.TryParse(tubesNumber.Text, out t))
            {
                circuitsNumber.ItemsSource = new int[0];
                return;
            }
            // The list comes from CommonCoilCalculation for this rows and tubes pair. Selecting
            // index 0 picks its first entry as the default.
            int[] circuits = CommonCoilCalculation.hydraulicCircuits(r, t);
            circuitsNumber.ItemsSource = circuits;
            circuitsNumber.SelectedIndex = 0;
        }

        /// <summary>
        /// The preview event tunnels to the ScrollViewer before it scrolls. Over the canvas it is
        /// marked handled, which stops the scroll, and a copy of it is sent to the zoom handler
        /// instead. Outside the canvas the wheel scrolls normally.
        /// </summary>
        private void scrollCanvas_PreviewMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            if (mouseOverCanvas)
            {
                e.Handled = true;
                System.Windows.Input.MouseWheelEventArgs e2 = new System.Windows.Input.MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
                e2.RoutedEvent = Control.MouseWheelEvent;
                canvas_MouseWheel(null, e2);
            }
        }

        /// <summary>
        /// Saves the current flowDocument as a PDF and opens it. The document is first rendered
        /// into an XPS package held in memory, and PdfSharp then converts that stream to the chosen
        /// file.
        /// </summary>
        private void exportToPdf(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.SaveFileDialog SaveDiag = new Microsoft.Win32.SaveFileDialog();

            SaveDiag.Filter = "PDF Files (*.pdf)|*.pdf|All Files (*.*)|*.*";
            SaveDiag.DefaultExt = "pdf";
            SaveDiag.AddExtension = true;

            if (SaveDiag.ShowDialog() == true)
            {
                MemoryStream stream = new MemoryStream();
                Package package = System.IO.Packaging.Package.Open(stream, FileMode.Create, FileAccess.ReadWrite);
                XpsDocument doc = new XpsDocument(package);
                XpsDocumentWriter writer = XpsDocument.CreateXpsDocumentWriter(doc);


                writer.Write(((IDocumentPaginatorSource)flowDocument).DocumentPaginator);
                // Closing the document and package flushes every XPS part into the stream before
                // PdfSharp reads it.
                doc.Close();
                package.Close();


                PdfSharp.Xps.XpsModel.XpsDocument ps = PdfSharp.Xps.XpsModel.XpsDocument.Open(stream);

                // A name without a .pdf extension gets one: "plan.txt" becomes "plan.pdf", so the
                // file written always ends in .pdf.
                if (System.IO.Path.GetExtension(SaveDiag.FileName).ToLower() == ".pdf")
                    PdfSharp.Xps.XpsConverter.Convert(ps, SaveDiag.FileName, 0);
                else
                {
                    SaveDiag.FileName = System.IO.Path.ChangeExtension(SaveDiag.FileName, "pdf");
                    PdfSharp.Xps.XpsConverter.Convert(ps, SaveDiag.FileName, 0);
                }


                // Opens the finished file with the default PDF viewer through the shell.
                Process.Start(SaveDiag.FileName);
            }
        }

        /// <summary>
        /// Hides the toolbar's overflow area and removes the margin around its main panel. Both
        /// parts are looked up by name in the template, and a template without them is left alone.
        /// </summary>
        private void ToolBar_Loaded(object sender, RoutedEventArgs e)
        {
            ToolBar toolBar = sender as ToolBar;

            var overflowGrid = toolBar.Template.FindName("OverflowGrid", toolBar) as FrameworkElement;
            if (overflowGrid != null)
            {
                overflowGrid.Visibility = Visibility.Collapsed;
            }

            var mainPanelBorder = toolBar.Template.FindName("MainPanelBorder", toolBar) as FrameworkElement;
            if (mainPanelBorder != null)
            {
                mainPanelBorder.Margin = new Thickness();
            }
        }

        /// <summary>
        /// Report window, created anew by each setCircDocument call.
        /// </summary>
        Report rp;

        private void reportCircuiting_Click(object sender, RoutedEventArgs e)
        {
            setCircDocument();
            rp.Show();
        }

        /// <summary>
        /// Last report document built. exportToPdf prints this object.
        /// </summary>
        public FlowDocument flowDocument;

        /// <summary>
        /// Builds the circuiting report as an A4 FlowDocument, in order: logo, banner line, a table
        /// with the title, coil fields, view headings and both views, a rule, and a key table. It
        /// then paginates the document into an in-memory XPS package and creates the Report window
        /// from it.
        /// </summary>
        private void setCircDocument()
        {
            #region laiku nustatymai
            // Reads settings.xml from the application folder. FileShare.None makes the open fail
            // if another handle has the file. A missing root, report, reference or value element
            // makes the indexer chain throw NullReferenceException.
            string appConfig = AppDomain.CurrentDomain.BaseDirectory + "settings.xml";

            string cntnt;
            using (FileStream fileStream = new FileStream(appConfig, FileMode.Open, FileAccess.Read, FileShare.None))
            {
                StreamReader myReader = new StreamReader(fileStream);

                cntnt = myReader.ReadToEnd();
                fileStream.Close();
            }

            XmlDocument lang = new XmlDocument();
            lang.LoadXml(cntnt);

            var referenceValue = lang["root"]["report"]["reference"]["value"];
            #endregion

            ResourceDictionary langList = Application.Current.Resources.MergedDictionaries[2];

            int fontSize = 12;
            // Uses Calibri when the system has a font family of that name, and Times New Roman
            // otherwise. The banner font size below depends on this choice.
            System.Windows.Media.FontFamily reportFont = System.Drawing.FontFamily.Families.Select(f => f.Name).Where(f => f == "Calibri").Count() == 1 ? new System.Windows.Media.FontFamily("Calibri") : new System.Windows.Media.FontFamily("Times New Roman");



            #region print procedures
            MemoryStream stream = new MemoryStream();
            Package package = Package.Open(stream, FileMode.Create, FileAccess.ReadWrite);
            // The package is registered in PackageStore under this pack URI so that the
            // XpsDocument, which is given the same URI, can resolve its parts.
            Uri packageUri = new Uri("pack://InMemoryDocument.xps");

            //Remove package if it already exists to make sure we can run the same sample more than once.
            try
            {
                PackageStore.RemovePackage(packageUri);
            }
            catch (Exception)
            {
                throw;
            }

            //Add package to the collection.
            PackageStore.AddPackage(packageUri, package);

            // Fast compression for the in-memory package. The third argument ties the document to
            // the registered URI.
            XpsDocument xpsDoc = new XpsDocument(package, CompressionOption.Fast, packageUri.AbsoluteUri);

            XpsDocumentWriter writer = XpsDocument.CreateXpsDocumentWriter(xpsDoc);
            #endregion

            #region printed part
            flowDocument = new FlowDocument();

            // A4 at 96 pixels per inch: 210 / 25.4 * 96 ≈ 793.7 wide and 297 / 25.4 * 96 ≈ 1122.5
            // high. Making the column as wide as the page keeps the document in one column. The
            // padding is 12 mm on the left (≈45.4) and 6 mm (≈22.7) on the other sides.
            flowDocument.PageWidth = 210 / 25.4 * 96;
            flowDocument.PageHeight = 297 / 25.4 * 96;
            flowDocument.ColumnWidth = flowDocument.PageWidth;
            flowDocument.PagePadding = new Thickness(12 / 25.4 * 96, 6 / 25.4 * 96, 6 / 25.4 * 96, 6 / 25.4 * 96);


            #region page1
            Paragraph p = new Paragraph();
            p.Margin = new Thickness(0);
            p.TextAlignment = TextAlignment.Right;
            InlineUIContainer container = new InlineUIContainer();
            Canvas c = new Canvas();
            // The logo is a XAML resource loaded into a right-aligned paragraph.
            Uri uri = new Uri("ZendeNia;component/schemos/logo.xaml", UriKind.Relative);
            StreamResourceInfo sri = Application.GetResourceStream(uri);
            c = (Canvas)XamlReader.Load(new System.Xml.XmlTextReader(sri.Stream));
            container.Child = c;
            p.Inlines.Add(container);

            Paragraph p2 = new Paragraph(new Run("VĖDINIMO ĮRANGA • VENTILIĀCIJAS IEKĀRTAS • VENTILATION EQUIPMENT • ВЕНТИЛЯЦИОННОЕ ОБОРУДОВАНИЕ • DIE LUFTUNGSANLAGE • L'EQUIPEMENT DE VENTILATION • URZĄDZENIA WENTYLACYJNE • VĖDINIMO ĮRANGA"));
            p2.Margin = new Thickness(0);
            p2.TextAlignment = TextAlignment.Center;
            p2.FontFamily = reportFont;
            if (reportFont.Source == "Calibri")
                p2.FontSize = 7;
            else
                p2.FontSize = 6;
            p2.Foreground = new SolidColorBrush(Color.FromArgb(255, 32, 65, 154));

            Table t = new Table();
            t.Margin = new Thickness(0, 7, 0, 0);

            t.FontFamily = reportFont;
            t.FontSize = fontSize;
            // Six columns of 117 pixels, 702 in all, fit inside the ≈725.7 pixels left between the
            // page paddings.
            for (int i = 0; i < 6; i++)
            {
                t.Columns.Add(new TableColumn());
                t.Columns[i].Width = new System.Windows.GridLength(117);
            }

            t.RowGroups.Add(new TableRowGroup());
            t.RowGroups[0].Rows.Add(new TableRow());
            TableRow tbr = t.RowGroups[0].Rows[0];
            // Title row: a single cell spanning all six columns.
            tbr.Cells.Add(new TableCell(new Paragraph(new Run(langList["repCircDiagram"].ToString()))));
            tbr.Cells[0].Name = "repCircDiagram";
            
            tbr.Cells[0].FontSize = 14;
            tbr.Cells[0].FontWeight = FontWeights.DemiBold;
            tbr.Cells[0].TextAlignment = TextAlignment.Center;
            tbr.Cells[0].ColumnSpan = 6;

            t.RowGroups[0].Rows.Add(new TableRow());
            tbr = t.RowGroups[0].Rows[1];
            // Label cells for the coil id and code, each followed by an empty value cell. The last
            // cell spans three columns so the row fills all six.
            tbr.Cells.Add(new TableCell(new Paragraph(new Run(langList["coilId"].ToString()))));
            tbr.Cells[0].Name = "coilId";
            tbr.Cells[0].TextAlignment = TextAlignment.Right;
            tbr.Cells.Add(new TableCell(new Paragraph(new Run(""))));
            tbr.Cells.Add(new TableCell(new Paragraph(new Run(langList["coilCode"].ToString()))));
            tbr.Cells[2].Name = "coilCode";
            tbr.Cells[2].TextAlignment = TextAlignment.Right;
            tbr.Cells.Add(new TableCell(new Paragraph(new Run(""))));
            tbr.Cells[3].ColumnSpan = 3;

            t.RowGroups[0].Rows.Add(new TableRow());
            tbr = t.RowGroups[0].Rows[2];
            tbr.Cells.Add(new TableCell());
            // The front and back view headings depend on the inspection side. Indices 0 and 1 use
            // localized strings, and any other index gets a literal label.
            if (inspSide.SelectedIndex == 0)
            {
                tbr.Cells[0].Blocks.Add(new Paragraph(new Run(langList["repFrontViewIS1"].ToString())));
                tbr.Cells[0].Name = "repFrontViewIS1";
            }
            else if (inspSide.SelectedIndex == 1)
            {
                tbr.Cells[0].Blocks.Add(new Paragraph(new Run(langList["repFrontViewIS2"].ToString())));
                tbr.Cells[0].Name = "repFrontViewIS2";
            }
            else tbr.Cells[0].Blocks.Add(new Paragraph(new Run("IS5")));
            tbr.Cells[0].Blocks.FirstBlock.Margin = new Thickness(0, 5, 0, 0);
            tbr.Cells[0].TextAlignment = TextAlignment.Center;
            tbr.Cells[0].ColumnSpan = 3;
            tbr.Cells[0].BorderBrush = Brushes.Black;
            tbr.Cells[0].BorderThickness = new Thickness(0, 1, 0, 0);

            tbr.Cells.Add(new TableCell());
            if (inspSide.SelectedIndex == 0)
            {
                tbr.Cells[1].Blocks.Add(new Paragraph(new Run(langList["repBackViewIS1"].ToString())));
                tbr.Cells[1].Name = "repBackViewIS1";
            }
            else if (inspSide.SelectedIndex == 1)
            {
                tbr.Cells[1].Blocks.Add(new Paragraph(new Run(langList["repBackViewIS2"].ToString())));
                tbr.Cells[1].Name = "repBackViewIS2";
            }
            else tbr.Cells[1].Blocks.Add(new Paragraph(new Run("IS5")));
            tbr.Cells[1].Blocks.FirstBlock.Margin = new Thickness(0, 5, 0, 0);
            tbr.Cells[1].TextAlignment = TextAlignment.Center;
            tbr.Cells[1].ColumnSpan = 3;
            tbr.Cells[1].BorderBrush = Brushes.Black;
            tbr.Cells[1].BorderThickness = new Thickness(0, 1, 0, 0);




            Paragraph p3 = new Paragraph();
            p3.Margin = new Thickness(0);
            p3.TextAlignment = TextAlignment.Center;
            InlineUIContainer container1 = new InlineUIContainer();
            Viewbox vb = new Viewbox();
            vb.MaxWidth = 350;
            vb.MaxHeight = 915;

            // Front view. The live canvas is cloned so the report can change the copy freely. The
            // copy grows 8 pixels wide and 16 high, and every hole, rectangle and line moves 8
            // right and 8 down, which frees a left margin for position numbers and a top margin
            // for row letters.
            Canvas newCanvas = DeepCopy((Canvas)scrollCanvas.Content);
            newCanvas.Width += 8;
            newCanvas.Height += 16;

            foreach (TubeHole t1 in newCanvas.Children.OfType<TubeHole>())
            {
                double x1 = (double)t1.GetValue(Canvas.LeftProperty);
                double y1 = (double)t1.GetValue(Canvas.TopProperty);
                Canvas.SetLeft(t1, x1 + 8);
                Canvas.SetTop(t1, y1 + 8);
            }

            foreach (Rectangle rect1 in newCanvas.Children.OfType<Rectangle>())
            {
                double x1 = (double)rect1.GetValue(Canvas.LeftProperty);
                double y1 = (double)rect1.GetValue(Canvas.TopProperty);
                Canvas.SetLeft(rect1, x1 + 8);
                Canvas.SetTop(rect1, y1 + 8);
            }

            foreach (Line l1 in newCanvas.Children.OfType < Line>())
            {
                l1.X1 += 8;
                l1.X2 += 8;
                l1.Y1 += 8;
                l1.Y2 += 8;
            }

            // Row letters, counted from the right. Character 96 + n is the nth lower-case letter,
            // upper-cased here. Example with 3 rows: i = 0 gives 'C' at the rightmost slot and i =
            // 2 gives 'A', and slots are 24 pixels apart.
            for (int i = 0; i < Int32.Parse(rowsNumber.Text); i++)
            {
                TextBlock l = new TextBlock();
                l.Text = Convert.ToChar(96 + Int32.Parse(rowsNumber.Text) - i).ToString().ToUpper();
                l.TextAlignment = TextAlignment.Center;
                l.FontSize = 7;
                Canvas.SetLeft(l, newCanvas.Width - i * 24 - 12 - 2);
                Canvas.SetTop(l, 0);
                newCanvas.Children.Add(l);

                // Position numbers 1 to 2 × tubes go down the left edge, 24 pixels apart (48 * .5)
                // and starting 16 pixels down: j = 0 sits at 16, j = 1 at 40.
                for (int j = 0; j < 2 * Int32.Parse(tubesNumber.Text); j++)
                {
                    TextBlock l1 = new TextBlock();
                    l1.Text = (j + 1).ToString();
                    l1.TextAlignment = TextAlignment.Center;
                    l1.FontSize = 7;
                    Canvas.SetLeft(l1, 0);
                    Canvas.SetTop(l1, j * 48 * .5 + 8 + 8);
                    newCanvas.Children.Add(l1);
                }
            }
            // The Viewbox scales the canvas to fit within 350 by 915, whatever the grid size.
            vb.Child = newCanvas;
            container1.Child = vb;
            p3.Inlines.Add(container1);
            t.RowGroups[0].Rows.Add(new TableRow());
            tbr = t.RowGroups[0].Rows[3];
            tbr.Cells.Add(new TableCell(p3));
            tbr.Cells[0].ColumnSpan = 3;



            // Back view: another clone, mirrored left to right by a ScaleTransform of -1 on X. Its
            // elements move only down by 8, because after the flip the extra 8-pixel width lies on
            // the other side.
            Paragraph p3x = new Paragraph();
            p3x.Margin = new Thickness(0);
            p3x.TextAlignment = TextAlignment.Center;
            InlineUIContainer container1x = new InlineUIContainer();
            Viewbox vbx = new Viewbox();
            vbx.MaxWidth = 350;
            vbx.MaxHeight = 915;

            Canvas newCanvasx = DeepCopy((Canvas)scrollCanvas.Content);
            ScaleTransform flipTransform = new ScaleTransform(-1, 1);
            newCanvasx.LayoutTransform = flipTransform;

            newCanvasx.Width += 8;
            newCanvasx.Height += 16;

            foreach (TubeHole t1 in newCanvasx.Children.OfType<TubeHole>())
            {
                double x1 = (double)t1.GetValue(Canvas.LeftProperty);
                double y1 = (double)t1.GetValue(Canvas.TopProperty);
                Canvas.SetLeft(t1, x1);
                Canvas.SetTop(t1, y1 + 8);
            }

            foreach (Rectangle rect1 in newCanvasx.Children.OfType<Rectangle>())
            {
                double x1 = (double)rect1.GetValue(Canvas.LeftProperty);
                double y1 = (double)rect1.GetValue(Canvas.TopProperty);
                Canvas.SetLeft(rect1, x1);
                Canvas.SetTop(rect1, y1 + 8);
            }

            foreach (Line l1 in newCanvasx.Children.OfType<Line>())
            {
                l1.X1 = l1.X1;
                l1.X2 = l1.X2;
                l1.Y1 += 8;
                l1.Y2 += 8;
            }

            for (int i = 0; i < Int32.Parse(rowsNumber.Text); i++)
            {
                TextBlock l = new TextBlock();
                l.Text = Convert.ToChar(96 + Int32.Parse(rowsNumber.Text) - i).ToString().ToUpper();
                l.TextAlignment = TextAlignment.Center;
                l.FontSize = 7;
                // Each label carries the same flip, and a flip inside a flipped canvas cancels
                // out, so the text reads normally.
                l.LayoutTransform = flipTransform;
                Canvas.SetLeft(l, newCanvasx.Width - i * 24 - 12 - 2 - 8);
                Canvas.SetTop(l, 0);
                newCanvasx.Children.Add(l);

                for (int j = 0; j < 2 * Int32.Parse(tubesNumber.Text); j++)
                {
                    TextBlock l1 = new TextBlock();
                    l1.Text = (j + 1).ToString();
                    l1.TextAlignment = TextAlignment.Center;
                    l1.FontSize = 7;
                    l1.LayoutTransform = flipTransform;
                    // The numbers sit near the right edge of the unflipped canvas, and the flip
                    // brings them to the left.
                    Canvas.SetLeft(l1, newCanvasx.Width - 8);
                    Canvas.SetTop(l1, j * 48 * .5 + 8 + 8);
                    newCanvasx.Children.Add(l1);
                }
            }
            // Swaps the bend styles for the back view. Filled rectangles become dashed outlines
            // drawn behind the holes, and unfilled ones become filled and drawn on top, matching
            // the visible-bend and hidden-bend symbols in the key.
            foreach (Rectangle rect in newCanvasx.Children.OfType<Rectangle>())
            {
                if (rect.Fill == null)
                {
                    rect.Fill = Brushes.Black;
                    rect.StrokeThickness = 1;
                    rect.StrokeDashArray = new DoubleCollection();
                    System.Windows.Controls.Panel.SetZIndex(rect, 2);
                }
                else
                {
                    rect.Fill = null;
                    rect.StrokeThickness = 1;
                    rect.StrokeDashArray = new DoubleCollection() { 6, 2 };
                    rect.Stroke = Brushes.Black;
                    System.Windows.Controls.Panel.SetZIndex(rect, -1);
                }
            }
            // On the back view, inlet and outlet holes are hidden but keep their space in the
            // layout.
            foreach (TubeHole tube in newCanvasx.Children.OfType<TubeHole>())
            {
                if (tube.holeState == holesState.inlet || tube.holeState == holesState.outlet)
                {
                    tube.Visibility = Visibility.Hidden;
                }
            }
            vbx.Child = newCanvasx;
            container1x.Child = vbx;
            p3x.Inlines.Add(container1x);
            tbr.Cells.Add(new TableCell(p3x));
            tbr.Cells[1].ColumnSpan = 3;
            tbr.Cells[1].BorderBrush = Brushes.Black;
            tbr.Cells[1].BorderThickness = new Thickness(1, 0, 0, 0);

            // Key table with the same six columns. The first row pairs an empty cell, a ring for
            // inlet and a solid bar for visible bend with their captions. The second row pairs a
            // crossed circle for blank, a filled dot for outlet and a dashed bar for hidden bend
            // with theirs.
            Table t2 = new Table();
            t2.Margin = new Thickness(0, 0, 0, 0);
            t2.FontFamily = reportFont;
            t2.FontSize = fontSize;
            for (int i = 0; i < 6; i++)
            {
                t2.Columns.Add(new TableColumn());
                t2.Columns[i].Width = new System.Windows.GridLength(117);
            }

            t2.RowGroups.Add(new TableRowGroup());
            t2.RowGroups[0].Rows.Add(new TableRow());
            TableRow tbr2 = t2.RowGroups[0].Rows[0];
            tbr2.Cells.Add(new TableCell(new Paragraph(new Run(langList["repKey"].ToString()))));
            tbr2.Cells[0].Name = "repKey";
            tbr2.Cells[0].TextAlignment = TextAlignment.Right;
            tbr2.Cells.Add(new TableCell(new Paragraph(new Run())));

            Paragraph p4 = new Paragraph();
            p4.Margin = new Thickness(0, 2, 0, 0);
            InlineUIContainer container2 = new InlineUIContainer();
            Ellipse e = new Ellipse();
            e.StrokeThickness = 2.5;
            e.Stroke = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 0, 0));
            e.Height = 10;
            e.Width = 10;
            container2.Child = e;
            p4.Inlines.Add(container2);

            tbr2.Cells.Add(new TableCell(p4));
            tbr2.Cells[2].TextAlignment = TextAlignment.Right;
            tbr2.Cells.Add(new TableCell(new Paragraph(new Run(langList["repInletConnection"].ToString()))));
            tbr2.Cells[3].Name = "repInletConnection";




            Paragraph p5 = new Paragraph();
            p5.Margin = new Thickness(0, 4, 0, 0);
            InlineUIContainer container3 = new InlineUIContainer();
            Rectangle r1 = new Rectangle();
            r1.Width = 58;
            r1.Height = 8;
            r1.RadiusX = 4;
            r1.RadiusY = 4;
            r1.Fill = Brushes.Black;
            container3.Child = r1;
            p5.Inlines.Add(container3);

            tbr2.Cells.Add(new TableCell(p5));
            tbr2.Cells[4].TextAlignment = TextAlignment.Right;
            tbr2.Cells.Add(new TableCell(new Paragraph(new Run(langList["repVisibleBend"].ToString()))));
            tbr2.Cells[5].Name = "repVisibleBend";

            #region additional keys
            t2.RowGroups[0].Rows.Add(new TableRow());
            tbr2 = t2.RowGroups[0].Rows[1];

            Paragraph p8 = new Paragraph();
            p8.Margin = new Thickness(0, 2, 0, 0);
            InlineUIContainer container6 = new InlineUIContainer();
            Ellipse e1 = new Ellipse();

            // Crossed fill: a white 400 by 400 square with both diagonals drawn by a pen 40 wide,
            // a tenth of the side. The unit viewport makes a single tile cover the whole ellipse.
            DrawingBrush cei = new DrawingBrush();
            GeometryDrawing r = new GeometryDrawing(Brushes.White, null, new RectangleGeometry(new Rect(0, 0, 400, 400)));
            GeometryGroup geometryGroup = new GeometryGroup();
            LineGeometry LG1 = new LineGeometry();
            LG1.StartPoint = new System.Windows.Point(0, 0);
            LG1.EndPoint = new System.Windows.Point(400, 400);
            LineGeometry LG2 = new LineGeometry();
            LG2.StartPoint = new System.Windows.Point(0, 400);
            LG2.EndPoint = new System.Windows.Point(400, 0);
            geometryGroup.Children.Add(LG1);
            geometryGroup.Children.Add(LG2);
            Pen pen = new Pen(Brushes.Black, 40);
            GeometryDrawing dr = new GeometryDrawing(null, pen, geometryGroup);
            DrawingGroup drawingGroup = new DrawingGroup();
            drawingGroup.Children.Add(dr);
            cei.Drawing = drawingGroup;
            cei.Viewport = new Rect(0, 0, 1, 1);


            e1.Fill = cei;
            e1.Height = 10;
            e1.Width = 10;
            e1.Stroke = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 0, 0));
            container6.Child = e1;
            p8.Inlines.Add(container6);

            tbr2.Cells.Add(new TableCell(p8));
            tbr2.Cells[0].TextAlignment = TextAlignment.Right;
            tbr2.Cells.Add(new TableCell(new Paragraph(new Run(langList["repBlank"].ToString()))));
            tbr2.Cells[1].Name = "repBlank";



            Paragraph p6 = new Paragraph();
            p6.Margin = new Thickness(0, 2, 0, 0);
            InlineUIContainer container4 = new InlineUIContainer();
            Ellipse e2 = new Ellipse();
            e2.Fill = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 0, 0));
            e2.Height = 10;
            e2.Width = 10;
            container4.Child = e2;
            p6.Inlines.Add(container4);

            tbr2.Cells.Add(new TableCell(p6));
            tbr2.Cells[2].TextAlignment = TextAlignment.Right;
            tbr2.Cells.Add(new TableCell(new Paragraph(new Run(langList["repOutletConnection"].ToString()))));
            tbr2.Cells[3].Name = "repOutletConnection";




            Paragraph p7 = new Paragraph();
            p7.Margin = new Thickness(0, 4, 0, 0);
            InlineUIContainer container5 = new InlineUIContainer();
            Rectangle r2 = new Rectangle();
            r2.Width = 58;
            r2.Height = 8;
            r2.RadiusX = 4;
            r2.RadiusY = 4;
            r2.StrokeThickness = 1;
            r2.Stroke = Brushes.Black;
            r2.StrokeDashArray = new DoubleCollection() { 6, 2 };
            container5.Child = r2;
            p7.Inlines.Add(container5);

            tbr2.Cells.Add(new TableCell(p7));
            tbr2.Cells[4].TextAlignment = TextAlignment.Right;
            tbr2.Cells.Add(new TableCell(new Paragraph(new Run(langList["repHiddenBend"].ToString()))));
            tbr2.Cells[5].Name = "repHiddenBend";
            #endregion

            // A near-empty paragraph with a font size of 1 and only a bottom border serves as a
            // horizontal rule between the tables.
            Paragraph brk = new Paragraph();
            brk.Margin = new Thickness(0, 5, 0, 5);
            brk.Padding = new Thickness(0);
            brk.BorderThickness = new Thickness(0, 0, 0, 1);
            brk.BorderBrush = Brushes.Black;
            brk.FontSize = 1;
            flowDocument.Blocks.Add(p);
            flowDocument.Blocks.Add(p2);
            flowDocument.Blocks.Add(t);
            flowDocument.Blocks.Add(brk);
            flowDocument.Blocks.Add(t2);
            #endregion

            // Paginates the finished document into the XPS package in memory.
            writer.Write(((IDocumentPaginatorSource)flowDocument).DocumentPaginator);
            #endregion


            // Report receives both the XPS document and the FlowDocument. The XPS document is
            // closed as soon as the Report object exists, while the package stays registered under
            // packageUri.
            rp = new Report(xpsDoc, flowDocument, this);


            xpsDoc.Close();
        }

        /// <summary>
        /// Copies a WPF element by saving it to XAML and loading it back. Only what XamlWriter can
        /// write survives: event handlers are lost, and bound values are written as their current
        /// values. The cast throws if the loaded root is not a T.
        /// </summary>
        public static T DeepCopy<T>(T element)
        {
            string xaml = XamlWriter.Save(element);
            StringReader stringReader = new StringReader(xaml);
            System.Xml.XmlReader xmlReader = new System.Xml.XmlTextReader(stringReader);
            T deepCopiedElement = (T)XamlReader.Load(xmlReader);

            return deepCopiedElement;
        }

        /// <summary>
        /// Before the first grid is drawn there is no history, and undo does nothing.
        /// </summary>
        private void undoOperation_Click(object sender, RoutedEventArgs e)
        {
            if (buferis != null) buferis.Undo();
        }

        private void redoOperation_Click(object sender, RoutedEventArgs e)
        {
            if (buferis != null) buferis.Redo();
        }

        /// <summary>
        /// The manual is opened by relative path, so it is looked up in the process's current
        /// directory.
        /// </summary>
        private void help_Click(object sender, RoutedEventArgs e)
        {
            Process.Start("manual.pdf");
		}

        private void OpenBtn_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog openFile = new Microsoft.Win32.OpenFileDialog();
            openFile.Filter = "ZendeNia FIles|*.acoil";
            openFile.Title = "Open ZendeNia project";

            // Cancelling the dialog, or ending it with no name, leaves the window unchanged.
            if (openFile.ShowDialog() == true && openFile.FileName != string.Empty)
            {
                NuskaitomFaila(openFile.FileName);
            }
        }

        private void SaveBtn_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.SaveFileDialog saveFile = new Microsoft.Win32.SaveFileDialog();
            saveFile.Filter = "ZendeNia FIles|*.acoil";
            saveFile.Title = "Save ZendeNia project";

            if (saveFile.ShowDialog() == true && saveFile.FileName != string.Empty)
            {
                // Tubes and rows are saved as typed, the circuit count as the number chosen (0 when
                // none is).
                var saveas = new Classes_etc.CircuitingToolSaver(tubesNumber.Text, rowsNumber.Text, (int)(circuitsNumber.SelectedItem ?? 0), inspSide.SelectedIndex);

                // The whole CircuitingToolSaver object is written as DataContract XML.
                // NuskaitomFaila reads it back with the same serializer type.
                System.Runtime.Serialization.DataContractSerializer serializer = new System.Runtime.Serialization.DataContractSerializer(saveas.GetType());
                using (Stream stream = File.Create(saveFile.FileName))
                {
                    serializer.WriteObject(stream, saveas);
                }
            }
        }

        /// <summary>
        /// Restores a saved project's inputs; StartWindow.ReadWindowsType opens ct files through it.
        /// Returns silently when the file does not exist.
        /// </summary>
        public void NuskaitomFaila(string failas)
        {
            if (File.Exists(failas) == false) return;

            // The serializer type must match the one SaveBtn_Click uses, or ReadObject throws on
            // the file.
            System.Runtime.Serialization.DataContractSerializer serializer = new System.Runtime.Serialization.DataContractSerializer(typeof(Classes_etc.CircuitingToolSaver));
            Classes_etc.CircuitingToolSaver saved;
            using (Stream stream = File.OpenRead(failas))
            {
                saved = (Classes_etc.CircuitingToolSaver)serializer.ReadObject(stream);
            }

            // Tubes and rows first: together they refill the circuit list the count is chosen from.
            tubesNumber.Text = saved.TubesNumber;
            rowsNumber.Text = saved.RowsNumber;
            // The saved count is matched against the entries of the list that was just refilled.
            circuitsNumber.SelectedItem = saved.CircuitsNumber;
            inspSide.SelectedIndex = saved.InspSide;
        }
        #endregion

        /// <summary>
        /// Loads a stored solution for the current sizes and draws it. The lookup key joins rows,
        /// tubes and circuits, so 4 rows, 6 tubes and 3 circuits give "4R6T3C". Only the first
        /// matching record is read. Its Solutions blob is a BinaryFormatter-serialized list of
        /// solution grids, and only the first grid is used. With no match, the grid stays empty.
        /// </summary>
        private void AutoSolve()
        {
            // The database location comes from the application settings.
            String connectionString = RalneTec.Properties.Settings.Default.circuitingConnectionString;
            
            string circName = RowsNumber.ToString() + "R" + TubesPerHeight + "T" + TotalCircuits + "C";
            SQLiteConnection sqlite_conn = new SQLiteConnection(connectionString);
            sqlite_conn.Open();


            SQLiteCommand cmd = new SQLiteCommand(sqlite_conn);
            cmd.CommandText = "SELECT * FROM CircuitsToExport WHERE CircName = @circName";
            // The name is passed as a parameter, so its characters are never parsed as SQL.
            cmd.Parameters.AddWithValue("@circName", circName);
            SQLiteDataReader reader = cmd.ExecuteReader();
            if (reader.Read()){
	            var blob= (byte[])reader["Solutions"];
	            reader.Close();
	            sqlite_conn.Close();


	            MemoryStream s = new MemoryStream(blob);
	            s.Position = 0;
	            BinaryFormatter bf = new BinaryFormatter();
	            List<CoilTube[,]> sprendimai = (List<CoilTube[,]>)bf.Deserialize(s);
	            sprendimas = sprendimai[0];

	            piestiSprendima();
			}
        }

        /// <summary>
        /// Replays sprendimas onto the grid. Every used cell becomes a record of circuit, position
        /// in circuit, row x and height y. For inspection side 1 the row is mirrored as RowsNumber
        /// - x - 1, so with 4 rows, x = 0 becomes 3. Holes are then clicked circuit by circuit, and
        /// within each circuit from position 1 to TubesPerCircuit. First throws
        /// InvalidOperationException if a circuit has no tube at one of those positions.
        /// </summary>
        private void piestiSprendima()
        {
            List<int[]> lst = new List<int[]>();
            
            //sudaroma pradinė nuspaustų tubehole'ų kolekcija
            if (InspectionSide == 0)
            {
	            for (int i = 0; i < RowsNumber; i++)
	            {
	                for (int j = 0; j < 2 * TubesPerHeight; j++)
	                {
	                    if (sprendimas[i, j].c != -1)
	                    {
	                        lst.Add(new int[] { sprendimas[i, j].c, sprendimas[i, j].p, sprendimas[i, j].x, sprendimas[i, j].y });
	                    }
	                }
	            }
	        }
	        else if (InspectionSide == 1)
	        {
	            for (int i = 0; i < RowsNumber; i++)
	            {
	                for (int j = 0; j < 2 * TubesPerHeight; j++)
	                {
	                    if (sprendimas[i, j].c != -1)
	                    {
	                        lst.Add(new int[] { sprendimas[i, j].c, sprendimas[i, j].p, RowsNumber - sprendimas[i, j].x - 1, sprendimas[i, j].y });
	                    }
	                }
	            }
	        }
	        else if (InspectionSide == 2)
	        {
	            for (int i = 0; i < RowsNumber; i++)
	            {
	                for (int j = 0; j < 2 * TubesPerHeight; j++)
	                {
	                    if (sprendimas[i, j].c != -1)
	                    {
	                        lst.Add(new int[] { sprendimas[i, j].c, sprendimas[i, j].p, RowsNumber - sprendimas[i, j].x - 1, sprendimas[i, j].y });
	                    }
	                }
	            }
	            return;
	        }

	        //Piešiami atskiri kontūrai
	        for (int c = 1; c <= TotalCircuits; c++)
	        {
	            for (int i = 1; i <= TubesPerCircuit; i++)
	            {
	                crcalc(lst.Where(y => y[0] == c).Where(z => z[1] == i).First());
	            }
	        }
        }

        /// <summary>
        /// Takes one record of circuit, position, x and y. Solution coordinates start at 0 and hole
        /// coordinates at 1, hence the + 1. The matching hole becomes rightClickedTubeHole, and a
        /// left-button-down event is raised on its grid as if the user had clicked it. If no hole
        /// matches, the raise throws NullReferenceException.
        /// </summary>
        private void crcalc(int[] skaiciai)
        {
            rightClickedTubeHole = holesCollection.Where(s => s.Xpos == skaiciai[2] + 1 && s.Ypos == skaiciai[3] + 1).FirstOrDefault();
            rightClickedTubeHole.tubeHoleGrid.RaiseEvent(new System.Windows.Input.MouseButtonEventArgs(System.Windows.Input.Mouse.PrimaryDevice, Environment.TickCount, System.Windows.Input.MouseButton.Left) { RoutedEvent = MouseLeftButtonDownEvent });
        }
        
        private void circuitingWindow_Closing(object sender, CancelEventArgs e)
        {
	
            
        }

        /// <summary>
        /// Resets the grid, counters and undo history without loading a stored solution.
        /// </summary>
        private void clearCircuiting_Click(object sender, RoutedEventArgs e)
        {
	        DrawEmptyCanvas();
        }

		public delegate void LongTimeTask_Delegate();
	}
}

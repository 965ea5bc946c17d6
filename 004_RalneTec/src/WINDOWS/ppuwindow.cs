/*
 * Drives a WPF window that collects pump unit inputs, passes them to CalcCoil.DorlaniaPPU, shows
 * the results and builds a printable report. calculate_Click validates and parses the inputs. On a
 * zero ErrorCode it stores the result in apump and fills the result boxes through setResults,
 * which sets _paskaiciuota. Class handlers registered for the whole application route control
 * edits back to the PPUWindow that holds the control, where anyChanges clears that flag and hides
 * the results until the next calculation. The report button needs apump from a successful
 * calculation: setDocument builds flowDocument and a new Report window, and exportToPdf converts
 * that same flowDocument into a PDF file.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace RalneTec {
  /// <summary>
  /// Interaction logic for PPUWindow.xaml
  /// </summary>
  public partial class PPUWindow : Elysium.Controls.Window {
    /// <summary>
    /// Report document built by setDocument; exportToPdf writes this same object, so it stays null
    /// until a report has been generated in this window.
    /// </summary>
    public System.Windows.Documents.FlowDocument flowDocument;
    /// <summary>
    /// Static, so the class handlers below are added once per application however many windows are
    /// created; registering again would add a second handler that runs on every event.
    /// </summary>
    private static bool _classHandlersRegistered;
    /// <summary>
    /// Parameterless constructor, used alone or chained from the data constructor below.
    /// </summary>
    public PPUWindow() {
      InitializeComponent();

      // These are class handlers, so they fire for every TextBox, CheckBox and ComboBox in the
      // whole application, not just in this window. Each handler therefore checks the owning
      // window before it acts. They are registered once and passed on to the owning PPUWindow.
      if (!_classHandlersRegistered) {
        _classHandlersRegistered = true;
        // The lambda captures no window, because one registration serves every instance;
        // ForwardToOwner finds the PPUWindow that contains the sender and runs the instance method
        // there.
        System.Windows.EventManager.RegisterClassHandler(typeof(System.Windows.Controls.TextBox), System.Windows.Controls.Primitives.TextBoxBase.TextChangedEvent, new System.Windows.RoutedEventHandler((s, e) => ForwardToOwner(s, w => w.AnyTextBox_OnTextChanged(s, e))));
        System.Windows.EventManager.RegisterClassHandler(typeof(System.Windows.Controls.CheckBox), System.Windows.Controls.Primitives.ToggleButton.CheckedEvent, new System.Windows.RoutedEventHandler((s, e) => ForwardToOwner(s, w => w.AnyCheckBox_OnChecked(s, e))));
        System.Windows.EventManager.RegisterClassHandler(typeof(System.Windows.Controls.ComboBox), System.Windows.Controls.Primitives.Selector.SelectionChangedEvent, new System.Windows.RoutedEventHandler((s, e) => ForwardToOwner(s, w => w.AnyComboBox_OnSelectionChanged(s, e))));
        // Unlike the three above, this handler is static and not forwarded, so every TextBox in
        // the application selects all its text on focus, whatever window holds it.
        System.Windows.EventManager.RegisterClassHandler(typeof(System.Windows.Controls.TextBox), System.Windows.UIElement.GotFocusEvent, new System.Windows.RoutedEventHandler(AnyTextBox_OnGotFocus));
      }
    }

    /// <summary>
    /// Walks up from the sender to its Window and runs the handler only when that window is a
    /// PPUWindow. With two PPUWindows open, an edit in one reaches only that one, so each window
    /// keeps its own _paskaiciuota state.
    /// </summary>
    private static void ForwardToOwner(object sender, System.Action<PPUWindow> handler) {
      PPUWindow owner = GetParentWindow((System.Windows.DependencyObject)sender) as PPUWindow;
      if (owner != null)
        handler(owner);
    }

    /// <summary>
    /// Opens the window filled from a caller's coil data and disables those inputs so they cannot
    /// be edited. Setting Text and SelectedIndex here raises the class handlers, but those act only
    /// while _paskaiciuota is true, and it stays false until setResults runs, so nothing is
    /// invalidated.
    /// </summary>
    public PPUWindow(double fluidFlowRate, double tempin, double tempout, int glygoltype, double glycolratio, double coilPD) : this() {
      // calculate_Click passes this index to DorlaniaPPU as the flow mode, and
      // flowRateCapacity_SelectionChanged gives index 0 a range of 0 to 150000.
      flowRateCapacity.SelectedIndex = 0;
      flowRateCapacity.IsEnabled = false;
      flowRateCapacityValue.Text = fluidFlowRate.ToString();
      flowRateCapacityValue.IsEnabled = false;
      waterInTempValue.Text = tempin.ToString();
      waterInTempValue.IsEnabled = false;
      waterOutTempValue.Text = tempout.ToString();
      waterOutTempValue.IsEnabled = false;
      // glygoltype is the coil's GlycolType (0 water, 2 ethylene, 4 propylene glycol, by mass),
      // which selects the fluid list's item 0, 1 or 2.
      fluidTypeValue.SelectedIndex = glygoltype / 2;
      fluidTypeValue.IsEnabled = false;
      glycolRatio.Text = glycolratio.ToString();
      glycolRatio.IsEnabled = false;
      coilPDValue.Text = coilPD.ToString();
      coilPDValue.IsEnabled = false;

      // With index 0, calculate_Click sends zero for the three main pump values and does not parse
      // their boxes.
      pdmainpump.SelectedIndex = 0;
    }

    #region Skaiciavimui

    // if calculated
    private bool _paskaiciuota = false;

    // report
    private Report rp;

    // result
    private CalcCoil.DorlaniaPPU apump;

    /// <summary>
    /// Invalidates the results when any ComboBox in this window changes after a calculation; before
    /// that it does nothing.
    /// </summary>
    private void AnyComboBox_OnSelectionChanged(object sender, System.Windows.RoutedEventArgs e) {
      // if page is calculated then on any changes
      if (_paskaiciuota) {

        System.Windows.Controls.ComboBox currentComboBox = (System.Windows.Controls.ComboBox)sender;

        System.Windows.Window parentWindow = GetParentWindow(currentComboBox);

        // tik siam pacio lango kontroliu atveju
        if (parentWindow != null && parentWindow.GetType().Name == "PPUWindow")
          anyChanges();
      }
    }

    /// <summary>
    /// Same rule for CheckBoxes. Only the Checked event is registered, so unchecking a box after a
    /// calculation does not invalidate the results.
    /// </summary>
    private void AnyCheckBox_OnChecked(object sender, System.Windows.RoutedEventArgs e) {
      // if page is calculated then on any changes
      if (_paskaiciuota) {
        System.Windows.Controls.CheckBox currentCheckBox = (System.Windows.Controls.CheckBox)sender;

        System.Windows.Window parentWindow = GetParentWindow(currentCheckBox);

        // tik siam pacio lango kontroliu atveju
        if (parentWindow != null && parentWindow.GetType().Name == "PPUWindow")
          anyChanges();
      }
    }

    /// <summary>
    /// Runs for every text change in this window, including changes made by code.
    /// </summary>
    private void AnyTextBox_OnTextChanged(object sender, System.Windows.RoutedEventArgs e) {
      System.Windows.Controls.TextBox currentTextBox = (System.Windows.Controls.TextBox)sender;

      // if textbox is read only (results) leave it untouched
      if (!currentTextBox.IsReadOnly) {
        // if page is calculated then on any changes
        if (_paskaiciuota) {

          System.Windows.Window parentWindow = GetParentWindow(currentTextBox);

          // tik siam pacio lango kontroliu atveju
          if (parentWindow != null && parentWindow.GetType().Name == "PPUWindow")
            anyChanges();
        }
      }
    }

    /// <summary>
    /// Walks up the visual tree one parent at a time and returns the first Window found; the child
    /// itself is never tested. Returns null when the walk reaches an element with no visual parent,
    /// such as a control that is not attached to any window.
    /// </summary>
    public static System.Windows.Window GetParentWindow(System.Windows.DependencyObject child) {
      System.Windows.DependencyObject Parent = System.Windows.Media.VisualTreeHelper.GetParent(child);

      if (Parent == null)
        return null;

      System.Windows.Window window = Parent as System.Windows.Window;
      if (window != null)
        return window;

      return GetParentWindow(Parent);
    }

    /// <summary>
    /// Called from the change handlers once results exist. Clearing the flag first makes further
    /// edits return early until the next calculation, and the sketch is redrawn from the current
    /// valve choice.
    /// </summary>
    private void anyChanges() {
      // mark that results are no longer valid
      _paskaiciuota = false;

      string s = sketchCode();
      schema(s);

      // Collapsing and disabling the expander hides the stale values; setResults enables and
      // expands it again.
      resultsExpander.IsExpanded = false;
      resultsExpander.IsEnabled = false;
    }

    /// <summary>
    /// Static because it is registered as a class handler for all TextBoxes. Selecting the whole
    /// text lets a typed value replace the old one.
    /// </summary>
    private static void AnyTextBox_OnGotFocus(object sender, System.Windows.RoutedEventArgs e) {
      System.Windows.Controls.TextBox tb = (System.Windows.Controls.TextBox)sender;
      tb.SelectAll();
    }

    /// <summary>
    /// Splits expanderGrid between the sketch expander in column 0 and the results expander in
    /// column 1.
    /// </summary>
    private void expanded_or_collapsed(object sender, System.Windows.RoutedEventArgs e) {
      if (resultsExpander == null || sketchExpander == null)
        return;

      // Results open and sketch closed gives column 1 the star and column 0 Auto. Both open gives
      // column 0 the star and column 1 Auto, so the sketch gets the free space. Results closed and
      // sketch open gives column 0 the star. Both closed sets both columns to Auto.
      if (resultsExpander.IsExpanded && !sketchExpander.IsExpanded)
        expanderGrid.ColumnDefinitions[1].Width = new System.Windows.GridLength(1, System.Windows.GridUnitType.Star);
      else
        expanderGrid.ColumnDefinitions[1].Width = new System.Windows.GridLength(1, System.Windows.GridUnitType.Auto);

      if (sketchExpander.IsExpanded)
        expanderGrid.ColumnDefinitions[0].Width = new System.Windows.GridLength(1, System.Windows.GridUnitType.Star);
      else
        expanderGrid.ColumnDefinitions[0].Width = new System.Windows.GridLength(1, System.Windows.GridUnitType.Auto);
    }
    #endregion

    #region Schemos
    /// <summary>
    /// Draws the sketch when its area loads. No calculation can have run before the first load, so
    /// the flag is false then and the sketch is always drawn.
    /// </summary>
    private void sketch_Loaded(object sender, System.Windows.RoutedEventArgs e) {
      // load sketch if page was calculated
      if (!_paskaiciuota) {
        string s = sketchCode();
        schema(s);
      }
    }

    /// <summary>
    /// Loads the XAML drawing named by the sketch code from the ZendeNia assembly's schemos
    /// resources and shows it in sketch; code ppu2way, for example, loads schemos/ppu2way.xaml.
    /// </summary>
    private void schema(string s) {
      System.Uri resourceLocater = new System.Uri("ZendeNia;component/schemos/" + s + ".xaml", System.UriKind.Relative);
      // Any failure, such as a code with no matching resource or a root that is not a Viewbox, is
      // caught here and the sketch already shown stays in place.
      try {
        System.Windows.Resources.StreamResourceInfo streamInfo = System.Windows.Application.GetResourceStream(resourceLocater);
        // The loaded root must be a Viewbox, and it replaces sketch's single child.
        System.Windows.Controls.Viewbox schema = (System.Windows.Controls.Viewbox)System.Windows.Markup.XamlReader.Load(new System.Xml.XmlTextReader(streamInfo.Stream));
        sketch.Child = schema;
      }
      catch (System.Exception) { }
    }

    /// <summary>
    /// Report version of schema, using the same resource lookup but with no catch, so a missing
    /// drawing throws out to setDocument. The drawing must contain a Canvas named Clip. Each Path
    /// directly inside Clip gets a black stroke for the printed page, while Paths nested deeper
    /// keep their own stroke.
    /// </summary>
    public static System.Windows.Controls.Viewbox koiloKodasOutside(string s) {
      System.Uri resourceLocater = new System.Uri("ZendeNia;component/schemos/" + s + ".xaml", System.UriKind.Relative);
      System.Windows.Resources.StreamResourceInfo streamInfo = System.Windows.Application.GetResourceStream(resourceLocater);
      System.Windows.Controls.Viewbox schema = (System.Windows.Controls.Viewbox)System.Windows.Markup.XamlReader.Load(new System.Xml.XmlTextReader(streamInfo.Stream));

      System.Windows.Controls.Canvas Clip = (System.Windows.Controls.Canvas)schema.FindName("Clip");

      foreach (System.Windows.Shapes.Path path in Clip.Children.OfType<System.Windows.Shapes.Path>())
        path.Stroke = System.Windows.Media.Brushes.Black;

      return schema;
    }

    /// <summary>
    /// Builds the resource name from the valve choice. ThreeWayValve gives ppu3way, TwoWayValve
    /// gives ppu2way, and any other selection, including none, leaves plain ppu.
    /// </summary>
    private string sketchCode() {
      System.Text.StringBuilder b = new System.Text.StringBuilder();

      b.Append("ppu");

      if (valveType.SelectedItem == TwoWayValve)
        b.Append("2way");
      else if (valveType.SelectedItem == ThreeWayValve)
        b.Append("3way");

      return b.ToString();
    }

    /// <summary>
    /// Redraws at once on every valve change, whether or not results exist; invalidating the
    /// results is left to the class handlers.
    /// </summary>
    private void valveType_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
      string s = sketchCode();
      schema(s);
    }

    #endregion

    /// <summary>
    /// Validates, parses, calculates, then shows either the results or an error. The finally block
    /// resets the wait cursor on every path, including the early return after failed validation.
    /// </summary>
    private void calculate_Click(object sender, System.Windows.RoutedEventArgs e) {
      System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

      try {
        #region Tikrinimas

        // ivestuDuomenuTikrinimas has already painted each empty, enabled and visible box red
        // before the dialog appears, so the user sees which fields to fill.
        if (!ivestuDuomenuTikrinimas()) {
          // Merged dictionary 2 supplies the localized texts by key; the same index is used for
          // every message and report label in this window.
          string header = (string)System.Windows.Application.Current.Resources.MergedDictionaries[2]["error"];
          string message = (string)System.Windows.Application.Current.Resources.MergedDictionaries[2]["emptyFields"];
          // The dialog receives this window's position, size and state. The cursor becomes an
          // arrow only while the modal dialog is open and is then cleared.
          MessageDialog mess = new MessageDialog(header, message, this.Left, this.Top, this.ActualWidth, this.ActualHeight, this.WindowState);
          mess.Owner = this;
          System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
          mess.ShowDialog();
          System.Windows.Input.Mouse.OverrideCursor = null;
          return;
        }
        #endregion

        #region Skaiciavimai

        // double.Parse uses the current culture and throws on text it cannot read. The exception
        // is shown as an error below, and the cursor is reset.
        double rate = double.Parse(flowRateCapacityValue.Text);
        double tmpin = double.Parse(waterInTempValue.Text);
        double tmpout = double.Parse(waterOutTempValue.Text);
        double gc;
        int glycoltype;
        double cpd = double.Parse(coilPDValue.Text);

        double pdMainPumpValue, dstToPump, resistValue;

        // Index 0 of the main pump choice sends all three values to DorlaniaPPU as zero, and their
        // text boxes are not parsed, so their contents do not matter in that case.
        if (pdmainpump.SelectedIndex == 0) {
          pdMainPumpValue = 0;
          dstToPump = 0;
          resistValue = 0;
        }
        else {
          pdMainPumpValue = double.Parse(pdmainpumpValue.Text);
          dstToPump = double.Parse(atstumasValue.Text);
          resistValue = double.Parse(nuostoliaiValue.Text);
        }

        // The valve index goes to DorlaniaPPU as the valve type. setDocument later reads ValveType
        // 0 as two-way and any other value as three-way.
        int type = valveType.SelectedIndex;
        // The list's water, ethylene and propylene glycol, with the ratio by mass, are DorlaniaPPU's
        // glycol types 0, 2 and 4.
        glycoltype = 2 * fluidTypeValue.SelectedIndex;
        // The ratio is parsed for every fluid, including plain water, so the box must hold a
        // number.
        gc = double.Parse(glycolRatio.Text);

        // Arguments are positional and must follow DorlaniaPPU's constructor order: rate and
        // flowRateCapacity's index, tmpin, tmpout, cpd, the three main pump values, glycoltype,
        // gc, type, and inspectSide's index.
        CalcCoil.DorlaniaPPU appu = new CalcCoil.DorlaniaPPU(
          rate,
          flowRateCapacity.SelectedIndex,
          tmpin,
          tmpout,
          cpd,
          pdMainPumpValue,
          dstToPump,
          resistValue,
          glycoltype,
          gc,
          type,
          inspectSide.SelectedIndex
        );

        #endregion

        #region Saugojimas

        // Only a zero ErrorCode counts as success. apump, the displayed results and the stored
        // prime cost are updated together.
        if (appu.ErrorCode == 0) {
          apump = appu;
          setResults(appu);
          // The prime cost goes into application settings, where setDocument reads it to work out
          // the report price.
          RalneTec.Properties.Settings.Default.primeCost = (double)appu.PrimeCost;
        }
        else {
          // A failed calculation leaves apump, _paskaiciuota and the results area as they were.
          // Only the error message is shown, and the sketch is reloaded.
          string header = (string)System.Windows.Application.Current.Resources.MergedDictionaries[2]["error"];
          MessageDialog mess = new MessageDialog(header, appu.ErrorMessage, this.Left, this.Top, this.ActualWidth, this.ActualHeight, this.WindowState);
          mess.Owner = this;
          System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
          mess.ShowDialog();
          System.Windows.Input.Mouse.OverrideCursor = null;

          string s = sketchCode();
          schema(s);
        }

        #endregion
      }
      catch (System.FormatException ex) {
        // Only FormatException is handled here; any other exception propagates after the finally
        // block clears the cursor.
        MessageDialog mess = new MessageDialog((string)System.Windows.Application.Current.Resources.MergedDictionaries[2]["error"], ex.Message, this.Left, this.Top, this.ActualWidth, this.ActualHeight, this.WindowState);
        mess.Owner = this;
        System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
        mess.ShowDialog();
      }
      finally {
        // Clearing OverrideCursor hands the cursor back to each element and ends the wait cursor
        // set at the start.
        System.Windows.Input.Mouse.OverrideCursor = null;
      }
    }

    #region Auxiliary methods
    /// <summary>
    /// Both group boxes are checked before the results are combined, so every empty box in both
    /// groups turns red in one pass; combining with &amp;&amp; would skip the second group once the
    /// first failed. Returns true only when both groups are complete.
    /// </summary>
    private bool ivestuDuomenuTikrinimas() {
      bool mainOk = ivestuDuomenuTikrinimas(coilSketchGroupBox);
      bool capOk = ivestuDuomenuTikrinimas(capacitiesGroupBox);

      if (mainOk) return capOk;

      return false;
    }

    /// <summary>
    /// Checks only TextBoxes that are direct children of the group's Grid; boxes in nested panels
    /// are not seen. The GroupBox content must be a Grid, or the cast throws.
    /// </summary>
    private bool ivestuDuomenuTikrinimas(System.Windows.Controls.GroupBox container) {
      bool neraTusciu = true;

      // grazina grupeje esancias kontrole
      System.Windows.Controls.Grid allGrids = (System.Windows.Controls.Grid)container.Content;

      // tikrina kontrolius ar nera tuscias
      foreach (System.Windows.Controls.TextBox tb in allGrids.Children.OfType<System.Windows.Controls.TextBox>()) {
        // The flag is passed through each call, so once a box is empty it stays false: boxes that
        // are filled, empty, then filled give true, false, false.
        neraTusciu = tusciuTextBoxuPaieska(neraTusciu, tb);
      }

      //grazina teises verte
      return neraTusciu;
    }

    /// <summary>
    /// Returns false for an empty box and the incoming flag unchanged otherwise. Whitespace-only
    /// text counts as empty. Disabled or hidden boxes never fail, so the inputs locked by the data
    /// constructor do not block a calculation. Clearing the local Background returns a box that was
    /// red to its styled colour once it is filled.
    /// </summary>
    private static bool tusciuTextBoxuPaieska(bool neraTusciu, System.Windows.Controls.TextBox tb) {
      if (string.IsNullOrWhiteSpace(tb.Text) && tb.IsEnabled && tb.IsVisible) {
        tb.Background = System.Windows.Media.Brushes.Red;
        neraTusciu = false;
      }
      else
        tb.ClearValue(System.Windows.Controls.TextBox.BackgroundProperty);

      return neraTusciu;
    }

    /// <summary>
    /// Copies a successful result into the read-only result boxes and then enables the results. The
    /// format strings round for display: a TotalCapacity of 12.345 shows as 12.3, a
    /// SafetyOnPressure of 2.6 as 3, and an Authority of 0.456 as 0.46.
    /// </summary>
    private void setResults(
      CalcCoil.DorlaniaPPU appu
      ) {
      #region Result output

      PPUCodeResult.Text = appu.PPUCode;
      actCapacityResult.Text = appu.TotalCapacity.ToString("0.0");
      secCircPDResult.Text = appu.SecCircuitPD.ToString("0.0");
      safetyOnPDResult.Text = appu.SafetyOnPressure.ToString("0");
      KvsResult.Text = appu.Kvs.ToString("0.0");
      valvePDResult.Text = appu.FinalValvePD.ToString("0.0");
      primCircPressResult.Text = appu.PrimCircPD.ToString("0.0");
      authorityResult.Text = appu.Authority.ToString("0.00");
      waterPumpResult.Text = appu.PumpFullCode;
      // The window always shows the fixed text EC here, while the report reads PumpType from the
      // result.
      pumpTypeResult.Text = "EC";

      #endregion

      resultsExpander.IsEnabled = true;
      resultsExpander.IsExpanded = true;

      // Set last, after all result boxes are written, so those writes cannot reach anyChanges.
      _paskaiciuota = true;
    }

    #endregion

    #region Event Handlers
    /// <summary>
    /// Puts the caret in the first input on load; the class focus handler then selects its text.
    /// </summary>
    private void PPULangas_Loaded(object sender, System.Windows.RoutedEventArgs e) {
      flowRateCapacityValue.Focus();
    }

    /// <summary>
    /// Sets the numeric mask range for the chosen flow mode: index 0 allows 0 to 150000 and index 1
    /// allows 0 to 3000, and any other index keeps the previous range. Returns early while
    /// flowRateCapacityValue is still null, which is the case if this runs during
    /// InitializeComponent before that box exists.
    /// </summary>
    private void flowRateCapacity_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
      if (flowRateCapacityValue == null)
        return;

      if (flowRateCapacity.SelectedIndex == 0) {
        numericTextBox.TextBoxMaskBehavior.SetMinimumValue(flowRateCapacityValue, 0);
        numericTextBox.TextBoxMaskBehavior.SetMaximumValue(flowRateCapacityValue, 150000);
      }
      else if (flowRateCapacity.SelectedIndex == 1) {
        numericTextBox.TextBoxMaskBehavior.SetMinimumValue(flowRateCapacityValue, 0);
        numericTextBox.TextBoxMaskBehavior.SetMaximumValue(flowRateCapacityValue, 3000);
      }
    }
    #endregion

    #region Report
    /// <summary>
    /// Needs a successful calculation first, because apump is assigned only when ErrorCode is 0.
    /// Each click rebuilds the report from scratch and then shows it.
    /// </summary>
    private void reportGenerator_Click(object sender, System.Windows.RoutedEventArgs e) {
      // Another window's calculation may have stored its own prime cost since.
      RalneTec.Properties.Settings.Default.primeCost = (double)apump.PrimeCost;
      setDocument(apump);
      rp.Show();
    }

    /// <summary>
    /// Builds the printable report for pompa. It reads the report settings from settings.xml, lays
    /// out a logo, a header table, a result table, the sketch and a technical table in an A4
    /// flowDocument, writes that into an in-memory XPS package, and passes both to a new Report
    /// window kept in rp.
    /// </summary>
    private void setDocument(CalcCoil.DorlaniaPPU pompa) {
      string url = System.AppDomain.CurrentDomain.BaseDirectory + @"settings.xml";
      // FileShare.None keeps other openers out while the whole file is read. FileMode.Open
      // requires the file to exist in the application's base directory.
      System.IO.FileStream fs = new System.IO.FileStream(url, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.None);
      System.IO.StreamReader sr = new System.IO.StreamReader(fs);
      string settings = sr.ReadToEnd();
      fs.Close();

      System.Xml.XmlDocument xD = new System.Xml.XmlDocument();
      // With no resolver, external entities and DTD references in settings.xml are not fetched.
      xD.XmlResolver = null;
      xD.LoadXml(settings);
      
      // Get variables
      System.Xml.XmlNode name = xD["root"]["report"]["name"]["value"];
      System.Xml.XmlNode notes = xD["root"]["report"]["notes"]["value"];
      System.Xml.XmlNode offer = xD["root"]["report"]["offer"]["value"];
      System.Xml.XmlNode reference = xD["root"]["report"]["reference"]["value"];

      //Checking inputed variables
      if (string.IsNullOrWhiteSpace(name.InnerText)) 
        name.InnerText = System.Environment.UserName;

      // Same localized dictionary used for messages. Each label cell below is named after the key
      // its text came from.
      System.Windows.ResourceDictionary res = System.Windows.Application.Current.Resources.MergedDictionaries[2];
      FontFamily standardFont;
      // Base size for all tables; the result table's title row uses two points more.
      int standardFontSize = 12;

      // Counts the installed font families named exactly Calibri through System.Drawing. The
      // document uses Calibri when there is exactly one and Times New Roman otherwise.
      if (
        System.Drawing.FontFamily.Families.Select(f => f.Name).
        Where(
          f
          => f == "Calibri"
        )
        .Count()
        == 1
      )
        standardFont = new FontFamily("Calibri");
      else
        standardFont = new FontFamily("Times New Roman");

      // The XPS package lives only in memory; nothing is written to disk here.
      System.IO.MemoryStream stream = new System.IO.MemoryStream();
      System.IO.Packaging.Package container = System.IO.Packaging.Package.Open(stream, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite);

      System.Uri documentUri = new System.Uri("pack://InMemoryDocument.xps");

      try {
        // Removing first drops a package left registered under this fixed URI by a previous
        // report, so AddPackage can register the new one under the same URI.
        System.IO.Packaging.PackageStore.RemovePackage(documentUri);
      }
      catch (Exception) {
        throw;
      }

      System.IO.Packaging.PackageStore.AddPackage(documentUri, container);

      // Opens the package as an XPS document at that URI with fast compression; the writer below
      // fills it.
      System.Windows.Xps.Packaging.XpsDocument doc = new System.Windows.Xps.Packaging.XpsDocument(container, System.IO.Packaging.CompressionOption.Fast, documentUri.AbsoluteUri);

      System.Windows.Xps.XpsDocumentWriter xpsdw = System.Windows.Xps.Packaging.XpsDocument.CreateXpsDocumentWriter(doc);

      flowDocument = new System.Windows.Documents.FlowDocument();

      // A4 in device-independent units at 96 per inch: 21 / 2.54 * 96 is about 793.7 wide and 29.7
      // cm gives about 1122.5 high. A ColumnWidth equal to the page width keeps the text in one
      // column.
      flowDocument.PageWidth = 21.0 / 2.54 * 96.0;
      flowDocument.PageHeight = 29.7 / 2.54 * 96.0;
      flowDocument.ColumnWidth = flowDocument.PageWidth;
      // Padding is 72 on the left and 28.8 on the other sides, which leaves about 692.9 units of
      // width for content.
      flowDocument.PagePadding = new Thickness(0.75 * 96, 0.3 * 96, 0.3 * 96, 0.3 * 96);

      #region Logotipas

      System.Windows.Documents.Paragraph paragraph0 = new System.Windows.Documents.Paragraph();
      paragraph0.Margin = new Thickness(0);
      paragraph0.TextAlignment = System.Windows.TextAlignment.Right;

      System.Windows.Documents.InlineUIContainer inLogotype = new System.Windows.Documents.InlineUIContainer();

      System.Windows.Controls.Canvas cnvLogotype = new System.Windows.Controls.Canvas();
      // The logo comes from the same schemos resources as the sketches, and its root must be a
      // Canvas.
      cnvLogotype = (Canvas)System.Windows.Markup.XamlReader.Load(
          new System.Xml.XmlTextReader(
          Application.GetResourceStream(
          new System.Uri("ZendeNia;component/schemos/logo.xaml", UriKind.Relative)).Stream));
      inLogotype.Child = cnvLogotype;

      paragraph0.Inlines.Add(inLogotype);

      #endregion

      #region Detales

      System.Windows.Documents.Paragraph paragraph1 = new System.Windows.Documents.Paragraph(new System.Windows.Documents.Run(@"VĖDINIMO ĮRANGA • VENTILIĀCIJAS IEKĀRTAS • VENTILATION EQUIPMENT • ВЕНТИЛЯЦИОННОЕ ОБОРУДОВАНИЕ • DIE LUFTUNGSANLAGE • L'EQUIPEMENT DE VENTILATION • URZĄDZENIA WENTYLACYJNE • VĖDINIMO ĮRANGA"));
      paragraph1.Margin = new Thickness(0);
      paragraph1.TextAlignment = System.Windows.TextAlignment.Center;
      paragraph1.FontFamily = standardFont;


      // Calibri gets size 7 and the Times New Roman fallback gets size 6.
      if (standardFont.Source == "Calibri")
        paragraph1.FontSize = 7;
      else
        paragraph1.FontSize = 6;

      paragraph1.Foreground
        = new System.Windows.Media.SolidColorBrush(
          System.Windows.Media.Color.FromArgb(255, 32, 65, 154));

      #endregion

      #region Pavadinimas 1

      // Header table with seven fixed-width columns. Cells are addressed by position, so the
      // showPrice block below depends on this exact layout.
      System.Windows.Documents.Table table0 = new System.Windows.Documents.Table();
      table0.Margin = new System.Windows.Thickness(0, 7, 0, 0);
      table0.FontFamily = standardFont;
      table0.FontSize = standardFontSize;
      table0.CellSpacing = 5;

      for (int i = 0; i < 7; i++)
        table0.Columns.Add(new System.Windows.Documents.TableColumn());

      table0.Columns[0].Width = new System.Windows.GridLength(110);
      table0.Columns[1].Width = new System.Windows.GridLength(150);
      table0.Columns[2].Width = new System.Windows.GridLength(130);
      table0.Columns[3].Width = new System.Windows.GridLength(90);
      table0.Columns[4].Width = new System.Windows.GridLength(60);
      table0.Columns[5].Width = new System.Windows.GridLength(55);
      table0.Columns[6].Width = new System.Windows.GridLength(50);

      table0.RowGroups.Add(new System.Windows.Documents.TableRowGroup());

      table0.RowGroups[0].Rows.Add(new System.Windows.Documents.TableRow());

      System.Windows.Documents.TableRow row = table0.RowGroups[0].Rows[0];

      // Row 0 holds the offer label and value, the reference label and value, the price label, the
      // list price and the currency label, in columns 0 to 6.
      row.Cells.Add(new System.Windows.Documents.TableCell(new System.Windows.Documents.Paragraph(new System.Windows.Documents.Run((res["repOffer"]).ToString()))));
      row.Cells[0].Name = "repOffer";
      row.Cells[0].TextAlignment = System.Windows.TextAlignment.Right;
      row.Cells[0].FontWeight = System.Windows.FontWeights.DemiBold;

      row.Cells.Add(new System.Windows.Documents.TableCell(new System.Windows.Documents.Paragraph(new System.Windows.Documents.Run(offer.InnerText))));
      row.Cells[1].FontWeight = System.Windows.FontWeights.DemiBold;

      row.Cells.Add(new System.Windows.Documents.TableCell(new System.Windows.Documents.Paragraph(new System.Windows.Documents.Run((res["repReference"]).ToString()))));
      row.Cells[2].Name = "repReference";
      row.Cells[2].TextAlignment = System.Windows.TextAlignment.Right;
      row.Cells[2].FontWeight = System.Windows.FontWeights.DemiBold;

      row.Cells.Add(new System.Windows.Documents.TableCell(new System.Windows.Documents.Paragraph(new System.Windows.Documents.Run(reference.InnerText))));
      row.Cells[3].FontWeight = System.Windows.FontWeights.DemiBold;

      row.Cells.Add(new System.Windows.Documents.TableCell(new System.Windows.Documents.Paragraph(new System.Windows.Documents.Run((res["repPrice"]).ToString()))));
      row.Cells[4].Name = "repPrice";
      row.Cells[4].TextAlignment = System.Windows.TextAlignment.Right;

      // List price is primeCost * koefW * priceFactor from settings, for example 100 * 1.2 * 1.5 =
      // 180. It is rounded away from zero to two decimals for display, while the unrounded value
      // is kept for the discount step.
      double price =
          RalneTec.Properties.Settings.Default.primeCost
        * RalneTec.Properties.Settings.Default.koefW
        * RalneTec.Properties.Settings.Default.priceFactor;

      row.Cells.Add(new System.Windows.Documents.TableCell(new System.Windows.Documents.Paragraph(new System.Windows.Documents.Run(System.Math.Round(price, 2, MidpointRounding.AwayFromZero).ToString()))));
      row.Cells.Add(new System.Windows.Documents.TableCell(new System.Windows.Documents.Paragraph(new System.Windows.Documents.Run((res["repEuro"]).ToString()))));
      row.Cells[6].Name = "repEuro";

      table0.RowGroups[0].Rows.Add(new System.Windows.Documents.TableRow());

      row = table0.RowGroups[0].Rows[1];

      // In row 1 the notes cell spans columns 1 to 3 and rows 1 to 2, so the discount label, value
      // and % land in columns 4, 5 and 6.
      row.Cells.Add(new System.Windows.Documents.TableCell(new System.Windows.Documents.Paragraph(new System.Windows.Documents.Run((res["repNotes"]).ToString()))));
      row.Cells[0].Name = "repNotes";
      row.Cells[0].TextAlignment = System.Windows.TextAlignment.Right;
      // Carriage returns and line feeds in the notes become spaces, so "a\r\nb" prints as "a  b".
      row.Cells.Add(new System.Windows.Documents.TableCell(new System.Windows.Documents.Paragraph(new System.Windows.Documents.Run(notes.InnerText.Replace("\r", " ").Replace("\n", " ")))));
      row.Cells[1].ColumnSpan = 3;
      row.Cells[1].RowSpan = 2;

      row.Cells.Add(new System.Windows.Documents.TableCell(new System.Windows.Documents.Paragraph(new System.Windows.Documents.Run((res["repDiscount"]).ToString()))));
      row.Cells[2].Name = "repDiscount";
      row.Cells[2].TextAlignment = System.Windows.TextAlignment.Right;
      row.Cells[2].FontWeight = System.Windows.FontWeights.DemiBold;
      row.Cells.Add(new System.Windows.Documents.TableCell(new System.Windows.Documents.Paragraph(new System.Windows.Documents.Run((RalneTec.Properties.Settings.Default.discount).ToString()))));
      row.Cells[3].FontWeight = System.Windows.FontWeights.DemiBold;
      row.Cells.Add(new System.Windows.Documents.TableCell(new System.Windows.Documents.Paragraph(new System.Windows.Documents.Run("%"))));
      row.Cells[4].FontWeight = System.Windows.FontWeights.DemiBold;

      table0.RowGroups[0].Rows.Add(new System.Windows.Documents.TableRow());

      row = table0.RowGroups[0].Rows[2];

      // Row 2 starts with an empty column 0, and columns 1 to 3 are taken by the notes span. The
      // price label, discounted price and currency therefore fall into columns 4, 5 and 6, under
      // the list price.
      row.Cells.Add(new System.Windows.Documents.TableCell());
      row.Cells.Add(new System.Windows.Documents.TableCell(new System.Windows.Documents.Paragraph(new System.Windows.Documents.Run((res["repPrice"]).ToString()))));
      row.Cells[1].Name = "repPrice";
      row.Cells[1].TextAlignment = System.Windows.TextAlignment.Right;
      row.Cells[1].FontWeight = System.Windows.FontWeights.DemiBold;

      // Applies the percentage discount to the unrounded price: 180 with a discount of 10 gives
      // 180 * 0.01 * 90 = 162.
      price *= (0.01 * (100 - RalneTec.Properties.Settings.Default.discount));

      row.Cells.Add(new System.Windows.Documents.TableCell(new System.Windows.Documents.Paragraph(new System.Windows.Documents.Run(System.Math.Round(price, 2, MidpointRounding.AwayFromZero).ToString()))));
      row.Cells[2].FontWeight = System.Windows.FontWeights.DemiBold;
      row.Cells.Add(new System.Windows.Documents.TableCell(new System.Windows.Documents.Paragraph(new System.Windows.Documents.Run((res["repEuro"]).ToString()))));
      row.Cells[3].Name = "repEuro";
      row.Cells[3].FontWeight = System.Windows.FontWeights.DemiBold;

      System.Xml.XmlNode showPrice = xD["root"]["report"]["showPrice"];

      // Here showPrice's own text is read, not a value child. Any value other than yes, in any
      // letter case, empties row 0 cell 5, row 1 cell 3 and row 2 cell 2. These are the list
      // price, the discount and the discounted price, all in column 5, while their labels stay.
      if (showPrice.InnerText.ToLower() != "yes") {
        System.Windows.Documents.TableCell cell = table0.RowGroups[0].Rows[0].Cells[5];
        cell.Blocks.Clear();

        System.Windows.Documents.TableCell cell2 = table0.RowGroups[0].Rows[1].Cells[3];
        cell2.Blocks.Clear();

        System.Windows.Documents.TableCell cell3 = table0.RowGroups[0].Rows[2].Cells[2];
        cell3.Blocks.Clear();
      }

      table0.RowGroups[0].Rows.Add(new System.Windows.Documents.TableRow());

      // Row 3 holds the author name, a fixed number, today's date in the current culture's short
      // format, the release label, and the executing assembly's version across the last two
      // columns.
      row = table0.RowGroups[0].Rows[3];

      table0.RowGroups[0].Rows[3].FontWeight = System.Windows.FontWeights.Normal;

      row.Cells.Add(new System.Windows.Documents.TableCell(new System.Windows.Documents.Paragraph(new System.Windows.Documents.Run((res["repWorkOut"]).ToString()))));
      row.Cells[0].Name = "repWorkOut";
      row.Cells[0].TextAlignment = System.Windows.TextAlignment.Right;

      row.Cells.Add(new System.Windows.Documents.TableCell(new System.Windows.Documents.Paragraph(new System.Windows.Documents.Run(name.InnerText))));
      row.Cells.Add(new System.Windows.Documents.TableCell(new System.Windows.Documents.Paragraph(new System.Windows.Documents.Run("00001"))));
      row.Cells.Add(new System.Windows.Documents.TableCell(new System.Windows.Documents.Paragraph(new System.Windows.Documents.Run(System.DateTime.Today.ToShortDateString()))));
      row.Cells.Add(new System.Windows.Documents.TableCell(new System.Windows.Documents.Paragraph(new System.Windows.Documents.Run((res["repRelease"]).ToString()))));
      row.Cells[4].Name = "repRelease";
      row.Cells[4].TextAlignment = System.Windows.TextAlignment.Right;
      row.Cells.Add(new System.Windows.Documents.TableCell(new System.Windows.Documents.Paragraph(new System.Windows.Documents.Run(System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString()))));
      row.Cells[5].ColumnSpan = 2;

      #endregion

      #region Darbo skaiciai

      // Result table with four columns and one row per value: a label, a rounded value and a unit
      // cell. Rows are added and then fetched by index, so inserting a row means shifting every
      // index after it.
      System.Windows.Documents.Table table1 = new System.Windows.Documents.Table();
      table1.Margin = new System.Windows.Thickness(0);
      table1.FontFamily = standardFont;
      table1.FontSize = standardFontSize;
      table1.CellSpacing = 5;

      for (int i = 0; i < 4; i++)
        table1.Columns.Add(new System.Windows.Documents.TableColumn());

      table1.Columns[0].Width = new System.Windows.GridLength(270);
      table1.Columns[1].Width = new System.Windows.GridLength(200);
      table1.Columns[2].Width = new System.Windows.GridLength(50);
      table1.Columns[3].Width = new System.Windows.GridLength(150);

      table1.RowGroups.Add(new System.Windows.Documents.TableRowGroup());

      #region Title
      table1.RowGroups[0].Rows.Add(new System.Windows.Documents.TableRow());

      row = table1.RowGroups[0].Rows[0];

      row.FontWeight = System.Windows.FontWeights.DemiBold;
      row.FontSize = standardFontSize + 2;

      row.Cells.Add(
        new System.Windows.Documents.TableCell(new System.Windows.Documents.Paragraph(
          new System.Windows.Documents.Run(pompa.PPUCode))));

      row.Cells[0].ColumnSpan = 3;
      row.Cells[0].TextAlignment = System.Windows.TextAlignment.Center;
      #endregion

      #region Regime
      table1.RowGroups[0].Rows.Add(new System.Windows.Documents.TableRow());

      row = table1.RowGroups[0].Rows[1];

      row.Cells.Add(
        new System.Windows.Documents.TableCell(new System.Windows.Documents.Paragraph(
          new System.Windows.Documents.Run(res["repRegime"].ToString()))));

      row.Cells[0].Name = "repRegime";
      row.Cells[0].TextAlignment = System.Windows.TextAlignment.Right;

      row.Cells.Add(new System.Windows.Documents.TableCell());
      // Prints the HW text only for KoiloRezimas.HW; every other mode prints the CW text.
      if (pompa.Rezimas == CalcCoil.CommonCoilCalculation.KoiloRezimas.HW) {
        row.Cells[1].Blocks.Add(
          new System.Windows.Documents.Paragraph(
            new System.Windows.Documents.Run(res["repHW"].ToString())));
        row.Cells[1].Name = "repHW";
      }
      else {
        row.Cells[1].Blocks.Add(
          new System.Windows.Documents.Paragraph(
            new System.Windows.Documents.Run(res["repCW"].ToString())));
        row.Cells[1].Name = "repCW";
      }
      row.Cells[1].TextAlignment = System.Windows.TextAlignment.Left;
      #endregion

      #region Warning

      table1.RowGroups[0].Rows.Add(new System.Windows.Documents.TableRow());

      row = table1.RowGroups[0].Rows[2];

      // The warning row is always added, and is left empty when WarningMessage is null, which
      // keeps the later row indexes fixed.
      row.Cells.Add(new System.Windows.Documents.TableCell());
      row.Cells[0].ColumnSpan = 4;

      if (pompa.WarningMessage != null) {
        row.Cells[0].Blocks.Add(
          new System.Windows.Documents.Paragraph(
            new Run(pompa.WarningMessage)));

        row.Cells[0].Foreground = Brushes.Red;
      }

      #endregion

      #region Capacity

      table1.RowGroups[0].Rows.Add(new System.Windows.Documents.TableRow());

      row = table1.RowGroups[0].Rows[3];

      row.Cells.Add(
        new System.Windows.Documents.TableCell(
          new System.Windows.Documents.Paragraph(
          new System.Windows.Documents.Run(res["repCapacity"].ToString()))));

      row.Cells[0].Name = "repCapacity";

      row.Cells.Add(new System.Windows.Documents.TableCell());
      // Rounding uses AwayFromZero, so 2.25 becomes 2.3 where the default banker's rounding would
      // give 2.2.
      row.Cells[1].Blocks.Add(
        new System.Windows.Documents.Paragraph(
          new System.Windows.Documents.Run(System.Math.Round(pompa.TotalCapacity, 1, MidpointRounding.AwayFromZero).ToString())));

      row.Cells[1].TextAlignment = System.Windows.TextAlignment.Right;

      row.Cells.Add(
        new System.Windows.Documents.TableCell(
          new System.Windows.Documents.Paragraph(
          new System.Windows.Documents.Run(res["repkW"].ToString()))));

      row.Cells[2].Name = "repkW";
      #endregion

      #region Liquid flow rate

      table1.RowGroups[0].Rows.Add(new System.Windows.Documents.TableRow());

      row = table1.RowGroups[0].Rows[4];

      row.Cells.Add(
        new System.Windows.Documents.TableCell(
          new System.Windows.Documents.Paragraph(
          new System.Windows.Documents.Run(res["repLiqFlowRate"].ToString()))));

      row.Cells[0].Name = "repLiqFlowRate";

      row.Cells.Add(new System.Windows.Documents.TableCell());
      // Liquid flow is rounded to whole units, and valve pressure drop below is rounded the same
      // way.
      row.Cells[1].Blocks.Add(
        new System.Windows.Documents.Paragraph(
          new System.Windows.Documents.Run(System.Math.Round(pompa.LiquidVolFlowRate, 0, MidpointRounding.AwayFromZero).ToString())));

      row.Cells[1].TextAlignment = System.Windows.TextAlignment.Right;

      row.Cells.Add(
        new System.Windows.Documents.TableCell(
          new System.Windows.Documents.Paragraph(
          new System.Windows.Documents.Run(res["repLiqFlowDimens"].ToString()))));

      row.Cells[2].Name = "repLiqFlowDimens";

      #endregion

      #region Secondary circuit pressure drop

      table1.RowGroups[0].Rows.Add(new System.Windows.Documents.TableRow());

      row = table1.RowGroups[0].Rows[5];

      row.Cells.Add(
        new System.Windows.Documents.TableCell(
          new System.Windows.Documents.Paragraph(
          new System.Windows.Documents.Run(res["repSecCircPD"].ToString()))));

      row.Cells[0].Name = "repSecCircPD";

      row.Cells.Add(new System.Windows.Documents.TableCell());
      row.Cells[1].Blocks.Add(
        new System.Windows.Documents.Paragraph(
          new System.Windows.Documents.Run(System.Math.Round(pompa.SecCircuitPD, 1, MidpointRounding.AwayFromZero).ToString())));

      row.Cells[1].TextAlignment = System.Windows.TextAlignment.Right;

      row.Cells.Add(
        new System.Windows.Documents.TableCell(
          new System.Windows.Documents.Paragraph(
          new System.Windows.Documents.Run(res["repLiqPDDimens"].ToString()))));

      row.Cells[2].Name = "repLiqPDDimens";

      #endregion

      #region Additional safety 

      table1.RowGroups[0].Rows.Add(new System.Windows.Documents.TableRow());

      row = table1.RowGroups[0].Rows[6];

      row.Cells.Add(
        new System.Windows.Documents.TableCell(
          new System.Windows.Documents.Paragraph(
          new System.Windows.Documents.Run(res["repSafetyOnPD"].ToString()))));

      row.Cells[0].Name = "repSafetyOnPD";

      row.Cells.Add(new System.Windows.Documents.TableCell());
      row.Cells[1].Blocks.Add(
        new System.Windows.Documents.Paragraph(
          new System.Windows.Documents.Run(System.Math.Round(pompa.SafetyOnPressure, 1, MidpointRounding.AwayFromZero).ToString())));

      row.Cells[1].TextAlignment = System.Windows.TextAlignment.Right;

      row.Cells.Add(
        new System.Windows.Documents.TableCell(
          new System.Windows.Documents.Paragraph(
          new System.Windows.Documents.Run(res["repLiqPDDimens"].ToString()))));

      row.Cells[2].Name = "repLiqPDDimens";

      #endregion

      #region Skyrimas
      table1.RowGroups[0].Rows.Add(new System.Windows.Documents.TableRow());

      row = table1.RowGroups[0].Rows[7];

      // Empty row spanning all four columns, used as a spacer before the component data.
      row.Cells.Add(new System.Windows.Documents.TableCell());
      row.Cells[0].ColumnSpan = 4;
      #endregion

      #region Reviziniai antgaliai
      table1.RowGroups[0].Rows.Add(new System.Windows.Documents.TableRow());

      row = table1.RowGroups[0].Rows[8];

      row.Cells.Add(
        new System.Windows.Documents.TableCell(
          new System.Windows.Documents.Paragraph(
          new System.Windows.Documents.Run(res["inspSide"].ToString()))));

      row.Cells[0].Name = "inspSide";

      row.Cells.Add(new System.Windows.Documents.TableCell());
      // InspSide is printed exactly as DorlaniaPPU returns it.
      row.Cells[1].Blocks.Add(
        new System.Windows.Documents.Paragraph(
          new System.Windows.Documents.Run(pompa.InspSide)));

      row.Cells[1].TextAlignment = System.Windows.TextAlignment.Right;
      #endregion

      #region Kvs
      table1.RowGroups[0].Rows.Add(new System.Windows.Documents.TableRow());

      row = table1.RowGroups[0].Rows[9];

      // The Kvs label is fixed, not localized. Its value keeps two decimals, and its unit text
      // comes from the repAirFlowDimens key.
      row.Cells.Add(
        new System.Windows.Documents.TableCell(
          new System.Windows.Documents.Paragraph(
          new System.Windows.Documents.Run("Kvs"))));

      row.Cells.Add(new System.Windows.Documents.TableCell());
      row.Cells[1].Blocks.Add(
        new System.Windows.Documents.Paragraph(
          new System.Windows.Documents.Run(System.Math.Round(pompa.Kvs, 2, MidpointRounding.AwayFromZero).ToString())));

      row.Cells[1].TextAlignment = System.Windows.TextAlignment.Right;

      row.Cells.Add(
        new System.Windows.Documents.TableCell(
          new System.Windows.Documents.Paragraph(
          new System.Windows.Documents.Run(res["repAirFlowDimens"].ToString()))));

      row.Cells[2].Name = "repAirFlowDimens";

      #endregion

      #region Valve pressure drop

      table1.RowGroups[0].Rows.Add(new System.Windows.Documents.TableRow());

      row = table1.RowGroups[0].Rows[10];

      row.Cells.Add(
        new System.Windows.Documents.TableCell(
          new System.Windows.Documents.Paragraph(
          new System.Windows.Documents.Run(res["repValvePD"].ToString()))));

      row.Cells[0].Name = "repValvePD";

      row.Cells.Add(new System.Windows.Documents.TableCell());
      row.Cells[1].Blocks.Add(
        new System.Windows.Documents.Paragraph(
          new System.Windows.Documents.Run(System.Math.Round(pompa.FinalValvePD, 0, MidpointRounding.AwayFromZero).ToString())));

      row.Cells[1].TextAlignment = System.Windows.TextAlignment.Right;

      row.Cells.Add(
        new System.Windows.Documents.TableCell(
          new System.Windows.Documents.Paragraph(
          new System.Windows.Documents.Run(res["repLiqPDDimens"].ToString()))));

      row.Cells[2].Name = "repLiqPDDimens";

      #endregion

      #region Primary circuit pressure drop

      table1.RowGroups[0].Rows.Add(new System.Windows.Documents.TableRow());

      row = table1.RowGroups[0].Rows[11];

      row.Cells.Add(
        new System.Windows.Documents.TableCell(
          new System.Windows.Documents.Paragraph(
          new System.Windows.Documents.Run(res["repPrimCircPress"].ToString()))));

      row.Cells[0].Name = "repPrimCircPress";

      row.Cells.Add(new System.Windows.Documents.TableCell());
      row.Cells[1].Blocks.Add(
        new System.Windows.Documents.Paragraph(
          new System.Windows.Documents.Run(System.Math.Round(pompa.PrimCircPD, 1, MidpointRounding.AwayFromZero).ToString())));

      row.Cells[1].TextAlignment = System.Windows.TextAlignment.Right;

      row.Cells.Add(
        new System.Windows.Documents.TableCell(
          new System.Windows.Documents.Paragraph(
          new System.Windows.Documents.Run(res["repLiqPDDimens"].ToString()))));

      row.Cells[2].Name = "repLiqPDDimens";

      #endregion

      #region Authority

      table1.RowGroups[0].Rows.Add(new System.Windows.Documents.TableRow());

      row = table1.RowGroups[0].Rows[12];

      row.Cells.Add(
        new System.Windows.Documents.TableCell(
          new System.Windows.Documents.Paragraph(
          new System.Windows.Documents.Run(res["valveAuthority"].ToString()))));

      row.Cells[0].Name = "valveAuthority";

      row.Cells.Add(new System.Windows.Documents.TableCell());
      // Authority is rounded to one decimal here, while setResults shows two, so 0.456 appears as
      // 0.46 in the window and as 0.5 in the report.
      row.Cells[1].Blocks.Add(
        new System.Windows.Documents.Paragraph(
          new System.Windows.Documents.Run(System.Math.Round(pompa.Authority, 1, MidpointRounding.AwayFromZero).ToString())));

      row.Cells[1].TextAlignment = System.Windows.TextAlignment.Right;

      #endregion

      #region Valve Type

      table1.RowGroups[0].Rows.Add(new System.Windows.Documents.TableRow());

      row = table1.RowGroups[0].Rows[13];

      row.Cells.Add(
        new System.Windows.Documents.TableCell(
          new System.Windows.Documents.Paragraph(
          new System.Windows.Documents.Run(res["valveType"].ToString()))));

      row.Cells[0].Name = "valveType";

      row.Cells.Add(new System.Windows.Documents.TableCell());
      // ValveType 0 prints the twway text and any other value prints thway; the cell is named
      // after whichever key was used.
      row.Cells[1].Blocks.Add(
        new System.Windows.Documents.Paragraph(
          new System.Windows.Documents.Run(
            pompa.ValveType == 0 ? res["twway"].ToString() : res["thway"].ToString())));

      row.Cells[1].TextAlignment = System.Windows.TextAlignment.Right;

      row.Cells[1].Name = pompa.ValveType == 0 ? "twway" : "thway";
      #endregion

      #region Water Pump
      table1.RowGroups[0].Rows.Add(new System.Windows.Documents.TableRow());

      row = table1.RowGroups[0].Rows[14];

      row.Cells.Add(
        new System.Windows.Documents.TableCell(
          new System.Windows.Documents.Paragraph(
          new System.Windows.Documents.Run(res["waterPumpName"].ToString()))));

      row.Cells[0].Name = "waterPumpName";

      row.Cells.Add(new System.Windows.Documents.TableCell());
      row.Cells[1].Blocks.Add(
        new System.Windows.Documents.Paragraph(
          new System.Windows.Documents.Run((string)pompa.PumpFullCode)));
      row.Cells[1].TextAlignment = System.Windows.TextAlignment.Right;

      #endregion

      #region Water pump Type

      table1.RowGroups[0].Rows.Add(new System.Windows.Documents.TableRow());

      row = table1.RowGroups[0].Rows[15];

      row.Cells.Add(
        new System.Windows.Documents.TableCell(
          new System.Windows.Documents.Paragraph(
          new System.Windows.Documents.Run(res["waterPumpType"].ToString()))));

      row.Cells[0].Name = "waterPumpType";

      row.Cells.Add(new System.Windows.Documents.TableCell());
      row.Cells[1].Blocks.Add(
        new System.Windows.Documents.Paragraph(
          new System.Windows.Documents.Run((string)pompa.PumpType)));
      row.Cells[1].TextAlignment = System.Windows.TextAlignment.Right;

      #endregion

      #endregion

      #region Schema paveiksliukas

      System.Windows.Documents.Paragraph paragraph2 = new System.Windows.Documents.Paragraph();
      paragraph2.Margin = new System.Windows.Thickness(0);
      paragraph2.TextAlignment = System.Windows.TextAlignment.Center;

      System.Windows.Documents.InlineUIContainer img = new System.Windows.Documents.InlineUIContainer();

      // The sketch follows the valve selection at the moment the report is built, and
      // koiloKodasOutside draws it with black outlines.
      System.Windows.Controls.Viewbox picture = koiloKodasOutside(this.sketchCode());
      // A 675 by 450 limit fits inside the roughly 692.9-unit content width left by the page
      // padding.
      picture.MaxWidth = 675.0;
      picture.MaxHeight = 450.0;

      img.Child = picture;

      paragraph2.Inlines.Add(img);

      #endregion

      #region Techniniai duomenys

      // Technical table with six columns of fixed texts, plus ConnectionSize taken from the
      // result.
      System.Windows.Documents.Table table2 = new System.Windows.Documents.Table();
      table2.Margin = new System.Windows.Thickness(0);
      table2.FontFamily = standardFont;
      table2.FontSize = standardFontSize;
      table2.CellSpacing = 5;

      for (int i = 0; i < 6; i++)
        table2.Columns.Add(new System.Windows.Documents.TableColumn());

      table2.Columns[0].Width = new System.Windows.GridLength(110);
      table2.Columns[1].Width = new System.Windows.GridLength(175);
      table2.Columns[2].Width = new System.Windows.GridLength(170);
      table2.Columns[3].Width = new System.Windows.GridLength(45);
      table2.Columns[4].Width = new System.Windows.GridLength(40);
      table2.Columns[5].Width = new System.Windows.GridLength(110);

      table2.RowGroups.Add(new System.Windows.Documents.TableRowGroup());

      #region Connections and Technical feature
      table2.RowGroups[0].Rows.Add(new System.Windows.Documents.TableRow());

      row = table2.RowGroups[0].Rows[0];

      row.Cells.Add(
        new System.Windows.Documents.TableCell(
          new System.Windows.Documents.Paragraph(
          new System.Windows.Documents.Run((res["repConnections"]).ToString()))));

      row.Cells[0].Name = "repConnections";
      row.Cells[0].TextAlignment = System.Windows.TextAlignment.Right;

      row.Cells.Add(new System.Windows.Documents.TableCell());

      row.Cells.Add(
        new System.Windows.Documents.TableCell(
          new System.Windows.Documents.Paragraph(
          new System.Windows.Documents.Run((res["repTechnFeatures"]).ToString()))));

      row.Cells[2].Name = "repTechnFeatures";
      row.Cells[2].TextAlignment = System.Windows.TextAlignment.Right;
      #endregion

      #region Inlet and Weight
      table2.RowGroups[0].Rows.Add(new System.Windows.Documents.TableRow());

      row = table2.RowGroups[0].Rows[1];

      row.Cells.Add(
        new System.Windows.Documents.TableCell(
          new System.Windows.Documents.Paragraph(
          new System.Windows.Documents.Run((res["repInlet"]).ToString()))));

      row.Cells[0].Name = "repInlet";
      row.Cells[0].TextAlignment = System.Windows.TextAlignment.Right;

      // Inlet and outlet show the same connection size.
      String con1Size = "pipe thread EN10226 " + pompa.ConnectionSize;
      String con2Size = "pipe thread EN10226 " + pompa.ConnectionSize;
      row.Cells.Add(
        new System.Windows.Documents.TableCell(
          new System.Windows.Documents.Paragraph(
          new System.Windows.Documents.Run(con1Size))));

      row.Cells[1].FontWeight = System.Windows.FontWeights.DemiBold;

      row.Cells.Add(
        new System.Windows.Documents.TableCell(
          new System.Windows.Documents.Paragraph(
          new System.Windows.Documents.Run((res["repWeight"]).ToString()))));

      row.Cells[2].Name = "repWeight";
      row.Cells[2].TextAlignment = System.Windows.TextAlignment.Right;

      // The weight value cell holds empty text, so only its label and unit appear. The internal
      // volume row below does the same.
      row.Cells.Add(
        new System.Windows.Documents.TableCell(
          new System.Windows.Documents.Paragraph(
          new System.Windows.Documents.Run(""))));

      row.Cells[3].TextAlignment = System.Windows.TextAlignment.Right;
      row.Cells[3].FontWeight = System.Windows.FontWeights.DemiBold;

      row.Cells.Add(
        new System.Windows.Documents.TableCell(
          new System.Windows.Documents.Paragraph(
          new System.Windows.Documents.Run((res["repWeightDimens"]).ToString()))));

      row.Cells[4].Name = "repWeightDimens";
      #endregion

      #region Outlet and Internal volume
      table2.RowGroups[0].Rows.Add(new System.Windows.Documents.TableRow());

      row = table2.RowGroups[0].Rows[2];

      row.Cells.Add(
        new System.Windows.Documents.TableCell(
          new System.Windows.Documents.Paragraph(
          new System.Windows.Documents.Run((res["repOutlet"]).ToString()))));

      row.Cells[0].Name = "repOutlet";
      row.Cells[0].TextAlignment = System.Windows.TextAlignment.Right;

      row.Cells.Add(
        new System.Windows.Documents.TableCell(
          new System.Windows.Documents.Paragraph(
          new System.Windows.Documents.Run(con2Size))));

      row.Cells[1].FontWeight = System.Windows.FontWeights.DemiBold;

      row.Cells.Add(
        new System.Windows.Documents.TableCell(
          new System.Windows.Documents.Paragraph(
          new System.Windows.Documents.Run((res["repIntVolume"]).ToString()))));

      row.Cells[2].Name = "repIntVolume";
      row.Cells[2].TextAlignment = System.Windows.TextAlignment.Right;

      row.Cells.Add(
        new System.Windows.Documents.TableCell(
          new System.Windows.Documents.Paragraph(
          new System.Windows.Documents.Run(""))));

      row.Cells[3].TextAlignment = System.Windows.TextAlignment.Right;
      row.Cells[3].FontWeight = System.Windows.FontWeights.DemiBold;

      row.Cells.Add(
        new System.Windows.Documents.TableCell(
          new System.Windows.Documents.Paragraph(
          new System.Windows.Documents.Run((res["repIntVolumeDimens"]).ToString()))));

      row.Cells[4].Name = "repIntVolumeDimens";
      #endregion

      #region Materials
      table2.RowGroups[0].Rows.Add(new System.Windows.Documents.TableRow());

      row = table2.RowGroups[0].Rows[3];

      row.Cells.Add(
        new System.Windows.Documents.TableCell(
          new System.Windows.Documents.Paragraph(
          new System.Windows.Documents.Run((res["repMaterials"]).ToString()))));

      row.Cells[0].Name = "repMaterials";
      row.Cells[0].TextAlignment = System.Windows.TextAlignment.Right;

      row.Cells.Add(new System.Windows.Documents.TableCell());
      #endregion

      #region Paint
      table2.RowGroups[0].Rows.Add(new System.Windows.Documents.TableRow());

      row = table2.RowGroups[0].Rows[4];

      row.Cells.Add(
        new System.Windows.Documents.TableCell(
          new System.Windows.Documents.Paragraph(
          new System.Windows.Documents.Run((res["repFrame"]).ToString()))));

      row.Cells[0].Name = "repFrame";
      row.Cells[0].TextAlignment = System.Windows.TextAlignment.Right;

      row.Cells.Add(
        new System.Windows.Documents.TableCell(
          new System.Windows.Documents.Paragraph(
          new System.Windows.Documents.Run((res["repSteelPaint"]).ToString()))));

      row.Cells[1].Name = "repSteelPaint";
      row.Cells[1].FontWeight = System.Windows.FontWeights.DemiBold;

      row.Cells.Add(
        new System.Windows.Documents.TableCell(
          new System.Windows.Documents.Paragraph(
          new System.Windows.Documents.Run((res["repMaxAllPress"]).ToString()))));

      row.Cells[2].Name = "repMaxAllPress";
      row.Cells[2].TextAlignment = System.Windows.TextAlignment.Right;

      // Fixed text in this row and the next, not taken from the result.
      row.Cells.Add(
        new System.Windows.Documents.TableCell(
          new System.Windows.Documents.Paragraph(
          new System.Windows.Documents.Run("21"))));

      row.Cells[3].TextAlignment = System.Windows.TextAlignment.Right;
      row.Cells[3].FontWeight = System.Windows.FontWeights.DemiBold;

      row.Cells.Add(
        new System.Windows.Documents.TableCell(
          new System.Windows.Documents.Paragraph(
          new System.Windows.Documents.Run((res["repMaxAllPressDimens"]).ToString()))));

      row.Cells[4].Name = "repMaxAllPressDimens";

      row.Cells.Add(
        new System.Windows.Documents.TableCell(
          new System.Windows.Documents.Paragraph(
          new System.Windows.Documents.Run(@"PED 97/23/CE"))));
      #endregion

      #region Temps
      table2.RowGroups[0].Rows.Add(new System.Windows.Documents.TableRow());

      row = table2.RowGroups[0].Rows[5];

      row.Cells.Add(new System.Windows.Documents.TableCell());
      row.Cells.Add(new System.Windows.Documents.TableCell());

      row.Cells.Add(
        new System.Windows.Documents.TableCell(
          new System.Windows.Documents.Paragraph(
          new System.Windows.Documents.Run((res["repMinMaxTemp"]).ToString()))));

      row.Cells[2].Name = "repMinMaxTemp";
      row.Cells[2].TextAlignment = System.Windows.TextAlignment.Right;

      row.Cells.Add(
        new System.Windows.Documents.TableCell(
          new System.Windows.Documents.Paragraph(
          new System.Windows.Documents.Run(@"-21 / 100"))));

      row.Cells[3].TextAlignment = System.Windows.TextAlignment.Right;
      row.Cells[3].FontWeight = System.Windows.FontWeights.DemiBold;

      row.Cells.Add(
        new System.Windows.Documents.TableCell(
          new System.Windows.Documents.Paragraph(
          new System.Windows.Documents.Run(@"°C"))));

      #endregion
      #endregion

      #region Line breaks

      // Each separator is an empty paragraph with only a 1-unit bottom border and font size 1, so
      // it draws as a thin rule with 5 units of space above and below. Three separate objects are
      // needed because a block can belong to only one parent.
      System.Windows.Documents.Paragraph paragraphBreak0 = new System.Windows.Documents.Paragraph();
      paragraphBreak0.Margin = new System.Windows.Thickness(0, 5, 0, 5);
      paragraphBreak0.Padding = new System.Windows.Thickness(0);
      paragraphBreak0.BorderThickness = new System.Windows.Thickness(0, 0, 0, 1);
      paragraphBreak0.BorderBrush = System.Windows.Media.Brushes.Black;
      paragraphBreak0.FontSize = 1;

      System.Windows.Documents.Paragraph paragraphBreak1 = new System.Windows.Documents.Paragraph();
      paragraphBreak1.Margin = new System.Windows.Thickness(0, 5, 0, 5);
      paragraphBreak1.Padding = new System.Windows.Thickness(0);
      paragraphBreak1.BorderThickness = new System.Windows.Thickness(0, 0, 0, 1);
      paragraphBreak1.BorderBrush = System.Windows.Media.Brushes.Black;
      paragraphBreak1.FontSize = 1;

      System.Windows.Documents.Paragraph paragraphBreak2 = new System.Windows.Documents.Paragraph();
      paragraphBreak2.Margin = new System.Windows.Thickness(0, 5, 0, 5);
      paragraphBreak2.Padding = new System.Windows.Thickness(0);
      paragraphBreak2.BorderThickness = new System.Windows.Thickness(0, 0, 0, 1);
      paragraphBreak2.BorderBrush = System.Windows.Media.Brushes.Black;
      paragraphBreak2.FontSize = 1;

      #endregion

      #region Appending blocks

      // Page order is logo, banner, header table, rule, result table, rule, sketch, rule,
      // technical table.
      flowDocument.Blocks.Add(paragraph0);
      flowDocument.Blocks.Add(paragraph1);
      flowDocument.Blocks.Add(table0);

      flowDocument.Blocks.Add(paragraphBreak0);

      flowDocument.Blocks.Add(table1);

      flowDocument.Blocks.Add(paragraphBreak1);

      flowDocument.Blocks.Add(paragraph2);

      flowDocument.Blocks.Add(paragraphBreak2);

      flowDocument.Blocks.Add(table2);

      #endregion

      // Paginates flowDocument at the A4 size set above and writes the pages into the in-memory
      // XPS package.
      xpsdw.Write(
        ((System.Windows.Documents.IDocumentPaginatorSource)(flowDocument)).DocumentPaginator);

      // Report receives the XPS document, the flow document and this window, and doc is closed
      // right after.
      rp = new Report(doc, flowDocument, this);

      doc.Close();
    }

    /// <summary>
    /// Serializes the document's object tree to a XAML string with XamlWriter.
    /// </summary>
    public static string getDocumentAsXaml(System.Windows.Documents.IDocumentPaginatorSource flowDocument) {
      return System.Windows.Markup.XamlWriter.Save(flowDocument);
    }

    /// <summary>
    /// Converts the current flowDocument to PDF. It writes the document into an in-memory XPS
    /// package, closes the document and the package so the stream holds the complete package, then
    /// PdfSharp reads that stream. A report must have been built first, since only setDocument sets
    /// flowDocument.
    /// </summary>
    private void exportToPdf(object sender, System.Windows.RoutedEventArgs e) {
      Microsoft.Win32.SaveFileDialog saveFileDialog1 = new Microsoft.Win32.SaveFileDialog();
      saveFileDialog1.Filter = "PDF Files (*.pdf)|*.pdf|All Files (*.*)|*.*";
      saveFileDialog1.DefaultExt = "pdf";
      saveFileDialog1.AddExtension = true;
      if (saveFileDialog1.ShowDialog() == true) {
        System.IO.MemoryStream s = new System.IO.MemoryStream();
        System.IO.Packaging.Package container = System.IO.Packaging.Package.Open(s, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite);
        System.Windows.Xps.Packaging.XpsDocument doc = new System.Windows.Xps.Packaging.XpsDocument(container);
        System.Windows.Xps.XpsDocumentWriter xpsdw = System.Windows.Xps.Packaging.XpsDocument.CreateXpsDocumentWriter(doc);
        xpsdw.Write(((IDocumentPaginatorSource)flowDocument).DocumentPaginator);
        doc.Close();
        container.Close();

        PdfSharp.Xps.XpsModel.XpsDocument loadedDocument = PdfSharp.Xps.XpsModel.XpsDocument.Open(s);

        // A chosen name whose extension is not .pdf in any letter case is changed before
        // converting, so report.txt is saved as report.pdf.
        if (System.IO.Path.GetExtension(saveFileDialog1.FileName).ToLower() == ".pdf")
          PdfSharp.Xps.XpsConverter.Convert(loadedDocument, saveFileDialog1.FileName, 0);
        else {
          saveFileDialog1.FileName = System.IO.Path.ChangeExtension(saveFileDialog1.FileName, "pdf");
          PdfSharp.Xps.XpsConverter.Convert(loadedDocument, saveFileDialog1.FileName, 0);
        }
        // Opens the saved file with the shell's default program for its extension.
        System.Diagnostics.Process.Start(saveFileDialog1.FileName);
      }
    }

    /// <summary>
    /// Hides the toolbar's overflow area and removes its main panel border's margin, looking up
    /// both parts by name in the template; a part the template lacks is skipped.
    /// </summary>
    private void ToolBar_Loaded(object sender, System.Windows.RoutedEventArgs e) {
      System.Windows.Controls.ToolBar toolBar = sender as System.Windows.Controls.ToolBar;
      System.Windows.FrameworkElement overflowGrid = toolBar.Template.FindName("OverflowGrid", toolBar) as System.Windows.FrameworkElement;
      if (overflowGrid != null) {
        overflowGrid.Visibility = System.Windows.Visibility.Collapsed;
      }
      System.Windows.FrameworkElement mainPanelBorder = toolBar.Template.FindName("MainPanelBorder", toolBar) as System.Windows.FrameworkElement;
      if (mainPanelBorder != null) {
        mainPanelBorder.Margin = new System.Windows.Thickness();
      }
    }

    /// <summary>
    /// Depth-first search of the visual tree under parent, checking each child's Name before
    /// descending into it. The first element with a matching name ends the search and is returned
    /// cast to T, which gives null if it is another type. Null is also returned when nothing
    /// matches.
    /// </summary>
    private T FindVisualChildByName<T>(System.Windows.DependencyObject parent, string name) where T : System.Windows.DependencyObject {
      string[] test = new string[1000];
      for (int i = 0; i <= System.Windows.Media.VisualTreeHelper.GetChildrenCount(parent) - 1; i++) {
        var child = System.Windows.Media.VisualTreeHelper.GetChild(parent, i);
        string controlName = child.GetValue(System.Windows.FrameworkElement.NameProperty) as string;
        test[i] = controlName;
        if (controlName == name) {
          return child as T;
        }
        T result = FindVisualChildByName<T>(child, name);
        if (result != null)
          return result;
      }
      return null;
    }
    #endregion
  }
}

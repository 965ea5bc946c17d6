/*
 * Computes humid-air properties from three inputs: the temperature in fp, a second property in sp
 * whose kind is picked in SecondProp, and the pressure in tp. Handlers attached to the whole
 * window send every text or selection change to humAirProps. humAirProps converts the inputs to
 * base units (K, ratio, kg/kg, kJ/kg, kPa), calls PsychroProps.HAProps and writes twelve results,
 * each converted to the unit picked beside its box. The fields hold each input's current unit and
 * property letter; the unit handlers read a field as the old unit before overwriting it, so the
 * field lags the combo box until then. calcMix_Click is a separate path that mixes two air streams
 * through CommonCoilCalculation.AirMixCalc.
 */
using CalcCoil;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using static RalneTec.Units;

namespace RalneTec
{
    /// <summary>
    /// Логика взаимодействия для Psychro.xaml
    /// </summary>
    public partial class Psychro : Elysium.Controls.Window
    {
        /// <summary>
        /// After humAirProps these hold the three inputs in base units: kelvin, the second
        /// property's base unit, and kPa.
        /// </summary>
        private double firstPropValue, secondPropValue, thirdPropValue;
        /// <summary>
        /// The unit fp is currently shown in; FirstPropDimens_SelectionChanged reads it as the
        /// "from" unit before replacing it.
        /// </summary>
        private TemperatureDimensions firstPropDimension;
        /// <summary>
        /// Declared as Object because it holds a temperature, relative humidity, humidity ratio or
        /// enthalpy unit, depending on the second property; every cast of it must match
        /// SecondProp's current index.
        /// </summary>
        private Object secondPropDimension;
        private PressureDimensions thirdPropDimension;
        /// <summary>
        /// Property letters passed to HAProps and HAProp; the first and third stay "T" and "P".
        /// </summary>
        private string firstPropType = "T";
        /// <summary>
        /// Letter of the second property ("D", "R", "W" or "H"); it is null until
        /// SecondProp_SelectionChanged sets it, and humAirProps passes it on as it is.
        /// </summary>
        private string secondPropType;
        private string thirdPropType = "P";

        // Программное управление значениями
        private  bool programmaticChange = false;

        /// <summary>
        /// Wires the routed events once for the whole window, then fills in the default inputs;
        /// until all three boxes parse, the recalculations these assignments trigger return early.
        /// </summary>
        public Psychro()
        {
            // Must run before the default assignments below, because they reach the named
            // controls.
            InitializeComponent();
            
            // Вешаем обработчик событий на TextChanged для всех TextBox
            AddHandler(TextBoxBase.TextChangedEvent,
                new RoutedEventHandler(AnyTextBox_OnTextChanged));
            // - на все изменения размерности
            AddHandler(Selector.SelectionChangedEvent,
                new RoutedEventHandler(AnyComboBox_OnSelectionChanged));
            // - на получение фокуса для всех TextBox
            AddHandler(TextBoxBase.GotFocusEvent,
                new RoutedEventHandler(AnyTextBox_OnGotFocus));

            // Задаем значения по умолчанию
            FirstPropDimens.SelectedIndex = 0;
            // Set after the unit index so that the number is read in the first temperature unit.
            fp.Text = Convert.ToString(20);
            SecondProp.SelectedIndex = 0;
            SecondPropDimens.SelectedIndex = 0;
            // Set explicitly so the first temperature conversion of sp has a valid "from" unit,
            // whatever events have already run.
            this.secondPropDimension = TemperatureDimensions.C;
            sp.Text = Convert.ToString(18);
            tp.Text = Convert.ToString(101325);
            // This unit is set after tp already holds its number, so the number is taken as being
            // in the first pressure unit.
            ThirdPropDimens.SelectedIndex = 0;
        }

        /// <summary>
        /// This catches SelectionChanged from every Selector in the window, including the unit
        /// combos of the outputs, so a new output unit is applied at once; there is no
        /// programmaticChange check here.
        /// </summary>
        private void AnyComboBox_OnSelectionChanged(Object sender, RoutedEventArgs e)
        {
            humAirProps();
        }

        /// <summary>
        /// TextChanged bubbles from every TextBox in the window, the output boxes included.
        /// </summary>
        private void AnyTextBox_OnTextChanged(Object sender, RoutedEventArgs e)
        {
            // Отменяем программное изменение
            if (programmaticChange == true)
                return;
            // Edits made by the unit handlers are not flagged, so they also recalculate here.
            humAirProps();

        }

        /// <summary>
        /// Attached at window level, so a single handler serves every TextBox, including ones added
        /// later.
        /// </summary>
        private void AnyTextBox_OnGotFocus(Object sender, RoutedEventArgs e)
        {
            // The handler is attached to the window, so the focused element is taken from
            // OriginalSource and only a TextBox is used. Selecting all the text lets a new value
            // replace the old one when typed.
            TextBox curTB = e.OriginalSource as TextBox;
            if (curTB != null)
                curTB.SelectAll();
        }

        /// <summary>
        /// Parses the three inputs, converts them to base units, runs HAProps, then writes each
        /// output in its own selected unit; if any input does not parse, the outputs keep their old
        /// values.
        /// </summary>
        private void humAirProps()
        {
            // Если не заполнены поля 1-го, 2-го и 3-го параметров
            if (!Double.TryParse(fp.Text, out firstPropValue) ||
                !Double.TryParse(sp.Text, out secondPropValue) ||
                !Double.TryParse(tp.Text, out thirdPropValue))
                return;

            // The text is reparsed and converted from the unit stored in firstPropDimension, e.g.
            // 20 in °C gives 293.15 K.
            firstPropValue = Conversions.TempConvert(firstPropDimension, TemperatureDimensions.K, Convert.ToDouble(fp.Text));

            // The branch is chosen by SecondProp's index, while secondPropDimension must already
            // be an enum of the matching kind. If the index is -1, no case matches and the raw
            // parsed number is used.
            switch (SecondProp.SelectedIndex)
            {
                case 0: //Температура
                    secondPropValue = Conversions.TempConvert((TemperatureDimensions)secondPropDimension,
                        TemperatureDimensions.K, Convert.ToDouble(sp.Text));
                    break;
                case 1: //Относительная влажность
                    secondPropValue = Conversions.RelHumConvert((RelativeHumidityDimensions)secondPropDimension,
                        RelativeHumidityDimensions.ratio, Convert.ToDouble(sp.Text));
                    break;
                case 2: //Влагосодержание
                    secondPropValue = Conversions.HumRatioConvert((HumidityRatioDimensions)secondPropDimension,
                        HumidityRatioDimensions.kgkg, Convert.ToDouble(sp.Text));
                    break;
                case 3: //Энтальпия
                    secondPropValue = Conversions.EnthalpyConvert((EnthalpyDimensions)secondPropDimension,
                         EnthalpyDimensions.kJkg, Convert.ToDouble(sp.Text));
                    break;
            }
            // Pressure goes to HAProps in kPa, whatever unit tp shows.
            thirdPropValue = Conversions.PressConvert(thirdPropDimension, 
                PressureDimensions.kPa, Convert.ToDouble(tp.Text));

            // HAProps gets three letter/value pairs and returns an array indexed by property, in
            // base units: [0..2] temperatures in K, [3] kPa, [4] m³/kg, [5] ratio, [6] kg/kg, [7]
            // kJ/kg, [8..9] kJ/(kg·K), [10] Pa·s, [11] kW/(m·K).
            double[] result = PsychroProps.HAProps(firstPropType, firstPropValue, secondPropType, secondPropValue,
                thirdPropType, thirdPropValue);
            // Each write below raises TextChanged; without this flag every write would reenter
            // humAirProps recursively.
            programmaticChange = true;
            // Each output's unit comes from its combo's index cast straight to the enum, so the
            // item order in each combo must match its enum's order.
            tpT.Text = Conversions.TempConvert(TemperatureDimensions.K,
                (TemperatureDimensions)tpTD.SelectedIndex, result[0]).ToString();
            tpB.Text = Conversions.TempConvert(TemperatureDimensions.K,
                (TemperatureDimensions)tpBD.SelectedIndex, result[1]).ToString();
            tpD.Text = Conversions.TempConvert(TemperatureDimensions.K,
                (TemperatureDimensions)tpDD.SelectedIndex, result[2]).ToString();
            tpP.Text = Conversions.PressConvert(PressureDimensions.kPa,
                (PressureDimensions)tpPD.SelectedIndex, result[3]).ToString();
            tpV.Text = Conversions.MixtureVolumeConvert(MixtureVolumeDimensions.m3kg,
                (MixtureVolumeDimensions)tpVD.SelectedIndex, result[4]).ToString();
            tpR.Text = Conversions.RelHumConvert(RelativeHumidityDimensions.ratio,
                (RelativeHumidityDimensions)tpRD.SelectedIndex, result[5]).ToString();
            tpW.Text = Conversions.HumRatioConvert(HumidityRatioDimensions.kgkg,
                (HumidityRatioDimensions)tpWD.SelectedIndex, result[6]).ToString();
            tpH.Text = Conversions.EnthalpyConvert(EnthalpyDimensions.kJkg,
                (EnthalpyDimensions)tpHD.SelectedIndex, result[7]).ToString();
            tpS.Text = Conversions.EntropySpecHeatConvert(EntropySpecHeatDimensions.kJkgK,
                (EntropySpecHeatDimensions)tpSD.SelectedIndex, result[8]).ToString();
            tpC.Text = Conversions.EntropySpecHeatConvert(EntropySpecHeatDimensions.kJkgK,
                (EntropySpecHeatDimensions)tpCD.SelectedIndex, result[9]).ToString();
            tpM.Text = Conversions.DynamicViscosityConvert(DynamicViscosityDimensions.Pas,
                (DynamicViscosityDimensions)tpMD.SelectedIndex, result[10]).ToString();
            tpK.Text = Conversions.ThermalConductivityConvert(ThermalConductivityDimensions.WmK,
                (ThermalConductivityDimensions)tpKD.SelectedIndex, 1000 * result[11]).ToString(); // HAProps gives kW/(m·K)
            // Cleared only after all twelve writes; an exception in a conversion above would leave
            // it set, and user edits would then be ignored.
            programmaticChange = false;
        }

        /// <summary>
        /// Switches the second input to another property and, when all three boxes hold text,
        /// computes that property for the current state, so sp shows an equivalent value in the new
        /// property's first unit.
        /// </summary>
        private void SecondProp_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int selectedIndex = SecondProp.SelectedIndex;
            switch (selectedIndex)
            {
                // Target is dew point ("D"); the value is computed in K and shown in °C.
                case 0: //Температура
                    // If temperature, pressure or the second value is empty, the current state
                    // cannot be evaluated. In that case only the property letter and the unit
                    // list are reset, and sp keeps its text.
                    if (String.IsNullOrWhiteSpace(fp.Text) || string.IsNullOrWhiteSpace(tp.Text) || string.IsNullOrWhiteSpace(sp.Text))
                    {
                        // Taken from the unit combo before its items are replaced.
                        secondPropDimension = (TemperatureDimensions)SecondPropDimens.SelectedIndex;
                        secondPropType = "D";

                        SecondPropDimens.Items.Clear();
                        SecondPropDimens.Items.Add("°C");
                        SecondPropDimens.Items.Add("K");
                        SecondPropDimens.Items.Add("°F");
                        SecondPropDimens.Items.Add("°R");
                        SecondPropDimens.Items.Add("°Rø");
                        SecondPropDimens.Items.Add("°N");
                        SecondPropDimens.Items.Add("°De");
                        SecondPropDimens.Items.Add("°Ré");
                        SecondPropDimens.Items.Add("GM");
                        SecondPropDimens.SelectedIndex = 0;
                        return;
                    }
                    // First and third inputs are converted again here instead of relying on the
                    // fields, which may be stale.
                    firstPropValue = Conversions.TempConvert(firstPropDimension, TemperatureDimensions.K, Convert.ToDouble(fp.Text));
                    thirdPropValue = Conversions.PressConvert(thirdPropDimension, PressureDimensions.kPa, Convert.ToDouble(tp.Text));
                    // The switch uses secondPropType, the letter of the property sp still holds,
                    // not the newly chosen index. On the first call the type is null, no case
                    // matches, and the value from the last humAirProps is kept.
                    switch (secondPropType)
                    {
                        case "D":
                            secondPropValue = Conversions.TempConvert((TemperatureDimensions)secondPropDimension,
                                TemperatureDimensions.K, Convert.ToDouble(sp.Text));
                            break;
                        case "R":
                            secondPropValue = Conversions.RelHumConvert((RelativeHumidityDimensions)secondPropDimension,
                                RelativeHumidityDimensions.ratio, Convert.ToDouble(sp.Text));
                            break;
                        case "W":
                            secondPropValue = Conversions.HumRatioConvert((HumidityRatioDimensions)secondPropDimension,
                                HumidityRatioDimensions.kgkg, Convert.ToDouble(sp.Text));
                            break;
                        case "H":
                             secondPropValue = Conversions.EnthalpyConvert((EnthalpyDimensions)secondPropDimension,
                                EnthalpyDimensions.kJkg, Convert.ToDouble(sp.Text));
                            break;
                    }
                  // HAProp returns a single property, named by the first letter, in its base unit.
                  double value =PsychroProps.HAProp("D", firstPropType, firstPropValue, secondPropType, secondPropValue,
                        thirdPropType, thirdPropValue);

                    SecondPropDimens.Items.Clear();
                    SecondPropDimens.Items.Add("°C");
                    SecondPropDimens.Items.Add("K");
                    SecondPropDimens.Items.Add("°F");
                    SecondPropDimens.Items.Add("°R");
                    SecondPropDimens.Items.Add("°Rø");
                    SecondPropDimens.Items.Add("°N");
                    SecondPropDimens.Items.Add("°De");
                    SecondPropDimens.Items.Add("°Ré");
                    SecondPropDimens.Items.Add("GM");
                    // Unit and type are updated before sp.Text is written, so the recalculation
                    // that the write triggers reads sp in °C as a dew point.
                    secondPropDimension = TemperatureDimensions.C;
                    secondPropType = "D";

                    // Kelvin to Celsius, e.g. 285.15 K shows as 12.
                    sp.Text = Conversions.TempConvert(TemperatureDimensions.K, TemperatureDimensions.C, value).ToString();
                    SecondPropDimens.SelectedIndex = 0;

                    break;

                // Target is relative humidity ("R"), computed as a ratio and shown in percent.
                case 1: //Относительная влажность
                    if (String.IsNullOrWhiteSpace(fp.Text) || string.IsNullOrWhiteSpace(tp.Text) || string.IsNullOrWhiteSpace(sp.Text))
                    {
                        secondPropDimension = (TemperatureDimensions)SecondPropDimens.SelectedIndex;
                        secondPropType = "R";

                        SecondPropDimens.Items.Clear();
                        SecondPropDimens.Items.Add("%");
                        SecondPropDimens.Items.Add("0..1");
                        SecondPropDimens.SelectedIndex = 0;
                        return;
                    }
                    // The same conversion of the current state as in the temperature case.
                    firstPropValue = Conversions.TempConvert(firstPropDimension, TemperatureDimensions.K, Convert.ToDouble(fp.Text));
                    thirdPropValue = Conversions.PressConvert(thirdPropDimension, PressureDimensions.kPa, Convert.ToDouble(tp.Text));
                    // Converts sp from the unit of the property it still holds, e.g. "D" in °C or
                    // "H" in kJ/kg.
                    switch (secondPropType)
                    {
                        case "D":
                            secondPropValue = Conversions.TempConvert((TemperatureDimensions)secondPropDimension,
                                TemperatureDimensions.K, Convert.ToDouble(sp.Text));
                            break;
                        case "R":
                            secondPropValue = Conversions.RelHumConvert((RelativeHumidityDimensions)secondPropDimension,
                                RelativeHumidityDimensions.ratio, Convert.ToDouble(sp.Text));
                            break;
                        case "W":
                            secondPropValue = Conversions.HumRatioConvert((HumidityRatioDimensions)secondPropDimension,
                                HumidityRatioDimensions.kgkg, Convert.ToDouble(sp.Text));
                            break;
                        case "H":
                            secondPropValue = Conversions.EnthalpyConvert((EnthalpyDimensions)secondPropDimension,
                                EnthalpyDimensions.kJkg, Convert.ToDouble(sp.Text));
                            break;
                    }
                    // Reuses the local declared in the first case; it is in scope across the whole
                    // switch.
                    value = PsychroProps.HAProp("R", firstPropType, firstPropValue, secondPropType, secondPropValue,
                        thirdPropType, thirdPropValue);

                    SecondPropDimens.Items.Clear();
                    SecondPropDimens.Items.Add("%");
                    SecondPropDimens.Items.Add("0..1");
                    // The stored unit must equal item 0, "%", so the text written next agrees with
                    // it.
                    secondPropDimension = RelativeHumidityDimensions.proc;
                    secondPropType = "R";

                    // Ratio to percent, e.g. 0.5 shows as 50.
                    sp.Text = Conversions.RelHumConvert(RelativeHumidityDimensions.ratio, RelativeHumidityDimensions.proc, value).ToString();
                    SecondPropDimens.SelectedIndex = 0;

                    break;

                // Target is humidity ratio ("W"), computed in kg/kg and shown in g/kg.
                case 2: //Влагосодержание
                    if (String.IsNullOrWhiteSpace(fp.Text) || string.IsNullOrWhiteSpace(tp.Text) || string.IsNullOrWhiteSpace(sp.Text))
                    {
                        secondPropDimension = (TemperatureDimensions)SecondPropDimens.SelectedIndex;
                        secondPropType = "W";

                        SecondPropDimens.Items.Clear();
                        SecondPropDimens.Items.Add("g/kg");
                        SecondPropDimens.Items.Add("kg/kg");
                        SecondPropDimens.Items.Add("grains/lbm");
                        SecondPropDimens.Items.Add("lbm/lbm");
                        SecondPropDimens.SelectedIndex = 0;
                        return;
                    }
                    // The same conversion of the current state as in the temperature case.
                    firstPropValue = Conversions.TempConvert(firstPropDimension, TemperatureDimensions.K, Convert.ToDouble(fp.Text));
                    thirdPropValue = Conversions.PressConvert(thirdPropDimension, PressureDimensions.kPa, Convert.ToDouble(tp.Text));
                    // As above, the letter here is the one for the property currently in sp.
                    switch (secondPropType)
                    {
                        case "D":
                            secondPropValue = Conversions.TempConvert((TemperatureDimensions)secondPropDimension,
                                TemperatureDimensions.K, Convert.ToDouble(sp.Text));
                            break;
                        case "R":
                            secondPropValue = Conversions.RelHumConvert((RelativeHumidityDimensions)secondPropDimension,
                                RelativeHumidityDimensions.ratio, Convert.ToDouble(sp.Text));
                            break;
                        case "W":
                            secondPropValue = Conversions.HumRatioConvert((HumidityRatioDimensions)secondPropDimension,
                                HumidityRatioDimensions.kgkg, Convert.ToDouble(sp.Text));
                            break;
                        case "H":
                            secondPropValue = Conversions.EnthalpyConvert((EnthalpyDimensions)secondPropDimension,
                                EnthalpyDimensions.kJkg, Convert.ToDouble(sp.Text));
                            break;
                    }
                    // Reuses the shared local declared in the first case.
                    value = PsychroProps.HAProp("W", firstPropType, firstPropValue, secondPropType, secondPropValue,
                        thirdPropType, thirdPropValue);

                    SecondPropDimens.Items.Clear();
                    SecondPropDimens.Items.Add("g/kg");
                    SecondPropDimens.Items.Add("kg/kg");
                    SecondPropDimens.Items.Add("grains/lbm");
                    SecondPropDimens.Items.Add("lbm/lbm");
                    // Matches item 0, "g/kg", which the list rebuilt above starts with.
                    secondPropDimension = HumidityRatioDimensions.gkg;
                    secondPropType = "W";

                    // kg/kg to g/kg, e.g. 0.0147 shows as 14.7.
                    sp.Text = Conversions.HumRatioConvert(HumidityRatioDimensions.kgkg, HumidityRatioDimensions.gkg, value).ToString();
                    SecondPropDimens.SelectedIndex = 0;
                    break;

                // Target is enthalpy ("H"), computed and shown in kJ/kg.
                case 3: //Энтальпия                   
                    if (String.IsNullOrWhiteSpace(fp.Text) || string.IsNullOrWhiteSpace(tp.Text) || string.IsNullOrWhiteSpace(sp.Text))
                    {
                        secondPropDimension = (EnthalpyDimensions)SecondPropDimens.SelectedIndex;
                        secondPropType = "H";

                        SecondPropDimens.Items.Clear();
                        SecondPropDimens.Items.Add("kJ/kg");
                        SecondPropDimens.Items.Add("J/kg");
                        SecondPropDimens.Items.Add("BTU/lbm");
                        SecondPropDimens.Items.Add("cal/g");
                        SecondPropDimens.SelectedIndex = 0;
                        return;
                    }
                    // The same conversion of the current state as in the temperature case.
                    firstPropValue = Conversions.TempConvert(firstPropDimension, TemperatureDimensions.K, Convert.ToDouble(fp.Text));
                    thirdPropValue = Conversions.PressConvert(thirdPropDimension, PressureDimensions.kPa, Convert.ToDouble(tp.Text));
                    // As above, the letter here is the one for the property currently in sp.
                    switch (secondPropType)
                    {
                        case "D":
                            secondPropValue = Conversions.TempConvert((TemperatureDimensions)secondPropDimension,
                                TemperatureDimensions.K, Convert.ToDouble(sp.Text));
                            break;
                        case "R":
                            secondPropValue = Conversions.RelHumConvert((RelativeHumidityDimensions)secondPropDimension,
                                RelativeHumidityDimensions.ratio, Convert.ToDouble(sp.Text));
                            break;
                        case "W":
                            secondPropValue = Conversions.HumRatioConvert((HumidityRatioDimensions)secondPropDimension,
                                HumidityRatioDimensions.kgkg, Convert.ToDouble(sp.Text));
                            break;
                        case "H":
                            secondPropValue = Conversions.EnthalpyConvert((EnthalpyDimensions)secondPropDimension,
                                EnthalpyDimensions.kJkg, Convert.ToDouble(sp.Text));
                            break;
                    }
                    // Reuses the shared local declared in the first case.
                    value = PsychroProps.HAProp("H", firstPropType, firstPropValue, secondPropType, secondPropValue,
                        thirdPropType, thirdPropValue);

                    SecondPropDimens.Items.Clear();
                    SecondPropDimens.Items.Add("kJ/kg");
                    SecondPropDimens.Items.Add("J/kg");
                    SecondPropDimens.Items.Add("BTU/lbm");
                    SecondPropDimens.Items.Add("cal/g");
                    // Matches item 0, "kJ/kg".
                    secondPropDimension = EnthalpyDimensions.kJkg;
                    secondPropType = "H";

                    // The conversion from kJ/kg to kJ/kg leaves the number unchanged; it keeps the
                    // same form as the other cases.
                    sp.Text = Conversions.EnthalpyConvert(EnthalpyDimensions.kJkg, EnthalpyDimensions.kJkg, value).ToString();
                    SecondPropDimens.SelectedIndex = 0;
                    break;
            }
        }

        /// <summary>
        /// Converts fp's number from the old unit to the new one, then sets fp's limits, -50 to 60
        /// °C, in the new unit. E.g. 20 °C becomes 293.15 K, with limits 223.15 to 333.15 K.
        /// </summary>
        private void FirstPropDimens_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string oldValue = string.Empty;
            // If fp is empty, oldValue stays empty and fp is written back empty.
            if (!string.IsNullOrWhiteSpace(fp.Text))
            {
                // Must come before firstPropDimension is overwritten, because that field is the
                // "from" unit.
                oldValue = Conversions.TempConvert(firstPropDimension, 
                    (TemperatureDimensions)FirstPropDimens.SelectedIndex, Convert.ToDouble(fp.Text)).ToString();
            }
            firstPropDimension = (TemperatureDimensions)FirstPropDimens.SelectedIndex;
            numericTextBox.TextBoxMaskBehavior.SetMinimumValue(fp, Conversions.TempConvert(TemperatureDimensions.C, firstPropDimension, -50));
            numericTextBox.TextBoxMaskBehavior.SetMaximumValue(fp, Conversions.TempConvert(TemperatureDimensions.C, firstPropDimension, 60));
            // Written last; with programmaticChange false this edit also triggers a recalculation.
            fp.Text = oldValue;
        }

        /// <summary>
        /// The same pattern for pressure, with limits of 80000 to 130000 in Pa converted to the new
        /// unit.
        /// </summary>
        private void ThirdPropDimens_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string oldValue = string.Empty;
            if (!string.IsNullOrWhiteSpace(tp.Text))
            {
                // Reads the old unit from thirdPropDimension before the next line overwrites it.
                oldValue = Conversions.PressConvert(thirdPropDimension, 
                    (PressureDimensions)ThirdPropDimens.SelectedIndex, Convert.ToDouble(tp.Text)).ToString();
            }
            thirdPropDimension = (PressureDimensions)ThirdPropDimens.SelectedIndex;
            // E.g. with kPa selected the limits become 80 and 130.
            numericTextBox.TextBoxMaskBehavior.SetMinimumValue(tp, Conversions.PressConvert(PressureDimensions.Pa, thirdPropDimension, 80000));
            numericTextBox.TextBoxMaskBehavior.SetMaximumValue(tp, Conversions.PressConvert(PressureDimensions.Pa, thirdPropDimension, 130000));
            // An empty tp stays empty; otherwise the converted number is written and triggers a
            // recalculation.
            tp.Text = oldValue;
        }

        /// <summary>
        /// Converts sp's number to the newly selected unit of the current second property and sets
        /// matching limits on sp.
        /// </summary>
        private void SecondPropDimens_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string oldValue = string.Empty;
            switch (SecondProp.SelectedIndex)
            {
                // With no second property chosen, there is no unit kind to convert, so sp is left
                // untouched.
                case -1:
                    return;
                case 0: //Температура
                    // Temperature limits are -30 to 80 °C, given in the new unit.
                    if (!string.IsNullOrWhiteSpace(sp.Text))
                    {
                        oldValue = Conversions.TempConvert((TemperatureDimensions)secondPropDimension,
                            (TemperatureDimensions)SecondPropDimens.SelectedIndex, Convert.ToDouble(sp.Text)).ToString();
                    }
                    secondPropDimension = (TemperatureDimensions)SecondPropDimens.SelectedIndex;
                    numericTextBox.TextBoxMaskBehavior.SetMinimumValue(sp, Conversions.TempConvert(TemperatureDimensions.C,
                        (TemperatureDimensions)secondPropDimension, -30));
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(sp, Conversions.TempConvert(TemperatureDimensions.C,
                        (TemperatureDimensions)secondPropDimension, 80));
                    break;
                case 1: //Относительная влажность
                    // Relative humidity limits are set as 0 to 200 without unit conversion.
                    if (!string.IsNullOrWhiteSpace(sp.Text))
                    {
                        oldValue = Conversions.RelHumConvert((RelativeHumidityDimensions)secondPropDimension,
                            (RelativeHumidityDimensions)SecondPropDimens.SelectedIndex, Convert.ToDouble(sp.Text)).ToString();
                    }
                    secondPropDimension = (TemperatureDimensions)SecondPropDimens.SelectedIndex;
                    numericTextBox.TextBoxMaskBehavior.SetMinimumValue(sp, 0);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(sp, 200);
                    break;
                case 2: //Влагосодержание
                    // Humidity ratio limits are 0 to 0.5 kg/kg in the new unit, e.g. 0 to 500 in
                    // g/kg.
                    if (!string.IsNullOrWhiteSpace(sp.Text))
                    {
                        oldValue = Conversions.HumRatioConvert((HumidityRatioDimensions)secondPropDimension,
                            (HumidityRatioDimensions)SecondPropDimens.SelectedIndex, Convert.ToDouble(sp.Text)).ToString();
                    }
                    secondPropDimension = (HumidityRatioDimensions)SecondPropDimens.SelectedIndex;
                    numericTextBox.TextBoxMaskBehavior.SetMinimumValue(sp, 
                        Conversions.HumRatioConvert(HumidityRatioDimensions.kgkg, (HumidityRatioDimensions)secondPropDimension, 0)); 
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(sp,
                        Conversions.HumRatioConvert(HumidityRatioDimensions.kgkg, (HumidityRatioDimensions)secondPropDimension, 0.5));
                    break;
                case 3: //Энтальпия 
                    // Enthalpy limits are -50 to 150 kJ/kg in the new unit.
                    if (!string.IsNullOrWhiteSpace(sp.Text))
                    {
                        oldValue = Conversions.EnthalpyConvert((EnthalpyDimensions)secondPropDimension,
                            (EnthalpyDimensions)SecondPropDimens.SelectedIndex, Convert.ToDouble(sp.Text)).ToString();
                    }
                    secondPropDimension = (EnthalpyDimensions)SecondPropDimens.SelectedIndex;
                    numericTextBox.TextBoxMaskBehavior.SetMinimumValue(sp, 
                        Conversions.EnthalpyConvert(EnthalpyDimensions.kJkg, 
                        (EnthalpyDimensions)secondPropDimension, -50));
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(sp, 
                        Conversions.EnthalpyConvert(EnthalpyDimensions.kJkg, 
                        (EnthalpyDimensions)secondPropDimension, 150));
                    break;
            }
            // Every case that gets here writes sp, so an empty sp stays empty and a number is
            // replaced by its converted value.
            sp.Text = oldValue;
        }

        /// <summary>
        /// Mixes two air streams, each given by a flow, temperature and relative humidity, and
        /// shows the mixed flow, temperature, relative humidity, humidity ratio and enthalpy.
        /// </summary>
        private void calcMix_Click(object sender, RoutedEventArgs e)
        {
            // If any input box is empty or non-numeric, nothing is calculated.
            double q1, q2, t1, t2, r1, r2;
            if (!Double.TryParse(qmix1.Text, out q1) ||
                !Double.TryParse(qmix2.Text, out q2) ||
                !Double.TryParse(tmix1.Text, out t1) ||
                !Double.TryParse(tmix2.Text, out t2) ||
                !Double.TryParse(rhmix1.Text, out r1) ||
                !Double.TryParse(rhmix2.Text, out r2))
                return;
            // A fixed constant passed to AirMixCalc; the pressure in tp is not used.
            double pressure = 101325;


            double qm, tm, rhm, hm, xm;
            // Note the out order: flow, enthalpy, humidity ratio, temperature, relative humidity;
            // this differs from the order the boxes are filled below.
            CommonCoilCalculation.AirMixCalc(q1, q2, t1, t2, r1, r2, pressure, 
                out qm, out hm, out xm, out tm, out rhm);
            // Results are shown as AirMixCalc returns them, with no unit conversion.
            qmix3.Text = qm.ToString();
            tmix3.Text = tm.ToString();
            rhmix3.Text = rhm.ToString();
            xmix3.Text = xm.ToString();
            hmix3.Text = hm.ToString();

        }

    }
}

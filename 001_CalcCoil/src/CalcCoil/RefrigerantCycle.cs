/*
 * Builds the thermodynamic state points of a refrigeration cycle around an evaporator coil from
 * the coil's condensing and evaporating temperatures, subcooling and superheat. Each point is
 * filled in the constructor by CoolProp.PropsSI lookups, which take and return SI units (K, Pa,
 * J/kg), converted here to °C, bar and kJ/kg. The points are computed in a fixed order because
 * later points read earlier ones: 3s and 4s give the condensing pressure and liquid line, 6ss and
 * 5s the evaporating side, 5 expands 4 at constant enthalpy, and 61 adds superheat. The last step
 * splits the evaporator capacity between the boiling and superheating zones.
 */
namespace CalcCoil
{
    using CoolPropNameSpace;

    /// <summary>
    /// The constructor computes every state point once; all properties have private setters, so the
    /// values are fixed after construction and depend only on the coil passed in.
    /// </summary>
    public class RefrigerantCycleEvaporator
    {

        /// <summary>
        /// Vapor mass fraction of the refrigerant at Point5, as worked out in the constructor from
        /// enthalpies.
        /// </summary>
        public double xActualQuality { get; private set; }
        public CyclePoint Point3s { get; private set; }
        public CyclePoint Point4s { get; private set; }
        public CyclePoint Point4 { get; private set; }
        public CyclePoint Point5s { get; private set; }
        public CyclePoint Point5 { get; private set; }
        public CyclePoint Point6ss { get; private set; }
        public CyclePoint Point61 { get; private set; }

        public RefrigerantCycleEvaporator(DorlaniaEvaporatorCoil koilas)
        {
            string refrigerant = koilas.RefrigerantType.ToString();
            this.Point3s = new CyclePoint();
            this.Point4s = new CyclePoint();
            this.Point4 = new CyclePoint();
            this.Point5 = new CyclePoint();
            this.Point6ss = new CyclePoint();
            this.Point61 = new CyclePoint();
            this.Point5s = new CyclePoint();
            // SC kirstantis tarpine   3s
            this.Point3s.Temperature = koilas.CondensingTemperature;
            // PropsSI returns pascals, so dividing by 100000 gives bar; e.g. 40 °C becomes 313.15
            // K and a result of 1,500,000 Pa becomes 15 bar. Q = 1 selects saturated vapor.
            this.Point3s.Pressure = CoolProp.PropsSI("P", "T", this.Point3s.Temperature + 273.15, "Q", 1, refrigerant) / 100000;
            this.Point3s.Volume = 1 / CoolProp.PropsSI("D", "Q", 1, "T", 273.15 + this.Point3s.Temperature, refrigerant);
            this.Point3s.Density = 1 / this.Point3s.Volume;
            // Enthalpy is stored in kJ/kg, so every later lookup by enthalpy multiplies it back by
            // 1000.
            this.Point3s.Enthalpy = 0.001 * CoolProp.PropsSI("H", "Q", 1, "T", 273.15 + this.Point3s.Temperature, refrigerant);
            this.Point3s.ThermalConductivity = CoolProp.PropsSI("L", "Q", 1, "T", 273.15 + this.Point3s.Temperature, refrigerant);
            this.Point3s.DynamicViscosity = CoolProp.PropsSI("V", "Q", 1, "T", 273.15 + this.Point3s.Temperature, refrigerant);
            this.Point3s.SpecHeatCapacity = CoolProp.PropsSI("C", "Q", 1, "T", 273.15 + this.Point3s.Temperature, refrigerant);
            // Prandtl number is viscosity times heat capacity over conductivity; heat capacity is
            // kept in J/kgK here, so the ratio stays dimensionless.
            this.Point3s.PrandtlNumber = this.Point3s.DynamicViscosity * this.Point3s.SpecHeatCapacity / this.Point3s.ThermalConductivity;

            // Izentropinis sutankinimas   4s
            this.Point4s.Pressure = this.Point3s.Pressure;
            // Saturated liquid (Q = 0) at the condensing pressure; for a pure fluid this matches
            // the condensing temperature, while with a blend the bubble and dew temperatures at
            // one pressure can differ.
            this.Point4s.Temperature = CoolProp.PropsSI("T", "P", this.Point4s.Pressure * 100000, "Q", 0, refrigerant) - 273.15;
            this.Point4s.Volume = 1 / CoolProp.PropsSI("D", "P", this.Point4s.Pressure * 100000, "Q", 0, refrigerant);
            this.Point4s.Density = 1 / this.Point4s.Volume;
            this.Point4s.Enthalpy = 0.001 * CoolProp.PropsSI("H", "P", this.Point4s.Pressure * 100000, "Q", 0, refrigerant);
            this.Point4s.ThermalConductivity = CoolProp.PropsSI("L", "P", this.Point4s.Pressure * 100000, "Q", 0, refrigerant);
            this.Point4s.DynamicViscosity = CoolProp.PropsSI("V", "P", this.Point4s.Pressure * 100000, "Q", 0, refrigerant);
            this.Point4s.SpecHeatCapacity = CoolProp.PropsSI("C", "P", this.Point4s.Pressure * 100000, "Q", 0, refrigerant);
            this.Point4s.PrandtlNumber = this.Point4s.DynamicViscosity * this.Point4s.SpecHeatCapacity / this.Point4s.ThermalConductivity;
            this.Point4.Pressure = this.Point4s.Pressure;
            this.Point4.Temperature = this.Point4s.Temperature - koilas.SubcoolingTemperature;
            // With zero subcooling the 4s values are reused, because on the saturation line
            // temperature and pressure alone do not fix the state; otherwise the subcooled liquid
            // is looked up by temperature and pressure.
            this.Point4.Volume = koilas.SubcoolingTemperature == 0 ? this.Point4s.Volume : 1 / CoolProp.PropsSI("D", "T", 273.15 + this.Point4.Temperature, "P", this.Point4.Pressure * 100000, refrigerant);
            this.Point4.Density = 1 / this.Point4.Volume;
            this.Point4.Enthalpy = koilas.SubcoolingTemperature == 0 ? this.Point4s.Enthalpy : 0.001 * CoolProp.PropsSI("H", "T", 273.15 + this.Point4.Temperature, "P", this.Point4.Pressure * 100000, refrigerant);
            this.Point4.ThermalConductivity = koilas.SubcoolingTemperature == 0 ? this.Point4s.ThermalConductivity : CoolProp.PropsSI("L", "T", 273.15 + this.Point4.Temperature, "P", this.Point4.Pressure * 100000, refrigerant);
            this.Point4.DynamicViscosity = koilas.SubcoolingTemperature == 0 ? this.Point4s.DynamicViscosity : CoolProp.PropsSI("V", "T", 273.15 + this.Point4.Temperature, "P", this.Point4.Pressure * 100000, refrigerant);
            this.Point4.SpecHeatCapacity = koilas.SubcoolingTemperature == 0 ? this.Point4s.SpecHeatCapacity : CoolProp.PropsSI("C", "T", 273.15 + this.Point4.Temperature, "P", this.Point4.Pressure * 100000, refrigerant);
            this.Point4.PrandtlNumber = this.Point4.DynamicViscosity * this.Point4.SpecHeatCapacity / this.Point4.ThermalConductivity;

            //// 5s kirstantis skysta faze Point5 iverciu karstas atejo alyva tores 
            this.Point6ss.Temperature = koilas.EvaporatingTemperature;
            // Saturated vapor at the evaporating temperature; its pressure becomes the evaporator
            // pressure used by Point61.
            this.Point6ss.Pressure = CoolProp.PropsSI("P", "T", this.Point6ss.Temperature + 273.15, "Q", 1, refrigerant) / 100000;
            this.Point6ss.Volume = 1 / CoolProp.PropsSI("D", "T", this.Point6ss.Temperature + 273.15, "Q", 1, refrigerant);
            this.Point6ss.Density = 1 / this.Point6ss.Volume;
            this.Point6ss.Enthalpy = 0.001 * CoolProp.PropsSI("H", "T", this.Point6ss.Temperature + 273.15, "Q", 1, refrigerant);
            this.Point6ss.SurfTension = CoolProp.PropsSI("I", "T", this.Point6ss.Temperature + 273.15, "Q", 1, refrigerant);
            this.Point6ss.ThermalConductivity = CoolProp.PropsSI("L", "T", this.Point6ss.Temperature + 273.15, "Q", 1, refrigerant);
            this.Point6ss.DynamicViscosity = CoolProp.PropsSI("V", "T", this.Point6ss.Temperature + 273.15, "Q", 1, refrigerant);
            this.Point6ss.SpecHeatCapacity = CoolProp.PropsSI("C", "T", this.Point6ss.Temperature + 273.15, "Q", 1, refrigerant);
            this.Point6ss.PrandtlNumber = this.Point6ss.DynamicViscosity * this.Point6ss.SpecHeatCapacity / this.Point6ss.ThermalConductivity;
            // Point5s sits 0.15 bar above the evaporator pressure and is saturated liquid at that
            // pressure, so its temperature is slightly above the evaporating temperature.
            this.Point5s.Pressure = this.Point6ss.Pressure + 0.15;
            this.Point5s.Temperature = CoolProp.PropsSI("T", "P", this.Point5s.Pressure * 100000, "Q", 0, refrigerant) - 273.15;
            this.Point5s.Volume = 1 / CoolProp.PropsSI("D", "P", this.Point5s.Pressure * 100000, "Q", 0, refrigerant);
            this.Point5s.Density = 1 / this.Point5s.Volume;
            this.Point5s.Enthalpy = 0.001 * CoolProp.PropsSI("H", "P", this.Point5s.Pressure * 100000, "Q", 0, refrigerant);
            this.Point5s.ThermalConductivity = CoolProp.PropsSI("L", "P", this.Point5s.Pressure * 100000, "Q", 0, refrigerant);
            this.Point5s.DynamicViscosity = CoolProp.PropsSI("V", "P", this.Point5s.Pressure * 100000, "Q", 0, refrigerant);
            this.Point5s.SpecHeatCapacity = CoolProp.PropsSI("C", "P", this.Point5s.Pressure * 100000, "Q", 0, refrigerant);
            this.Point5s.PrandtlNumber = this.Point5s.DynamicViscosity * this.Point5s.SpecHeatCapacity / this.Point5s.ThermalConductivity;
            this.Point5s.SurfTension = CoolProp.PropsSI("I", "T", 273.15 + this.Point5s.Temperature, "Q", 0, refrigerant);

            //// 5s=5 kirstamasis
            this.Point5.Pressure = this.Point5s.Pressure;
            // Point5 takes the enthalpy of Point4, so temperature and density follow from a
            // pressure–enthalpy lookup at the Point5s pressure. Thermal conductivity, heat
            // capacity and Prandtl number are not set for Point5 and stay 0.
            this.Point5.Enthalpy = this.Point4.Enthalpy; // vamzdyje kuriame tekes nuo nematomo slegio nuo toliau nesikeicia
            this.Point5.Temperature = CoolProp.PropsSI("T", "P", this.Point5.Pressure * 100000, "H", 1000 * this.Point5.Enthalpy, refrigerant) - 273.15;
            this.Point5.Volume = 1 / CoolProp.PropsSI("D", "P", this.Point5.Pressure * 100000, "H", 1000 * this.Point5.Enthalpy, refrigerant);
            this.Point5.Density = 1 / this.Point5.Volume;
            // Quality is the enthalpy above saturated liquid at the Point5 pressure divided by the
            // gap up to the Point6ss vapor enthalpy; e.g. 250, 200 and 400 kJ/kg give x = 50 / 200
            // = 0.25.
            this.xActualQuality = (this.Point5.Enthalpy - 0.001 * CoolProp.PropsSI("H", "P", this.Point5.Pressure * 100000, "Q", 0, refrigerant))
                                / (this.Point6ss.Enthalpy - 0.001 * CoolProp.PropsSI("H", "P", this.Point5.Pressure * 100000, "Q", 0, refrigerant));
            // Two-phase viscosity mixes liquid (Point5s) and vapor (Point6ss) values weighted by
            // quality; at x = 0 it reduces to the liquid value and at x = 1 to the vapor value.
            this.Point5.DynamicViscosity = this.Point5s.DynamicViscosity * this.Point6ss.DynamicViscosity / (this.Point6ss.DynamicViscosity * (1 - this.xActualQuality) + this.Point5s.DynamicViscosity * this.xActualQuality);

            //// 6i+1 pertekejimas   
            this.Point61.Pressure = this.Point6ss.Pressure;
            // Superheated vapor stays at the evaporator pressure with temperature raised by the
            // superheat; with zero superheat the Point6ss values are copied for the same
            // saturation-line reason as Point4.
            this.Point61.Temperature = this.Point6ss.Temperature + koilas.SuperHeatingTemperature;
            this.Point61.Volume = koilas.SuperHeatingTemperature == 0 ? this.Point6ss.Volume : 1 / CoolProp.PropsSI("D", "T", 273.15 + this.Point61.Temperature, "P", this.Point61.Pressure * 100000, refrigerant);
            this.Point61.Density = 1 / this.Point61.Volume;
            this.Point61.Enthalpy = koilas.SuperHeatingTemperature == 0 ? this.Point6ss.Enthalpy : 0.001 * CoolProp.PropsSI("H", "T", 273.15 + this.Point61.Temperature, "P", this.Point61.Pressure * 100000, refrigerant);
            this.Point61.ThermalConductivity = koilas.SuperHeatingTemperature == 0 ? this.Point6ss.ThermalConductivity : CoolProp.PropsSI("L", "T", 273.15 + this.Point61.Temperature, "P", this.Point61.Pressure * 100000, refrigerant);
            this.Point61.DynamicViscosity = koilas.SuperHeatingTemperature == 0 ? this.Point6ss.DynamicViscosity : CoolProp.PropsSI("V", "T", 273.15 + this.Point61.Temperature, "P", this.Point61.Pressure * 100000, refrigerant);
            this.Point61.SpecHeatCapacity = koilas.SuperHeatingTemperature == 0 ? this.Point6ss.SpecHeatCapacity : CoolProp.PropsSI("C", "T", 273.15 + this.Point61.Temperature, "P", this.Point61.Pressure * 100000, refrigerant);
            this.Point61.PrandtlNumber = this.Point61.DynamicViscosity * this.Point61.SpecHeatCapacity / this.Point61.ThermalConductivity;

            // galios paskirstymas tarp virimo ir perkaitimo ruozu
            this.Point5.CapacityPart = (this.Point6ss.Enthalpy - this.Point5.Enthalpy) / (this.Point61.Enthalpy - this.Point5.Enthalpy);
            // The two capacity parts split the enthalpy rise from Point5 to Point61 and sum to 1;
            // e.g. 250, 400 and 410 kJ/kg give 150 / 160 = 0.9375 for boiling and 10 / 160 =
            // 0.0625 for superheating. With zero superheat Point61 equals Point6ss and the
            // superheat share is 0.
            this.Point6ss.CapacityPart = (this.Point61.Enthalpy - this.Point6ss.Enthalpy) / (this.Point61.Enthalpy - this.Point5.Enthalpy);
        }
    }

    /// <summary>
    /// Cycle point thermodynamical parameters
    /// </summary>
    public class CyclePoint
    {
        /// <summary>
        /// Stored in bar; multiply by 100000 before passing to PropsSI.
        /// </summary>
        public double Pressure;  // [bar]
        /// <summary>
        /// Stored in °C; add 273.15 before passing to PropsSI.
        /// </summary>
        public double Temperature; // [°C]
        public double Volume; // specific [m3/kg]
        public double Density; // [kg/m3]
        public double Enthalpy; // specific [kJ/kg]
        /// <summary>
        /// Set only on Point6ss and Point5s; other points leave it at 0.
        /// </summary>
        public double SurfTension;   // surface tension [N/m]
        public double ThermalConductivity; // [W/mK]
        public double DynamicViscosity; // [Pa·s or kg/(m·s)]
        public double SpecHeatCapacity; // [J/kgK]
        public double PrandtlNumber; // [-]
        /// <summary>
        /// Fraction of the evaporator capacity; set only on Point5 and Point6ss.
        /// </summary>
        public double CapacityPart; // [-]
    }
}

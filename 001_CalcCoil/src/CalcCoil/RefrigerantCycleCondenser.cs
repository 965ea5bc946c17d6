/*
 * Computes the refrigerant states at four points through a condenser coil from the coil's hot-gas,
 * condensing and subcooling temperatures, using CoolProp property lookups. The constructor first
 * fixes pressure and temperature at each point. It then derives specific volume, density and
 * enthalpy. Next it works out each section's share of the heat rejected, and last it adds
 * transport properties and Prandtl numbers. Each stage reads values set by earlier ones, so the
 * order of assignments matters.
 */
using CoolPropNameSpace;

namespace CalcCoil
{
    public class RefrigerantCycleCondenser
    {
        /// <summary>
        /// Point23 is gas at the hot-gas temperature and condensing pressure, Point3ss is saturated
        /// vapour, Point4s is saturated liquid at the reduced outlet pressure, and Point4 is that
        /// liquid after subcooling.
        /// </summary>
        public CyclePoint Point23 { get; private set; }
        public CyclePoint Point3ss { get; private set; }
        public CyclePoint Point4s { get; private set; }
        public CyclePoint Point4 { get; private set; }

        public RefrigerantCycleCondenser(DorlaniaCondenserCoil koilas)
        {
            // The enum member's name is passed straight to CoolProp as the fluid string, so every
            // member must spell a fluid name CoolProp accepts.
            string workingFluid = koilas.RefrigerantType.ToString();
            Point23 = new CyclePoint();
            Point3ss = new CyclePoint();
            Point4s = new CyclePoint();
            Point4 = new CyclePoint();

            Point23.Temperature = koilas.HotGasTemperature;
            Point3ss.Temperature = koilas.CondensingTemperature;
            // Pressures are kept in bar and temperatures in °C; each lookup converts bar to Pa
            // (times 100000) and °C to kelvin (plus 273.15). Quality 1 gives the dew pressure at
            // the condensing temperature.
            Point3ss.Pressure = CoolProp.PropsSI("P", "T", Point3ss.Temperature + 273.15, "Q", 1, workingFluid) / 100000;
            Point23.Pressure = Point3ss.Pressure;

            // A fixed 0.15 bar drop sets the outlet pressure, so Point4s is the saturated liquid
            // at a slightly lower temperature than condensing, and subcooling is subtracted from
            // that temperature.
            Point4s.Pressure = Point3ss.Pressure - 0.15;
            Point4.Pressure = Point4s.Pressure;
            Point4s.Temperature = CoolProp.PropsSI("T", "P", Point4s.Pressure * 100000, "Q", 0, workingFluid) - 273.15;
            Point4.Temperature = Point4s.Temperature - koilas.SubcoolingTemperature;

            Point3ss.Volume = 1 / CoolProp.PropsSI("D", "T", 273.15 + Point3ss.Temperature, "Q", 1, workingFluid);
            Point23.Volume = (Point23.Temperature == Point3ss.Temperature) ? Point3ss.Volume : 1 / CoolProp.PropsSI("D", "T", 273.15 + Point23.Temperature, "P", Point23.Pressure * 100000, workingFluid);
            Point4s.Volume = 1 / CoolProp.PropsSI("D", "T", 273.15 + Point4s.Temperature, "Q", 0, workingFluid);
            Point4.Volume = (Point4.Temperature == Point4s.Temperature) ? Point4s.Volume : 1 / CoolProp.PropsSI("D", "T", 273.15 + Point4.Temperature, "P", Point4.Pressure * 100000, workingFluid);
            Point3ss.Density = 1 / Point3ss.Volume;
            Point23.Density = 1 / Point23.Volume;
            Point4s.Density = 1 / Point4s.Volume;
            Point4.Density = 1 / Point4.Volume;
            // Enthalpies are scaled from J/kg to kJ/kg; the other properties stay in SI units.
            Point3ss.Enthalpy = 0.001 * CoolProp.PropsSI("H", "Q", 1, "T", 273.15 + Point3ss.Temperature, workingFluid);
            Point23.Enthalpy = (Point23.Temperature == Point3ss.Temperature) ? Point3ss.Enthalpy : 0.001 * CoolProp.PropsSI("H", "T", 273.15 + Point23.Temperature, "P", Point23.Pressure * 100000, workingFluid);
            Point4s.Enthalpy = 0.001 * CoolProp.PropsSI("H", "Q", 0, "T", 273.15 + Point4s.Temperature, workingFluid);
            Point4.Enthalpy = (Point4.Temperature == Point4s.Temperature) ? Point4s.Enthalpy : 0.001 * CoolProp.PropsSI("H", "T", 273.15 + Point4.Temperature, "P", Point4.Pressure * 100000, workingFluid);
            // The total heat rejected per kg is split into desuperheating, condensing and
            // subcooling fractions that add up to 1; e.g. h23=430, h3ss=410, h4s=250, h4=240 gives
            // w=190 and parts 0.105, 0.842, 0.053.
            double w = Point23.Enthalpy - Point4.Enthalpy;
            Point23.CapacityPart = (Point23.Enthalpy - Point3ss.Enthalpy) / w;
            Point3ss.CapacityPart = (Point3ss.Enthalpy - Point4s.Enthalpy) / w;
            Point4s.CapacityPart = (Point4s.Enthalpy - Point4.Enthalpy) / w;
            // Surface tension is looked up only at the two saturated points, at quality 1 and
            // quality 0.
            Point3ss.SurfTension = CoolProp.PropsSI("I", "T", 273.15 + Point3ss.Temperature, "Q", 1, workingFluid);
            Point4s.SurfTension = CoolProp.PropsSI("I", "T", 273.15 + Point4s.Temperature, "Q", 0, workingFluid);
            Point3ss.ThermalConductivity = CoolProp.PropsSI("L", "T", 273.15 + Point3ss.Temperature, "Q", 1, workingFluid);
            Point23.ThermalConductivity = (Point23.Temperature == Point3ss.Temperature) ? Point3ss.ThermalConductivity : CoolProp.PropsSI("L", "T", 273.15 + Point23.Temperature, "P", Point23.Pressure * 100000, workingFluid);
            Point4s.ThermalConductivity = CoolProp.PropsSI("L", "T", 273.15 + Point4s.Temperature, "Q", 0, workingFluid);
            Point4.ThermalConductivity = (Point4.Temperature == Point4s.Temperature) ? Point4s.ThermalConductivity : CoolProp.PropsSI("L", "T", 273.15 + Point4.Temperature, "P", Point4.Pressure * 100000, workingFluid);
            Point3ss.DynamicViscosity = CoolProp.PropsSI("V", "T", 273.15 + Point3ss.Temperature, "Q", 1, workingFluid);
            Point23.DynamicViscosity = (Point23.Temperature == Point3ss.Temperature) ? Point3ss.DynamicViscosity : CoolProp.PropsSI("V", "T", 273.15 + Point23.Temperature, "P", Point23.Pressure * 100000, workingFluid);
            Point4s.DynamicViscosity = CoolProp.PropsSI("V", "T", 273.15 + Point4s.Temperature, "Q", 0, workingFluid);
            Point4.DynamicViscosity = (Point4.Temperature == Point4s.Temperature) ? Point4s.DynamicViscosity : CoolProp.PropsSI("V", "T", 273.15 + Point4.Temperature, "P", Point4.Pressure * 100000, workingFluid);
            Point3ss.SpecHeatCapacity = CoolProp.PropsSI("C", "T", 273.15 + Point3ss.Temperature, "Q", 1, workingFluid);
            Point23.SpecHeatCapacity = (Point23.Temperature == Point3ss.Temperature) ? Point3ss.SpecHeatCapacity : CoolProp.PropsSI("C", "T", 273.15 + Point23.Temperature, "P", Point23.Pressure * 100000, workingFluid);
            Point4s.SpecHeatCapacity = CoolProp.PropsSI("C", "T", 273.15 + Point4s.Temperature, "Q", 0, workingFluid);
            Point4.SpecHeatCapacity = (Point4.Temperature == Point4s.Temperature) ? Point4s.SpecHeatCapacity : CoolProp.PropsSI("C", "T", 273.15 + Point4.Temperature, "P", Point4.Pressure * 100000, workingFluid);
            // Viscosity in Pa·s, heat capacity in J/(kg·K) and conductivity in W/(m·K) make each
            // Prandtl number dimensionless.
            Point23.PrandtlNumber = Point23.DynamicViscosity * Point23.SpecHeatCapacity / Point23.ThermalConductivity;
            Point3ss.PrandtlNumber = Point3ss.DynamicViscosity * Point3ss.SpecHeatCapacity / Point3ss.ThermalConductivity;
            Point4s.PrandtlNumber = Point4s.DynamicViscosity * Point4s.SpecHeatCapacity / Point4s.ThermalConductivity;
            Point4.PrandtlNumber = Point4.DynamicViscosity * Point4.SpecHeatCapacity / Point4.ThermalConductivity;
        }
    }
}

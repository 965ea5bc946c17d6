/*
 * Gives callers one static method per physical quantity, each turning a value from one unit into
 * another unit of the same quantity. Each method builds a fresh converter object for that quantity
 * from the two units and the value, then returns that object's convert result. The convert step
 * first maps the value to the quantity's base unit and then maps it out to the target unit.
 * Because a new object is made on every call, nothing is kept between calls.
 */
namespace RalneTec
{
    public static class Conversions
    {
        /// <summary>
        /// Passing the same unit twice returns the input only up to floating-point rounding,
        /// because the value still goes to the base unit and back; for example, 20 in C becomes
        /// 293.15 and then 20 again.
        /// </summary>
        public static double TempConvert(Units.TemperatureDimensions fromUnit, Units.TemperatureDimensions toUnit, double fromValue)
        {
            return new TempConversion(fromUnit, toUnit, fromValue).convert();
        }

        /// <summary>
        /// An unnamed fromUnit gives a base value of 0, which is still converted to toUnit. An
        /// unnamed toUnit makes the result 0 whatever the input.
        /// </summary>
        public static double PressConvert(Units.PressureDimensions fromUnit, Units.PressureDimensions toUnit, double fromValue)
        {
            return new PressureConversion(fromUnit, toUnit, fromValue).convert();
        }

        public static double HumRatioConvert(Units.HumidityRatioDimensions fromUnit, Units.HumidityRatioDimensions toUnit, double fromValue)
        {
            return new HumRatioConversion(fromUnit, toUnit, fromValue).convert();
        }

        public static double RelHumConvert(Units.RelativeHumidityDimensions fromUnit, Units.RelativeHumidityDimensions toUnit, double fromValue)
        {
            return new RelHumConversion(fromUnit, toUnit, fromValue).convert();
        }

        public static double EnthalpyConvert(Units.EnthalpyDimensions fromUnit, Units.EnthalpyDimensions toUnit, double fromValue)
        {
            return new EnthalpyConversion(fromUnit, toUnit, fromValue).convert();
        }

        public static double DynamicViscosityConvert(Units.DynamicViscosityDimensions fromUnit, Units.DynamicViscosityDimensions toUnit, double fromValue)
        {
            return new DynamicViscosityConversion(fromUnit, toUnit, fromValue).convert();
        }

        public static double MixtureVolumeConvert(Units.MixtureVolumeDimensions fromUnit, Units.MixtureVolumeDimensions toUnit, double fromValue)
        {
            return new MixtureVolumeConversion(fromUnit, toUnit, fromValue).convert();
        }

        public static double EntropySpecHeatConvert(Units.EntropySpecHeatDimensions fromUnit, Units.EntropySpecHeatDimensions toUnit, double fromValue)
        {
            return new EntropySpecHeatConversion(fromUnit, toUnit, fromValue).convert();
        }

        public static double ThermalConductivityConvert(Units.ThermalConductivityDimensions fromUnit, Units.ThermalConductivityDimensions toUnit, double fromValue)
        {
            return new ThermalConductivityConversion(fromUnit, toUnit, fromValue).convert();
        }
    }
}

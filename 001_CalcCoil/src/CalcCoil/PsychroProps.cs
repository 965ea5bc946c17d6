namespace CalcCoil
{
    using CoolPropNameSpace;

    /// <summary>
    /// Humid-air properties for the psychrometric window, over CoolProp's HAProps. Inputs and
    /// outputs are in HAProps' units: K, kPa, kg/kg, kJ/kg, ratio 0..1.
    /// </summary>
    public static class PsychroProps
    {
        /// <summary>
        /// The output letters in the order of the array HAProps returns: dry-bulb, wet-bulb, dew
        /// point, pressure, volume, relative humidity, humidity ratio, enthalpy, entropy, specific
        /// heat, viscosity, conductivity.
        /// </summary>
        private static readonly string[] Outputs = { "T", "B", "D", "P", "V", "R", "W", "H", "S", "C", "M", "K" };

        /// <summary>All 12 properties of the air state given by three inputs.</summary>
        public static double[] HAProps(string name1, double value1, string name2, double value2, string name3, double value3)
        {
            var result = new double[Outputs.Length];
            for (int i = 0; i < Outputs.Length; i++)
            {
                result[i] = HAProp(Outputs[i], name1, value1, name2, value2, name3, value3);
            }
            return result;
        }

        /// <summary>
        /// One property of the air state given by three inputs; NaN for a state that CoolProp
        /// cannot solve (such as a number still being typed), which the window shows until the
        /// inputs are solvable again.
        /// </summary>
        public static double HAProp(string output, string name1, double value1, string name2, double value2, string name3, double value3)
        {
            try
            {
                return CoolProp.HAProps(output, name1, value1, name2, value2, name3, value3);
            }
            catch (System.ArgumentException)
            {
                return double.NaN;
            }
        }
    }
}

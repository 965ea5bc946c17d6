/*
 * Groups, as nested enums of one class, the units each converter accepts. There is one enum per
 * quantity, and each member is matched by name in that converter's two switches.
 */
namespace RalneTec
{
    public class Units
    {
        /// <summary>
        /// The class has only this empty constructor. The enums are reached as nested types, such
        /// as Units.PressureDimensions, without any instance.
        /// </summary>
        public Units()
        {
        }

        /// <summary>
        /// Each enum gives its members explicit values from 0 upward without gaps, so an int from 0
        /// to count − 1 casts to a named member. Any other int casts to an unnamed value, which the
        /// converters send to their default branch.
        /// </summary>
        public enum DynamicViscosityDimensions
        {
            Pas = 0,
            mPas = 1,
            uPas = 2,
            lbfth = 3,
            lbfts = 4,
            lbfsft2 = 5,
            lbfsin2 = 6,
        }

        public enum EnthalpyDimensions
        {
            kJkg = 0,
            Jkg = 1,
            btulb = 2,
            calgm = 3,
        }

        public enum EntropySpecHeatDimensions
        {
            kJkgK = 0,
            JkgK = 1,
            btulbmf = 2,
            calgc = 3,
        }

        public enum HumidityRatioDimensions
        {
            gkg = 0,
            kgkg = 1,
            grainslb = 2,
            lblb = 3,
        }

        public enum MixtureVolumeDimensions
        {
            m3kg = 0,
            cm3kg = 1,
            m3g = 2,
            cm3g = 3,
            lkg = 4,
            lg = 5,
            ft3lbm = 6,
        }

        /// <summary>
        /// Has 20 members, valued 0 to 19, the most of any enum here.
        /// </summary>
        public enum PressureDimensions
        {
            Pa = 0,
            kPa = 1,
            Mpa = 2,
            bar = 3,
            mbar = 4,
            at = 5,
            atm = 6,
            torr = 7,
            ktorr = 8,
            mmH2O = 9,
            cmH2O = 10,
            inH2O = 11,
            ftH2O = 12,
            mmHg = 13,
            cmHg = 14,
            inHg = 15,
            ftHg = 16,
            psf = 17,
            psi = 18,
            ksi = 19,
        }

        public enum RelativeHumidityDimensions
        {
            proc = 0,
            ratio = 1,
        }

        public enum TemperatureDimensions
        {
            C = 0,
            K = 1,
            F = 2,
            R = 3,
            /// <summary>
            /// Rø and Ré use non-ASCII letters, which C# accepts in identifiers; the temperature
            /// converter matches them by these exact names.
            /// </summary>
            Rø = 4,
            N = 5,
            De = 6,
            Ré = 7,
            GM = 8,
        }

        public enum ThermalConductivityDimensions
        {
            WmK = 0,
            BTUhftF = 1,
            calcmsc = 2,
        }
    }
}

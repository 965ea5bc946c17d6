/*
 * Builds a DorlaniaWaterCoil from flat geometry, air and fluid inputs and runs its calculation
 * inside the constructor. A caller gets an already calculated coil through ac.
 */
namespace CalcCoil
{
    public class DorlaniaProductNomenclature
    {
        /// <summary>
        /// Assigned only in the constructor, so it holds the coil the calculation ran on.
        /// </summary>
        public DorlaniaWaterCoil ac { get; private set; }

        /// <summary>
        /// Only the first thirteen parameters are required. The rest have defaults, such as
        /// topbottomFlange 40 and connectLength 150.
        /// </summary>
        public DorlaniaProductNomenclature(int finnedHeight, int finnedLength, double finPitch,
            double airVolumeFlowRate, double tAirIn, double rhAirIn, double airOutParameterValue, int airOutParameterType,
             double tWaterIn, double fluidOutParameterValue, int fluidOutParameterType,
            int circuitsNumber, int rowsNumber,
             double connectSize = 0, int geomType = 0, int coilType = 0, int topbottomFlange = 40,
            int connectLength = 150, bool freezSensor = false,
            int prefCasingDepth = 0, int flowMode = 0, int glycolType = 0, double glycolRatio = 0,
            double rFo = 0, double rFin = 0, double rFi = 0, double typedReserve = 0,
            int reserveType = 0, int atmPressure = 101325, int inspSide = 0, int foilType = 0)
        {
            // The literal 1 and 0.0 arguments are fixed here, so callers of this class cannot set
            // them.
            ac = new DorlaniaWaterCoil(finnedHeight, 1, finnedLength, 1, finPitch, 1, airVolumeFlowRate,
                                    tAirIn, rhAirIn, airOutParameterValue, airOutParameterType,
                                    tWaterIn, fluidOutParameterValue, fluidOutParameterType, 0.0,
                                    circuitsNumber, connectSize, geomType, coilType, topbottomFlange, connectLength,
                                    freezSensor, prefCasingDepth, flowMode, glycolType, glycolRatio,
                                    rFo, rFin, rFi, typedReserve, reserveType, atmPressure, inspSide, foilType);

            // Rows are not a constructor argument of DorlaniaWaterCoil, so they are set on the
            // built coil before the calculation, never after.
            ac.RowsNumber = rowsNumber;

            // Because this runs in the constructor, an exception from the calculation propagates
            // and no instance is returned.
            ac.Calculation(ac);
        }
    }
}

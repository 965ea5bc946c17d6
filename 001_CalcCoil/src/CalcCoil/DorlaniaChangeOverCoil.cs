/*
 * Brings a heater coil and a cooler coil to the same row count, circuit count and connection size,
 * then enlarges both together until each meets its capacity and pressure-drop targets. The
 * constructor stores the two input coils and reads each one's glycol fraction, by volume or by
 * mass depending on its glycol type. Calculation must then be called to fill HeaterOutputCoil and
 * CoolerOutputCoil. It computes each input coil, compares their sizes, and either keeps both,
 * keeps one and rebuilds the other on its sizes (CoolerFiksuojam, HeaterFiksuojam), or rebuilds
 * both from combined sizes (KonturaiPajungimai, MixedFiksuojam). Every rebuilt coil is the ac of a
 * new DorlaniaProductNomenclature, and a final loop adds rows and then circuits to both outputs at
 * once.
 */
using System;
using System.Linq;

namespace CalcCoil
{
    /// <summary>
    /// Klasė skirta galinio šildytuvo vamzdelių skaičiaus ir kontūrų skaičiaus palyginimui pereinamajame vėsintuve. 
    /// </summary>
    public class DorlaniaChangeOverCoil
    {
        /// <summary>
        /// Heater input as passed in. Calculation computes it first, and its totalCapacity and
        /// PreferredHydraulicPd are the targets each rebuilt heater output is checked against.
        /// </summary>
        DorlaniaWaterCoil _heaterInputCoil;
        /// <summary>
        /// Cooler input. Its totalCapacity and PreferredHydraulicPd are the targets for every
        /// rebuilt cooler output.
        /// </summary>
        DorlaniaWaterCoil _coolerInputCoil;
        /// <summary>
        /// Galinio šildytuvo aušinimo skysčio proporcija pagal tūrį, dimensija-dalis
        /// </summary>
        double hcGlycolRatio;
        /// <summary>
        /// Vėsintuvo aušinimo skysčio proporcija pagal tūrį, dimensija-dalis
        /// </summary>
        double ccGlycolRatio;

        /// <summary>
        /// Gražina sukonstruotą ritinį šildytuvui, kuris fiksuojamas pagal AC formatą
        /// </summary>
        public DorlaniaWaterCoil HeaterOutputCoil { get; private set; }
        /// <summary>
        /// Gražina sukonstruotą ritinį vėsintuvui, kuris fiksuojamas pagal AC formatą
        /// </summary>
        public DorlaniaWaterCoil CoolerOutputCoil { get; private set; }

        /// <summary>
        /// Konstruktorius pasiduodant įvesties ritinį šildytuvui in ir vėsintuvui.
        /// </summary>
        /// <param name="hc">Įvestinis ritinys šildytuvui</param>
        /// <param name="cc">Įvestinis ritinys vėsintuvui</param>
        public DorlaniaChangeOverCoil(DorlaniaWaterCoil hc, DorlaniaWaterCoil cc)
        {
            _heaterInputCoil = hc;
            _coolerInputCoil = cc;

            // The ratio comes from the fraction that matches how the glycol type is given: volume
            // types use GlycolVolumeFraction, mass types use GlycolMassFraction, and any other
            // type gives 0. Every rebuild multiplies it by 100, so a fraction of 0.3 is passed as
            // 30.
            if (hc.GlycolTypeExtended == (int)Glycol.TabulatedVolume || hc.GlycolTypeExtended == (int)Glycol.CalculatedVolume) hcGlycolRatio = hc.GlycolVolumeFraction;
            else if (hc.GlycolTypeExtended == (int)Glycol.TabulatedMass || hc.GlycolTypeExtended == (int)Glycol.CalculatedMass) hcGlycolRatio = hc.GlycolMassFraction;
            else hcGlycolRatio = 0.0;

            // The cooler gets the same choice. Its ratio is used only when a cooler coil is
            // rebuilt, and hcGlycolRatio only when a heater coil is rebuilt.
            if (cc.GlycolTypeExtended == (int)Glycol.TabulatedVolume || cc.GlycolTypeExtended == (int)Glycol.CalculatedVolume) ccGlycolRatio = cc.GlycolVolumeFraction;
            else if (cc.GlycolTypeExtended == (int)Glycol.TabulatedMass || cc.GlycolTypeExtended == (int)Glycol.CalculatedMass) ccGlycolRatio = cc.GlycolMassFraction;
            else ccGlycolRatio = 0.0;
        }

        /// <summary>
        /// Uždedama funkcija atlikianti vamzdelių ir kontūrų palyginimą pereinamajame vėsintuve
        /// </summary>
        public void Calculation()
        {
            // Each input coil is computed before anything is compared. The size comparison and the
            // capacity and pressure-drop targets below are read from the inputs only after this
            // step.
            _heaterInputCoil.Calculation(_heaterInputCoil);
            // A nonzero ErrorCode ends matching. Both outputs are set to the inputs, the cooler is
            // not computed, and the caller finds the error on HeaterOutputCoil.
            if (_heaterInputCoil.ErrorCode != 0)
            {
                HeaterOutputCoil = _heaterInputCoil;
                CoolerOutputCoil = _coolerInputCoil;
                return;
            }
            // This point is reached only when the heater succeeded. A cooler error also returns
            // with the inputs set as the outputs.
            _coolerInputCoil.Calculation(_coolerInputCoil);
            if (_coolerInputCoil.ErrorCode != 0)
            {
                HeaterOutputCoil = _heaterInputCoil;
                CoolerOutputCoil = _coolerInputCoil;
                return;
            }

            // When all three sizes are equal, the inputs already match. They become the outputs,
            // and the return skips the capacity and pressure-drop loop below.
            if (_coolerInputCoil.RowsNumber == _heaterInputCoil.RowsNumber && _coolerInputCoil.CircuitsNumber == _heaterInputCoil.CircuitsNumber && _coolerInputCoil.ConnectionSize == _heaterInputCoil.ConnectionSize)
            {
                CoolerOutputCoil = _coolerInputCoil;
                HeaterOutputCoil = _heaterInputCoil;
                return;
            }
            else if (_coolerInputCoil.RowsNumber == _heaterInputCoil.RowsNumber && _coolerInputCoil.CircuitsNumber != _heaterInputCoil.CircuitsNumber && _coolerInputCoil.ConnectionSize == _heaterInputCoil.ConnectionSize)
            {
                // Rows and connection are equal and only circuits differ, so the coil with more
                // circuits is kept. For example, cooler 8 and heater 6 keeps the cooler and
                // rebuilds the heater with 8 circuits.
                if (_coolerInputCoil.CircuitsNumber > _heaterInputCoil.CircuitsNumber) CoolerFiksuojam();
                else HeaterFiksuojam();
            }
            else if (_coolerInputCoil.RowsNumber == _heaterInputCoil.RowsNumber && _coolerInputCoil.CircuitsNumber == _heaterInputCoil.CircuitsNumber && _coolerInputCoil.ConnectionSize != _heaterInputCoil.ConnectionSize)
            {

                // The same rule applies by connection size: the coil with the larger connection is
                // kept and the other is rebuilt on it.
                if (_coolerInputCoil.ConnectionSize > _heaterInputCoil.ConnectionSize) CoolerFiksuojam();
                else HeaterFiksuojam();
            }
            else if (_coolerInputCoil.RowsNumber == _heaterInputCoil.RowsNumber && _coolerInputCoil.CircuitsNumber != _heaterInputCoil.CircuitsNumber && _coolerInputCoil.ConnectionSize != _heaterInputCoil.ConnectionSize)
            {
                // Rows are equal but circuits and connection both differ. KonturaiPajungimai
                // checks whether one coil is larger in both or whether the two must be merged.
                KonturaiPajungimai();
            }
            else if (_coolerInputCoil.RowsNumber > _heaterInputCoil.RowsNumber && _coolerInputCoil.CircuitsNumber > _heaterInputCoil.CircuitsNumber && _coolerInputCoil.ConnectionSize > _heaterInputCoil.ConnectionSize)
            {
                // From here on the row counts differ. The cooler is kept whole only when it is
                // strictly larger in rows, circuits and connection.
                CoolerFiksuojam();
            }
            else if (_coolerInputCoil.RowsNumber < _heaterInputCoil.RowsNumber && _coolerInputCoil.CircuitsNumber < _heaterInputCoil.CircuitsNumber && _coolerInputCoil.ConnectionSize < _heaterInputCoil.ConnectionSize)
            {
                // The mirror case keeps the heater only when it is strictly larger in all three
                // sizes.
                HeaterFiksuojam();
            }
            else
            {
                // Every other combination goes to MixedFiksuojam. This includes more cooler rows
                // with fewer cooler circuits, and different rows with another size equal.
                MixedFiksuojam();
            }

            // Both flags start false when the heater input's AirOutParameterType is Temperatures,
            // because each initial check requires a different type. The rechecks inside the loop
            // do not test the type.
            bool capacity = false, pd = false;
            // Capacity holds only when each output's MaxCapacityByTemperatures reaches its own
            // input's totalCapacity, for heater and cooler alike.
            if (_heaterInputCoil.AirOutParameterType != (int)CalculationTypes.Temperatures && HeaterOutputCoil.MaxCapacityByTemperatures >= _heaterInputCoil.totalCapacity && CoolerOutputCoil.MaxCapacityByTemperatures >= _coolerInputCoil.totalCapacity)
            {
                capacity = true;
            }
            // Pressure drop holds only when each output's TotalCoilPd is at most its own input's
            // PreferredHydraulicPd.
            if (_heaterInputCoil.AirOutParameterType != (int)CalculationTypes.Temperatures &&
                HeaterOutputCoil.TotalCoilPd <= _heaterInputCoil.PreferredHydraulicPd && CoolerOutputCoil.TotalCoilPd <= _coolerInputCoil.PreferredHydraulicPd)
            {
                pd = true;
            }
            // Capacity is handled first by adding rows, and the capacity branch ends with
            // continue. Circuits are raised for pressure drop only after capacity holds.
            while (!capacity || !pd)
            {
                if (!capacity)
                {
                    // Twelve heater rows is the stop: the heater output gets
                    // UnachievableParameters and the method returns with the current outputs. Only
                    // the heater output's row count is tested.
                    if (HeaterOutputCoil.RowsNumber == 12)
                    {
                        HeaterOutputCoil.ErrorCode = (int)ErrorCodes.UnachievableParameters;
                        return;
                    }
                    // The next row count: the first allowed count above the current one.
                    int calculatedRowNumber = CommonCoilCalculation.getCalculatedRowNumber(HeaterOutputCoil.RowsNumber + 1);
                    // Zero marks that no circuit option has been found.
                    int calculatedCircuits = 0;
                    // Options depend on the new row count and on FinnedHeight divided by 30 in
                    // integer arithmetic, so a height of 610 passes 20.
                    int[] intCircuits = CommonCoilCalculation.hydraulicCircuits(calculatedRowNumber, HeaterOutputCoil.FinnedHeight / 30);
                    // Scanning from the end picks the highest-index entry that is at least the
                    // current circuit count, so circuits may stay the same. With options {4, 8,
                    // 16} and 8 circuits it takes 16.
                    for (int i = intCircuits.Length - 1; i >= 0; i--)
                    {
                        if (intCircuits[i] >= HeaterOutputCoil.CircuitsNumber)
                        {
                            calculatedCircuits = intCircuits[i];
                            break;
                        }
                    }
                    // If no option reaches the current count, the method returns with the outputs
                    // from the last step and sets no error code.
                    if (calculatedCircuits == 0)
                    {
                        capacity = false;
                        return;
                    }
                    // The heater is rebuilt from its current output's parameters, with only rows
                    // and circuits replaced.
                    DorlaniaProductNomenclature hr = new DorlaniaProductNomenclature(HeaterOutputCoil.FinnedHeight, HeaterOutputCoil.FinnedLength, HeaterOutputCoil.FinPitch,
                        HeaterOutputCoil.AirVolumeFlowRate, HeaterOutputCoil.AirInT, HeaterOutputCoil.AirInRh, HeaterOutputCoil.AirOutParameterValue, HeaterOutputCoil.AirOutParameterType, HeaterOutputCoil.WaterInT,
                        HeaterOutputCoil.FluidOutParameterValue, HeaterOutputCoil.FluidOutParameterType, calculatedCircuits, calculatedRowNumber,
                        HeaterOutputCoil.ConnectionSize, HeaterOutputCoil.GeometryType, HeaterOutputCoil.CoilType, HeaterOutputCoil.TopBottomFlange, HeaterOutputCoil.ConnectionLength, HeaterOutputCoil.FreezingSensor, HeaterOutputCoil.CasingDepthTotal,
                        HeaterOutputCoil.FlowMode, HeaterOutputCoil.GlycolTypeExtended, hcGlycolRatio * 100.0, HeaterOutputCoil.RFo, HeaterOutputCoil.RFin, HeaterOutputCoil.RFi, HeaterOutputCoil.TypedReserve,
                        HeaterOutputCoil.ReserveType, HeaterOutputCoil.AtmPressure, HeaterOutputCoil.InspectionSide, HeaterOutputCoil.FoilType);
                    // HeaterOutputCoil now holds the new coil, so the next pass starts from it.
                    HeaterOutputCoil = hr.ac;
                    // The cooler gets the same rows and circuits, taken from the heater's options,
                    // so the two coils stay equal in these sizes.
                    DorlaniaProductNomenclature cr = new DorlaniaProductNomenclature(CoolerOutputCoil.FinnedHeight, CoolerOutputCoil.FinnedLength, CoolerOutputCoil.FinPitch,
                        CoolerOutputCoil.AirVolumeFlowRate, CoolerOutputCoil.AirInT, CoolerOutputCoil.AirInRh, CoolerOutputCoil.AirOutParameterValue, CoolerOutputCoil.AirOutParameterType, CoolerOutputCoil.WaterInT,
                        CoolerOutputCoil.FluidOutParameterValue, CoolerOutputCoil.FluidOutParameterType, calculatedCircuits, calculatedRowNumber,
                        CoolerOutputCoil.ConnectionSize, CoolerOutputCoil.GeometryType, CoolerOutputCoil.CoilType, CoolerOutputCoil.TopBottomFlange, CoolerOutputCoil.ConnectionLength, CoolerOutputCoil.FreezingSensor, CoolerOutputCoil.CasingDepthTotal,
                        CoolerOutputCoil.FlowMode, CoolerOutputCoil.GlycolTypeExtended, ccGlycolRatio * 100.0, CoolerOutputCoil.RFo, CoolerOutputCoil.RFin, CoolerOutputCoil.RFi, CoolerOutputCoil.TypedReserve,
                        CoolerOutputCoil.ReserveType, CoolerOutputCoil.AtmPressure, CoolerOutputCoil.InspectionSide, CoolerOutputCoil.FoilType);
                    CoolerOutputCoil = cr.ac;
                    // Only capacity is rechecked after adding rows.
                    if (HeaterOutputCoil.MaxCapacityByTemperatures >= _heaterInputCoil.totalCapacity && CoolerOutputCoil.MaxCapacityByTemperatures >= _coolerInputCoil.totalCapacity)
                    {
                        capacity = true;
                    }
                    continue;
                }
                if (!pd)
                {
                    int calculatedCircuits = 0;
                    // The pressure-drop step keeps the row count and looks only for more circuits,
                    // using options for the heater output's current rows.
                    int[] intCircuits = CommonCoilCalculation.hydraulicCircuits(HeaterOutputCoil.RowsNumber, HeaterOutputCoil.FinnedHeight / 30);
                    for (int i = intCircuits.Length - 1; i >= 0; i--)
                    {
                        // Here the entry must be strictly above the current count, so each
                        // successful pass changes the circuits. With {4, 8, 16} and 8 it takes 16;
                        // with {4, 8} and 8 nothing is found.
                        if (intCircuits[i] > HeaterOutputCoil.CircuitsNumber)
                        {
                            calculatedCircuits = intCircuits[i];
                            break;
                        }
                    }
                    // If no larger option exists, the method returns with the last outputs, no
                    // error code set, and pd still false.
                    if (calculatedCircuits == 0)
                    {
                        capacity = false;
                        return;
                    }
                    // Both coils are rebuilt with the new circuit count and their current rows.
                    // Capacity is not rechecked after this step.
                    DorlaniaProductNomenclature hr = new DorlaniaProductNomenclature(HeaterOutputCoil.FinnedHeight, HeaterOutputCoil.FinnedLength, HeaterOutputCoil.FinPitch,
                        HeaterOutputCoil.AirVolumeFlowRate, HeaterOutputCoil.AirInT, HeaterOutputCoil.AirInRh, HeaterOutputCoil.AirOutParameterValue, HeaterOutputCoil.AirOutParameterType, HeaterOutputCoil.WaterInT,
                        HeaterOutputCoil.FluidOutParameterValue, HeaterOutputCoil.FluidOutParameterType, calculatedCircuits, HeaterOutputCoil.RowsNumber,
                        HeaterOutputCoil.ConnectionSize, HeaterOutputCoil.GeometryType, HeaterOutputCoil.CoilType, HeaterOutputCoil.TopBottomFlange, HeaterOutputCoil.ConnectionLength, HeaterOutputCoil.FreezingSensor, HeaterOutputCoil.CasingDepthTotal,
                        HeaterOutputCoil.FlowMode, HeaterOutputCoil.GlycolTypeExtended, hcGlycolRatio * 100.0, HeaterOutputCoil.RFo, HeaterOutputCoil.RFin, HeaterOutputCoil.RFi, HeaterOutputCoil.TypedReserve,
                        HeaterOutputCoil.ReserveType, HeaterOutputCoil.AtmPressure, HeaterOutputCoil.InspectionSide, HeaterOutputCoil.FoilType);
                    HeaterOutputCoil = hr.ac;
                    DorlaniaProductNomenclature cr = new DorlaniaProductNomenclature(CoolerOutputCoil.FinnedHeight, CoolerOutputCoil.FinnedLength, CoolerOutputCoil.FinPitch,
                        CoolerOutputCoil.AirVolumeFlowRate, CoolerOutputCoil.AirInT, CoolerOutputCoil.AirInRh, CoolerOutputCoil.AirOutParameterValue, CoolerOutputCoil.AirOutParameterType, CoolerOutputCoil.WaterInT,
                        CoolerOutputCoil.FluidOutParameterValue, CoolerOutputCoil.FluidOutParameterType, calculatedCircuits, CoolerOutputCoil.RowsNumber,
                        CoolerOutputCoil.ConnectionSize, CoolerOutputCoil.GeometryType, CoolerOutputCoil.CoilType, CoolerOutputCoil.TopBottomFlange, CoolerOutputCoil.ConnectionLength, CoolerOutputCoil.FreezingSensor, CoolerOutputCoil.CasingDepthTotal,
                        CoolerOutputCoil.FlowMode, CoolerOutputCoil.GlycolTypeExtended, ccGlycolRatio * 100.0, CoolerOutputCoil.RFo, CoolerOutputCoil.RFin, CoolerOutputCoil.RFi, CoolerOutputCoil.TypedReserve,
                        CoolerOutputCoil.ReserveType, CoolerOutputCoil.AtmPressure, CoolerOutputCoil.InspectionSide, CoolerOutputCoil.FoilType);
                    CoolerOutputCoil = cr.ac;
                    // The loop ends only when both coils are within their preferred pressure drop,
                    // and capacity has already held.
                    if (HeaterOutputCoil.TotalCoilPd <= _heaterInputCoil.PreferredHydraulicPd && CoolerOutputCoil.TotalCoilPd <= _coolerInputCoil.PreferredHydraulicPd) pd = true;
                }
            }
        }
        /// <summary>
        /// Suskaičiuoja naują šildytuvą, tokį kad juudu būtų identiški
        /// </summary>
        private void CoolerFiksuojam()
        {
            // The cooler input is kept as the output. The heater is rebuilt on the cooler's
            // physical sizes: finned height and length, fin pitch, circuits, rows, connection
            // size, flange, connection length and casing depth. Its air and fluid data, geometry
            // and coil type, freezing sensor, flow mode, glycol, RFo, RFin, RFi, reserve,
            // pressure, inspection side and foil stay the heater's own.
            CoolerOutputCoil = _coolerInputCoil;
            DorlaniaProductNomenclature hr = new DorlaniaProductNomenclature(_coolerInputCoil.FinnedHeight, _coolerInputCoil.FinnedLength, _coolerInputCoil.FinPitch,
                _heaterInputCoil.AirVolumeFlowRate, _heaterInputCoil.AirInT, _heaterInputCoil.AirInRh, _heaterInputCoil.AirOutParameterValue, _heaterInputCoil.AirOutParameterType, _heaterInputCoil.WaterInT,
                _heaterInputCoil.FluidOutParameterValue, _heaterInputCoil.FluidOutParameterType, _coolerInputCoil.CircuitsNumber, _coolerInputCoil.RowsNumber,
                _coolerInputCoil.ConnectionSize, _heaterInputCoil.GeometryType, _heaterInputCoil.CoilType, _coolerInputCoil.TopBottomFlange, _coolerInputCoil.ConnectionLength, _heaterInputCoil.FreezingSensor, _coolerInputCoil.CasingDepthTotal,
                _heaterInputCoil.FlowMode, _heaterInputCoil.GlycolTypeExtended, hcGlycolRatio * 100.0, _heaterInputCoil.RFo, _heaterInputCoil.RFin, _heaterInputCoil.RFi, _heaterInputCoil.TypedReserve,
                _heaterInputCoil.ReserveType, _heaterInputCoil.AtmPressure, _heaterInputCoil.InspectionSide, _heaterInputCoil.FoilType);
            // Only the output is replaced. _heaterInputCoil is not reassigned, so its targets
            // still apply in the loop.
            HeaterOutputCoil = hr.ac;
        }
        /// <summary>
        /// Suskaičiuoja naują vėsintuvą, tokį kad juudu būtų identiški
        /// </summary>
        private void HeaterFiksuojam()
        {
            // This mirrors CoolerFiksuojam. The heater input is kept, and the cooler is rebuilt on
            // the heater's physical sizes with its own operating data and ccGlycolRatio.
            HeaterOutputCoil = _heaterInputCoil;
            DorlaniaProductNomenclature cr = new DorlaniaProductNomenclature(_heaterInputCoil.FinnedHeight, _heaterInputCoil.FinnedLength, _heaterInputCoil.FinPitch,
                _coolerInputCoil.AirVolumeFlowRate, _coolerInputCoil.AirInT, _coolerInputCoil.AirInRh, _coolerInputCoil.AirOutParameterValue, _coolerInputCoil.AirOutParameterType, _coolerInputCoil.WaterInT,
                _coolerInputCoil.FluidOutParameterValue, _coolerInputCoil.FluidOutParameterType, _heaterInputCoil.CircuitsNumber, _heaterInputCoil.RowsNumber,
                _heaterInputCoil.ConnectionSize, _coolerInputCoil.GeometryType, _coolerInputCoil.CoilType, _heaterInputCoil.TopBottomFlange, _heaterInputCoil.ConnectionLength, _coolerInputCoil.FreezingSensor, _heaterInputCoil.CasingDepthTotal,
                _coolerInputCoil.FlowMode, _coolerInputCoil.GlycolTypeExtended, ccGlycolRatio * 100.0, _coolerInputCoil.RFo, _coolerInputCoil.RFin, _coolerInputCoil.RFi, _coolerInputCoil.TypedReserve,
                _coolerInputCoil.ReserveType, _coolerInputCoil.AtmPressure, _coolerInputCoil.InspectionSide, _coolerInputCoil.FoilType);
            CoolerOutputCoil = cr.ac;
        }
        /// <summary>
        /// Sutvarko vamzdelių skaičių ir kontūrų skaičių pagal naujai apskaičiuojamus modelius
        /// ir tuomet palygina modelius, bei parenka didesnį skaičių
        /// </summary>
        private void KonturaiPajungimai()
        {
            // The heater has both the larger connection and more circuits, so it is kept and the
            // cooler is rebuilt on it.
            if (_heaterInputCoil.ConnectionSize > _coolerInputCoil.ConnectionSize && _heaterInputCoil.CircuitsNumber > _coolerInputCoil.CircuitsNumber)
            {
                HeaterFiksuojam();
                return;
            }
            // The cooler is larger in both, so it is kept and the heater is rebuilt on it.
            if (_heaterInputCoil.ConnectionSize < _coolerInputCoil.ConnectionSize && _heaterInputCoil.CircuitsNumber < _coolerInputCoil.CircuitsNumber)
            {
                CoolerFiksuojam();
                return;
            }


            // Otherwise one coil has the larger connection and the other has more circuits, with
            // rows equal. Both coils take the larger of each: heater 1.5 with 8 circuits and
            // cooler 2 with 6 gives connection 2 and 8 circuits.
            double connectionSize = Math.Max(_heaterInputCoil.ConnectionSize, _coolerInputCoil.ConnectionSize);
            int circuitsNumber = Math.Max(_heaterInputCoil.CircuitsNumber, _coolerInputCoil.CircuitsNumber);
            // Both coils use the shorter finned length. Each keeps its own finned height, rows and
            // casing depth.
            int finnedLength = Math.Min(_heaterInputCoil.FinnedLength, _coolerInputCoil.FinnedLength);
            // The cooler is rebuilt from its own operating data with the shared connection,
            // circuits and length.
            DorlaniaProductNomenclature cr = new DorlaniaProductNomenclature(_coolerInputCoil.FinnedHeight, finnedLength, _coolerInputCoil.FinPitch,
                _coolerInputCoil.AirVolumeFlowRate, _coolerInputCoil.AirInT, _coolerInputCoil.AirInRh, _coolerInputCoil.AirOutParameterValue, _coolerInputCoil.AirOutParameterType, _coolerInputCoil.WaterInT,
                _coolerInputCoil.FluidOutParameterValue, _coolerInputCoil.FluidOutParameterType, circuitsNumber, _coolerInputCoil.RowsNumber,
                connectionSize, _coolerInputCoil.GeometryType, _coolerInputCoil.CoilType, _coolerInputCoil.TopBottomFlange, _coolerInputCoil.ConnectionLength, _coolerInputCoil.FreezingSensor, _coolerInputCoil.CasingDepthTotal,
                _coolerInputCoil.FlowMode, _coolerInputCoil.GlycolTypeExtended, ccGlycolRatio * 100.0, _coolerInputCoil.RFo, _coolerInputCoil.RFin, _coolerInputCoil.RFi, _coolerInputCoil.TypedReserve,
                _coolerInputCoil.ReserveType, _coolerInputCoil.AtmPressure, _coolerInputCoil.InspectionSide, _coolerInputCoil.FoilType);
            CoolerOutputCoil = cr.ac;
            DorlaniaProductNomenclature hr = new DorlaniaProductNomenclature(_heaterInputCoil.FinnedHeight, finnedLength, _heaterInputCoil.FinPitch,
                _heaterInputCoil.AirVolumeFlowRate, _heaterInputCoil.AirInT, _heaterInputCoil.AirInRh, _heaterInputCoil.AirOutParameterValue, _heaterInputCoil.AirOutParameterType, _heaterInputCoil.WaterInT,
                _heaterInputCoil.FluidOutParameterValue, _heaterInputCoil.FluidOutParameterType, circuitsNumber, _heaterInputCoil.RowsNumber,
                connectionSize, _heaterInputCoil.GeometryType, _heaterInputCoil.CoilType, _heaterInputCoil.TopBottomFlange, _heaterInputCoil.ConnectionLength, _heaterInputCoil.FreezingSensor, _heaterInputCoil.CasingDepthTotal,
                _heaterInputCoil.FlowMode, _heaterInputCoil.GlycolTypeExtended, hcGlycolRatio * 100.0, _heaterInputCoil.RFo, _heaterInputCoil.RFin, _heaterInputCoil.RFi, _heaterInputCoil.TypedReserve,
                _heaterInputCoil.ReserveType, _heaterInputCoil.AtmPressure, _heaterInputCoil.InspectionSide, _heaterInputCoil.FoilType);
            HeaterOutputCoil = hr.ac;
        }
        /// <summary>
        /// Sutvarko vamzdelių skaičių ir kontūrų skaičių pagal naujai apskaičiuojamus modelius
        /// ir tuomet palygina modelius, bei parenka didesnį skaičių
        /// </summary>
        private void MixedFiksuojam()
        {
            // The combined coil takes the larger connection, rows and casing depth and the smaller
            // finned length and height. For example, rows 4 and 6 give 6, and heights 610 and 650
            // give 610.
            double connectionSize = Math.Max(_heaterInputCoil.ConnectionSize, _coolerInputCoil.ConnectionSize);
            int rowsNumber = Math.Max(_heaterInputCoil.RowsNumber, _coolerInputCoil.RowsNumber);
            int finnedLength = Math.Min(_heaterInputCoil.FinnedLength, _coolerInputCoil.FinnedLength);
            int finnedHeight = Math.Min(_heaterInputCoil.FinnedHeight, _coolerInputCoil.FinnedHeight);
            int casingDepthTotal = Math.Max(_heaterInputCoil.CasingDepthTotal, _coolerInputCoil.CasingDepthTotal);
            // Circuit options come from the combined rows and the combined height divided by 30 in
            // integer arithmetic.
            int[] intCircuits = CommonCoilCalculation.hydraulicCircuits(rowsNumber, finnedHeight / 30);
            int calculatedCircuits = 0;
            // The smallest option at least as large as either coil's circuit count is taken, and
            // otherwise the largest option. With circuits 6 and 10, options {4, 8, 12, 16} give 12
            // and options {4, 8} give 8. An empty options array makes Max throw
            // InvalidOperationException.
            if (intCircuits.Where(c => (c >= Math.Max(_heaterInputCoil.CircuitsNumber, _coolerInputCoil.CircuitsNumber))).Count() > 0)
                calculatedCircuits = intCircuits.Where(c => (c >= Math.Max(_heaterInputCoil.CircuitsNumber, _coolerInputCoil.CircuitsNumber))).Min();
            else calculatedCircuits = intCircuits.Max();
            // Both coils are built with the same combined sizes and circuits. Each keeps its own
            // operating data and glycol ratio.
            DorlaniaProductNomenclature cr = new DorlaniaProductNomenclature(finnedHeight, finnedLength, _coolerInputCoil.FinPitch,
                _coolerInputCoil.AirVolumeFlowRate, _coolerInputCoil.AirInT, _coolerInputCoil.AirInRh, _coolerInputCoil.AirOutParameterValue, _coolerInputCoil.AirOutParameterType, _coolerInputCoil.WaterInT,
                _coolerInputCoil.FluidOutParameterValue, _coolerInputCoil.FluidOutParameterType, calculatedCircuits, rowsNumber,
                connectionSize, _coolerInputCoil.GeometryType, _coolerInputCoil.CoilType, _coolerInputCoil.TopBottomFlange, _coolerInputCoil.ConnectionLength, _coolerInputCoil.FreezingSensor, casingDepthTotal,
                _coolerInputCoil.FlowMode, _coolerInputCoil.GlycolTypeExtended, ccGlycolRatio * 100.0, _coolerInputCoil.RFo, _coolerInputCoil.RFin, _coolerInputCoil.RFi, _coolerInputCoil.TypedReserve,
                _coolerInputCoil.ReserveType, _coolerInputCoil.AtmPressure, _coolerInputCoil.InspectionSide, _coolerInputCoil.FoilType);
            CoolerOutputCoil = cr.ac;
            DorlaniaProductNomenclature hr = new DorlaniaProductNomenclature(finnedHeight, finnedLength, _heaterInputCoil.FinPitch,
                _heaterInputCoil.AirVolumeFlowRate, _heaterInputCoil.AirInT, _heaterInputCoil.AirInRh, _heaterInputCoil.AirOutParameterValue, _heaterInputCoil.AirOutParameterType, _heaterInputCoil.WaterInT,
                _heaterInputCoil.FluidOutParameterValue, _heaterInputCoil.FluidOutParameterType, calculatedCircuits, rowsNumber,
                connectionSize, _heaterInputCoil.GeometryType, _heaterInputCoil.CoilType, _heaterInputCoil.TopBottomFlange, _heaterInputCoil.ConnectionLength, _heaterInputCoil.FreezingSensor, casingDepthTotal,
                _heaterInputCoil.FlowMode, _heaterInputCoil.GlycolTypeExtended, hcGlycolRatio * 100.0, _heaterInputCoil.RFo, _heaterInputCoil.RFin, _heaterInputCoil.RFi, _heaterInputCoil.TypedReserve,
                _heaterInputCoil.ReserveType, _heaterInputCoil.AtmPressure, _heaterInputCoil.InspectionSide, _heaterInputCoil.FoilType);
            HeaterOutputCoil = hr.ac;
        }
    }
}

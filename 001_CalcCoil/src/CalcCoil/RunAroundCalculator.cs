/*
 * Sizes two finned coils joined by one fluid loop, one in supply air and one in exhaust air, so
 * that heat moves between the two air streams. The constructor builds both coils and branches on
 * airOutParameterType: mode 2 calls rowsNumber once at the typed row counts. Modes 0, 1 and 3 go
 * through rowsSearch, which tries row counts 1 to 12 on both coils with rowsNumber, and then
 * through loopSizing, which sizes fresh coils around the kept pair's loop temperatures. rowsNumber
 * iterates the loop temperatures, the flow and the exhaust air outlet until they settle, then
 * rebuilds each coil with its own Calculation. Error 229 (infinite fluid viscosity) comes from
 * rowsNumber, and 228 (fluid crossing the air inlet temperature) from loopSizing.
 */
using System;
using System.Linq;

namespace CalcCoil
{
    /// <summary>
    /// Sizes a supply-air coil and an exhaust-air coil that share one fluid loop. Every
    /// airOutParameterType balances the loop in rowsNumber: type 2 at the typed row counts, types
    /// 0, 1 and 3 over a search of the row count.
    /// </summary>
    public class RunAroundCalculator
    {
        #region Properties

        /// <summary>
        /// The pair the selected mode returns; with an airOutParameterType outside 0 to 3 they
        /// stay the coils built before the calculation.
        /// </summary>
        public DorlaniaWaterCoil supplyCoil { get; private set; }
        public DorlaniaWaterCoil exhaustCoil { get; private set; }

        #endregion

        /// <summary>
        /// Parameters ending in Supply or Exhaust go to one coil each. heightType, lengthType,
        /// finPitchType, the glycol settings, the fouling resistances, atmPressure and connectSize
        /// are shared by both coils, and so is fluidOutParameterValueSupply.
        /// </summary>
        public RunAroundCalculator(
            int typedHeightSupply, int typedHeightExhaust, int heightType, int typedLengthSupply, int typedLengthExhaust, int lengthType,
            double finPitchSupply, double finPitchExhaust, int finPitchType, double airVolumeFlowRateSupply, double airVolumeFlowRateExhaust,
            double tAirInSupply, double tAirInExhaust, double rhAirInSupply, double rhAirInExhaust,
            double airOutParameterValueSupply, double airOutParameterValueExhaust, int airOutParameterType, double tWaterInSupply, int tWaterInSupplyType,
            double fluidOutParameterValueSupply, int fluidOutParameterType, double prefHydrPdSupply, double prefHydrPdExhaust, int circuitsNumberSupply,
            int circuitsNumberExhaust, double connectSize, int geomTypeSupply = 0, int geomTypeExhaust = 0, int topbottomFlangeSupply = 40, int topbottomFlangeExhaust = 40,
            int prefCasingDepthSupply = 0, int prefCasingDepthExhaust = 0, int flowModeSupply = 0, int flowModeExhaust = 0, int glycolType = 0,
            double glycolRatio = 0, double rFo = 0.0, double rFin = 0.0, double rFi = 0.0, int atmPressure = 101325, int inspSideSupply = 0,
            int inspSideExhaust = 0, int foilTypeSupply = 0, int foilTypeExhaust = 0)
        {
            // Every mode builds both coils as rows mode does; in modes 0, 1 and 3 the air-outlet
            // value is no row count, and their search sets the rows. Type 0 starts the loop at
            // 10 °C. The balance then recomputes the loop temperature unless tWaterInSupplyType is 1.
            tWaterInSupply = tWaterInSupplyType == 0 ? 10.0 : tWaterInSupply;
            // The 2 after airOutParameterValueSupply is the rows type, so that value arrives as a
            // row count. 0 and 150 sit in the CoilType and ConnectionLength positions, which
            // loopSizing and rowsNumber later copy from these coils.
            supplyCoil = new DorlaniaWaterCoil(
                typedHeightSupply, heightType, typedLengthSupply, lengthType, finPitchSupply, finPitchType, airVolumeFlowRateSupply, tAirInSupply,
                rhAirInSupply, airOutParameterValueSupply, 2, tWaterInSupply, fluidOutParameterValueSupply, fluidOutParameterType,
                prefHydrPdSupply, circuitsNumberSupply, connectSize, geomTypeSupply, 0, topbottomFlangeSupply, 150, false, prefCasingDepthSupply, flowModeSupply,
                glycolType, glycolRatio, rFo, rFin, rFi, 0, 0, atmPressure, inspSideSupply, foilTypeSupply);

            // With a fixed loop flow, the typed value is stored on the coil, because rowsNumber
            // and loopSizing read the fixed flow back from sc.WaterFlowRate. Type 0 stores 0.
            supplyCoil.WaterFlowRate = fluidOutParameterType == 0 ? 0.0 : fluidOutParameterValueSupply;
            // The exhaust coil starts with a loop inlet 5 K below the supply's, for example 5 °C
            // with the 10 °C default. In modes 0 to 3 the balance later rebuilds it with the
            // supply coil's loop outlet as its inlet.
            exhaustCoil = new DorlaniaWaterCoil(
                typedHeightExhaust, heightType, typedLengthExhaust, lengthType, finPitchExhaust, finPitchType, airVolumeFlowRateExhaust, tAirInExhaust,
                rhAirInExhaust, airOutParameterValueExhaust, 2, tWaterInSupply-5, fluidOutParameterValueSupply, fluidOutParameterType,
                prefHydrPdExhaust, circuitsNumberExhaust, connectSize, geomTypeExhaust, 0, topbottomFlangeExhaust, 150, false, prefCasingDepthExhaust, flowModeExhaust,
                glycolType, glycolRatio, rFo, rFin, rFi, 0, 0, atmPressure, inspSideExhaust, foilTypeExhaust);

            // Both coils carry the same loop, so the exhaust coil gets the same fixed flow as the
            // supply coil.
            exhaustCoil.WaterFlowRate = fluidOutParameterType == 0 ? 0.0 : fluidOutParameterValueSupply;

            // tWaterInSupplyType 1 fixes the loop inlet temperature, and fluidOutParameterType 1
            // fixes the loop flow. Modes 0 and 1 take the supply coil's air-outlet value as their
            // target. The returned pair replaces both coils.
            DorlaniaWaterCoil[] rowCalcResults;
            switch (airOutParameterType)
            {
                case 0:
                    rowCalcResults = minEfficiency(supplyCoil, exhaustCoil, airOutParameterValueSupply, tWaterInSupplyType == 1, fluidOutParameterType == 1, glycolType, glycolRatio);
                    break;
                case 1:
                    rowCalcResults = coilCapacity(supplyCoil, exhaustCoil, airOutParameterValueSupply, tWaterInSupplyType == 1, fluidOutParameterType == 1, glycolType, glycolRatio);
                    break;
                case 2:
                    // The row counts come from airOutParameterValueSupply and
                    // airOutParameterValueExhaust, which both constructors received with type 2
                    // and which rowsNumber reads as RowsNumber.
                    rowCalcResults = rowsNumber(supplyCoil, exhaustCoil, tWaterInSupplyType == 1, fluidOutParameterType == 1, glycolType, glycolRatio);
                    break;
                case 3:
                    // Here fluidOutParameterValueSupply is the loop temperature leaving the supply
                    // coil, whatever fluidOutParameterType says.
                    rowCalcResults = optimalSelection(supplyCoil, exhaustCoil, fluidOutParameterValueSupply, glycolType, glycolRatio);
                    break;
                default:
                    return;
            }
            // In every pair the modes return, index 0 is the supply coil and index 1 the exhaust
            // coil.
            supplyCoil = rowCalcResults[0];
            exhaustCoil = rowCalcResults[1];
        }

        /// <summary>
        /// Air outlet temperature mode: the supply air must reach tAirOut.
        /// </summary>
        private static DorlaniaWaterCoil[] minEfficiency(DorlaniaWaterCoil sc, DorlaniaWaterCoil ec, double tAirOut, bool ivestaVandenInT, bool ivestasVandensSrautas,
            int fluidType, double glycolRatio)
        {
            // The search stops once the balanced supply coil moves the air at least as far from
            // its inlet temperature as the target does. Example: air enters at −10 °C with a 15 °C
            // target, so the test is |AirOutT + 10| ≥ 25. An outlet of 16 °C passes and 14 °C
            // fails. The absolute values let one test serve both heating and cooling.
            DorlaniaWaterCoil[] balanced = rowsSearch(sc, ec, ivestaVandenInT, fluidType, glycolRatio,
                c => Math.Abs(c.AirOutT - c.AirInT) >= Math.Abs(tAirOut - c.AirInT));
            // The kept pair's supply loop outlet becomes the fluid outlet for the sized supply
            // coil. loopSizing therefore keeps the balanced loop temperatures and sizes the coils
            // for the exact air target, not for the row count where the search stopped.
            return loopSizing(sc, ec, balanced, tAirOut, 0, balanced[0].WaterOutT, ivestasVandensSrautas, fluidType, glycolRatio);
        }

        /// <summary>
        /// Capacity mode: the supply coil must carry capacity kW.
        /// </summary>
        private static DorlaniaWaterCoil[] coilCapacity(DorlaniaWaterCoil sc, DorlaniaWaterCoil ec, double capacity, bool ivestaVandenInT, bool ivestasVandensSrautas,
            int fluidType, double glycolRatio)
        {
            // Example: capacity is 30 and the balanced supply capacities are 18, 26 and 33 at 1, 2
            // and 3 rows. The search keeps the 3-row pair, provided neither coil there has an
            // error.
            DorlaniaWaterCoil[] balanced = rowsSearch(sc, ec, ivestaVandenInT, fluidType, glycolRatio,
                c => c.totalCapacity >= capacity);
            // As in minEfficiency, the kept pair's loop temperatures carry over, and the supply
            // coil is then sized for exactly capacity.
            return loopSizing(sc, ec, balanced, capacity, 1, balanced[0].WaterOutT, ivestasVandensSrautas, fluidType, glycolRatio);
        }

        /// <summary>
        /// Runs rows mode with 1, 2, ... 12 rows on both coils and returns the first balanced pair
        /// without errors whose supply coil meets reached, or else the 12-row pair. The loop flow
        /// is always left free here: with a fixed flow the coil's rows calculation does not settle
        /// at 11 and 12 rows.
        /// </summary>
        private static DorlaniaWaterCoil[] rowsSearch(DorlaniaWaterCoil sc, DorlaniaWaterCoil ec, bool ivestaVandenInT,
            int fluidType, double glycolRatio, Func<DorlaniaWaterCoil, bool> reached)
        {
            // balanced holds the last pair tried. If no try breaks the loop, the 12-row pair is
            // returned, errors included.
            DorlaniaWaterCoil[] balanced = null;
            for (int rows = 1; rows <= 12; rows++)
            {
                // Both coils get the same count on each try. The count is written onto the
                // caller's coils, which rowsNumber reads, so after the search those coils hold the
                // last count tried.
                sc.RowsNumber = rows;
                ec.RowsNumber = rows;
                // ivestaVandenInT still passes through, so a fixed loop inlet temperature holds on
                // every try.
                balanced = rowsNumber(sc, ec, ivestaVandenInT, false, fluidType, glycolRatio);
                // Both error codes must be 0 before reached is asked, so a pair with an error
                // cannot end the search. A 229 from rowsNumber comes back on the caller's own coil
                // objects.
                if (balanced[0].ErrorCode == 0 && balanced[1].ErrorCode == 0 && reached(balanced[0])) break;
            }
            return balanced;
        }

        /// <summary>
        /// Sizes both coils on the loop of the balanced pair, as the water coil calculation sizes
        /// one coil: rows and circuits are its own choice within the preferred pressure drops. The
        /// supply coil is sized for target (targetType 0 air outlet temperature, 1 capacity) with
        /// the fluid running from the balanced loop temperature to twOut, or at the fixed loop flow.
        /// The exhaust coil then carries the supply's capacity, its fluid running back from the
        /// supply outlet to the supply inlet. A balanced pair with an error is returned as it is.
        /// </summary>
        private static DorlaniaWaterCoil[] loopSizing(DorlaniaWaterCoil sc, DorlaniaWaterCoil ec, DorlaniaWaterCoil[] balanced, double target, int targetType,
            double twOut, bool ivestasVandensSrautas, int fluidType, double glycolRatio)
        {
            // An error from the balance passes through untouched, so the caller sees its code
            // rather than coils sized on that pair's loop temperatures.
            if (balanced[0].ErrorCode != 0 || balanced[1].ErrorCode != 0) return balanced;
            // The coil constructor stored the preferred pressure drop raised by 15 %; dividing by
            // 1.15 hands back the typed value.
            DorlaniaWaterCoil s = new DorlaniaWaterCoil(sc.TypedHeight, sc.HeightType, sc.TypedLength, sc.LengthType, sc.FinPitch, sc.FinPitchType, sc.AirVolumeFlowRate, sc.AirInT,
                sc.AirInRh, target, targetType, balanced[0].WaterInT, ivestasVandensSrautas ? sc.WaterFlowRate : twOut, ivestasVandensSrautas ? 1 : 0, sc.PreferredHydraulicPd / 1.15,
                sc.CircuitsNumber, sc.ConnectionSize, sc.GeometryType, sc.CoilType, sc.TopBottomFlange, sc.ConnectionLength, false, sc.PreferredCasingDepth, sc.FlowMode, fluidType,
                glycolRatio, sc.RFo, sc.RFin, sc.RFi, 0.0, 0, sc.AtmPressure, sc.InspectionSide, sc.FoilType);
            // The supply coil must be calculated first, because its WaterOutT and totalCapacity
            // feed the exhaust coil below.
            s.Calculation(s);
            // The exhaust coil gets the supply's totalCapacity with type 1 and the loop reversed:
            // its inlet is s.WaterOutT and, with a free flow, its outlet is s.WaterInT. With a
            // fixed flow it takes sc.WaterFlowRate, the same flow as the supply coil.
            DorlaniaWaterCoil e = new DorlaniaWaterCoil(ec.TypedHeight, ec.HeightType, ec.TypedLength, ec.LengthType, ec.FinPitch, ec.FinPitchType, ec.AirVolumeFlowRate, ec.AirInT,
                ec.AirInRh, s.totalCapacity, 1, s.WaterOutT, ivestasVandensSrautas ? sc.WaterFlowRate : s.WaterInT, ivestasVandensSrautas ? 1 : 0, ec.PreferredHydraulicPd / 1.15,
                ec.CircuitsNumber, ec.ConnectionSize, ec.GeometryType, ec.CoilType, ec.TopBottomFlange, ec.ConnectionLength, false, ec.PreferredCasingDepth, ec.FlowMode, fluidType,
                glycolRatio, ec.RFo, ec.RFin, ec.RFi, 0.0, 0, ec.AtmPressure, ec.InspectionSide, ec.FoilType);
            // The check below multiplies the two fluid-to-air-inlet differences. Example: AirInT
            // −10 °C, WaterInT 5 °C and WaterOutT −12 °C give (−2)·15 = −30, which is at most 0,
            // so the coil gets 228. An existing error code is left as it is.
            e.Calculation(e);
            // The coil calculation does not notice a fluid that leaves beyond the air inlet
            // temperature (a fixed flow too small for the duty); no row count carries such a duty.
            foreach (DorlaniaWaterCoil k in new[] { s, e })
                if (k.ErrorCode == 0 && (k.WaterOutT - k.AirInT) * (k.WaterInT - k.AirInT) <= 0) k.ErrorCode = 228;
            // Both returned coils are new objects; sc, ec and the balanced pair are left as they
            // were.
            return new[] { s, e };
        }

        /// <summary>
        /// Balances the loop between both coils at their current row counts. ivestaVandenInT keeps
        /// sc.WaterInT as the loop inlet, and ivestasVandensSrautas keeps sc.WaterFlowRate as the
        /// loop flow. An effectiveness-NTU iteration settles the loop temperatures, then each coil
        /// is rebuilt in rows mode and calculated. Finally, whichever coil carries more capacity is
        /// rebuilt to the other's totalCapacity, and both get the mean flow. Returns [supply,
        /// exhaust]; on an infinite fluid viscosity it returns the input coils with error 229.
        /// </summary>
        private static DorlaniaWaterCoil[] rowsNumber(DorlaniaWaterCoil sc, DorlaniaWaterCoil ec, bool ivestaVandenInT, bool ivestasVandensSrautas,
            int fluidType, double glycolRatio)
        {
            DorlaniaWaterCoil[] returnValue = new DorlaniaWaterCoil[2];
            // The supply coil's pressure serves the air and fluid properties of both coils.
            int atmPressure = sc.AtmPressure;
            // finDimCalcCirc runs on both input coils before FinnedHeight and FinnedLength are
            // read below.
            sc.finDimCalcCirc(sc);
            ec.finDimCalcCirc(ec);


            int hSc = sc.FinnedHeight;
            int wSc = sc.FinnedLength;
            double flSc = sc.FinPitch;
            int hEc = ec.FinnedHeight;
            int wEc = ec.FinnedLength;
            double flEc = ec.FinPitch;

            double VairSc = sc.AirVolumeFlowRate;
            double MairSc = sc.AirMassFlowRate;
            

            // Supply coil
            double TairInSc = sc.AirInT;
            // TwOutSc holds the supply air outlet estimate, which feeds the air property averages
            // and the supply sensible capacity. The first guess is 10 K above the air inlet, with
            // relative humidity 20 points lower.
            double TwOutSc = TairInSc + 10.0;
            double RHairInSc = sc.AirInRh;
            double RHairOutSc = RHairInSc - 20.0;

            double TwInSc = sc.WaterInT;
            // TwNewSc is the loop temperature leaving the supply coil and entering the exhaust
            // coil; it starts 10 K below the loop inlet.
            double TwNewSc = sc.WaterInT - 10.0;

              
            int glicoTypeSc = sc.GlycolType;
            double glicoFracSc = sc.GlycolMassFraction;

            // Exhaust coil

            double VairEc = ec.AirVolumeFlowRate;
            double MairEc = ec.AirMassFlowRate;
            

            double TairInEc = ec.AirInT;
            // TwOutEc holds the exhaust air outlet estimate. It starts 10 K below the exhaust air
            // inlet, with relative humidity 20 points higher, and its change between passes ends
            // the loop below.
            double TwOutEc = TairInEc - 10.0;
            double RHairInEc = ec.AirInRh;
            double RHairOutEc = ec.AirInRh + 20.0;

            int glicoTypeEc = ec.GlycolType;
            double glicoFracEc = ec.GlycolMassFraction;

            int rowsNumSc = sc.RowsNumber;
            int rowsNumEc = ec.RowsNumber;
            int geomTypeSc = sc.GeometryType;
            int geomTypeEc = ec.GeometryType;

            // A free loop flow starts at 800, in the unit waterFlowRateSc keeps, and each pass
            // replaces it from C2. A fixed flow keeps the coil's value throughout.
            double waterFlowRateSc = ivestasVandensSrautas ? sc.WaterFlowRate : 800;

            double TubeOD_Sc = CommonCoilCalculation.GetOutsideTubeDiameter(geomTypeSc);
            double TubeID_Sc = CommonCoilCalculation.GetInsideTubeDiameter(geomTypeSc);
            double TubeOD_Ec = CommonCoilCalculation.GetOutsideTubeDiameter(geomTypeEc);
            double TubeID_Ec = CommonCoilCalculation.GetInsideTubeDiameter(geomTypeEc);
            double sumArAlSc = sc.AlFinsThickness;
            double sumArAlEc = ec.AlFinsThickness;
            // Pt is the tube outside diameter plus twice the fin thickness. It is the length in
            // the air-side flow group, and the height each tube takes out of the free area.
            double Pt_sc = TubeOD_Sc + 2.0 * sumArAlSc;
            double Pt_ec = TubeOD_Ec + 2.0 * sumArAlEc;

            int finNumSc = CommonCoilCalculation.getNoOfFins(wSc, flSc);
            int finNumEc = CommonCoilCalculation.getNoOfFins(wEc, flEc);
            int tubesNumSc = CommonCoilCalculation.TubesQuantPerHeight(hSc);
            int tubesNumEc = CommonCoilCalculation.TubesQuantPerHeight(hEc);
            // The free air area is the width left after the fin thicknesses times the height left
            // after each tube's Pt, scaled by 0.000001. Example: width 1000 with 500 fins of 0.1
            // leaves 950; height 500 with 20 tubes at Pt 10 leaves 300; the result is 0.285.
            double CS_Area_Sc = 0.000001 * (wSc - sumArAlSc * finNumSc) * (hSc - tubesNumSc * Pt_sc);
            double CS_Area_Ec = 0.000001 * (wEc - sumArAlEc * finNumEc) * (hEc - tubesNumEc * Pt_ec);

            int circ_Sc, circ_Ec;
            // Modes 0, 1 and 3 give no circuit count; their search then runs every tube of a row
            // as its own circuit.
            circ_Sc = sc.CircuitsNumber > 0 ? sc.CircuitsNumber : tubesNumSc;
            circ_Ec = ec.CircuitsNumber > 0 ? ec.CircuitsNumber : tubesNumEc;
            // oro savybes, palikti temp vidurkius praeitoj iteracijoj
            double muAirSc = CommonCoilCalculation.GetAirDynamicViscosity(0.5 * (TairInSc + TwOutSc), 0.5 * (RHairInSc + RHairOutSc), atmPressure);
            double muAirEc = CommonCoilCalculation.GetAirDynamicViscosity(0.5 * (TairInEc + TwOutEc), 0.5 * (RHairInEc + RHairOutEc), atmPressure);

            double kAirSc = CommonCoilCalculation.GetAirThermalConductivity(0.5 * (TairInSc + TwOutSc), 0.5 * (RHairInSc + RHairOutSc), atmPressure);
            double kAirEc = CommonCoilCalculation.GetAirThermalConductivity(0.5 * (TairInEc + TwOutEc), 0.5 * (RHairInEc + RHairOutEc), atmPressure);

            double CpairSc = CommonCoilCalculation.GetSpecAirHeatCapacity(0.5 * (TairInSc + TwOutSc), 0.5 * (RHairInSc + RHairOutSc), atmPressure);
            double CpairEc = CommonCoilCalculation.GetSpecAirHeatCapacity(0.5 * (TairInEc + TwOutEc), 0.5 * (RHairInEc + RHairOutEc), atmPressure);

            // The group has the form of a Reynolds number: air mass flow over the free area, times
            // Pt, over viscosity, with a 0.001 scale. It feeds the Stanton correlation below.
            double airMassFlowPerCircSc_Ec = MairSc * 0.001 * Pt_sc / (muAirSc * CS_Area_Sc);
            double airMassFlowPerCircSc_Ic = MairEc * 0.001 * Pt_ec / (muAirEc * CS_Area_Ec);

            double PrNmbSc = CommonCoilCalculation.GetPrandtlNumber(muAirSc, CpairSc, kAirSc);//Prandtl number
            double PrNmbEc = CommonCoilCalculation.GetPrandtlNumber(muAirEc, CpairEc, kAirEc);
            // The air-side Stanton number is a fitted power law in that group, in the fin gap over
            // Pt, and in the Prandtl number to the 2/3 power. The loop repeats the same expression
            // with updated properties.
            double StNmb_Sc = 0.196 * Math.Pow(airMassFlowPerCircSc_Ec, -0.318) *
                (Math.Pow((flSc - sumArAlSc) / Pt_sc, 0.309) * Math.Pow(2.645, 0.163)) / Math.Pow(PrNmbSc, (2.0 / 3.0));
            double StNmb_Ec = 0.196 * Math.Pow(airMassFlowPerCircSc_Ic, -0.318) *
                (Math.Pow((flEc - sumArAlEc) / Pt_ec, 0.309) * Math.Pow(2.645, 0.163)) / Math.Pow(PrNmbEc, (2.0 / 3.0));
            // The air-side heat transfer coefficient is recovered from St = h/(G·cp), with G the
            // air mass flow over the free area.
            double convSc_Ec = StNmb_Sc * MairSc * 1000.0 * CpairSc / CS_Area_Sc;
            double convSc_Ic = StNmb_Ec * MairEc * 1000.0 * CpairEc / CS_Area_Ec;
            double tubeWallHeatResistSc = CommonCoilCalculation.getTubeWallheatResistance(TubeID_Sc, TubeOD_Sc);
            double tubeWallHeatResistEc = CommonCoilCalculation.getTubeWallheatResistance(TubeID_Ec, TubeOD_Ec);
            // air (and fluid) temperatures should be taken as averages between the input and the new output temperatures.
            double TAirOutSc_ExhLastStep;
            // Each pass re-evaluates air and fluid properties at the averages of the latest
            // estimates and recomputes both overall coefficients. It then derives the loop
            // capacity rate C2 and new loop and air temperatures. The loop ends once the damped
            // exhaust air outlet moves by at most 0.001 between passes.
            do
            {
                muAirSc = CommonCoilCalculation.GetAirDynamicViscosity(0.5 * (TairInSc + TwOutSc), 0.5 * (RHairInSc + RHairOutSc), atmPressure);
                muAirEc = CommonCoilCalculation.GetAirDynamicViscosity(0.5 * (TairInEc + TwOutEc), 0.5 * (RHairInEc + RHairOutEc), atmPressure);

                kAirSc = CommonCoilCalculation.GetAirThermalConductivity(0.5 * (TairInSc + TwOutSc), 0.5 * (RHairInSc + RHairOutSc), atmPressure);
                kAirEc = CommonCoilCalculation.GetAirThermalConductivity(0.5 * (TairInEc + TwOutEc), 0.5 * (RHairInEc + RHairOutEc), atmPressure);

                CpairSc = CommonCoilCalculation.GetSpecAirHeatCapacity(0.5 * (TairInSc + TwOutSc), 0.5 * (RHairInSc + RHairOutSc), atmPressure);
                CpairEc = CommonCoilCalculation.GetSpecAirHeatCapacity(0.5 * (TairInEc + TwOutEc), 0.5 * (RHairInEc + RHairOutEc), atmPressure);

                airMassFlowPerCircSc_Ec = MairSc * 0.001 * Pt_sc / (muAirSc * CS_Area_Sc);
                airMassFlowPerCircSc_Ic = MairEc * 0.001 * Pt_ec / (muAirEc * CS_Area_Ec);

                PrNmbSc = CommonCoilCalculation.GetPrandtlNumber(muAirSc, CpairSc, kAirSc);//Prandtl number
                PrNmbEc = CommonCoilCalculation.GetPrandtlNumber(muAirEc, CpairEc, kAirEc);
                StNmb_Sc = 0.196 * Math.Pow(airMassFlowPerCircSc_Ec, -0.318) *
                (Math.Pow((flSc - sumArAlSc) / Pt_sc, 0.309) * Math.Pow(2.645, 0.163)) / Math.Pow(PrNmbSc, (2.0 / 3.0));
                StNmb_Ec = 0.196 * Math.Pow(airMassFlowPerCircSc_Ic, -0.318) *
                    (Math.Pow((flEc - sumArAlEc) / Pt_ec, 0.309) * Math.Pow(2.645, 0.163)) / Math.Pow(PrNmbEc, (2.0 / 3.0));
                convSc_Ec = StNmb_Sc * MairSc * 1000.0 * CpairSc / CS_Area_Sc;
                convSc_Ic = StNmb_Ec * MairEc * 1000.0 * CpairEc / CS_Area_Ec;
                tubeWallHeatResistSc = CommonCoilCalculation.getTubeWallheatResistance(TubeID_Sc, TubeOD_Sc);
                tubeWallHeatResistEc = CommonCoilCalculation.getTubeWallheatResistance(TubeID_Ec, TubeOD_Ec);

                double finTransferAreaSc = CommonCoilCalculation.getFinnTransferArea(hSc, TubeOD_Sc, tubesNumSc);
                double finTransferAreaEc = CommonCoilCalculation.getFinnTransferArea(hEc, TubeOD_Ec, tubesNumEc);
                double onerowKakliukuPlotasSc = CommonCoilCalculation.getKakliukuPlotas(tubesNumSc, finNumSc, TubeOD_Sc, flSc);
                double onerowKakliukuPlotasEc = CommonCoilCalculation.getKakliukuPlotas(tubesNumEc, finNumEc, TubeOD_Ec, flEc);

                double extSurfaceAreaPerOneRowSc = CommonCoilCalculation.getAreaPerOneRow(finTransferAreaSc, finNumSc,
                    onerowKakliukuPlotasSc);
                double extSurfaceAreaPerOneRowEc = CommonCoilCalculation.getAreaPerOneRow(finTransferAreaEc, finNumEc,
                    onerowKakliukuPlotasEc);

                double intSurfaceAreaSc = CommonCoilCalculation.GetOneRowInternalSurfaceArea(TubeID_Sc, wSc, tubesNumSc);
                double intSurfaceAreaEc = CommonCoilCalculation.GetOneRowInternalSurfaceArea(TubeID_Ec, wEc, tubesNumEc);

                double extIntArearatioSc = CommonCoilCalculation.GetExtIntArearatio(extSurfaceAreaPerOneRowSc, intSurfaceAreaSc);
                double extIntArearatioEc = CommonCoilCalculation.GetExtIntArearatio(extSurfaceAreaPerOneRowEc, intSurfaceAreaEc);

                double fineffi_Ec_s = CommonCoilCalculation.getOneFinAreaPerRow(finTransferAreaSc, onerowKakliukuPlotasSc / (tubesNumSc * finNumSc), tubesNumSc);
                double fineffi_Ic_s = CommonCoilCalculation.getOneFinAreaPerRow(finTransferAreaEc, onerowKakliukuPlotasEc / (tubesNumEc * finNumEc), tubesNumEc);

                double muWtempInAv = CommonCoilCalculation.GetWaterDynamicViscosity(TwInSc, glicoTypeSc, glicoFracSc, 200000); //Water at supply coil inlet temperature
                double muWtempOutAv = CommonCoilCalculation.GetWaterDynamicViscosity(TwNewSc, glicoTypeEc, glicoFracEc, 200000); //Water at exhaust coil inlet temperature

                // An infinite viscosity at the loop inlet, or at the loop temperature leaving the
                // supply coil, ends the balance at once. Both input coils get 229 and are returned
                // before any property of this pass is used.
                if (double.IsInfinity(muWtempInAv) || double.IsInfinity(muWtempOutAv))
                {
                    sc.ErrorCode = 229;
                    ec.ErrorCode = 229;
                    DorlaniaWaterCoil[] retVal = new DorlaniaWaterCoil[2];
                    retVal[0] = sc;
                    retVal[1] = ec;
                    return retVal;
                }

                double muWtempInSupp = CommonCoilCalculation.GetWaterDynamicViscosity(TwNewSc, glicoTypeSc, glicoFracSc, 200000); //Water at supply coil outlet temperature
                double muWtempInExh = CommonCoilCalculation.GetWaterDynamicViscosity(TwInSc, glicoTypeEc, glicoFracEc, 200000); //Water at exhaust coil outlet temperature
                double muWtempAv = CommonCoilCalculation.GetWaterDynamicViscosity(0.5 * (TwInSc + TwNewSc), glicoTypeSc, glicoFracSc, 200000); // Water at supply coil average temperature
                double muWtempAvEc = CommonCoilCalculation.GetWaterDynamicViscosity(0.5 * (TwInSc + TwNewSc), glicoTypeEc, glicoFracEc, 200000); // Water at exhaust coil average temperature

                // Both coils share waterFlowRateSc but split it over their own circuit counts, so
                // their velocities differ when tube size or circuits differ.
                double waterMedVelocity_Sc = CommonCoilCalculation.getFluidVelocity(waterFlowRateSc / 3600000.0, TubeID_Sc, circ_Sc); // water velocity in the pipe
                double waterMedVelocity_Ec = CommonCoilCalculation.getFluidVelocity(waterFlowRateSc / 3600000.0, TubeID_Ec, circ_Ec);

                // The supply fluid runs from TwInSc to TwNewSc and the exhaust fluid back from
                // TwNewSc to TwInSc. Each coil's inlet and outlet densities therefore come from
                // opposite loop ends, and the Reynolds numbers at both ends are averaged below.
                double dens_1 = CommonCoilCalculation.GetWaterDensity(TwInSc, glicoTypeSc, glicoFracSc, atmPressure);//density of supply coil inlet fluide
                double dens_2 = CommonCoilCalculation.GetWaterDensity(TwNewSc, glicoTypeEc, glicoFracEc, atmPressure);
                double densOut_Sc = CommonCoilCalculation.GetWaterDensity(TwNewSc, glicoTypeSc, glicoFracSc, atmPressure);//density of supply coil outlet fluide
                double densOut_Ec = CommonCoilCalculation.GetWaterDensity(TwInSc, glicoTypeEc, glicoFracEc, atmPressure);

                double ReInSc = CommonCoilCalculation.GetReynoldsNumber(TubeID_Sc, waterMedVelocity_Sc, dens_1, muWtempInAv);
                double ReInEc = CommonCoilCalculation.GetReynoldsNumber(TubeID_Ec, waterMedVelocity_Ec, dens_2, muWtempOutAv);
                double ReOutSc = CommonCoilCalculation.GetReynoldsNumber(TubeID_Sc, waterMedVelocity_Sc, densOut_Sc, muWtempInSupp);
                double ReOutEc = CommonCoilCalculation.GetReynoldsNumber(TubeID_Ec, waterMedVelocity_Ec, densOut_Ec, muWtempInExh);
                double ReAv_Sc = 0.5 * (ReInSc + ReOutSc);//Reynolds number                
                double ReAv_Ec = 0.5 * (ReInEc + ReOutEc);

                double Kaverage_Sc = CommonCoilCalculation.GetWaterThermalConductivity(0.5 * (TwInSc + TwNewSc), glicoTypeSc, glicoFracSc, 200000);// Water thermal condactivity
                double Kaverage_Ec = CommonCoilCalculation.GetWaterThermalConductivity(0.5 * (TwInSc + TwNewSc), glicoTypeEc, glicoFracEc, 200000);// Water thermal conductivity

                double CpWaterAv_Sc = CommonCoilCalculation.GetWaterHeatCapacity(0.5 * (TwInSc + TwNewSc), glicoTypeSc, glicoFracSc, atmPressure);
                double CpWaterAv_Ec = CommonCoilCalculation.GetWaterHeatCapacity(0.5 * (TwNewSc + TwInSc), glicoTypeEc, glicoFracEc, atmPressure);

                double PrAv_normtemp_Sc = CommonCoilCalculation.GetPrandtlNumber(muWtempAv, CpWaterAv_Sc, Kaverage_Sc);
                double PrAv_normtemp_Ec = CommonCoilCalculation.GetPrandtlNumber(muWtempAvEc, CpWaterAv_Ec, Kaverage_Ec);


                double foul_Sc = CommonCoilCalculation.GetFoulingFactor(ReAv_Sc);
                double foul_Ic = CommonCoilCalculation.GetFoulingFactor(ReAv_Ec);

                double Nu_Sc = CommonCoilCalculation.GetNusseltNumber(ReAv_Sc, PrAv_normtemp_Sc, TubeID_Sc, wSc);
                double Nu_Ec = CommonCoilCalculation.GetNusseltNumber(ReAv_Ec, PrAv_normtemp_Ec, TubeID_Ec, wEc);

                double hWater_Sc = CommonCoilCalculation.getInsideHeatTransfCoef(Nu_Sc, Kaverage_Sc, TubeID_Sc); // water heat transfer coefficient inside tubes
                double hWater_Ec = CommonCoilCalculation.getInsideHeatTransfCoef(Nu_Ec, Kaverage_Ec, TubeID_Ec);

                // The overall air-side coefficient is built from the air coefficient, the tube
                // wall resistance, the outside-to-inside area ratio and the inside coefficient.
                double UAir_Sc = CommonCoilCalculation.getCoilHeatTransferCoef(convSc_Ec, 0, 0, tubeWallHeatResistSc, 0, extIntArearatioSc, hWater_Sc);
                double UAir_Ec = CommonCoilCalculation.getCoilHeatTransferCoef(convSc_Ic, 0, 0, tubeWallHeatResistEc, 0, extIntArearatioEc, hWater_Ec);

                // CoilCap is the air capacity rate, specific heat times mass flow, on the same
                // scale as C2.
                double CoilCap_Sc = CpairSc * MairSc;//heat capacity of air flow at the coil inlet
                double CoilCap_Ec = CpairEc * MairEc;

                double totextSurfAreaSc = CommonCoilCalculation.getTotalSurfaceArea(rowsNumSc, extSurfaceAreaPerOneRowSc);
                double totextSurfAreaEc = CommonCoilCalculation.getTotalSurfaceArea(rowsNumEc, extSurfaceAreaPerOneRowEc);

                // the accurate C2 is determined not through waterInT or waterOutT, but through waterFlowRate.
                double C2 = CoilCap_Ec * (1.0 + (totextSurfAreaSc * UAir_Sc) / (totextSurfAreaEc * UAir_Ec)) /
                    (1.0 + (CoilCap_Ec * UAir_Sc * totextSurfAreaSc) / (CoilCap_Sc * totextSurfAreaEc * UAir_Ec));
                // Okay, assume now that the outlet water T is the new water T.
                if (!ivestasVandensSrautas)
                {
                    // With a free flow, the loop mass flow is C2 over the fluid's specific heat,
                    // and the volume flow uses the mean density over the loop. This flow drives
                    // the next pass's velocities; a fixed flow skips this step, but C2 still sets
                    // NTU.
                    double Mwater = C2 / CpWaterAv_Sc;
                    double waterDens = 0.5 * (CommonCoilCalculation.GetWaterDensity(TwNewSc, glicoTypeEc, glicoFracEc, atmPressure) +
                        CommonCoilCalculation.GetWaterDensity(TwInSc, glicoTypeEc, glicoFracEc, atmPressure));
                    waterFlowRateSc = 3600000.0 * Mwater / waterDens;
                }
                // Each NTU divides 0.001·UA·A by the smaller of the coil's air rate and C2. The
                // capacity ratio is smaller over larger: CoilCap_Sc 1.2 with C2 1.0 gives 0.833.
                double NTUSc = 0.001 * (UAir_Sc * totextSurfAreaSc) / Math.Min(CoilCap_Sc, C2);
                double NTUEc = 0.001 * (UAir_Ec * totextSurfAreaEc) / Math.Min(CoilCap_Ec, C2);
                double C_min;
                double C_max;
                C_min = Math.Min(CoilCap_Sc, C2);
                C_max = Math.Max(CoilCap_Sc, C2);
                double cRatio_Sc = C_min / C_max;
                C_min = Math.Min(CoilCap_Ec, C2);
                C_max = Math.Max(CoilCap_Ec, C2);
                double cRatio_Ec = C_min / C_max;
                double airAirEfCro_Sc = CommonCoilCalculation.crossFlowEfficienct(NTUSc, cRatio_Sc);
                double airAirEfCro_Ec = CommonCoilCalculation.crossFlowEfficienct(NTUEc, cRatio_Ec);
                // ratio is the supply coil's share of the summed UA·A: 3 on the supply coil and 1
                // on the exhaust coil give 0.75.
                double ratio = 1.0 / (1.0 + UAir_Ec * totextSurfAreaEc / (UAir_Sc * totextSurfAreaSc));
                // Unless the loop inlet is fixed, it is recomputed. Example: air inlets at −10 and
                // 22 °C, ratio 0.5, equal air rates and exhaust effectiveness 0.6 give 22 −
                // 0.5·32·0.4 = 15.6 °C.
                if (!ivestaVandenInT) TwInSc = TairInEc - ratio * (TairInEc - TairInSc) * (1.0 - CoilCap_Ec * airAirEfCro_Ec / CoilCap_Sc);
                // Same example: the loop leaves the supply coil at 0.5·0.4·32 − 10 = −3.6 °C.
                TwNewSc = (1.0 - ratio) * (1.0 - airAirEfCro_Ec) * (TairInEc - TairInSc) + TairInSc;
                // The supply air outlet is the inlet plus the supply effectiveness times the
                // loop-to-air difference, scaled by the smaller rate over the air rate. With
                // effectiveness 0.5: −10 + 0.5·25.6 = 2.8 °C.
                TwOutSc = TairInSc + airAirEfCro_Sc * Math.Min(CoilCap_Sc, C2) / CoilCap_Sc * (TwInSc - TairInSc);
                // CoolProp's humid-air call takes kelvin, relative humidity as a fraction and
                // 0.001 times the pressure; the result is scaled by 1000. Passing the same value
                // as both humidities makes the sensible capacity assume no moisture change.
                double wi_temp = 1000.0 * CoolPropNameSpace.CoolProp.HAProps("W", "T", 273.15 + TairInSc, "R", RHairInSc * 0.01, "P", 0.001 * atmPressure);
                double wi_oldtemp = wi_temp;
                double QsensLastStep = CommonCoilCalculation.SensibleAirCapacity(MairSc, TairInSc, TwOutSc, wi_temp, wi_oldtemp, atmPressure);//[W] sensible capacity;
                // The previous exhaust outlet is saved before TwOutEc is updated, so the step can
                // be measured.
                TAirOutSc_ExhLastStep = TwOutEc;
                // ho is the enthalpy of saturated air at TwInSc and hi that of the exhaust inlet
                // air. With the supply's sensible capacity, they give a new exhaust air outlet.
                double wo = CommonCoilCalculation.GetHumidityRatio(TwInSc, 100, atmPressure);
                double ho = CommonCoilCalculation.GetEnthalpy(TwInSc, wo, atmPressure);
                double hi = CommonCoilCalculation.GetEnthalpy(TairInEc, CommonCoilCalculation.GetHumidityRatio(TairInEc, RHairInEc, atmPressure), atmPressure);//specific enthalpy of outside air temperature, dry  air
                // Averaging with the previous estimate moves TwOutEc half way each pass: from 12
                // toward a computed 8 it goes to 10. Passes continue while that step exceeds
                // 0.001.
                TwOutEc = 0.5 * (TwOutEc + CommonCoilCalculation.GetCoolerAirOutTempFromTotalCapacity(hi, ho, QsensLastStep, MairEc, TwInSc, TairInEc, 1.0, atmPressure));
            } while (Math.Abs(TwOutEc - TAirOutSc_ExhLastStep) > 0.001);// end of do

            // With a free flow, both coils are rebuilt in rows mode with fluid type 0, from the
            // balanced loop temperatures, and each coil's Calculation then finds its own flow. The
            // exhaust coil runs from TwNewSc back to TwInSc.
            if (!ivestasVandensSrautas)
            {
                sc = new DorlaniaWaterCoil(sc.TypedHeight, sc.HeightType, sc.TypedLength, sc.LengthType, flSc, 1, VairSc, TairInSc,
                RHairInSc, rowsNumSc, 2, TwInSc, TwNewSc, 0, 0, circ_Sc, sc.ConnectionSize, geomTypeSc,
                sc.CoilType, sc.TopBottomFlange, sc.ConnectionLength, false, sc.PreferredCasingDepth, sc.FlowMode, fluidType,
                glycolRatio, sc.RFo, sc.RFin, sc.RFi, 0.0, 0, atmPressure, sc.InspectionSide, sc.FoilType);
                
                sc.Calculation(sc);
                ec = new DorlaniaWaterCoil(ec.TypedHeight, ec.HeightType, ec.TypedLength, ec.LengthType, flEc, 1, VairEc, TairInEc,
                RHairInEc, rowsNumEc, 2, TwNewSc, TwInSc, 0, 0, circ_Ec, ec.ConnectionSize, geomTypeEc,
                ec.CoilType, ec.TopBottomFlange, ec.ConnectionLength, false, ec.PreferredCasingDepth, ec.FlowMode, fluidType,
                glycolRatio, ec.RFo, ec.RFin, ec.RFi, 0.0, 0, atmPressure, ec.InspectionSide, ec.FoilType);
                ec.Calculation(ec);
            }
            else
            {
                // With a fixed flow, the supply coil takes the flow with type 1. The exhaust coil
                // then takes the supply's calculated outlet as its inlet and the supply inlet as
                // its outlet, which ties it to the supply result.
                sc = new DorlaniaWaterCoil(sc.TypedHeight, sc.HeightType, sc.TypedLength, sc.LengthType, flSc, 1, VairSc, TairInSc,
                RHairInSc, rowsNumSc, 2, TwInSc, ivestasVandensSrautas ? sc.WaterFlowRate : waterFlowRateSc, 1, 0, circ_Sc, sc.ConnectionSize, geomTypeSc,
                sc.CoilType, sc.TopBottomFlange, sc.ConnectionLength, false, sc.PreferredCasingDepth, sc.FlowMode, fluidType,
                glycolRatio, sc.RFo, sc.RFin, sc.RFi, 0.0, 0, atmPressure, sc.InspectionSide, sc.FoilType);
                sc.Calculation(sc);
                ec = new DorlaniaWaterCoil(ec.TypedHeight, ec.HeightType, ec.TypedLength, ec.LengthType, flEc, 1, VairEc, TairInEc,
                RHairInEc, rowsNumEc, 2, sc.WaterOutT, sc.WaterInT, 0, 0, circ_Ec, ec.ConnectionSize, geomTypeEc,
                ec.CoilType, ec.TopBottomFlange, ec.ConnectionLength, false, ec.PreferredCasingDepth, ec.FlowMode, fluidType,
                glycolRatio, ec.RFo, ec.RFin, ec.RFi, 0.0, 0, atmPressure, ec.InspectionSide, ec.FoilType);
                ec.Calculation(ec);
            }

            // Whichever coil carries more capacity is rebuilt by DorlaniaProductNomenclature,
            // given its row and circuit counts, with the other's totalCapacity as target (type 1).
            // Equal capacities leave both coils as they are.
            if (!ivestasVandensSrautas)
            {
                if (ec.totalCapacity < sc.totalCapacity)
                {
                    // The supply coil keeps its balanced loop temperatures TwInSc to TwNewSc; the
                    // result's ac replaces sc.
                    DorlaniaProductNomenclature rsl = new DorlaniaProductNomenclature(sc.FinnedHeight, sc.FinnedLength,
                        flSc, VairSc, TairInSc, RHairInSc, ec.totalCapacity, 1, TwInSc, TwNewSc, 0, circ_Sc, rowsNumSc,
                        sc.ConnectionSize, sc.GeometryType, sc.CoilType, sc.TopBottomFlange, sc.ConnectionLength, false, sc.PreferredCasingDepth, 
                        sc.FlowMode, fluidType, glycolRatio, sc.RFo, sc.RFin, sc.RFi, 0.0, 0, sc.AtmPressure, sc.InspectionSide, sc.FoilType);
                    sc = rsl.ac;
                }
                else if (sc.totalCapacity < ec.totalCapacity)
                {
                    // The exhaust coil's loop runs from TwNewSc back to TwInSc, sized for the
                    // supply coil's capacity.
                    DorlaniaProductNomenclature rsl = new DorlaniaProductNomenclature(ec.FinnedHeight, ec.FinnedLength,
                        flEc, VairEc, TairInEc, RHairInEc, sc.totalCapacity, 1, TwNewSc, TwInSc, 0, circ_Ec, rowsNumEc,
                        ec.ConnectionSize, ec.GeometryType, ec.CoilType, ec.TopBottomFlange, ec.ConnectionLength, false, ec.PreferredCasingDepth,
                        ec.FlowMode, fluidType, glycolRatio, ec.RFo, ec.RFin, ec.RFi, 0.0, 0, ec.AtmPressure, ec.InspectionSide, ec.FoilType);
                    ec = rsl.ac;
                }
            }
            else
            {
                // In this branch waterFlowRateSc still equals the fixed flow, which goes in with
                // type 1 in place of an outlet temperature.
                if (ec.totalCapacity < sc.totalCapacity)
                {
                    DorlaniaProductNomenclature rsl = new DorlaniaProductNomenclature(sc.FinnedHeight, sc.FinnedLength,
                        flSc, VairSc, TairInSc, RHairInSc, ec.totalCapacity, 1, TwInSc, waterFlowRateSc, 1, circ_Sc, rowsNumSc,
                        sc.ConnectionSize, sc.GeometryType, sc.CoilType, sc.TopBottomFlange, sc.ConnectionLength, false, sc.PreferredCasingDepth,
                        sc.FlowMode, fluidType, glycolRatio, sc.RFo, sc.RFin, sc.RFi, 0.0, 0, sc.AtmPressure, sc.InspectionSide, sc.FoilType);
                    sc = rsl.ac;
                }
                else if (sc.totalCapacity < ec.totalCapacity)
                {
                    // The exhaust inlet is the supply coil's calculated WaterOutT, as when the
                    // exhaust coil was built above.
                    DorlaniaProductNomenclature rsl = new DorlaniaProductNomenclature(ec.FinnedHeight, ec.FinnedLength,
                        flEc, VairEc, TairInEc, RHairInEc, sc.totalCapacity, 1, sc.WaterOutT, waterFlowRateSc, 1, circ_Ec, rowsNumEc,
                        ec.ConnectionSize, ec.GeometryType, ec.CoilType, ec.TopBottomFlange, ec.ConnectionLength, false, ec.PreferredCasingDepth,
                        ec.FlowMode, fluidType, glycolRatio, ec.RFo, ec.RFin, ec.RFi, 0.0, 0, ec.AtmPressure, ec.InspectionSide, ec.FoilType);
                    ec = rsl.ac;
                }
            }
            // Both coils leave with one loop flow, the mean of their flows: 1200 and 1000 give
            // 1100 on each.
            sc.WaterFlowRate = 0.5 * (sc.WaterFlowRate + ec.WaterFlowRate);
            ec.WaterFlowRate = sc.WaterFlowRate;
            returnValue[0] = sc;
            returnValue[1] = ec;
            return returnValue;
        }

        /// <summary>
        /// Fluid temperatures mode: the loop enters the supply coil at sc.WaterInT and leaves it at
        /// twOut. The search keeps the inlet and lets the loop flow follow the balance, and stops
        /// at the first row count whose balanced loop changes the fluid temperature in the supply
        /// coil by at least the given span; both coils are then sized for that pair's capacity
        /// between the given temperatures.
        /// </summary>
        private static DorlaniaWaterCoil[] optimalSelection(DorlaniaWaterCoil sc, DorlaniaWaterCoil ec, double twOut, int fluidType, double glycolRatio)
        {
            // The true argument holds sc.WaterInT, which in mode 3 is tWaterInSupply, or 10 °C
            // when tWaterInSupplyType is 0. With a 10 °C inlet and twOut 4, the supply fluid must
            // change by at least 6 K.
            DorlaniaWaterCoil[] balanced = rowsSearch(sc, ec, true, fluidType, glycolRatio,
                c => Math.Abs(c.WaterOutT - c.WaterInT) >= Math.Abs(twOut - c.WaterInT));
            // false drops any fixed loop flow, so twOut sets the supply flow, and the capacity
            // target is the kept pair's own supply capacity.
            return loopSizing(sc, ec, balanced, balanced[0].totalCapacity, 1, twOut, false, fluidType, glycolRatio);
        }
    }
}

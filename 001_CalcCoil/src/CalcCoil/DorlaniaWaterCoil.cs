/*
 * Sizes and rates a finned-tube coil that heats or cools air with water or glycol, then names,
 * prices and weighs it and works out both pressure drops. A caller builds the object through the
 * validating constructor and passes it to Calculation. Calculation runs
 * BendruParametruSkaiciavimas (fluid, header and first heat balance), then
 * KonkreciuParametruSkaiciavimas (circuit and row search), then geometry, nomenclature, price and
 * the water and air pressure drops. Every step reads and writes fields of the coil passed in, so
 * the call order matters. A nonzero _errorCode stops the chain between stages.
 */
namespace CalcCoil {
    using System;
    using System.Linq;
    using System.Text;
    using System.IO;
    using System.Xml;
    using System.Reflection;

    using CoolPropNameSpace;

    /// <summary>
    /// Contains coil parameters and calculation methods
    /// </summary>
    [Serializable]
    public partial class DorlaniaWaterCoil {
        /// <summary>
        /// Backing field of AirVelocity. Write through the property, because the property setter is
        /// what turns a speed above 5.0 into error 217.
        /// </summary>
        private double airVelocity;
        /// <summary>
        /// Backing field of ErrorCode. Setting the property also fills ErrorMessage. The reserve
        /// loops in KonkreciuParametruSkaiciavimas reset this field directly, which clears the code
        /// but leaves ErrorMessage holding the text of the failure it cleared.
        /// </summary>
        private int _errorCode;
        
        /// <summary>
        /// Tube bore and outside diameter for the chosen GeometryType. The constructor sets both,
        /// and they feed every area, velocity, Reynolds and volume figure. PriceCalculation
        /// refreshes only the outside one, so the bore always comes from construction.
        /// </summary>
        private double _inTubeDiameter;
        private double _outTubeDiameter;

        /// <summary>
        /// Circuit count used by the calculation. It is the user's CircuitsNumber when that is
        /// nonzero; otherwise finDimCalcCirc sets the minimum and circuitsCalculator later replaces
        /// it with its choice.
        /// </summary>
        private int _calculatedCircuitsNumber;
        /// <summary>
        /// Per-row and whole-coil tube inside areas and the external-to-internal area ratio.
        /// RowsCalcBySurface fills them, and the row calculators divide heat between air and water
        /// with them.
        /// </summary>
        private double _oneRowInternalSurfaceArea;
        private double _totalInternalSurfaceArea;
        private double _extintAreaRatio;


        /// <summary>
        /// Water-side heat transfer chain: LMTD, mean temperature, densities, viscosities,
        /// Reynolds, Prandtl and Nusselt numbers and the resulting coefficients. They are refreshed
        /// on each RowsCalcBySurface call, so they hold whatever the latest iteration left, and the
        /// pressure-drop methods reuse them.
        /// </summary>
        private double _lmtd;
        private double _averWaterTemp;
        private double _inWaterDensity;
        private double _outWaterDensity;
        private double _oneTubeWaterVelocity;
        private double _inletDynamicViscosity;
        private double _outletDynamicViscosity;
        private double _averDynamicViscosity;
        private double _inletReynoldsNumber;
        private double _outletReynoldsNumber;
        private double _averReynoldsNumber;
        private double _prandtlNumber;
        private double _averWaterSpecHeat;
        private double _waterThermalConductivity;
        private double _foulingFactor;
        private double _nusseltNumber;
        private double _insHeatTransCoef;
        private double _hoHeatTransCoef;
        private double _tubeWallHeatResistance;
        private double _coilHeatTransferCoef;

        /// <summary>
        /// Fractional row count needed by surface area, from RowsCalcBySurface. A value below 1
        /// sends both row calculators into their single-row shortcut when the user fixed no rows.
        /// </summary>
        private double _actualRowNumber;
        /// <summary>
        /// Whole row count the coil is built with. The row calculators set it, capped at 12;
        /// PriceCalculation instead copies RowsNumber into it.
        /// </summary>
        private int _calculatedRowNumber;
        /// <summary>
        /// Header sizing and pressure-drop intermediates. The header values are set once in
        /// BendruParametruSkaiciavimas and reused unchanged by totalPD for every candidate circuit
        /// count, because they do not depend on circuits.
        /// </summary>
        private double calculatedHeaderMaxVelocity;
        private double calculatedHeaderInsdiameter;
        private double actualHeaderVelocity;
        private double headerReynoldsNumber;
        private double calculatedHeaderSize;
        private double transitionRegionFrictionFactor;
        private double transitionRegionFrictionalHeadLoss;
        private double transitionRegionFrictionalPD; 
        private double pdAtBendCoef;
        private double bendFrictionalHeadLoss;
        private double oneBendPD;
        private int bendsNumber;
        private double bendsPD;
        private double headerLength;
        private double headerFrictionFactor;
        private double headerFrictionalHeadLoss;
        private double headerFrictionalPD;
        private double headerDiameterRatio;
        private double headerDischargeCoeficient;
        private double entranceFrictionalHeadLoss;
        private double entranceFrictionalPD;
        /// <summary>
        /// Fin and collar areas from RowsCalcBySurface that build the one-row external area used in
        /// every row heat balance.
        /// </summary>
        private double _finTransferArea;
        private double visuKakliukuPlotas;
        private double _oneRowExternalSurfaceArea;
        private double oneFinAreaPerRow;

        /// <summary>
        /// Coil surface temperature used by the cooler solvers and by the wet air pressure drop.
        /// Zero is read as "not set yet" by AirCalcAirOutTempFluidOutTemp.
        /// </summary>
        private double surfaceTemp;
        private double _airSurfaceEnth;

        /// <summary>
        /// Per-row air state of the cooler's first pass, which uses plain fin efficiency. Index 0
        /// is the air entering the coil and indexes 1 to 12 are the air leaving each row, so each
        /// array has 13 entries. wetSurfEf1 holds one wet fin efficiency per row, 12 entries,
        /// filled from these by WetSurfaceEfficiency.
        /// </summary>
        private double[] x1 = new double[13];
        private double[] xMax1 = new double[13];
        private double[] tsmiActual1 = new double[13];
        private double[] ta1 = new double[13];
        private double[] wetSurfEf1 = new double[12];

        /// <summary>
        /// Air temperature, humidity ratio and surface temperature of the cooler's second pass,
        /// which applies wet fin efficiency. That pass can stop before row 12, and the arrays live
        /// between calls, so entries past the last row computed keep values from earlier runs.
        /// </summary>
        private double[] ta2 = new double[13];
        private double[] x2 = new double[13];
        private double[] tsmiActual2 = new double[13];

        /// <summary>
        /// Circuit counts allowed for the current rows and tube count, filled by
        /// circuitsCalculator.
        /// </summary>
        private int[] availableCircuits;

        /// <summary>
        /// Fin efficiency terms from staggeredTubeFinEfficiencyCalc. fi is the shape factor and m
        /// the fin parameter, both reused by WetSurfaceEfficiency. finEfficiency is a percentage.
        /// </summary>
        private double fi;
        private double m;
        private double finEfficiency;
        
        /// <summary>
        /// Builds an object with no validation at all; every property keeps its type default.
        /// </summary>
        internal DorlaniaWaterCoil() {
        }

        /// <summary>
        /// Creates coil object. Validates the most critical input parameters.
        /// </summary>
        /// <param name="typedHeight">Coil external height</param>
        /// <param name="heightType">
        /// 0 - external height type
        /// 1 - fin height type
        /// </param>
        /// <param name="typedLength">External length</param>
        /// <param name="lengthType">
        /// 0 - external length type
        /// 1 - fin length type
        /// </param>
        /// <param name="finPitch">Coil fin pitch</param>
        /// <param name="finPitchType">0</param>
        /// <param name="airVolumeFlowRate">0</param>
        /// <param name="tAirIn">0</param>
        /// <param name="rhAirIn">0</param>
        /// <param name="outParameterValue">0</param>
        /// <param name="outParameterType">
        /// 0 - air leaving dry bulb temperature type
        /// 1 - capacity type
        /// 2 - rows number type
        ///</param>
        /// <param name="waterIn">0</param>
        /// <param name="fluidOutParameterValue">0</param>
        /// <param name="fluidOutParameterType">
        /// 0 - leaving water temperature type
        /// 1 - water flow type
        /// </param>
        /// <param name="prefHydrPD">0</param>
        /// <param name="circuitsNumber">Number of tubes in one row</param>
        /// <param name="connectSize">Connections diameter</param>
        /// <param name="geomType">0</param>
        /// <param name="coilType">0</param>
        /// <param name="topbottomFlange">40</param>
        /// <param name="connectLength">150</param>
        /// <param name="freezSensor">0</param>
        /// <param name="prefCasingDept">0</param>
        /// <param name="flowMode">
        /// 0 - counter flow
        /// 1 - parallel flow
        /// </param>
        /// <param name="fluidType">
        /// 0 - water,
        /// 1 - ethylene glycol by volume,
        /// 2 - ethylene glycol by mass,
        /// 3 - propylene glycol by volume,
        /// 4 - propylene glycol by mass
        /// </param>
        /// <param name="glycolRatio">0</param>
        /// <param name="rFo">0</param>
        /// <param name="rFin">0</param>
        /// <param name="rFi">0</param>
        /// <param name="typedReserve">0</param>
        /// <param name="reserveType">
        /// 0 - coil capacity reserve by surface type
        /// 1 - coil capacity reserve by capacity type
        /// </param>
        /// <param name="atmPressure">101325</param>
        /// <param name="inspectionSide">0</param>
        /// <param name="foilType">0</param>
        public DorlaniaWaterCoil(
            int typedHeight = -999, 
            int heightType = -999, 
            int typedLength = -999, 
            int lengthType = -999, 
            double finPitch = -999, 
            int finPitchType = -999, 
            double airVolumeFlowRate = -999, 
            double tAirIn = -999, 
            double rhAirIn = -999, 
            double outParameterValue = -999, 
            int outParameterType = -999, 
            double waterIn = -999, 
            double fluidOutParameterValue = -999, 
            int fluidOutParameterType = -999, 
            double prefHydrPD = -999, 
            int circuitsNumber = -999, 
            double connectSize = 0, 
            int geomType = 0, 
            int coilType = 0, 
            int topbottomFlange = 40, 
            int connectLength = 150, 
            bool freezSensor = false, 
            int prefCasingDept = 0, 
            int flowMode = 0, 
            int fluidType = 0, 
            double glycolRatio = 0, 
            double rFo = 0, 
            double rFin = 0, 
            double rFi = 0, 
            double typedReserve = 0, 
            int reserveType = 0,
            int atmPressure = 101325,
            int inspectionSide = 0,
            int foilType = 0
            ) 
        {
            // AtmPressure is stored before anything else because the glycol volume-to-mass
            // conversion further down reads it.
            this.AtmPressure = atmPressure;

            this.TypedHeight = typedHeight;
            this.HeightType = heightType;

            // Nested switches check height type, then length type, then the remaining inputs in
            // order. Any failure sets ErrorCode and returns at once, so properties assigned later
            // keep their defaults. Leaving heightType at its -999 default ends here with code 201.
            switch (heightType) {
                case 0:
                case 1: {
                    // fins height or coil external height

                    this.TypedLength = typedLength;
                    this.LengthType = lengthType;

                    switch (lengthType) {
                        case 0:
                        case 1: {
                            // fins length or coil external length 
                            if (CommonCoilCalculation._availableFinPitches.Contains(finPitch)) {
                                this.FinPitch = finPitch;
                            } else {
                                // A pitch not found in _availableFinPitches by exact double
                                // equality ends construction with 203.
                                this.ErrorCode = 203;
                                return;
                            }

                            // Pitch type must be 0 or 1; anything else gives 204.
                            if (finPitchType == 0 || finPitchType == 1) {
                                FinPitchType = finPitchType;
                            } else {
                                ErrorCode = 204;
                                return;
                            }

                            this.AirVolumeFlowRate = airVolumeFlowRate;
                            // Mass flow is the volume flow (m3/h per the property) times a fixed
                            // factor, divided by 3600 for a per-second value. For example, 3600
                            // m3/h gives 1.19935904521594.
                            this.AirMassFlowRate = airVolumeFlowRate * 1.19935904521594 / 3600;
                            this.AirInT = tAirIn;
                            this.AirInRh = rhAirIn;

                            this.AirOutParameterType = outParameterType;
                            this.AirOutParameterValue = outParameterValue;

                            // The air-side target goes into one of three properties: type 0 fills
                            // AirOutT, 1 fills totalCapacity, and 2 fills RowsNumber truncated to
                            // an integer, so 4.7 becomes 4. Any other type gives 205.
                            switch (outParameterType) {
                                case 0: AirOutT = outParameterValue; break;
                                case 1: totalCapacity = outParameterValue; break;
                                case 2: RowsNumber = (int)outParameterValue; break;
                                default:
                                    ErrorCode = 205;
                                    return;
                            }

                            this.WaterInT = waterIn;
                            this.FluidOutParameterType = fluidOutParameterType;
                            this.FluidOutParameterValue = fluidOutParameterValue;

                            // The water-side target fills WaterOutT for type 0 or WaterFlowRate
                            // for type 1. Any other type gives 206.
                            switch (fluidOutParameterType) {
                                case 0: WaterOutT = fluidOutParameterValue; break;
                                case 1: WaterFlowRate = fluidOutParameterValue; break;
                                default:
                                    ErrorCode = 206;
                                    return;
                            }

                            // A given outlet water temperature within 3 degrees of the inlet is
                            // refused with 238. For example, 7 in and 9 out (difference 2) fails,
                            // while 7 and 12 passes.
                            if (fluidOutParameterType == 0 && Math.Abs(fluidOutParameterValue - WaterInT) < 3) {
                                ErrorCode = 238;
                                return;
                            }

                            // The stored limit is 15 percent above the typed one, so 20 kPa
                            // becomes 23. circuitsCalculator compares candidate pressure drops
                            // against this raised value.
                            this.PreferredHydraulicPd = 1.15 * prefHydrPD;
                            this.CircuitsNumber = circuitsNumber;

                            // A listed connection size is kept, with two headers for sizes 3.5 and
                            // 4 and one header otherwise. Size 0 leaves the choice to
                            // BendruParametruSkaiciavimas, which sizes the header from the water
                            // flow. Any other value gives 207.
                            if (CommonCoilCalculation._availableConnectionSizes.Contains(connectSize)) {
                                ConnectionSize = connectSize;
                                if (ConnectionSize == 3.5 || ConnectionSize == 4) {
                                    this.headerCount = 2;
                                } else {
                                    this.headerCount = 1;
                                }
                            } else if (connectSize == 0) {
                                ConnectionSize = 0;

                            } else {
                                ErrorCode = 207;
                                return;
                            }

                            this.GeometryType = geomType;
                            // Tube diameters depend only on GeometryType and stay fixed for the
                            // rest of the calculation.
                            this._outTubeDiameter = CommonCoilCalculation.GetOutsideTubeDiameter(GeometryType);
                            this._inTubeDiameter = CommonCoilCalculation.GetInsideTubeDiameter(GeometryType);

                            this.CoilType = coilType;
                            this.TopBottomFlange = topbottomFlange;
                            // Coil types 1 and 2 always get a 40 mm top and bottom flange whatever
                            // the argument; finDimCalcCirc applies the same rule again.
                            if (this.CoilType == 1 || this.CoilType == 2) {
                                this.TopBottomFlange = 40;
                            }
                            this.ConnectionLength = connectLength;
                            this.FreezingSensor = freezSensor;
                            this.PreferredCasingDepth = prefCasingDept;
                            this.FlowMode = flowMode;
                            this.GlycolTypeExtended = fluidType;
                            // The glycol share is a percentage from 0 to 60 inclusive; outside
                            // that range gives 216.
                            if (glycolRatio < 0 || glycolRatio > 60) {
                                ErrorCode = 216;
                                return;
                            }
                            // Plain water, or any fluid type with a zero ratio, is handled as
                            // water. By-volume types convert the ratio to a mass fraction at the
                            // inlet water temperature and also keep the volume fraction. By-mass
                            // types take the ratio directly, so 30 becomes 0.3. An unknown type
                            // with a nonzero ratio gives 214.
                            if ((GlycolTypeExtended == 0) || glycolRatio == 0) {
                                GlycolType = 0;
                                GlycolMassFraction = 0;
                            } else {
                                switch (GlycolTypeExtended) {
                                    case 1:
                                        GlycolType = 2;
                                        GlycolMassFraction = CommonCoilCalculation.MassRatioFromVol(WaterInT, GlycolType, 0.01*glycolRatio,AtmPressure);
                                        GlycolVolumeFraction = 0.01 * glycolRatio;
                                        break;
                                    case 2:
                                        GlycolType = 2;
                                        GlycolMassFraction = 0.01 * glycolRatio;
                                        break;
                                    case 3:
                                        GlycolType = 4;
                                        GlycolMassFraction = CommonCoilCalculation.MassRatioFromVol(WaterInT, GlycolType, 0.01 * glycolRatio, AtmPressure);
                                        GlycolVolumeFraction = 0.01 * glycolRatio;
                                        break;
                                    case 4:
                                        GlycolType = 4;
                                        GlycolMassFraction = 0.01 * glycolRatio;
                                        break;
                                    default:
                                        ErrorCode = 214;
                                        return;
                                }
                                }
                            // The freezing point comes from CoolProp's incompressible mixture
                            // named by mass percentage, at 2 bar (200000 Pa), and is converted
                            // from kelvin to Celsius. Plain water uses 0. An inlet temperature at
                            // or below it gives 229, so water entering at exactly 0 is refused.
                            double freezingTemp=0;
                            switch (GlycolType) {
                                case 0:
                                    freezingTemp = 0;
                                    break;
                                case 2:
                                    { string fluid = "INCOMP::MEG-" + 100 * GlycolMassFraction + "%";
                                    // The percentage is formatted with the current culture, which
                                    // may use a decimal comma. CoolProp needs a point, so a name
                                    // like INCOMP::MEG-30,5% becomes INCOMP::MEG-30.5%.
                                    fluid = fluid.Replace(',', '.');
                                    freezingTemp = CoolProp.PropsSI("T_FREEZE", "T", WaterInT + 273.15, "P", 200000, fluid)-273.15;
                                    break; }
                                case 4:
                                    { string fluid = "INCOMP::MPG-" + 100 * GlycolMassFraction + "%";
                                    fluid = fluid.Replace(',', '.');
                                    freezingTemp = CoolProp.PropsSI("T_FREEZE", "T", WaterInT + 273.15, "P", 200000, fluid)-273.15;
                                    break; }
                            }
                            if (WaterInT <= freezingTemp) {
                                ErrorCode = 229;
                                return;
                            }

                            this.RFo = rFo;
                            this.RFin = rFin;
                            this.RFi = rFi;

                            this.ReserveType = reserveType;
                            // The typed reserve goes to ReserveOnSurface for type 0 or to
                            // ReserveOnCapacity for type 1. Other types leave both at zero.
                            switch (ReserveType) {
                                case 0: this.ReserveOnSurface = typedReserve; break;
                                case 1: this.ReserveOnCapacity = typedReserve; break;
                            }

                            this.InspectionSide = inspectionSide;
                            // Inspection side 1 is refused for coil types 3 to 6 (222). Side 2 is
                            // allowed only with coil type 0 (223). Other side values pass
                            // unchecked.
                            switch (this.InspectionSide) {
                                case 1:
                                    if (this.CoilType == 3 || this.CoilType == 4 || this.CoilType == 5 || this.CoilType == 6) {
                                        ErrorCode = 222;
                                        return;
                                    }
                                    break;
                                case 2:
                                    if (this.CoilType != 0) {
                                        ErrorCode = 223;
                                        return;
                                    }
                                    break;
                            }
                            // FoilType is stored last; it decides fin thickness in
                            // BendruParametruSkaiciavimas and fin pricing and the nomenclature
                            // later.
                            this.FoilType = foilType;
                            break;
                        }
                        default: {
                            // lengthType is out of range
                            ErrorCode = 202;
                            return;
                        }
                    }
                    break;
                }
                default: {
                    // heightType is out of range
                    ErrorCode = 201;
                    return;
                }
            }
        }

        /// <summary>
        /// Reads user coil and calculates parameters
        /// </summary>
        public DorlaniaWaterCoil Calculation(DorlaniaWaterCoil koilas) {
            // Each stage works on the coil passed in, not on this instance, and hands it back
            // early when a stage leaves a nonzero _errorCode. Callers read ErrorCode and
            // ErrorMessage to tell a failed result from a finished one. The fluid, header and air
            // state from this first stage is what the circuit search below needs.
            this.BendruParametruSkaiciavimas(koilas);
            if (koilas._errorCode != 0)
                return koilas;

            // fluidPD true lets the circuit and row search run, unless the user fixed the row
            // count, in which case only the minimum-circuit check is made.
            this.KonkreciuParametruSkaiciavimas(koilas, true, false);
            if (koilas._errorCode != 0)
                return koilas;

            // This stage's geometry errors stop it internally, but the coil is returned either
            // way.
            this.KoilasBeOptimizavimo(koilas);

            return koilas;
        }

        /// <summary>
        /// Fixes geometry from the chosen rows and circuits, then derives the name, price, weight
        /// and volume, the water and air pressure drops, the two reserves and the final enthalpies.
        /// Geometry must come first because the later steps read the casing depth, header size and
        /// tube counts it sets.
        /// </summary>
        private void KoilasBeOptimizavimo(DorlaniaWaterCoil koilas) {
            geometryCalc(koilas);
            if (koilas._errorCode != 0) return;

            nomenclature(koilas);
            priceAndWeightAndVolume(koilas);

            HydraulicPdCalculation(koilas);
            this.AirPdCalc(koilas);

            // Both reserves compare a maximum capacity with the required totalCapacity through
            // getReserve. KonkreciuParametruSkaiciavimas uses the temperature-based one to steer
            // the row search.
            koilas.ReserveOnSurface = CommonCoilCalculation.getReserve(koilas.MaxCapacityBySurface, koilas.totalCapacity);
            koilas.ReserveOnCapacity = CommonCoilCalculation.getReserve(koilas.MaxCapacityByTemperatures, koilas.totalCapacity);
            // Enthalpies are recomputed from the final temperatures and humidity ratios, so the
            // reported values match the last iteration rather than an intermediate guess.
            koilas.AirInEnth = CommonCoilCalculation.GetEnthalpy(koilas.AirInT, koilas.HumRatioIn, koilas.AtmPressure);
            koilas.AirOutEnth = CommonCoilCalculation.GetEnthalpy(koilas.AirOutT, koilas.HumRatioOut, koilas.AtmPressure);
        }

        /// <summary>
        /// Runs the specific-parameter step twice, first with finPitchFromArea set and fluidPD
        /// cleared, then with fluidPD set. It then repeats the geometry, pricing, pressure-drop and
        /// reserve steps of KoilasBeOptimizavimo, without the closing enthalpy refresh.
        /// </summary>
        private void KoiloOptimizavimas(DorlaniaWaterCoil koilas) {
            this.KonkreciuParametruSkaiciavimas(koilas, false, true);
            this.KonkreciuParametruSkaiciavimas(koilas, true, false);
            
            geometryCalc(koilas);
            if (koilas._errorCode != 0) return;

            nomenclature(koilas);
            priceAndWeightAndVolume(koilas);

            HydraulicPdCalculation(koilas);
            this.AirPdCalc(koilas);

            koilas.ReserveOnSurface = CommonCoilCalculation.getReserve(koilas.MaxCapacityBySurface, koilas.totalCapacity);
            koilas.ReserveOnCapacity = CommonCoilCalculation.getReserve(koilas.MaxCapacityByTemperatures, koilas.totalCapacity);
        }

        /// <summary>
        /// Air-side pressure drop from mean air properties. It needs TotalSurfaceArea and fin
        /// geometry, and for a cooler also surfaceTemp and CondensateFlowRate, from the thermal
        /// stages. D4 to F4 are inlet, outlet and mean viscosity; G4 to I4 are the matching
        /// densities.
        /// </summary>
        private void AirPdCalc(DorlaniaWaterCoil koilas) {
            double D4 = CommonCoilCalculation.GetAirDynamicViscosity(koilas.AirInT, koilas.AirInRh, koilas.AtmPressure);
            double E4 = CommonCoilCalculation.GetAirDynamicViscosity(koilas.AirOutT, koilas.AirOutRh, koilas.AtmPressure);
            double F4 = 0.5 * (D4 + E4);
            
            double G4 = CommonCoilCalculation.GetAirDensity(koilas.AtmPressure, koilas.AirInT, koilas.AirInRh);
            double H4 = CommonCoilCalculation.GetAirDensity(koilas.AtmPressure, koilas.AirOutT, koilas.AirOutRh);
            double I4 = 0.5 * (G4 + H4);

            // J4 is the finned face area in square metres from millimetre sizes, so 600 by 1000 mm
            // gives 0.6.
            double J4 = koilas.FinnedHeight * koilas.FinnedLength * 0.000001;
            // K4 is the tube outside diameter plus two fin thicknesses. L4 is the open flow area
            // in square metres: fin length less the total fin thickness, times fin height less the
            // space taken by a column of K4-wide tubes.
            double K4 = koilas._outTubeDiameter + 2 * koilas.AlFinsThickness;
            double L4 = 0.000001 * (koilas.FinnedLength - koilas.AlFinsThickness * koilas.FinsNumberPerCoil) * (koilas.FinnedHeight - (koilas.TubesNumberPerHeight * K4));

            // P4 is a Reynolds number on K4 with velocity equal to mass flow over (mean density ×
            // open area). Q4 is the mass flux through the open area. R4 is a friction factor from
            // one of two power fits split at P4 = 1000. S4 is the open-to-face area ratio.
            double P4 = CommonCoilCalculation.GetReynoldsNumber(K4, koilas.AirMassFlowRate / (I4 * L4), I4, F4);
            double Q4 = koilas.AirMassFlowRate / L4;
            double R4 = P4 < 1000 ? 94.3451 * Math.Pow(P4, -1.02404) : 0.26103 * Math.Pow(P4, -0.17624);
            double S4 = L4 / J4;

            // The dry drop is Q4²/(2·G4) times two terms added together. The first is a friction
            // term: R4 scaled by TotalSurfaceArea·G4/(L4·I4). The second is (1 + S4²)(G4/H4 − 1),
            // which grows as air density falls from inlet to outlet.
            koilas.DryAirPressureDrop = Math.Pow(Q4, 2) / (2 * G4) * (R4 * (koilas.TotalSurfaceArea * G4 / (L4 * I4)) + (1 + S4 * S4) * (G4 / H4 - 1));



            // The wet factor's exponents T4 to X4 depend on ln P4, row count and the clear fin gap
            // (pitch less thickness). Math.Log needs P4 above 0. P4 = 1 makes ln zero and several
            // divisions infinite. U4 also divides by 4.605 − ln P4.
            double T4 = -0.067 + (2 / (koilas.FinPitch - koilas.AlFinsThickness)) * (1.35 / Math.Log(P4)) - 0.15 * (koilas._calculatedRowNumber / Math.Log(P4))
                + 0.0153 * ((koilas.FinPitch - koilas.AlFinsThickness) / K4);
            double U4 = 2.981 - 0.082 * Math.Log(P4) + 0.127 * koilas._calculatedRowNumber / (4.605 - Math.Log(P4));
            double V4 = 0.53 - 0.0491 * Math.Log(P4);
            double W4 = 11.91 * Math.Pow(koilas._calculatedRowNumber / Math.Log(P4), 0.7);
            double X4 = -1.32 + 0.287 * Math.Log(P4);
            // Y4 turns the condensate rate into a per-second figure (divided by 3600) and scales
            // it by row count. With no condensate it is 0.
            double Y4 = koilas.CondensateFlowRate / 3600 / (0.0259 * koilas._calculatedRowNumber);

            // Only a cooler gets a separate wet figure, built with the water viscosity at the coil
            // surface temperature (pure water, 2 bar). The wet value is kept only when condensate
            // is present and it is not below the dry drop. Otherwise, and for every heater,
            // WetAirPressureDrop equals DryAirPressureDrop.
            if (koilas.koiloRezimas == CommonCoilCalculation.KoiloRezimas.CW) {
                double Z4 = CommonCoilCalculation.GetWaterDynamicViscosity(koilas.surfaceTemp, 0, 0, 200000);
                double AA4 = 0.149001 * Math.Pow(P4, T4) * Math.Pow(1.1547344110854503, U4) * Math.Pow(koilas._calculatedRowNumber, V4) * Math.Pow(Math.Log(2.721928166351607), W4) * Math.Pow(koilas.FinPitch / K4, X4) *
                    Math.Pow(2 * Y4 / Z4, 0.0769);
                koilas.WetAirPressureDrop = Math.Pow(Q4, 2) / (2 * G4) * (AA4 * (koilas.TotalSurfaceArea * G4 / (L4 * I4)) + (1 + S4 * S4) * (G4 / H4 - 1));
                if (Y4 != 0 && !(koilas.WetAirPressureDrop < koilas.DryAirPressureDrop)) {
                    // wet surface for dehumidification
                    return;
                }
                koilas.WetAirPressureDrop = koilas.DryAirPressureDrop;
            } else {
                koilas.WetAirPressureDrop = koilas.DryAirPressureDrop;
            }
        }

        /// <summary>
        /// Reads the embedded CalcCoil.errorlist.xml resource on every call and copies
        /// root/code{N}/message into ErrorMessage. The lookup uses the _errorCode field, which the
        /// ErrorCode setter has already updated. XmlResolver is null, so external references in the
        /// document are not resolved. A code with no matching element makes an XmlNode indexer
        /// return null, and reading InnerText then throws NullReferenceException.
        /// </summary>
        private void SetErrorMessage(DorlaniaWaterCoil koilas, int errorCode) {
            
            Assembly thisExeAssembly = Assembly.GetExecutingAssembly();
            
            // read the error list from the embedded resource
            Stream _errorsStream = thisExeAssembly.GetManifestResourceStream("CalcCoil.errorlist.xml");

            StreamReader reader = new StreamReader(_errorsStream);

            string file = reader.ReadToEnd();

            XmlDocument xDoc = new XmlDocument();
            xDoc.XmlResolver = null;

            xDoc.LoadXml(file);

            koilas.ErrorMessage = xDoc["root"]["code"+_errorCode]["message"].InnerText;
        }

        /// <summary>
        /// Weight is the sum of the mass terms K6 to K12, H5002 to H5006, B5001 and E5001. Price
        /// multiplies each material term by a raise factor and a unit rate, adds fixed items and
        /// labour items Q5 to Q30 at rate P5, then raises the total 13 percent. It needs
        /// geometryCalc results (CasingDepthTotal, HeaderSize, counts) and, for foil type 3,
        /// TotalSurfaceArea.
        /// </summary>
        private void priceAndWeightAndVolume(DorlaniaWaterCoil koilas) {
            // a combines finned height, rows and fin count with a fixed factor; K6 turns it into
            // fin mass using the fin thickness.
            double a = koilas.FinnedHeight * 27.56833333333333 * koilas._calculatedRowNumber * koilas.FinsNumberPerCoil * 1e-6;
            
            // TubesNumberPerCoil is set here from tubes per height and rows. The rest of this
            // method and the volume figure rely on it.
            koilas.TubesNumberPerCoil = CommonCoilCalculation.TubesQuantPCoil(koilas.TubesNumberPerHeight, koilas._calculatedRowNumber);

            // Cut length per tube adds 25, 10 and 26 mm to the fin length, adds 1.5 percent,
            // rounds up to a whole millimetre, converts to metres and multiplies by the tube
            // count. For fin length 1000: 1061 × 1.015 = 1076.915, rounded up to 1077, so 1.077 m
            // per tube, and 48 tubes give 51.696 m.
            double totalTubeCutLength = Math.Ceiling((25 + koilas.FinnedLength + 10 + 26) * 1.015) * 0.001 * koilas.TubesNumberPerCoil;

            // N2 is twice the circuit count and L2 is N2 × 55 mm in metres; 8 circuits give N2 =
            // 16 and L2 = 0.88 m. N3 is tubes less circuits and N4 is twice the tubes.
            double N1 = koilas._calculatedCircuitsNumber;
            double N2 = 2 * N1;
            double L2 = 55 * N2 * 0.001;
            int N3 = koilas.TubesNumberPerCoil - koilas._calculatedCircuitsNumber;
            int N4 = 2 * koilas.TubesNumberPerCoil;
            double totalCwFlangeLength = 0;
            // Only coil types 1 and 2 add the casing flange length term. Only type 2 adds the H4
            // face-area term. Other types contribute zero weight, price and labour for these.
            if (koilas.CoilType == 1 || koilas.CoilType == 2) {
                totalCwFlangeLength = ((koilas.CasingDepthTotal * koilas.FinnedLength) + (40 * (koilas.FinnedLength + koilas.CasingDepthTotal) * 2)) * 1e-6;
            }
            double H4 = 0;
            if (koilas.CoilType == 2) {
                H4 = koilas.FinnedHeight * koilas.FinnedLength * 1e-6;
            }
            double K6 = a * koilas.AlFinsThickness * 0.001 * 2720;
            double K8 = 0.007037167544041136 * totalTubeCutLength * (Math.Pow(koilas._outTubeDiameter, 2) - Math.Pow(koilas._inTubeDiameter, 2));
            double K10 = 2.358e-05 * ((koilas.FinnedHeight + (2 * koilas.TopBottomFlange)) * (40 + koilas.CasingDepthTotal + 40) + (koilas.FinnedLength * (koilas.CasingDepthTotal + (2 * koilas.TopBottomFlange))));

            // Header table matched on column 0 against HeaderSize by exact equality. Column 1
            // feeds the header mass in K12, column 2 doubled adds to weight as B5001, and column 3
            // doubled adds to price as N5001. A HeaderSize missing from column 0 leaves all three
            // at zero.
            double[,] array = new double[,]
                {
                    {22, 0.590, 0.152, 2.24},
                    {28, 1.116, 0.202, 2.54},
                    {35, 1.411, 0.263, 3.47},
                    {42, 1.706, 0.341, 3.67},
                    {54, 2.921, 0.393, 4.28},
                    {64, 3.482, 0.500, 4.39},
                    {76.1, 4.162, 0.642, 5.59},
                    {88.9, 4.881, 0.756, 7.82}
                };

            double N8 = 0;
            for (int i = 0; i < 8; i++) {
                if (array[i, 0] == koilas.HeaderSize) {
                    N8 = array[i, 1];
                    break;
                }
            }

            // K12 uses the same header run as HydraulicPdCalculation, 0.002 × (finned height +
            // connection length − 85); 600 + 150 − 85 = 665 gives 1.33.
            double K12 = 0.002 * (koilas.FinnedHeight + koilas.ConnectionLength - 85) * N8;
            // H5001 is an area term from the copper tube outside and inside diameters for
            // GeometryType. H5002 multiplies it by L2 and a fixed factor.
            double H5001 = 7.853981633974482e-07 * (Math.Pow(CommonCoilCalculation.GetOutsideCopperTubeDiameter(koilas.GeometryType), 2) - Math.Pow(CommonCoilCalculation.GetInsideCopperTubeDiameter(koilas.GeometryType), 2));
            double H5002 = 8960 * L2 * H5001;
            double H5003 =  N3 * 0.00985;
            double H5004 = N4 * 0.001;
            double H5005 = totalCwFlangeLength * 0.001 * 1.5 * 8030;
            double H5006 = H4 * 10.5;

            double B5001 = 0;
            for (int i = 0; i < 8; i++) {
                if (array[i, 0] == koilas.HeaderSize) {
                    B5001 = 2 * array[i, 2];
                    break;
                }
            }
            decimal N5001 = 0;
            for (int i = 0; i < 8; i++) {
                if (array[i, 0] == koilas.HeaderSize) {
                    N5001 = 2 * (decimal)array[i, 3];
                    break;
                }
            }

            double E5001 = 0;
            // A freezing sensor adds fixed weight (E5001), fixed price (Q5001) and a labour item
            // (Q28).
            if (koilas.FreezingSensor) {
                E5001 = 0.0728;
            }

            // Before pricing, mass terms are raised: K6 by 5 percent, K8 and K12 by 12, K10 and
            // H5005 by 30, H5002 by 10. The weight sum further down uses the unraised terms.
            double E6001 = K6 * 1.05;
            double E8001 = K8 * 1.12;
            double E10001 = K10 * 1.30;
            double K12001 = K12 * 1.12;
            double H5002001 = H5002 * 1.10;
            double H5005001 = H5005 * 1.30;
            // The fin rate is 2.68 per unit, or 3.95 for foil types 1 and 2. Foil type 3 keeps
            // 2.68 but adds 1.7 per unit of TotalSurfaceArea, which must already be set.
            decimal D6001 = 2.68M;
            if (koilas.FoilType == 1 || koilas.FoilType == 2) D6001 = 3.95M;

            decimal E6002 = (decimal)E6001 * D6001;
            if (koilas.FoilType == 3) E6002 += (decimal)koilas.TotalSurfaceArea * 1.7M;

            decimal E8002 = (decimal)E8001 * 7.75M;
            decimal E10002 = (decimal)E10001 * 0.7M;
            decimal K12002 = (decimal)K12001 * 7.75M;
            decimal H5002002 = (decimal)H5002001 * 7.75M;

            decimal H5003001 = N3 * 0.2M;
            decimal H5004000 = 0;
            // The N4 unit rate depends on GeometryType 0 or 1; any other geometry prices these
            // items at zero.
            switch (koilas.GeometryType) {
                case 0:
                    H5004000 = 0.0608M;
                    break;
                case 1:
                    H5004000 = 0.0898M;
                    break;
            }
            decimal H5004001 = N4 * H5004000;

            decimal H5005002 = (decimal)H5005001 * 2.49M;
            decimal H5006002 = (decimal)H4 * 42;

            decimal Q5001 = 0;
            if (koilas.FreezingSensor) {
                Q5001 = 8;
            }

            // Each labour item is a fixed base plus terms from fin, tube and circuit counts. Q18
            // applies only to types 1 and 2, and Q30 only to type 2. Their plain sum becomes
            // productionTime, and each is priced at rate P5. 300 fins and 48 tubes give Q5 = 360 +
            // 14400/12 = 1560.
            double Q5 = 360 + (koilas.FinsNumberPerCoil * koilas.TubesNumberPerCoil / 12d);
            double Q6 = 270 + (totalTubeCutLength * 5);
            double Q8 = 132 + 0.00012 * koilas.FinnedHeight * koilas.FinnedLength + 10 * koilas.TubesNumberPerCoil;
            double Q10 = 195 + 3 * koilas.TubesNumberPerCoil + totalTubeCutLength * 5;
            double Q12 = 1264 + 12 * koilas._calculatedCircuitsNumber;
            double Q14 = 388 + 50 * koilas._calculatedCircuitsNumber;
            double Q16 = 82 * N3;
            double Q18 = 0;
            if (koilas.CoilType == 1 || koilas.CoilType == 2) {
                Q18 = 180;
            }
            double Q22 = 180;
            double Q24 = 900;
            double Q26 = 180;
            double Q28 = 0;
            if (koilas.FreezingSensor) {
                Q28 = 180;
            }
            double Q30 = 0;
            if (koilas.CoilType == 2) {
                Q30 = 180;
            }
            decimal P5 = 0.0023885606528678817835444341M;
            decimal P5001 = (decimal)Q5 * P5;
            decimal P6 = (decimal)Q6 * P5;
            decimal P8 = (decimal)Q8 * P5;
            decimal P10 = (decimal)Q10 * P5;
            decimal P12 = (decimal)Q12 * P5;
            decimal P14 = (decimal)Q14 * P5;
            decimal P16 = (decimal)Q16 * P5;
            decimal P18 = (decimal)Q18 * P5;
            decimal P22 = (decimal)Q22 * P5;
            decimal P24 = (decimal)Q24 * P5;
            decimal P26 = (decimal)Q26 * P5;
            decimal P28 = (decimal)Q28 * P5;
            decimal P30 = (decimal)Q30 * P5;

            // Weight sums the unraised mass terms; no labour item enters it.
            koilas.weight = K6 + K8 + K10 + K12 + H5002 + H5003 + H5004 + H5005 + H5006 + B5001 + E5001;
            koilas.price = E6002 + E8002 + E10002 + K12002 + H5002002 + H5003001 + H5004001 + H5005002 + H5006002 + N5001 + Q5001;
            koilas.price += P5001 + P6 + P8 + P10 + P12 + P14 + P16 + P18 + P22 + P24 + P26 + P28 + P30;
            // The whole price, materials and labour, is raised 13 percent at the end.
            koilas.price = koilas.price * 1.13M;

            koilas.productionTime = Q5 + Q6 + Q8 + Q10 + Q12 + Q14 + Q16 + Q18 + Q22 + Q24 + Q26 + Q28 + Q30;
            // Internal volume adds three parts. The first is the tube bores over fin length plus
            // 80 mm. The second is N3 pieces of length π/2 × bore, times the bore area. The third
            // is two headers over the header run. With millimetre lengths, 1e-9 gives cubic metres
            // and ×1000 litres. The header part uses calculatedHeaderInsdiameter, which stays zero
            // if the header was never sized on this object.
            double F5001 = Math.PI/4 * Math.Pow(koilas._inTubeDiameter, 2) * koilas.TubesNumberPerCoil * (koilas.FinnedLength + 55 + 25) * 1e-9
                + Math.PI / 2 * koilas._inTubeDiameter * N3 * (Math.PI/4 * Math.Pow(koilas._inTubeDiameter, 2)) * 1e-9
                + 2 * (koilas.FinnedHeight + koilas.ConnectionLength) * Math.PI * Math.Pow(koilas.calculatedHeaderInsdiameter, 2) * 0.25 * 1e-9;
            koilas.internalVolume = F5001 * 1000;
        }

        /// <summary>
        /// Builds a dash-separated designation: mode name, geometry and foil, rows, fin length, fin
        /// height, casing depth, circuits, pitch, coil type, flange or casing variant, inspection
        /// side, sensor, and headers with connection thread. A cooler with geometry 0, foil 0, 4
        /// rows, 1000 × 600, casing 120, 8 circuits, pitch 2.5, coil type 0, flange 40, side 0, no
        /// sensor, one header and connection index 2 gives
        /// CW-G10-04R-1000-0600-120-1×08C-25F-M1-C40-IS1-XX-1×R1/1×R1.
        /// </summary>
        private void nomenclature(DorlaniaWaterCoil koilas) {
            StringBuilder sb = new StringBuilder();

            // The enum member name, CW or HW, is taken straight from koiloRezimas, so it reflects
            // the last AirCalc run on this object.
            sb.Append(koilas.koiloRezimas.ToString());
            sb.Append("-");

            switch (koilas.GeometryType) {
                case 0: sb.Append("G1"); break;
                case 1: sb.Append("G2"); break;
            }
            // FoilType is appended right after G1 or G2 with no separator, giving for example G10.
            sb.Append(koilas.FoilType);
            sb.Append("-");

            sb.Append(koilas._calculatedRowNumber.ToString("00") + "R");
            sb.Append("-");

            sb.Append(koilas.FinnedLength.ToString("0000"));
            sb.Append("-");

            sb.Append(koilas.FinnedHeight.ToString("0000"));
            sb.Append("-");

            sb.Append(koilas.CasingDepthTotal.ToString("000"));
            sb.Append("-");

            sb.Append("1");
            sb.Append("×");
            sb.Append(koilas._calculatedCircuitsNumber.ToString("00"));
            sb.Append("C");
            sb.Append("-");

            // Pitch is multiplied by 10 and formatted with at least two digits, so 2.5 gives 25; a
            // finer fraction is rounded by the format.
            sb.Append((koilas.FinPitch*10).ToString("00") + "F");
            sb.Append("-");

            switch (koilas.CoilType) {
                case 0: case 1: case 2: sb.Append("M1"); break;
                case 3: sb.Append("M2"); break;
                case 4: sb.Append("M3"); break;
                case 5: sb.Append("M4"); break;
                case 6: sb.Append("M5"); break;
            }
            sb.Append("-");

            // Types 1 and 2 get fixed suffixes; every other type shows the top and bottom flange,
            // such as C40.
            switch (koilas.CoilType) {
                case 1: sb.Append("CWT"); break;
                case 2: sb.Append("CDE"); break;
                default:
                    sb.Append("C" + koilas.TopBottomFlange.ToString());
                    break;
            }
            sb.Append("-");

            switch (koilas.InspectionSide) {
                case 0: sb.Append("IS1"); break;
                case 1: sb.Append("IS2"); break;
                case 2: sb.Append("IS5"); break;
            }
            sb.Append("-");

            sb.Append(koilas.FreezingSensor ? "FS" : "XX");
            sb.Append("-");


            sb.Append(koilas.headerCount);
            sb.Append("×");

            // The thread label is found in two steps. The row of
            // CommonCoilCalculation.ConnectionSizes whose second column equals ConnectionSize
            // gives an index in its first column, and that index picks a label from this table. No
            // match leaves the index at 0, the first label.
            object[,] connectSizeArray = new object[,] {
                                           {0, "R½"},
                                           {1, "R¾"},
                                           {2, "R1"},
                                           {3, "R1¼"},
                                           {4, "R1½"},
                                           {5, "R2"},
                                           {6, "R2½"},
                                           {7, "R3"},
                                           {8, "R2½"},
                                           {9, "R3"}
            };
            int k = 0;
            for (int i = 0; i < CommonCoilCalculation.ConnectionSizes.GetLength(0); i++) {
                if (CommonCoilCalculation.ConnectionSizes[i, 1] == koilas.ConnectionSize) {
                    k = (int)CommonCoilCalculation.ConnectionSizes[i, 0];
                    break;
                }
            }
            string str = (string)connectSizeArray[k, 1];
            

            sb.Append(str);
            sb.Append("/");
            sb.Append(koilas.headerCount);
            sb.Append("×");
            sb.Append(str);

            koilas.coilNomenclature = sb.ToString();
        }

        /// <summary>
        /// Refreshes dimensions through finDimCalcCirc and fixes the 40 mm side flange and drain
        /// items. It then takes casing depths from ManifoldDimensions, sets the sketch anchor
        /// points D14 to D17 and SketchCode, and finally back-fills RowsNumber and CircuitsNumber.
        /// </summary>
        private void geometryCalc(DorlaniaWaterCoil koilas) {
            finDimCalcCirc(koilas);
            koilas.DrenazoAtvamzdys = 40;
            koilas.LeftRightFlange = 40;
            // FlansasKolektorius is what is left of the overall length after the 40 mm side flange
            // and the finned length.
            koilas.FlansasKolektorius = koilas.OverallLength - koilas.LeftRightFlange - koilas.FinnedLength;

            // ManifoldDimensions returns an error code in entry 0 and casing depths A, B, C and
            // total in entries 1 to 4. A nonzero code stops here and leaves the earlier casing
            // values in place.
            int[] kolektKoroKlojime = CommonCoilCalculation.ManifoldDimensions(koilas.PreferredCasingDepth, koilas.HeaderSize, koilas.FreezingSensor, koilas._calculatedRowNumber, koilas._calculatedCircuitsNumber, koilas.CoilType, 15);
            if (kolektKoroKlojime[0] != 0) {
                koilas.ErrorCode = kolektKoroKlojime[0];
                return;
            }
            koilas.CasingDepthA = kolektKoroKlojime[1];
            koilas.CasingDepthB = kolektKoroKlojime[2];
            koilas.CasingDepthC = kolektKoroKlojime[3];
            koilas.CasingDepthTotal = kolektKoroKlojime[4];
            // Coil type 2 adds 100 mm to section C and to the total casing depth.
            if (koilas.CoilType == 2) {
                koilas.CasingDepthC += 100;
                koilas.CasingDepthTotal += 100;
            }

            // taškai apskaičiuoti kolektoriaus centrui iki kolektoriaus krašto, atstumas nuo to taško iki viršutinio koilo krašto,  atstumas nuo to taško iki apatinio koilo krašto

            if (koilas._calculatedCircuitsNumber == 1) {
                // For a single circuit D14 is 7 mm more than the flange, so 47 for a 40 mm flange.
                // Otherwise it is floor(flange − 2 + header size / 2), so flange 40 and header 28
                // give 52. D15 is overall height less two D14, so 700 − 104 = 596.
                koilas.D14 = 7 + koilas.TopBottomFlange;
            } else {
                koilas.D14 = (int)Math.Floor(koilas.TopBottomFlange - 2 + koilas.HeaderSize/2);
            }
            koilas.D15 = koilas.OverallHeight - 2 * koilas.D14;
            koilas.D16 = 70;
            koilas.D17 = 15;

            // For coil type 0, no sensor, several circuits, one header and side 0 the code is
            // h2o-m1-xx-cxx-xcir-1h-is1. A headerCount other than 1 or 2, or an unlisted side,
            // leaves that field empty.
            StringBuilder sb = new StringBuilder();
            sb.Append("h2o");
            sb.Append("-");

            switch (koilas.CoilType) {
                case 0: case 1: case 2: sb.Append("m1"); break;
                case 3: sb.Append("m2"); break;
                case 4: sb.Append("m3"); break;
                case 5: sb.Append("m4"); break;
                case 6: sb.Append("m5"); break;
            }
            sb.Append("-");

            sb.Append(koilas.FreezingSensor ? "fs" : "xx");
            sb.Append("-");

            switch (koilas.CoilType) {
                case 1: sb.Append("cwt"); break;
                case 2: sb.Append("cde"); break;
                default:
                    sb.Append("cxx");
                    break;
            }
            sb.Append("-");

            sb.Append(koilas._calculatedCircuitsNumber == 1 ? "1cir" : "xcir");
            sb.Append("-");

            switch (koilas.headerCount) {
                case 1: sb.Append("1h"); break;
                case 2: sb.Append("2h"); break;
            }
            sb.Append("-");

            switch (koilas.InspectionSide) {
                case 0: sb.Append("is1"); break;
                case 1: sb.Append("is2"); break;
                case 2: sb.Append("is5"); break;
            }

            koilas.SketchCode = sb.ToString();

            // Zero means "choose for me". Filling these makes later passes on this object treat
            // rows and circuits as user-fixed; KonkreciuParametruSkaiciavimas then takes its
            // RowsNumber > 0 branch, and finDimCalcCirc keeps the circuit count.
            if (koilas.RowsNumber == 0)
                koilas.RowsNumber = koilas._calculatedRowNumber;

            if (koilas.CircuitsNumber == 0)
                koilas.CircuitsNumber = koilas._calculatedCircuitsNumber;
        }

        /// <summary>
        /// With user-fixed rows this only checks the circuit minimum. Otherwise, when fluidPD is
        /// set, it alternates circuitsCalculator and rowsCalculator until neither count changes.
        /// Along the way it raises ReserveOnCapacity to get past failures, then restores the user's
        /// value at the end.
        /// </summary>
        private void KonkreciuParametruSkaiciavimas(DorlaniaWaterCoil koilas, bool fluidPD, bool finPitchFromArea) {
            // rows number is set by user
            if (koilas.RowsNumber > 0) {
                // The minimum circuit count comes from the one-tube velocity, both water
                // temperatures and the glycol type. Whatever the temperature and glycol test
                // inside gives, geometry 0 yields 239 and any other geometry 232.
                int mincircnumber = CommonCoilCalculation.GetWaterMinCircuitsNumber(koilas._oneTubeWaterVelocity,koilas.WaterInT,koilas.WaterOutT,koilas.GlycolType);
                if (koilas._calculatedCircuitsNumber < mincircnumber) {
                    if ((koilas.WaterInT <= 60 && koilas.WaterOutT <= 60) || (koilas.GlycolType != 0)) {
                        if (koilas.GeometryType == 0) {
                            koilas.ErrorCode = 239;
                        } else {
                            koilas.ErrorCode = 232;
                        }
                        return;
                    } else {
                        if (koilas.GeometryType == 0) {
                            koilas.ErrorCode = 239;
                        } else {
                            koilas.ErrorCode = 232;
                        }
                        return;
                    }
                }
                return;
            }
            
            if (fluidPD) {
                // rows and circnumber keep the counts from before the first circuitsCalculator, so
                // the outer loop below runs whenever that first search changes either count.
                double reserve = koilas.ReserveOnCapacity;
                int rows = koilas._calculatedRowNumber;
                int circnumber = koilas._calculatedCircuitsNumber;
                circuitsCalculator(koilas);

                // While circuit selection fails, the code is cleared on the field, so ErrorMessage
                // keeps its text. The reserve is set 0.2 above the current reserve so the row
                // calculator asks for more capacity, and rows and circuits are recomputed. A row
                // failure returns at once with the raised reserve still stored.
                while (koilas._errorCode != 0) {
                    koilas._errorCode = 0;
                    double rez = CommonCoilCalculation.getReserve(koilas.MaxCapacityByTemperatures, koilas.totalCapacity);
                    koilas.ReserveOnCapacity = rez + 0.2;
                    rowsCalculator(koilas);
                    if (koilas._errorCode != 0) return;
                    circuitsCalculator(koilas);
                }
                koilas.ReserveOnCapacity = reserve;

                // Repeats until a pass leaves both counts as they were. A drop in rows sets the
                // reserve 0.2 above the current one, and failures inside set it to the absolute
                // reserve plus 1. When circuits grew but rows stayed put, circnumber takes the new
                // value, so that change alone does not force another pass.
                while (rows != koilas._calculatedRowNumber || circnumber != koilas._calculatedCircuitsNumber) {
                    double rez = CommonCoilCalculation.getReserve(koilas.MaxCapacityByTemperatures, koilas.totalCapacity);
                    if (rows > koilas._calculatedRowNumber)
                        koilas.ReserveOnCapacity = rez + 0.2;
                    rows = koilas._calculatedRowNumber;
                    circnumber = koilas._calculatedCircuitsNumber;
                    rowsCalculator(koilas);
                    circuitsCalculator(koilas);

                    while (koilas._errorCode != 0) {
                        koilas._errorCode = 0;
                        rez = Math.Abs(CommonCoilCalculation.getReserve(koilas.MaxCapacityByTemperatures, koilas.totalCapacity));

                        koilas.ReserveOnCapacity = rez + 1;
                        rowsCalculator(koilas);
                        if (koilas._errorCode != 0) return;
                        circuitsCalculator(koilas);
                    }
                    if ((koilas._calculatedCircuitsNumber > circnumber) && (koilas._calculatedRowNumber == rows)) {
                        circnumber = koilas._calculatedCircuitsNumber;
                    }
                }
                // The user's reserve is put back, so the stored reserve is not one of the raised
                // search values.
                koilas.ReserveOnCapacity = reserve;
            }
        }

        /// <summary>
        /// Sends the heater to HeaterRowsCalculator and the cooler to CoolerRowsCalculator; an
        /// unset mode does nothing.
        /// </summary>
        private void rowsCalculator(DorlaniaWaterCoil koilas) {
            switch (koilas.koiloRezimas) {
                case CommonCoilCalculation.KoiloRezimas.HW:
                    HeaterRowsCalculator(koilas);
                    break;
                case CommonCoilCalculation.KoiloRezimas.CW:
                    CoolerRowsCalculator(koilas);
                    break;
            }
        }

        private void circuitsCalculator(DorlaniaWaterCoil koilas) {
            // Candidate counts depend on the current rows and tubes per height; an empty set gives
            // 225.
            koilas.availableCircuits = CommonCoilCalculation.hydraulicCircuits(koilas._calculatedRowNumber, koilas.TubesNumberPerHeight);
            int n = koilas.availableCircuits.Length;
            if (n == 0) {
                koilas.ErrorCode = 225;
                return;
            }
            // Each candidate is priced through totalPD with the current rows, leaving the coil's
            // own fields untouched.
            double[] circPD = new double[n];
            for (int i = 0; i < n; i++) {
                circPD[i] = totalPD(koilas,koilas.availableCircuits[i],koilas._calculatedRowNumber);
            }
            // Candidates are judged against the raised PreferredHydraulicPd. If none passes,
            // geometry 0 gives 226, geometry 1 gives 221, and any other geometry returns with no
            // code.
            int e1 = circPD.Where(x => (x <= koilas.PreferredHydraulicPd)).Count();
            if (e1 == 0) {
                if (koilas.GeometryType == 0) {
                    koilas.ErrorCode = 226;
                } else if (koilas.GeometryType == 1) 
                {
                    koilas.ErrorCode = 221;
                }
                return;
            }
            // The highest drop still within the limit wins, and Array.IndexOf takes the first
            // candidate with that drop. For candidates 2, 4 and 8 with drops 40, 12 and 3 kPa
            // against 23, the drop 12 wins, so 4 circuits.
            double max = circPD.Where(x => x <= koilas.PreferredHydraulicPd).Max();
            int index = Array.IndexOf(circPD, max);
            koilas._calculatedCircuitsNumber = koilas.availableCircuits[index];
            // A choice below the minimum is replaced by the smallest candidate at or above it;
            // with minimum 6 the example moves to 8. When none qualifies, Min on an empty sequence
            // throws InvalidOperationException, which is caught and turned into 226 or 221.
            int mincircnumber = CommonCoilCalculation.GetWaterMinCircuitsNumber(koilas._oneTubeWaterVelocity, koilas.WaterInT, koilas.WaterOutT, koilas.GlycolType);
            if (koilas._calculatedCircuitsNumber < mincircnumber) {
                try {
                    koilas._calculatedCircuitsNumber = koilas.availableCircuits.Where(x => (x >= mincircnumber)).Min();
                } catch (Exception) {
                    if (koilas.GeometryType == 0) {
                        koilas.ErrorCode = 226;
                    } else if (koilas.GeometryType == 1) {
                        koilas.ErrorCode = 221;
                    }
                }
            }
        }

        /// <summary>
        /// Final water-side drop for the chosen circuits and rows, keeping each part in fields.
        /// TotalCoilPd combines tube friction, bends, header friction and header entrance. totalPD
        /// repeats this chain with locals, so a change here must be made there too.
        /// </summary>
        private void HydraulicPdCalculation(DorlaniaWaterCoil koilas) {
            // Dividing by 3600000 turns litres per hour into cubic metres per second. It is the
            // inverse of the 3600000 × mass / density used wherever WaterFlowRate is rebuilt.
            koilas.WaterVelocity = CommonCoilCalculation.getFluidVelocity(koilas.WaterFlowRate / 3600000, koilas._inTubeDiameter, koilas._calculatedCircuitsNumber);
            koilas._inletReynoldsNumber = CommonCoilCalculation.GetReynoldsNumber(koilas._inTubeDiameter, koilas.WaterVelocity, koilas._inWaterDensity, koilas._inletDynamicViscosity);
            koilas._outletReynoldsNumber = CommonCoilCalculation.GetReynoldsNumber(koilas._inTubeDiameter, koilas.WaterVelocity, koilas._outWaterDensity, koilas._outletDynamicViscosity);
            koilas._averReynoldsNumber = 0.5 * (koilas._inletReynoldsNumber + koilas._outletReynoldsNumber);

            // Tube friction uses the mean of inlet and outlet Reynolds numbers and the constant
            // 0.0015; the header uses 0.0025.
            koilas.transitionRegionFrictionFactor = CommonCoilCalculation.FrictionFactor(koilas._inTubeDiameter, koilas._averReynoldsNumber, 0.0015);
            koilas.transitionRegionFrictionalHeadLoss = CommonCoilCalculation.FrictionalHeadLoss(koilas.transitionRegionFrictionFactor, koilas.TubesNumberPerHeight, koilas._calculatedRowNumber,koilas.FinnedLength, koilas._calculatedCircuitsNumber, koilas._inTubeDiameter, koilas.WaterVelocity);
            koilas.transitionRegionFrictionalPD = CommonCoilCalculation.frictionalPressureDrop(koilas.averWaterDensity, koilas.transitionRegionFrictionalHeadLoss);

            koilas.pdAtBendCoef = CommonCoilCalculation.PdAtBendCoef(koilas._inTubeDiameter);
            koilas.bendFrictionalHeadLoss = CommonCoilCalculation.FrictionalHeadLoss(koilas.pdAtBendCoef, koilas.WaterVelocity);
            koilas.oneBendPD = CommonCoilCalculation.OneBendPd(koilas.averWaterDensity, koilas.bendFrictionalHeadLoss);
            // Bend count depends on tubes per height, rows and circuits, so more circuits mean
            // fewer bends in series and a lower bend drop.
            koilas.bendsNumber = CommonCoilCalculation.BendsNumber(koilas.TubesNumberPerHeight, koilas._calculatedRowNumber, koilas._calculatedCircuitsNumber);
            koilas.bendsPD = CommonCoilCalculation.BendsPd(koilas.bendsNumber, koilas.oneBendPD);

            // Header run in metres, the same expression as in the weight: 600 + 150 − 85 = 665
            // gives 1.33.
            koilas.headerLength = 0.002 * (koilas.FinnedHeight + koilas.ConnectionLength - 85);
            // Header diameter, velocity and Reynolds number come from BendruParametruSkaiciavimas
            // and do not change with circuits.
            koilas.headerFrictionFactor = CommonCoilCalculation.FrictionFactor(koilas.calculatedHeaderInsdiameter, koilas.headerReynoldsNumber, 0.0025);
            koilas.headerFrictionalHeadLoss = CommonCoilCalculation.FrictionalHeadLoss(koilas.headerLength * koilas.headerFrictionFactor / (0.001 * koilas.calculatedHeaderInsdiameter), koilas.actualHeaderVelocity);
            koilas.headerFrictionalPD = CommonCoilCalculation.frictionalPressureDrop(koilas.averWaterDensity, koilas.headerFrictionalHeadLoss);

            // Entrance loss uses the ratio of tube bore to header bore through a discharge
            // coefficient.
            koilas.headerDiameterRatio = CommonCoilCalculation.HeaderDiameterRatio(koilas._inTubeDiameter, koilas.calculatedHeaderInsdiameter);
            koilas.headerDischargeCoeficient = CommonCoilCalculation.DischargeCoeficient(koilas.headerDiameterRatio);
            koilas.entranceFrictionalHeadLoss = CommonCoilCalculation.FrictionalHeadLossEntrance(koilas.headerDischargeCoeficient, koilas.actualHeaderVelocity);
            koilas.entranceFrictionalPD = CommonCoilCalculation.frictionalPressureDrop(koilas.averWaterDensity, koilas.entranceFrictionalHeadLoss);
            koilas.TotalCoilPd = CommonCoilCalculation.TotalCoilPd(koilas.transitionRegionFrictionalPD, koilas.bendsPD, koilas.headerFrictionalPD, koilas.entranceFrictionalPD);
        }

        /// <summary>
        /// Pressure drop for a trial circuit count and row count, with no change to the coil.
        /// circuitsCalculator calls it for each candidate. It reads the densities, viscosities and
        /// header values left by the last thermal pass, so it must run after one.
        /// </summary>
        private double totalPD(DorlaniaWaterCoil koilas, int circNumber, int rowNumber) {
            double totalPD = 0;
            double totalWaterVelocity = CommonCoilCalculation.getFluidVelocity(koilas.WaterFlowRate / 3600000, koilas._inTubeDiameter, circNumber);
            double inletReynoldsNumber = CommonCoilCalculation.GetReynoldsNumber(koilas._inTubeDiameter, totalWaterVelocity, koilas._inWaterDensity, koilas._inletDynamicViscosity);
            double outletReynoldsNumber = CommonCoilCalculation.GetReynoldsNumber(koilas._inTubeDiameter, totalWaterVelocity, koilas._outWaterDensity, koilas._outletDynamicViscosity);
            double averReynoldsNumber = 0.5 * (inletReynoldsNumber + outletReynoldsNumber);

            // Same friction, bend, header and entrance chain as HydraulicPdCalculation, with the
            // trial counts in place of the stored ones.
            double transitionRegionFrictionFactor = CommonCoilCalculation.FrictionFactor(koilas._inTubeDiameter, averReynoldsNumber, 0.0015);
            double transitionRegionFrictionalHeadLoss = CommonCoilCalculation.FrictionalHeadLoss(transitionRegionFrictionFactor, koilas.TubesNumberPerHeight, rowNumber,koilas.FinnedLength, circNumber, koilas._inTubeDiameter, totalWaterVelocity);
            double transitionRegionFrictionalPD = CommonCoilCalculation.frictionalPressureDrop(koilas.averWaterDensity, transitionRegionFrictionalHeadLoss);

            double pdAtBendCoef = CommonCoilCalculation.PdAtBendCoef(koilas._inTubeDiameter);
            double bendFrictionalHeadLoss = CommonCoilCalculation.FrictionalHeadLoss(pdAtBendCoef, totalWaterVelocity);
            double oneBendPD = CommonCoilCalculation.OneBendPd(koilas.averWaterDensity, bendFrictionalHeadLoss);
            int bendsNumber = CommonCoilCalculation.BendsNumber(koilas.TubesNumberPerHeight, rowNumber, circNumber);
            double bendsPD = CommonCoilCalculation.BendsPd(bendsNumber, oneBendPD);

            double headerLength = 0.002 * (koilas.FinnedHeight + koilas.ConnectionLength - 85);
            double headerFrictionFactor = CommonCoilCalculation.FrictionFactor(koilas.calculatedHeaderInsdiameter, koilas.headerReynoldsNumber, 0.0025);
            double headerFrictionalHeadLoss = CommonCoilCalculation.FrictionalHeadLoss(headerLength * headerFrictionFactor / (0.001 * koilas.calculatedHeaderInsdiameter), koilas.actualHeaderVelocity);
            double headerFrictionalPD = CommonCoilCalculation.frictionalPressureDrop(koilas.averWaterDensity, headerFrictionalHeadLoss);

            double headerDiameterRatio = CommonCoilCalculation.HeaderDiameterRatio(koilas._inTubeDiameter, koilas.calculatedHeaderInsdiameter);
            double headerDischargeCoeficient = CommonCoilCalculation.DischargeCoeficient(headerDiameterRatio);
            double entranceFrictionalHeadLoss = CommonCoilCalculation.FrictionalHeadLossEntrance(headerDischargeCoeficient, koilas.actualHeaderVelocity);
            double entranceFrictionalPD = CommonCoilCalculation.frictionalPressureDrop(koilas.averWaterDensity, entranceFrictionalHeadLoss);
            totalPD = CommonCoilCalculation.TotalCoilPd(transitionRegionFrictionalPD, bendsPD, headerFrictionalPD, entranceFrictionalPD);
            return totalPD;
        }

        private void BendruParametruSkaiciavimas(DorlaniaWaterCoil koilas) {
            // Wall resistance and fin thickness come first because every heat transfer coefficient
            // below uses them.
            koilas._tubeWallHeatResistance = CommonCoilCalculation.getTubeWallheatResistance(koilas._inTubeDiameter, koilas._outTubeDiameter);
            
            koilas.AlFinsThickness = CommonCoilCalculation.FinsAlThickness(koilas.GeometryType, koilas.FinPitch, koilas.FoilType);

            // The preliminary air velocity uses the typed sizes. Above 5.0 the AirVelocity setter
            // sets 217 and the method stops.
            koilas.AirVelocity = CommonCoilCalculation.GetAirVelocityPreliminary(koilas.AirMassFlowRate,
                koilas.AirInT, koilas.AirInRh, koilas.AtmPressure, koilas.TypedHeight, koilas.HeightType, koilas.TypedLength, koilas.LengthType);
            if (koilas._errorCode != 0) return;

            // The first air-side solve sets mode, capacities, densities, viscosities and water
            // flow, which the header sizing below needs.
            this.AirCalc(koilas);
            if (koilas._errorCode != 0) return;

            // The LMTD is taken here from the first solve's temperatures; RowsCalcBySurface
            // recomputes it later.
            koilas._lmtd = CommonCoilCalculation.GetLogMeanTempDif(koilas.FlowMode, koilas.AirInT, koilas.AirOutT, koilas.WaterInT, koilas.WaterOutT);

            // automatic connection size selection
            if (koilas.ConnectionSize == 0) {
                // Automatic size: a header diameter comes from the water flow in m3/s with a fixed
                // 1.19 argument. Then come the actual velocity and a Reynolds number from the
                // first solve's mean density and viscosity, and the outside size, which picks
                // ConnectionSize. Header sizes 106 and 126 use two headers.
                koilas.calculatedHeaderMaxVelocity = CommonCoilCalculation.maxHeaderSize(koilas.WaterFlowRate / 3600000, 1.19);
                koilas.calculatedHeaderInsdiameter = CommonCoilCalculation.headerInDiameter(koilas.calculatedHeaderMaxVelocity);
                koilas.actualHeaderVelocity = CommonCoilCalculation.actualHeaderVelocity(koilas.WaterFlowRate / 3600000, koilas.calculatedHeaderInsdiameter);
                koilas.headerReynoldsNumber = CommonCoilCalculation.GetReynoldsNumber(koilas.calculatedHeaderInsdiameter, koilas.actualHeaderVelocity, koilas.averWaterDensity, koilas._averDynamicViscosity);
                koilas.calculatedHeaderSize = CommonCoilCalculation.headerOutDiameter(koilas.calculatedHeaderInsdiameter);
                koilas.HeaderSize = koilas.calculatedHeaderSize;
                koilas.ConnectionSize = CommonCoilCalculation.ConnectSizeCalculated(koilas.HeaderSize);

                if (koilas.HeaderSize == 106 || koilas.HeaderSize == 126) {
                    koilas.headerCount = 2;
                } else {
                    koilas.headerCount = 1;
                }

            } else
            // connection size given
            {
                // Given size: the header follows the connection. A header velocity above 2 gives
                // 224.
                koilas.HeaderSize = CommonCoilCalculation.ManifoldCalculated(koilas.ConnectionSize);
                koilas.calculatedHeaderInsdiameter = CommonCoilCalculation.headerInDiameter(koilas.HeaderSize);
                koilas.actualHeaderVelocity = CommonCoilCalculation.actualHeaderVelocity(koilas.WaterFlowRate / 3600000, koilas.calculatedHeaderInsdiameter);
                koilas.headerReynoldsNumber = CommonCoilCalculation.GetReynoldsNumber(koilas.calculatedHeaderInsdiameter, koilas.actualHeaderVelocity, koilas.averWaterDensity, koilas._averDynamicViscosity);

                if (koilas.actualHeaderVelocity > 2) {
                    koilas.ErrorCode = 224;
                    return;
                }
            }
            // The final velocity uses the finned face. Dimensions and the air solve are then
            // repeated with the final header size. Errors from this last part are not checked
            // here; Calculation checks them after return.
            koilas.AirVelocity = CommonCoilCalculation.GetAirVelocity(koilas.AirMassFlowRate,
                koilas.AirInT, koilas.AirInRh, koilas.AtmPressure, koilas.FinnedLength, koilas.FinnedHeight);
            this.finDimCalcCirc(koilas);
            this.AirCalc(koilas);
        }
        /// <summary>
        /// Derives circuits, finned and overall height and length, header size and tubes per
        /// height. Each row calculator calls it first, so dimensions always follow the current
        /// circuit count.
        /// </summary>
        internal void finDimCalcCirc(DorlaniaWaterCoil koilas) {
            // The one-tube velocity assumes all the flow goes through a single tube; the minimum
            // circuit count is derived from it.
            koilas._oneTubeWaterVelocity = CommonCoilCalculation.getFluidVelocity(koilas.WaterFlowRate / 3600000, koilas._inTubeDiameter, 1);
            // The user's circuit count wins. Otherwise an earlier calculated count is kept, and
            // only a zero count falls back to the minimum.
            if (koilas.CircuitsNumber == 0) {
                koilas._calculatedCircuitsNumber = koilas._calculatedCircuitsNumber == 0 ? 
                    CommonCoilCalculation.GetWaterMinCircuitsNumber(koilas._oneTubeWaterVelocity, koilas.WaterInT, koilas.WaterOutT, koilas.GlycolType) :
                    koilas._calculatedCircuitsNumber;
            } else {
                koilas._calculatedCircuitsNumber = koilas.CircuitsNumber;
            }

            // coil height type is overall height
            if (koilas.HeightType == 0) {
                // With overall height given, the flange is selected from the typed height. Types 1
                // and 2 force a 40 mm flange, take the finned height from the typed height less
                // two flanges, then select the overall height from the finned height. Other types
                // select the overall height first and derive the finned height from it.
                koilas.TopBottomFlange = CommonCoilCalculation.FlangeSelected(koilas.TypedHeight);
                if (koilas.CoilType == 1 || koilas.CoilType == 2) {
                    koilas.TopBottomFlange = 40;
                    koilas.FinnedHeight = CommonCoilCalculation.FinnedHeight(koilas.TypedHeight - (2 * koilas.TopBottomFlange));
                    koilas.OverallHeight = CommonCoilCalculation.OverallHeightSelected(koilas.FinnedHeight, koilas.TopBottomFlange);
                } else {
                    koilas.OverallHeight = CommonCoilCalculation.OverallHeightSelected(koilas.TypedHeight);
                    koilas.FinnedHeight = CommonCoilCalculation.FinnedHeight(koilas.OverallHeight, koilas.TopBottomFlange);
                }
            } else
            // coil height type is fins height
            if (koilas.HeightType == 1) {
                // With fin height given, the finned height is derived from the typed value and the
                // overall height from finned height plus flange.
                koilas.FinnedHeight = CommonCoilCalculation.FinnedHeight(koilas.TypedHeight);
                koilas.OverallHeight = CommonCoilCalculation.OverallHeightSelected(koilas.FinnedHeight, koilas.TopBottomFlange);
            }

            // coil length type is overall length
            if (koilas.LengthType == 0) {
                // Overall-length input uses HeaderSize as it stands from the previous step,
                // because HeaderSize is refreshed only below.
                koilas.FinnedLength = CommonCoilCalculation.FinnedLength(koilas._calculatedCircuitsNumber, koilas.TypedLength, koilas.HeaderSize, koilas.CoilType);
            } else
            // coil length type is fins length
            if (koilas.LengthType == 1) {
                // Fin length is clamped to 240 to 2429 and written back to TypedLength, so 200
                // becomes 240 and 3000 becomes 2429.
                if (koilas.TypedLength < 240) {
                    koilas.TypedLength = 240;
                }
                if (koilas.TypedLength > 2429) {
                    koilas.TypedLength = 2429;
                }
                koilas.FinnedLength = koilas.TypedLength;
            }
            // HeaderSize is reset from ConnectionSize on every call, replacing an automatically
            // sized value with the one tied to the chosen connection.
            koilas.HeaderSize = CommonCoilCalculation.ManifoldCalculated(koilas.ConnectionSize);

            koilas.OverallLength = CommonCoilCalculation.OverallCoilLength(koilas.FinnedLength, koilas.HeaderSize, koilas._calculatedCircuitsNumber, koilas.CoilType);
            // Types 1 and 2 add 2 mm to the overall length for a single circuit and 5 mm
            // otherwise.
            if (koilas.CoilType == 1 || koilas.CoilType == 2) {
                if (koilas._calculatedCircuitsNumber == 1)
                    koilas.OverallLength = koilas.OverallLength + 2;
                else
                    koilas.OverallLength = koilas.OverallLength + 5;
            }
            
            // Tubes per height follow the finned height and feed areas, tube counts, bends and
            // circuits.
            koilas.TubesNumberPerHeight = CommonCoilCalculation.TubesQuantPerHeight(koilas.FinnedHeight);
        }

        private void AirCalc(DorlaniaWaterCoil koilas) {
            // Mode comes from the inlet temperatures: air warmer than water means a cooler (CW),
            // colder means a heater (HW), and equal gives 208. Air at 27 and water at 7 is a
            // cooler.
            if (koilas.AirInT > koilas.WaterInT) {
                koilas.koiloRezimas = CommonCoilCalculation.KoiloRezimas.CW;
            } else if (koilas.AirInT < koilas.WaterInT) {
                koilas.koiloRezimas = CommonCoilCalculation.KoiloRezimas.HW;
            } else {
                koilas.ErrorCode = 208;
                return;
            }

            // A given outlet air temperature must lie on the right side of the inlet. A heater
            // target below the inlet gives 209; a cooler target above it gives 210.
            if (koilas.AirOutParameterType == 0) {
                if (koilas.koiloRezimas == CommonCoilCalculation.KoiloRezimas.HW && koilas.AirInT > koilas.AirOutParameterValue) {
                    koilas.ErrorCode = 209;
                    return;
                }
                if (koilas.koiloRezimas == CommonCoilCalculation.KoiloRezimas.CW && koilas.AirInT < koilas.AirOutParameterValue) {
                    koilas.ErrorCode = 210;
                    return;
                }
            }

            // A given outlet water temperature must move the right way. A heater outlet above the
            // inlet gives 211; a cooler outlet below the inlet gives 212.
            if (koilas.FluidOutParameterType == 0) {
                if (koilas.koiloRezimas == CommonCoilCalculation.KoiloRezimas.HW && koilas.WaterInT < koilas.FluidOutParameterValue) {
                    koilas.ErrorCode = 211;
                    return;
                }
                if (koilas.koiloRezimas == CommonCoilCalculation.KoiloRezimas.CW && koilas.WaterInT > koilas.FluidOutParameterValue) {
                    koilas.ErrorCode = 212;
                    return;
                }
            }

            // Six combinations of air and water target type each pick a solver. Anything
            // unmatched, such as air type 2 with fluid type 1 set incorrectly, falls through to
            // 213.
            if (koilas.AirOutParameterType == 0 && koilas.FluidOutParameterType == 0) {
                // air out temperature and water out temperature are given  
                this.AirCalcAirOutTempFluidOutTemp(koilas); return;                
            } else if (koilas.AirOutParameterType == 0 && koilas.FluidOutParameterType == 1) {
                // air out temperature and water flow rate are given  
                this.AirCalcAirOutTempFluidFlowRate(koilas); return;
            } else if (koilas.AirOutParameterType == 1 && koilas.FluidOutParameterType == 0) {
                // coil capacity and water out temperature are given  
                this.AirCalcCoilCapacityFluidOutTemp(koilas); return;
            } else if (koilas.AirOutParameterType == 1 && koilas.FluidOutParameterType == 1) {
                // coil capacity and water flow rate are given  
                this.AirCalcCoilCapacityFluidFlowRate(koilas); return;
            } else if (koilas.AirOutParameterType == 2 && koilas.FluidOutParameterType == 0) {
                // rows number and water out temperature are given  
                this.AirCalcRowsNoFluidOutTemp(koilas); return;
            } else if (koilas.AirOutParameterType == 2 && koilas.FluidOutParameterType == 1) {
                // rows number and water flow rate are given  
                this.AirCalcRowsNoFluidFlowRate(koilas); return;
            }
            koilas.ErrorCode = 213;
        }

        /// <summary>
        /// With rows and outlet water both fixed, the method searches for the outlet air
        /// temperature at which the required capacity equals the capacity the fixed rows can give.
        /// </summary>
        private void AirCalcRowsNoFluidOutTemp(DorlaniaWaterCoil userCoil) {
            if (userCoil.koiloRezimas == CommonCoilCalculation.KoiloRezimas.HW) {
                // The starting guess is the midpoint of inlet air and the water at the water entry
                // end; air at 10 and counter-flow water at 70 give 40.
                userCoil.AirOutT = 0.5 * (userCoil.AirInT + (userCoil.FlowMode == 0 ? userCoil.WaterInT : userCoil.WaterOutT));
                do {
                    AirCalcAirOutTempFluidOutTemp(userCoil);
                    // Each new guess aims at the capacity halfway between the current and the
                    // maximum by temperatures. The loop stops once the reserve is within 0.05 and
                    // has no pass limit.
                    userCoil.AirOutT = CommonCoilCalculation.GetAirOutTempFromCapacity(
                        0.5 * (userCoil.totalCapacity + userCoil.MaxCapacityByTemperatures),
                        userCoil.AirInT, userCoil.AirMassFlowRate, userCoil.HumRatioIn, userCoil.AtmPressure);
                } while (Math.Abs(CommonCoilCalculation.getReserve(userCoil.MaxCapacityByTemperatures, userCoil.totalCapacity)) > 0.05);
            } else {
                userCoil.HumRatioIn = CommonCoilCalculation.GetHumidityRatio(userCoil.AirInT, userCoil.AirInRh, userCoil.AtmPressure);
                userCoil.AirInEnth = CommonCoilCalculation.GetEnthalpy(userCoil.AirInT, userCoil.HumRatioIn, userCoil.AtmPressure);
                userCoil.AirOutT = 0.5 * (userCoil.AirInT + (userCoil.FlowMode == 0 ? userCoil.WaterInT : userCoil.WaterOutT));
                // The cooler's surface starts at the mean water temperature.
                userCoil.surfaceTemp = 0.5 * (userCoil.WaterInT + userCoil.WaterOutT);
                double tolerance = 0.001;
                int i = 0;
                do {
                    AirCalcAirOutTempFluidOutTemp(userCoil);
                    // Surface temperature is clamped between the water entry temperature (WaterInT
                    // in counter flow, WaterOutT in parallel) and the inlet air temperature.
                    userCoil.surfaceTemp = CommonCoilCalculation.GetCoolerSurfTempFromTotalCapacity(userCoil.AirInT, userCoil.AirOutT, userCoil.HumRatioIn, userCoil.HumRatioOut, 1.0, userCoil.AtmPressure);
                    if (userCoil.surfaceTemp < (userCoil.FlowMode == 0 ? userCoil.WaterInT : userCoil.WaterOutT))
                        userCoil.surfaceTemp = userCoil.FlowMode == 0 ? userCoil.WaterInT : userCoil.WaterOutT;
                    if (userCoil.surfaceTemp > userCoil.AirInT)
                        userCoil.surfaceTemp = userCoil.AirInT;
                    userCoil._airSurfaceEnth = CommonCoilCalculation.GetEnthalpy(userCoil.surfaceTemp, CommonCoilCalculation.GetHumidityRatio(userCoil.surfaceTemp, 100, userCoil.AtmPressure), userCoil.AtmPressure);
                    

                    userCoil.AirOutT = CommonCoilCalculation.GetCoolerAirOutTempFromTotalCapacity(userCoil.AirInEnth, userCoil._airSurfaceEnth, userCoil.MaxCapacityByTemperatures, userCoil.AirMassFlowRate, userCoil.surfaceTemp, userCoil.AirInT, 1.0, userCoil.AtmPressure);
                    
                    i++;
                    // After 15 passes the tolerance doubles each pass (0.002, 0.004, and so on),
                    // so the loop ends even when it settles slowly.
                    if (i > 15) tolerance *= 2;
                } while (Math.Abs(CommonCoilCalculation.getReserve(userCoil.MaxCapacityByTemperatures, userCoil.totalCapacity)) > tolerance);
            }
        }

        /// <summary>
        /// Residual for a trial outlet air temperature: maximum capacity by temperatures minus
        /// required capacity, zero at the solution. Here the surface is clamped only from below, at
        /// WaterInT.
        /// </summary>
        internal double rowsNoFluidOutTempCW(DorlaniaWaterCoil koilas, double airOutT) {
            koilas.AirOutT = airOutT;
            this.AirCalcAirOutTempFluidOutTemp(koilas); 
            koilas.surfaceTemp = CommonCoilCalculation.GetCoolerSurfTempFromTotalCapacity(koilas.AirInT, koilas.AirOutT, koilas.HumRatioIn, koilas.HumRatioOut,1, koilas.AtmPressure);

            if (koilas.surfaceTemp < koilas.WaterInT)
                koilas.surfaceTemp = koilas.WaterInT;

            return koilas.MaxCapacityByTemperatures - koilas.totalCapacity;
        }

        /// <summary>
        /// With rows and water flow fixed, the outlet water temperature follows capacity on each
        /// pass instead of being an input.
        /// </summary>
        private void AirCalcRowsNoFluidFlowRate(DorlaniaWaterCoil userCoil) {
            if (userCoil.koiloRezimas == CommonCoilCalculation.KoiloRezimas.HW) {
                userCoil.AirOutT = 0.5 * (userCoil.AirInT + (userCoil.FlowMode == 0 ? userCoil.WaterInT : userCoil.WaterOutT));
                do {
                    // Each heater pass takes the capacity from the air temperature change, then
                    // the outlet water from flow, then the mean density and mass flow, before the
                    // row solve. The tolerance is 0.001 with no pass limit.
                    userCoil.totalCapacity = CommonCoilCalculation.SensibleAirCapacity(
                        userCoil.AirMassFlowRate,
                        userCoil.AirInT, userCoil.AirOutT,
                        userCoil.HumRatioIn, userCoil.HumRatioOut, userCoil.AtmPressure);
                    userCoil.WaterOutT = CommonCoilCalculation.GetWaterTempFromFlow(userCoil.WaterInT,
                        userCoil.totalCapacity, userCoil.WaterFlowRate, userCoil.GlycolType, userCoil.GlycolMassFraction, userCoil.koiloRezimas, 200000);
                    userCoil._averWaterTemp = 0.5 * (userCoil.WaterInT + userCoil.WaterOutT);
                    userCoil.averWaterDensity = CommonCoilCalculation.GetWaterDensity(userCoil._averWaterTemp, userCoil.GlycolType, userCoil.GlycolMassFraction, 200000);
                    userCoil.WaterMassFlowRate = userCoil.WaterFlowRate * (userCoil.averWaterDensity) / 3600000;
                    this.AirCalcAirOutTempFluidOutTemp(userCoil);
                    userCoil.AirOutT = CommonCoilCalculation.GetAirOutTempFromCapacity(
                        0.5 * (userCoil.totalCapacity + userCoil.MaxCapacityByTemperatures),
                        userCoil.AirInT, userCoil.AirMassFlowRate, userCoil.HumRatioIn, userCoil.AtmPressure);
                } while (Math.Abs(CommonCoilCalculation.getReserve(userCoil.MaxCapacityByTemperatures, userCoil.totalCapacity)) > 0.001);
            } else {
                userCoil.HumRatioIn = CommonCoilCalculation.GetHumidityRatio(userCoil.AirInT, userCoil.AirInRh, userCoil.AtmPressure);
                userCoil.AirInEnth = CommonCoilCalculation.GetEnthalpy(userCoil.AirInT, userCoil.HumRatioIn, userCoil.AtmPressure);
                userCoil.AirOutT = 0.5 * (userCoil.AirInT + (userCoil.FlowMode == 0 ? userCoil.WaterInT : userCoil.WaterOutT));
                userCoil.totalCapacity = CommonCoilCalculation.SensibleAirCapacity(userCoil.AirMassFlowRate, userCoil.AirInT, userCoil.AirOutT, userCoil.HumRatioIn, userCoil.HumRatioOut, userCoil.AtmPressure);
                userCoil.WaterOutT = CommonCoilCalculation.GetWaterTempFromFlow(userCoil.WaterInT, userCoil.totalCapacity, userCoil.WaterFlowRate, userCoil.GlycolType, userCoil.GlycolMassFraction, userCoil.koiloRezimas, 200000);
                userCoil._averWaterTemp = 0.5 * (userCoil.WaterInT + userCoil.WaterOutT);
                userCoil.averWaterDensity = CommonCoilCalculation.GetWaterDensity(userCoil._averWaterTemp, userCoil.GlycolType, userCoil.GlycolMassFraction, 200000);
                userCoil.WaterMassFlowRate = userCoil.WaterFlowRate * (userCoil.averWaterDensity) / 3600000;

                userCoil.surfaceTemp = 0.5 * (userCoil.WaterInT + userCoil.WaterOutT);
                double tolerance = 0.001;
                int i = 0;
                do {
                    this.AirCalcAirOutTempFluidOutTemp(userCoil);
                    userCoil.surfaceTemp = CommonCoilCalculation.GetCoolerSurfTempFromTotalCapacity(userCoil.AirInT, userCoil.AirOutT, userCoil.HumRatioIn, userCoil.HumRatioOut, 1, userCoil.AtmPressure);
                    if (userCoil.surfaceTemp < (userCoil.FlowMode == 0 ? userCoil.WaterInT : userCoil.WaterOutT))
                        userCoil.surfaceTemp = userCoil.FlowMode == 0 ? userCoil.WaterInT : userCoil.WaterOutT;
                    if (userCoil.surfaceTemp > userCoil.AirInT)
                        userCoil.surfaceTemp = userCoil.AirInT;
                    userCoil._airSurfaceEnth = CommonCoilCalculation.GetEnthalpy(userCoil.surfaceTemp, CommonCoilCalculation.GetHumidityRatio(userCoil.surfaceTemp, 100, userCoil.AtmPressure), userCoil.AtmPressure);
                    userCoil.AirOutT = CommonCoilCalculation.GetCoolerAirOutTempFromTotalCapacity(
                        userCoil.AirInEnth, userCoil._airSurfaceEnth, userCoil.MaxCapacityByTemperatures, userCoil.AirMassFlowRate, userCoil.surfaceTemp, userCoil.AirInT, 1, userCoil.AtmPressure);
                    // In the cooler, the water state is updated after each new outlet air guess,
                    // so the next pass uses consistent water temperatures.
                    userCoil.WaterOutT = CommonCoilCalculation.GetWaterTempFromFlow(userCoil.WaterInT, userCoil.totalCapacity, userCoil.WaterFlowRate, userCoil.GlycolType, userCoil.GlycolMassFraction, userCoil.koiloRezimas, 200000);
                    userCoil._averWaterTemp = 0.5 * (userCoil.WaterInT + userCoil.WaterOutT);
                    userCoil.averWaterDensity = CommonCoilCalculation.GetWaterDensity(userCoil._averWaterTemp, userCoil.GlycolType, userCoil.GlycolMassFraction, 200000);
                    userCoil.WaterMassFlowRate = userCoil.WaterFlowRate * (userCoil.averWaterDensity) / 3600000;
                    i++;
                    if (i > 15) tolerance *= 2;
                } while (Math.Abs(CommonCoilCalculation.getReserve(userCoil.MaxCapacityByTemperatures, userCoil.totalCapacity)) > tolerance);
            }
        }

        private void AirCalcCoilCapacityFluidFlowRate(DorlaniaWaterCoil userCoil) {
            // The outlet water is derived from capacity and flow, then the
            // capacity-plus-outlet-water path runs. FluidOutParameterType stays 1, so its cooler
            // branch does not recompute WaterFlowRate.
            userCoil.WaterOutT = CommonCoilCalculation.GetWaterTempFromFlow(userCoil.WaterInT, userCoil.totalCapacity, userCoil.WaterFlowRate, userCoil.GlycolType, userCoil.GlycolMassFraction, userCoil.koiloRezimas, 200000);
            this.AirCalcCoilCapacityFluidOutTemp(userCoil);
        }

        private void AirCalcCoilCapacityFluidOutTemp(DorlaniaWaterCoil userCoil) {
            userCoil.HumRatioIn = CommonCoilCalculation.GetHumidityRatio(userCoil.AirInT, userCoil.AirInRh, userCoil.AtmPressure);
            if (userCoil.koiloRezimas == CommonCoilCalculation.KoiloRezimas.HW) {
                // A heater's outlet air comes straight from capacity, and
                // AirCalcAirOutTempFluidOutTemp then finishes the state.
                userCoil.AirOutT = CommonCoilCalculation.GetAirOutTempFromCapacity(userCoil.totalCapacity, userCoil.AirInT, userCoil.AirMassFlowRate, userCoil.HumRatioIn, userCoil.AtmPressure);
                AirCalcAirOutTempFluidOutTemp(userCoil);
            } else {
                // A cooler derives water flow from capacity only when the outlet water temperature
                // was the input. The surface starts at the water entry temperature, and the outlet
                // air comes from surface enthalpy and capacity.
                if (userCoil.FluidOutParameterType == 0)
                    userCoil.WaterFlowRate = CommonCoilCalculation.WaterVolFlowFromCapacity(userCoil.totalCapacity, userCoil.WaterInT, userCoil.WaterOutT, userCoil.GlycolType, userCoil.GlycolMassFraction, 200000);
                userCoil.AirInEnth = CommonCoilCalculation.GetEnthalpy(userCoil.AirInT, userCoil.HumRatioIn, userCoil.AtmPressure);
                userCoil.surfaceTemp = userCoil.FlowMode == 0 ? userCoil.WaterInT : userCoil.WaterOutT;
                userCoil._airSurfaceEnth = CommonCoilCalculation.GetEnthalpy(userCoil.surfaceTemp, CommonCoilCalculation.GetHumidityRatio(userCoil.surfaceTemp, 100, userCoil.AtmPressure), userCoil.AtmPressure);
                userCoil.AirOutT = CommonCoilCalculation.GetCoolerAirOutTempFromTotalCapacity(userCoil.AirInEnth, userCoil._airSurfaceEnth, userCoil.totalCapacity, userCoil.AirMassFlowRate, userCoil.surfaceTemp, userCoil.AirInT, 1.0, userCoil.AtmPressure);
                AirCalcAirOutTempFluidOutTemp(userCoil);
                
            }
        }

        private void AirCalcAirOutTempFluidFlowRate(DorlaniaWaterCoil userCoil) {
            userCoil.HumRatioIn = CommonCoilCalculation.GetHumidityRatio(userCoil.AirInT, userCoil.AirInRh, userCoil.AtmPressure);
            if (userCoil.koiloRezimas == CommonCoilCalculation.KoiloRezimas.HW) {
                // A heater changes no moisture; total is latentCapacity plus sensible, and
                // latentCapacity is 0 unless an earlier step set it.
                userCoil.HumRatioOut = userCoil.HumRatioIn;
                userCoil.sensibleCapacity = CommonCoilCalculation.SensibleAirCapacity(userCoil.AirMassFlowRate, userCoil.AirInT, userCoil.AirOutT, userCoil.HumRatioIn, userCoil.HumRatioOut, userCoil.AtmPressure);
                userCoil.totalCapacity = userCoil.latentCapacity + userCoil.sensibleCapacity;
                userCoil.WaterOutT = CommonCoilCalculation.GetWaterTempFromFlow(userCoil.WaterInT, userCoil.totalCapacity, userCoil.WaterFlowRate, userCoil.GlycolType, userCoil.GlycolMassFraction, userCoil.koiloRezimas, 200000);
                userCoil._averWaterTemp = 0.5 * (userCoil.WaterInT + userCoil.WaterOutT);
                userCoil.averWaterDensity = CommonCoilCalculation.GetWaterDensity(userCoil._averWaterTemp, userCoil.GlycolType, userCoil.GlycolMassFraction, 200000);
                userCoil.WaterMassFlowRate = userCoil.WaterFlowRate * (userCoil.averWaterDensity) / 3600000;
                AirCalcAirOutTempFluidOutTemp(userCoil);
            } else {
                // The cooler guesses a surface 5 degrees above inlet water. Outlet humidity is
                // interpolated linearly between the saturated surface ratio and the inlet ratio,
                // using dry-air enthalpy as the coordinate. An outlet enthalpy halfway between
                // surface and inlet gives a humidity halfway between. The result is capped at the
                // inlet ratio.
                userCoil.surfaceTemp = userCoil.WaterInT + 5;
                double humratiosat = CommonCoilCalculation.GetHumidityRatio(userCoil.surfaceTemp, 100, userCoil.AtmPressure);
                userCoil.HumRatioOut = humratiosat + (CommonCoilCalculation.GetEnthalpy(userCoil.AirOutT, 0, userCoil.AtmPressure) - CommonCoilCalculation.GetEnthalpy(userCoil.surfaceTemp, 0, userCoil.AtmPressure))
                    * (userCoil.HumRatioIn - humratiosat) / (CommonCoilCalculation.GetEnthalpy(userCoil.AirInT, 0, userCoil.AtmPressure) - CommonCoilCalculation.GetEnthalpy(userCoil.surfaceTemp, 0, userCoil.AtmPressure));
                if (userCoil.HumRatioOut > userCoil.HumRatioIn)
                    userCoil.HumRatioOut = userCoil.HumRatioIn;
                userCoil.sensibleCapacity = CommonCoilCalculation.SensibleAirCapacity(userCoil.AirMassFlowRate, userCoil.AirInT, userCoil.AirOutT, userCoil.HumRatioIn, userCoil.HumRatioOut, userCoil.AtmPressure);
                userCoil.latentCapacity = CommonCoilCalculation.LatentAirCapacity(userCoil.AirMassFlowRate, userCoil.HumRatioIn, userCoil.HumRatioOut, userCoil.AirInT, userCoil.AirOutT, userCoil.AtmPressure);
                userCoil.totalCapacity = userCoil.latentCapacity + userCoil.sensibleCapacity;
                userCoil.WaterOutT = CommonCoilCalculation.GetWaterTempFromFlow(userCoil.WaterInT, userCoil.totalCapacity, userCoil.WaterFlowRate, userCoil.GlycolType, userCoil.GlycolMassFraction, userCoil.koiloRezimas, 200000);
                userCoil._averWaterTemp = 0.5 * (userCoil.WaterInT + userCoil.WaterOutT);
                userCoil.averWaterDensity = CommonCoilCalculation.GetWaterDensity(userCoil._averWaterTemp, userCoil.GlycolType, userCoil.GlycolMassFraction, 200000);
                userCoil.WaterMassFlowRate = userCoil.WaterFlowRate * (userCoil.averWaterDensity) / 3600000;
                this.AirCalcAirOutTempFluidOutTemp(userCoil);  
            }
        }

        /// <summary>
        /// Core solve that every other path ends in: it fixes humidity, capacities, water flow and
        /// mean water properties, then runs the row calculator, and for a cooler iterates the
        /// surface temperature to a steady value.
        /// </summary>
        private void AirCalcAirOutTempFluidOutTemp(DorlaniaWaterCoil userCoil) {
            userCoil.HumRatioIn = CommonCoilCalculation.GetHumidityRatio(userCoil.AirInT, userCoil.AirInRh, userCoil.AtmPressure);
            if (userCoil.koiloRezimas == CommonCoilCalculation.KoiloRezimas.HW) {
                // The heater branch keeps humidity constant, so only sensible capacity changes,
                // and ends in HeaterRowsCalculator.
                userCoil.HumRatioOut = userCoil.HumRatioIn;
                userCoil.AirOutRh = CommonCoilCalculation.GetRelHumFromHumRatio(userCoil.AirOutT, userCoil.HumRatioOut, userCoil.AtmPressure);
                userCoil.sensibleCapacity = CommonCoilCalculation.SensibleAirCapacity(userCoil.AirMassFlowRate,
                    userCoil.AirInT, userCoil.AirOutT, userCoil.HumRatioIn, userCoil.HumRatioOut, userCoil.AtmPressure);
                userCoil.totalCapacity = userCoil.latentCapacity + userCoil.sensibleCapacity;
                userCoil._averWaterTemp = 0.5 * (userCoil.WaterInT + userCoil.WaterOutT);
                userCoil.averWaterDensity = CommonCoilCalculation.GetWaterDensity(userCoil._averWaterTemp, userCoil.GlycolType, userCoil.GlycolMassFraction, 200000);
                userCoil._averWaterSpecHeat = CommonCoilCalculation.GetWaterHeatCapacity(userCoil._averWaterTemp, userCoil.GlycolType, userCoil.GlycolMassFraction, 200000);
                HeaterRowsCalculator(userCoil);
            } else {                                      
                // A surfaceTemp of 0 is treated as unset and replaced by the water entry
                // temperature, so a real 0 surface is reset too.
                userCoil.surfaceTemp = userCoil.surfaceTemp==0 ? (userCoil.FlowMode == 0 ? userCoil.WaterInT : userCoil.WaterOutT) : userCoil.surfaceTemp;
                double humratiosat = CommonCoilCalculation.GetHumidityRatio(userCoil.surfaceTemp, 100, userCoil.AtmPressure);
                // Same enthalpy interpolation as in the flow-rate solver. The result is capped by
                // the inlet ratio and by saturation at the outlet air temperature, which keeps
                // outlet relative humidity at or below 100.
                userCoil.HumRatioOut = humratiosat + (CommonCoilCalculation.GetEnthalpy(userCoil.AirOutT, 0, userCoil.AtmPressure) - CommonCoilCalculation.GetEnthalpy(userCoil.surfaceTemp, 0, userCoil.AtmPressure))
                    * (userCoil.HumRatioIn - humratiosat) / (CommonCoilCalculation.GetEnthalpy(userCoil.AirInT, 0, userCoil.AtmPressure) - CommonCoilCalculation.GetEnthalpy(userCoil.surfaceTemp, 0, userCoil.AtmPressure));
                if (userCoil.HumRatioOut > userCoil.HumRatioIn)
                    userCoil.HumRatioOut = userCoil.HumRatioIn;
                if (userCoil.HumRatioOut > CommonCoilCalculation.GetHumidityRatio(userCoil.AirOutT, 100, userCoil.AtmPressure)) userCoil.HumRatioOut = CommonCoilCalculation.GetHumidityRatio(userCoil.AirOutT, 100, userCoil.AtmPressure);
                userCoil.AirOutRh = CommonCoilCalculation.GetRelHumFromHumRatio(userCoil.AirOutT, userCoil.HumRatioOut, userCoil.AtmPressure);
                userCoil.sensibleCapacity = CommonCoilCalculation.SensibleAirCapacity(userCoil.AirMassFlowRate,
                    userCoil.AirInT, userCoil.AirOutT, userCoil.HumRatioIn, userCoil.HumRatioOut, userCoil.AtmPressure);
                userCoil.latentCapacity = CommonCoilCalculation.LatentAirCapacity(userCoil.AirMassFlowRate,
                    userCoil.HumRatioIn, userCoil.HumRatioOut, userCoil.AirInT, userCoil.AirOutT, userCoil.AtmPressure);
                // With capacity given, sensible is capped at the total and latent takes the
                // remainder, so the stored total stays the input value.
                if (userCoil.AirOutParameterType == 1 && userCoil.sensibleCapacity > userCoil.totalCapacity) {
                    userCoil.sensibleCapacity = userCoil.totalCapacity;
                    userCoil.latentCapacity = 0;
                }
                if (userCoil.AirOutParameterType == 1 && (userCoil.sensibleCapacity + latentCapacity) != userCoil.totalCapacity)
                    userCoil.latentCapacity = userCoil.totalCapacity - userCoil.sensibleCapacity;
                userCoil.totalCapacity = userCoil.latentCapacity + userCoil.sensibleCapacity;
                // Water flows come from capacity except when rows are fixed and the flow was the
                // input.
                if (userCoil.RowsNumber <= 0 || userCoil.FluidOutParameterType != 1) {
                    userCoil.WaterMassFlowRate = CommonCoilCalculation.WaterMassFlowFromCapacity(userCoil.totalCapacity, userCoil.WaterInT, userCoil.WaterOutT, userCoil.GlycolType, userCoil.GlycolMassFraction, 200000);
                    userCoil.WaterFlowRate = CommonCoilCalculation.WaterVolFlowFromCapacity(userCoil.totalCapacity, userCoil.WaterInT, userCoil.WaterOutT, userCoil.GlycolType, userCoil.GlycolMassFraction, 200000);
                }
                
                userCoil._averWaterTemp = 0.5 * (userCoil.WaterInT + userCoil.WaterOutT);
                userCoil.averWaterDensity = CommonCoilCalculation.GetWaterDensity(userCoil._averWaterTemp, userCoil.GlycolType, userCoil.GlycolMassFraction, 200000);
                userCoil._averWaterSpecHeat = CommonCoilCalculation.GetWaterHeatCapacity(userCoil._averWaterTemp, userCoil.GlycolType, userCoil.GlycolMassFraction, 200000);

                this.CoolerRowsCalculator(userCoil);

                double oldSurfaceTemp;
                switch (userCoil.AirOutParameterType) { 
                    case 0:
                    switch (userCoil.FluidOutParameterType) {
                        case 0:
                            // Known outlet air and water: each pass blends 10 percent of the old
                            // total with 90 percent of the new, so old 10 and new 12 give 11.8.
                            // Water flow follows the total, and the pass stops once the surface
                            // moves by 0.1 or less.
                            do {
                                oldSurfaceTemp = userCoil.surfaceTemp;
                                userCoil.surfaceTemp = CommonCoilCalculation.GetCoolerSurfTempFromTotalCapacity(
                                userCoil.AirInT, userCoil.AirOutT,
                                userCoil.HumRatioIn, userCoil.HumRatioOut, 1, userCoil.AtmPressure);
                                if (userCoil.surfaceTemp < userCoil.WaterInT) userCoil.surfaceTemp = userCoil.WaterInT;
                                if (userCoil.surfaceTemp > userCoil.AirInT) userCoil.surfaceTemp = userCoil.AirInT;
                                userCoil.AirOutRh = CommonCoilCalculation.GetRelHumFromHumRatio(userCoil.AirOutT, userCoil.HumRatioOut, userCoil.AtmPressure);
                                userCoil.sensibleCapacity = CommonCoilCalculation.SensibleAirCapacity(userCoil.AirMassFlowRate,
                                    userCoil.AirInT, userCoil.AirOutT, userCoil.HumRatioIn, userCoil.HumRatioOut, userCoil.AtmPressure);
                                userCoil.latentCapacity = CommonCoilCalculation.LatentAirCapacity(userCoil.AirMassFlowRate,
                                    userCoil.HumRatioIn, userCoil.HumRatioOut, userCoil.AirInT, userCoil.AirOutT, userCoil.AtmPressure);
                                userCoil.totalCapacity = 0.1 * userCoil.totalCapacity + (0.9 * (userCoil.latentCapacity + userCoil.sensibleCapacity));
                                userCoil.WaterMassFlowRate = CommonCoilCalculation.WaterMassFlowFromCapacity(userCoil.totalCapacity, userCoil.WaterInT,userCoil.WaterOutT, userCoil.GlycolType, userCoil.GlycolMassFraction, 200000);
                                userCoil.WaterFlowRate = 3600000 * userCoil.WaterMassFlowRate / userCoil.averWaterDensity;
                                this.CoolerRowsCalculator(userCoil);
                            } while (Math.Abs(oldSurfaceTemp - userCoil.surfaceTemp) > 0.1);
                            break;
                        case 1:
                            // Known outlet air and flow: each pass takes the outlet water from
                            // flow and refreshes the mean water properties. It stops once the
                            // surface moves by 0.01 or less.
                            do {
                                oldSurfaceTemp = userCoil.surfaceTemp;
                                userCoil.surfaceTemp = CommonCoilCalculation.GetCoolerSurfTempFromTotalCapacity(
                                userCoil.AirInT, userCoil.AirOutT,
                                userCoil.HumRatioIn, userCoil.HumRatioOut, 1, userCoil.AtmPressure);
                                if (userCoil.surfaceTemp < userCoil.WaterInT) userCoil.surfaceTemp = userCoil.WaterInT;
                                if (userCoil.surfaceTemp > userCoil.AirInT) userCoil.surfaceTemp = userCoil.AirInT;
                                userCoil.AirOutRh = CommonCoilCalculation.GetRelHumFromHumRatio(userCoil.AirOutT, userCoil.HumRatioOut, userCoil.AtmPressure);
                                userCoil.sensibleCapacity = CommonCoilCalculation.SensibleAirCapacity(userCoil.AirMassFlowRate,
                                    userCoil.AirInT, userCoil.AirOutT, userCoil.HumRatioIn, userCoil.HumRatioOut, userCoil.AtmPressure);
                                userCoil.latentCapacity = CommonCoilCalculation.LatentAirCapacity(userCoil.AirMassFlowRate,
                                    userCoil.HumRatioIn, userCoil.HumRatioOut, userCoil.AirInT, userCoil.AirOutT, userCoil.AtmPressure);
                                userCoil.totalCapacity = userCoil.latentCapacity + userCoil.sensibleCapacity;
                                userCoil.WaterOutT = CommonCoilCalculation.GetWaterTempFromFlow(userCoil.WaterInT, userCoil.totalCapacity, userCoil.WaterFlowRate, userCoil.GlycolType, userCoil.GlycolMassFraction, userCoil.koiloRezimas, 200000);
                                userCoil._averWaterTemp = 0.5 * (userCoil.WaterInT + userCoil.WaterOutT);
                                userCoil.averWaterDensity = CommonCoilCalculation.GetWaterDensity(userCoil._averWaterTemp, userCoil.GlycolType, userCoil.GlycolMassFraction, 200000);
                                userCoil._averWaterSpecHeat = CommonCoilCalculation.GetWaterHeatCapacity(userCoil._averWaterTemp, userCoil.GlycolType, userCoil.GlycolMassFraction, 200000);
                                this.CoolerRowsCalculator(userCoil);
                            } while (Math.Abs(oldSurfaceTemp - userCoil.surfaceTemp) > 0.01);
                            break;
                    }
                    break;
                    case 1:
                    // Capacity given: the outlet air starts as the lowest positive ta2 entry, so
                    // zero or negative entries, including unfilled rows, are skipped. The surface
                    // and outlet air are then re-derived from capacity, and latent takes the
                    // remainder.
                    do {
                        oldSurfaceTemp = userCoil.surfaceTemp;
                        userCoil.AirOutT = userCoil.ta2.Where(x => x>0).Min();
                        userCoil.surfaceTemp = CommonCoilCalculation.GetCoolerSurfTempFromTotalCapacity(
                                userCoil.AirInT, userCoil.AirOutT,
                                userCoil.HumRatioIn, userCoil.HumRatioOut, 1, userCoil.AtmPressure);
                        if (userCoil.surfaceTemp < userCoil.WaterInT) userCoil.surfaceTemp = userCoil.WaterInT;
                        if (userCoil.surfaceTemp > userCoil.AirInT) userCoil.surfaceTemp = userCoil.AirInT;
                        userCoil.AirOutRh = CommonCoilCalculation.GetRelHumFromHumRatio(userCoil.AirOutT, userCoil.HumRatioOut, userCoil.AtmPressure);
                        userCoil._airSurfaceEnth = CommonCoilCalculation.GetEnthalpy(userCoil.surfaceTemp, CommonCoilCalculation.GetHumidityRatio(userCoil.surfaceTemp, 100, userCoil.AtmPressure), userCoil.AtmPressure);
                        userCoil.AirOutT = CommonCoilCalculation.GetCoolerAirOutTempFromTotalCapacity(
                        userCoil.AirInEnth, userCoil._airSurfaceEnth, userCoil.totalCapacity, userCoil.AirMassFlowRate, userCoil.surfaceTemp, userCoil.AirInT, 1, userCoil.AtmPressure);
                        userCoil.sensibleCapacity = CommonCoilCalculation.SensibleAirCapacity(userCoil.AirMassFlowRate,
                                    userCoil.AirInT, userCoil.AirOutT, userCoil.HumRatioIn, userCoil.HumRatioOut, userCoil.AtmPressure);
                        userCoil.latentCapacity = userCoil.totalCapacity - userCoil.sensibleCapacity;
                        
                        this.CoolerRowsCalculator(userCoil);
                    } while (Math.Abs(oldSurfaceTemp - userCoil.surfaceTemp) > 0.01);
                    break;
                    }
                // Condensate follows the humidity ratio drop times air mass flow with a fixed
                // factor; AirPdCalc divides it by 3600.
                userCoil.CondensateFlowRate = Math.Abs((userCoil.HumRatioOut - userCoil.HumRatioIn)) * userCoil.AirMassFlowRate * 3.6;
            }
            // A zero total capacity gives NaN or infinity here, not an exception.
            userCoil.shr = userCoil.sensibleCapacity / userCoil.totalCapacity;
        }
        
        /// <summary>
        /// Two-pass row model for a cooler, up to 12 rows. The first pass uses the plain outside
        /// coefficient. Its states give WetSurfaceEfficiency, and a second pass with per-row wet
        /// efficiency picks the row count. Both passes are then scaled so the row capacities sum to
        /// the required capacity, and HumRatioOut comes from the last row.
        /// </summary>
        private void CoolerRowsCalculator(DorlaniaWaterCoil userCoil) {
            // Dimensions, fin count and the outside coefficient are refreshed first, because the
            // areas and coefficients below depend on them.
            finDimCalcCirc(userCoil);            
            userCoil.FinsNumberPerCoil = CommonCoilCalculation.getNoOfFins(userCoil.FinnedLength, userCoil.FinPitch);
            
            GetHoCoeficient(userCoil);

            RowsCalcBySurface(userCoil);

            double C_AIR = CommonCoilCalculation.GetSpecAirHeatCapacity(0.5 * (userCoil.AirInT + userCoil.AirOutT), 0.5 * (userCoil.AirInRh + userCoil.AirOutRh), userCoil.AtmPressure);

            // E8 and C9 are per-row ratios of heat transfer to capacity rate on the air and water
            // sides. E3 combines them with the internal-to-external area ratio for the surface
            // temperature equation below.
            double E8 = 1 * userCoil._hoHeatTransCoef * userCoil._oneRowExternalSurfaceArea / (userCoil.AirMassFlowRate * C_AIR * 1000);
            double C9 = userCoil._insHeatTransCoef * userCoil._oneRowInternalSurfaceArea / (userCoil.WaterMassFlowRate * userCoil._averWaterSpecHeat * 1000);
            double E3 = userCoil._insHeatTransCoef * 0.001 * C_AIR * userCoil._oneRowInternalSurfaceArea * (1 + 0.5 * E8) / (userCoil._oneRowExternalSurfaceArea * userCoil._hoHeatTransCoef * 0.001 * 1 * (1 + 0.5 * C9));
            

            int[] stepr = new int[13];
            double[] tsmi = new double[13];
            double[] enth = new double[13];

            double[] x = new double[13];

            double[] dQci1 = new double[13];

            double[] Prel = new double[13];
            double[] hSat = new double[13];

            // Index 0 is the air entering the coil: enthalpy, humidity, saturation humidity and
            // dew point.
            enth[0] = CommonCoilCalculation.GetEnthalpy(userCoil.AirInT, userCoil.HumRatioIn, userCoil.AtmPressure);
            userCoil.ta1[0] = userCoil.AirInT;

            userCoil.x1[0] = userCoil.HumRatioIn;
            userCoil.xMax1[0] = CommonCoilCalculation.GetHumidityRatio(userCoil.ta1[0], 100, userCoil.AtmPressure);
            Prel[0] = CommonCoilCalculation.GetRelHumFromHumRatio(userCoil.ta1[0], userCoil.x1[0], userCoil.AtmPressure);
            hSat[0] = CommonCoilCalculation.GetDewTemp(userCoil.ta1[0], Prel[0], userCoil.AtmPressure);

            // Single-row shortcut, taken when one row is fixed or when rows are automatic and the
            // surface needs less than one row.
            if (userCoil.RowsNumber == 1 || (userCoil.RowsNumber == 0 && userCoil._actualRowNumber < 1)) {
                x[0] = userCoil.WaterOutT;
                // tsmi is the positive root of 0.046·t² + (E3 + 1.4)·t = enth + E3·x − 10.76; a
                // negative square-root argument gives NaN. A root above the entering dew point
                // marks the row dry (stepr 0), and the surface is then (ta + E3·x)/(1 + E3), so ta
                // 27, x 12 and E3 2 give 17. Otherwise the row is wet and the root is used.
                tsmi[1] = (-E3 - 1.4 + Math.Sqrt(Math.Pow(E3 + 1.4, 2) + 0.184 * (enth[0] + E3 * x[0] - 10.76))) / 0.092;
                stepr[1] = tsmi[1] > hSat[0] ? 0 : 1;
                userCoil.tsmiActual1[1] = stepr[1] == 0 ? (userCoil.ta1[0] + (x[0] * E3)) / (1 + E3) : tsmi[1];

                // Row heat is inside coefficient × inside area × (surface − water) × 0.001,
                // divided by 1 + C9/2.
                dQci1[1] = userCoil._insHeatTransCoef * userCoil._oneRowInternalSurfaceArea * Math.Abs(userCoil.tsmiActual1[1] - x[0]) * 0.001 / (1 + 0.5 * C9);
                // Water temperature steps by heat / (mass flow × specific heat): down in counter
                // flow, which starts from the water outlet, and up in parallel flow.
                x[1] = userCoil.FlowMode == 0 ? x[0] - (dQci1[1] / (userCoil.WaterMassFlowRate * userCoil._averWaterSpecHeat)) : x[0] + (dQci1[1] / (userCoil.WaterMassFlowRate * userCoil._averWaterSpecHeat));
                enth[1] = enth[0] - (dQci1[1] / userCoil.AirMassFlowRate);  

                if (stepr[1] == 0) {
                    userCoil.x1[1] = userCoil.x1[0];
                    userCoil.ta1[1] = CommonCoilCalculation.GetTempFromHumRatio(enth[1], userCoil.x1[1], userCoil.AtmPressure);
                } else {
                    userCoil.ta1[1] = (enth[1] - CommonCoilCalculation.GetEnthalpy(userCoil.tsmiActual1[1], CommonCoilCalculation.GetHumidityRatio(userCoil.tsmiActual1[1], 100, userCoil.AtmPressure), userCoil.AtmPressure)) *
                                        (userCoil.ta1[0] - userCoil.tsmiActual1[1]) / (enth[0] - CommonCoilCalculation.GetEnthalpy(userCoil.tsmiActual1[1], CommonCoilCalculation.GetHumidityRatio(userCoil.tsmiActual1[1], 100, userCoil.AtmPressure), userCoil.AtmPressure)) + userCoil.tsmiActual1[1];
                    userCoil.x1[1] = CommonCoilCalculation.GetHumidityRatioFromEnthalpy(userCoil.ta1[1], enth[1], userCoil.AtmPressure);
                }
                

                // If one row already covers the required capacity plus reserve, or one row is
                // fixed, the count becomes 1, the outlet air is recomputed from the required
                // capacity, areas and surface capacity are set, and the method returns.
                if (dQci1[1] > userCoil.totalCapacity * (1 + 0.01 * userCoil.ReserveOnCapacity) || userCoil.RowsNumber == 1) {
                    userCoil.ta2[0] = userCoil.ta1[0];
                    userCoil.ta2[1] = userCoil.ta1[1];
                    userCoil.tsmiActual2[0] = userCoil.tsmiActual1[0];
                    userCoil.tsmiActual2[1] = userCoil.tsmiActual1[1];
                    userCoil._calculatedRowNumber = 1;
                    userCoil.MaxCapacityByTemperatures = dQci1.Sum();
                    userCoil.HumRatioOut = userCoil.x1[1];
                    userCoil._airSurfaceEnth= CommonCoilCalculation.GetEnthalpy(userCoil.tsmiActual1[1], CommonCoilCalculation.GetHumidityRatio(userCoil.tsmiActual1[1], 100, userCoil.AtmPressure), userCoil.AtmPressure);
                    userCoil.ta1[1] = CommonCoilCalculation.GetCoolerAirOutTempFromTotalCapacity(
                        enth[0], userCoil._airSurfaceEnth, userCoil.totalCapacity, userCoil.AirMassFlowRate, userCoil.tsmiActual1[1], userCoil.AirInT, 1, userCoil.AtmPressure);
                    userCoil.TotalSurfaceArea = CommonCoilCalculation.getTotalSurfaceArea(userCoil._calculatedRowNumber, userCoil._oneRowExternalSurfaceArea);
                    userCoil.MaxCapacityBySurface = CommonCoilCalculation.getMaxCapacity(userCoil.TotalSurfaceArea, userCoil._coilHeatTransferCoef, userCoil._lmtd);
                    return;
                }
            }

            // For several rows, the water at the air inlet row is WaterOutT in counter flow and
            // WaterInT in parallel. tsmiActual1[0] is set because WetSurfaceEfficiency reads index
            // 0.
            x[0] = userCoil.FlowMode == 0 ? userCoil.WaterOutT : userCoil.WaterInT;
            userCoil.tsmiActual1[0] = (-E3 - 1.4 + Math.Sqrt(Math.Pow(E3 + 1.4, 2) + 0.184 * (enth[0] + E3 * x[0] - 10.76))) / 0.092;
            
            // The first pass always computes all 12 rows; the row count is chosen in the second
            // pass.
            for (int i = 1; i < 13; i++) {
                tsmi[i] = (-E3 - 1.4 + Math.Sqrt(Math.Pow(E3 + 1.4, 2) + 0.184 * (enth[i - 1] + E3 * x[i - 1] - 10.76))) / 0.092;
                stepr[i] = tsmi[i] > hSat[i - 1] ? 0 : 1;
                userCoil.tsmiActual1[i] = stepr[i] == 0 ? (userCoil.ta1[i - 1] + (x[i - 1] * E3)) / (1 + E3) : tsmi[i];

                dQci1[i] = userCoil._insHeatTransCoef * userCoil._oneRowInternalSurfaceArea * (userCoil.tsmiActual1[i] - x[i - 1]) * 0.001 / (1 + 0.5 * C9);
                x[i] = userCoil.FlowMode == 0 ? x[i - 1] - (dQci1[i] / (userCoil.WaterMassFlowRate * userCoil._averWaterSpecHeat)) : x[i - 1] + (dQci1[i] / (userCoil.WaterMassFlowRate * userCoil._averWaterSpecHeat));
                enth[i] = enth[i - 1] - (dQci1[i] / userCoil.AirMassFlowRate);



                // A dry row keeps humidity and gets its temperature from enthalpy. A wet row's
                // temperature comes from GetCoolerAirOutTempFromEnthOut and its humidity from
                // enthalpy.
                if (stepr[i] == 0) {
                    userCoil.x1[i] = userCoil.x1[i - 1];
                    userCoil.ta1[i] = CommonCoilCalculation.GetTempFromHumRatio(enth[i], userCoil.x1[i], userCoil.AtmPressure);
                } else {
                    userCoil.ta1[i] = CommonCoilCalculation.GetCoolerAirOutTempFromEnthOut(
                        userCoil.ta1[i - 1], enth[i - 1], enth[i], userCoil.tsmiActual1[i], 1, userCoil.AtmPressure);
                    userCoil.x1[i] = CommonCoilCalculation.GetHumidityRatioFromEnthalpy(userCoil.ta1[i], enth[i], userCoil.AtmPressure);
                }

                userCoil.xMax1[i] = CommonCoilCalculation.GetHumidityRatio(userCoil.ta1[i], 100, userCoil.AtmPressure);
                Prel[i] = CommonCoilCalculation.GetRelHumFromHumRatio(userCoil.ta1[i], userCoil.x1[i], userCoil.AtmPressure);
                hSat[i] = CommonCoilCalculation.GetDewTemp(userCoil.ta1[i], Prel[i], userCoil.AtmPressure);
            }
            // With no count yet, 1 row is used if the first row alone changes the water more than
            // the whole coil does, otherwise 2. For water 7 to 12 (5 degrees), a first-row change
            // of 6 gives 1 row.
            if (userCoil._calculatedRowNumber == 0) {
                if (Math.Abs(x[0] - x[1]) > Math.Abs(userCoil.WaterInT - userCoil.WaterOutT)) {
                    userCoil._calculatedRowNumber = 1;
                } else {
                    userCoil._calculatedRowNumber = 2;
                }
            }

            // The outside coefficient is divided by the fin efficiency as a fraction, so 50 at 80
            // percent becomes 62.5. It stays so until GetHoCoeficient runs on the next call.
            WetSurfaceEfficiency(userCoil);
            userCoil._hoHeatTransCoef = 100 * userCoil._hoHeatTransCoef / userCoil.finEfficiency;
            
            int[] stepr2 = new int[13];
            double[] tsm = new double[13];
            double[] dQci2 = new double[13];
            double[] x2 = new double[13], enth2 = new double[13];

            double[] ta2m = new double[13];

            double[] prelM = new double[13];
            double[] hm = new double[13];

            double[] SurfaceEfficiency = new double[13];
            double[] C_AIR_2 = new double[13];
            double[] B10 = new double[13];

            // The second pass starts from the same inlet water, enthalpy, temperature and humidity
            // as the first.
            x2[0] = x[0];
            enth2[0] = enth[0];
            userCoil.ta2[0] = userCoil.ta1[0];
            userCoil.x2[0] = userCoil.x1[0];

            hm[0] = hSat[0];

            int row;
            for (row = 1; row <= 12; row++) {
                // The row's wet efficiency as a fraction scales the outside coefficient; C_AIR_2
                // and B10 then take the place of E8 and E3.
                SurfaceEfficiency[row] = 0.01 * userCoil.wetSurfEf1[row - 1];
                C_AIR_2[row] = SurfaceEfficiency[row] * userCoil._hoHeatTransCoef * userCoil._oneRowExternalSurfaceArea / (userCoil.AirMassFlowRate * C_AIR * 1000);
                B10[row] = userCoil._insHeatTransCoef * (0.001) * C_AIR * userCoil._oneRowInternalSurfaceArea * (1 + 0.5 * C_AIR_2[row]) / (userCoil._oneRowExternalSurfaceArea * userCoil._hoHeatTransCoef * 0.001 * SurfaceEfficiency[row] * (1 + 0.5 * C9));
                tsm[row] = (-B10[row] - 1.4 + Math.Sqrt(Math.Pow(B10[row] + 1.4, 2) + 0.184 * (enth2[row - 1] + B10[row] * x2[row - 1] - 10.76))) / 0.092;
                stepr2[row] = tsm[row] > hm[row - 1] ? 0 : 1;
                // The surface is taken from the first pass when the first-pass flag stepr marks
                // the row dry, and from this pass's root otherwise; the humidity update below uses
                // stepr2.
                userCoil.tsmiActual2[row] = stepr[row] == 0 ? userCoil.tsmiActual1[row] : tsm[row];

                dQci2[row] = userCoil._insHeatTransCoef * userCoil._oneRowInternalSurfaceArea * (userCoil.tsmiActual2[row] - x2[row - 1]) * 0.001 / (1 + 0.5 * C9);
                x2[row] = userCoil.FlowMode == 0 ? x2[row - 1] - (dQci2[row] / (userCoil.WaterMassFlowRate * userCoil._averWaterSpecHeat)) : x2[row - 1] + (dQci2[row] / (userCoil.WaterMassFlowRate * userCoil._averWaterSpecHeat));
                enth2[row] = enth2[row - 1] - (dQci2[row] / userCoil.AirMassFlowRate);

                if (stepr2[row] == 0) {
                    userCoil.x2[row] = userCoil.x2[row - 1];
                    userCoil.ta2[row] = CommonCoilCalculation.GetTempFromHumRatio(enth2[row], userCoil.x2[row], userCoil.AtmPressure);
                } else {
                    userCoil.ta2[row] = CommonCoilCalculation.GetCoolerAirOutTempFromEnthOut(userCoil.ta2[row - 1], enth2[row - 1], enth2[row], userCoil.tsmiActual2[row], 1, userCoil.AtmPressure);
                    userCoil.x2[row] = CommonCoilCalculation.GetHumidityRatioFromEnthalpy(userCoil.ta2[row], enth2[row], userCoil.AtmPressure);
                }

                ta2m[row] = CommonCoilCalculation.GetHumidityRatio(userCoil.ta2[row], 100, userCoil.AtmPressure);
                prelM[row] = CommonCoilCalculation.GetRelHumFromHumRatio(userCoil.ta2[row], userCoil.x2[row], userCoil.AtmPressure);
                hm[row] = CommonCoilCalculation.GetDewTemp(userCoil.ta2[row], prelM[row], userCoil.AtmPressure);

                
                // The loop stops at a fixed row count. In automatic mode it stops at a row for
                // which getCalculatedRowNumber returns the same number, once the running capacity
                // exceeds required plus reserve. With no stop, row ends at 13 and index2 at 12.
                if ((row == userCoil.RowsNumber) || (row == CommonCoilCalculation.getCalculatedRowNumber(row) && (userCoil.RowsNumber == 0 && dQci2.Sum() > userCoil.totalCapacity * (1 + 0.01 * userCoil.ReserveOnCapacity)))) break;
            }
            int index2 = Math.Min(row, 12);
            // Only a previous 228 is cleared; any other code is kept.
            userCoil.ErrorCode = userCoil.ErrorCode == 228 ? 0 : userCoil.ErrorCode;
            // Unless rows were the input, a second pass short of required capacity plus reserve
            // gives 228 and returns before any scaling, with the counts left as they were.
            if (userCoil.AirOutParameterType != 2 && dQci2.Sum() < (userCoil.totalCapacity * (1 + 0.01 * userCoil.ReserveOnCapacity))) {
                userCoil.ErrorCode = 228;
                return;
            }

            // The sums keep entries by the first index at which each value occurs (Array.IndexOf).
            // Zero entries add nothing, so in practice they cover rows up to index2.
            double sum1 = dQci1.Where(x1 => Array.IndexOf(dQci1, x1) <= index2).Sum();
            double sum2 = dQci2.Where(x1 => Array.IndexOf(dQci2, x1) <= index2).Sum();
            userCoil._calculatedRowNumber = index2;
            // The second-pass sum becomes MaxCapacityByTemperatures, and TotalSurfaceArea and
            // MaxCapacityBySurface follow from the chosen rows.
            userCoil.MaxCapacityByTemperatures = sum2;
            userCoil.TotalSurfaceArea = CommonCoilCalculation.getTotalSurfaceArea(userCoil._calculatedRowNumber, userCoil._oneRowExternalSurfaceArea);
            userCoil.MaxCapacityBySurface = CommonCoilCalculation.getMaxCapacity(userCoil.TotalSurfaceArea, userCoil._coilHeatTransferCoef, userCoil._lmtd);

            // First-pass rows are scaled so they sum to totalCapacity: each is multiplied by
            // totalCapacity / sum1. Rows of 6, 4 and 2 (sum 12) with a total of 10 become 5, 3.33
            // and 1.67. A wet row's surface comes from solving the row heat equation backwards.
            for (int i = 1; i <= index2; i++) {
                tsmi[i] = (-E3 - 1.4 + Math.Sqrt(Math.Pow(E3 + 1.4, 2) + 0.184 * (enth[i - 1] + E3 * x[i - 1] - 10.76))) / 0.092;
                stepr[i] = tsmi[i] > hSat[i - 1] ? 0 : 1;
                dQci1[i] = userCoil.totalCapacity* dQci1[i] / sum1;
                userCoil.tsmiActual1[i] = stepr[i] == 0 ? (userCoil.ta1[i - 1] + (x[i - 1] * E3)) / (1 + E3) : dQci1[i] * 1000 * (1 + 0.5 * C9) / (userCoil._insHeatTransCoef * userCoil._oneRowInternalSurfaceArea) + x[i - 1];
                x[i] = userCoil.FlowMode == 0 ? x[i - 1] - (dQci1[i] / (userCoil.WaterMassFlowRate * userCoil._averWaterSpecHeat)) : x[i - 1] + (dQci1[i] / (userCoil.WaterMassFlowRate * userCoil._averWaterSpecHeat));
                enth[i] = enth[i - 1] - (dQci1[i] / userCoil.AirMassFlowRate);

                if (stepr[i] == 0) {
                    userCoil.x1[i] = userCoil.x1[i - 1];
                    userCoil.ta1[i] = CommonCoilCalculation.GetTempFromHumRatio(enth[i], userCoil.x1[i], userCoil.AtmPressure);
                } else {
                    userCoil.ta1[i] = CommonCoilCalculation.GetCoolerAirOutTempFromEnthOut(userCoil.ta1[i-1], enth[i-1], enth[i], userCoil.tsmiActual1[i], 1, userCoil.AtmPressure);
                    userCoil.x1[i] = CommonCoilCalculation.GetHumidityRatioFromEnthalpy(userCoil.ta1[i], enth[i], userCoil.AtmPressure);
                }

                userCoil.xMax1[i] = CommonCoilCalculation.GetHumidityRatio(userCoil.ta1[i], 100, userCoil.AtmPressure);
                Prel[i] = CommonCoilCalculation.GetRelHumFromHumRatio(userCoil.ta1[i], userCoil.x1[i], userCoil.AtmPressure);
                hSat[i] = CommonCoilCalculation.GetDewTemp(userCoil.ta1[i], Prel[i], userCoil.AtmPressure);
            }

            // Second-pass rows are scaled the same way with sum2, and each row is judged dry or
            // wet again from the scaled surface.
            for (int i = 1; i <= index2; i++) {
                dQci2[i] = userCoil.totalCapacity * dQci2[i] / sum2;
                tsm[i] = dQci2[i] * 1000 * (1 + 0.5 * C9) / (userCoil._insHeatTransCoef * userCoil._oneRowInternalSurfaceArea) + x2[i - 1];
                stepr2[i] = tsm[i] > hm[i - 1] ? 0 : 1;
                userCoil.tsmiActual2[i] = stepr2[i] == 0 ? userCoil.tsmiActual1[i] : tsm[i];
                x2[i] = userCoil.FlowMode == 0 ? x2[i - 1] - (dQci2[i] / (userCoil.WaterMassFlowRate * userCoil._averWaterSpecHeat)) : x2[i - 1] + (dQci2[i] / (userCoil.WaterMassFlowRate * userCoil._averWaterSpecHeat));
                enth2[i] = enth2[i - 1] - (dQci2[i] / userCoil.AirMassFlowRate);

                if (stepr2[i] == 0) {
                    userCoil.x2[i] = userCoil.x2[i - 1];
                    userCoil.ta2[i] = CommonCoilCalculation.GetTempFromHumRatio(enth2[i], userCoil.x2[i], userCoil.AtmPressure);
                } else {
                    userCoil.ta2[i] = CommonCoilCalculation.GetCoolerAirOutTempFromEnthOut(userCoil.ta2[i - 1], enth2[i - 1], enth2[i], userCoil.tsmiActual2[i], 1, userCoil.AtmPressure);
                    userCoil.x2[i] = CommonCoilCalculation.GetHumidityRatioFromEnthalpy(userCoil.ta2[i], enth2[i], userCoil.AtmPressure);
                }

                ta2m[i] = CommonCoilCalculation.GetHumidityRatio(userCoil.ta2[i], 100, userCoil.AtmPressure);
                prelM[i] = CommonCoilCalculation.GetRelHumFromHumRatio(userCoil.ta2[i], userCoil.x2[i], userCoil.AtmPressure);
                hm[i] = CommonCoilCalculation.GetDewTemp(userCoil.ta2[i], prelM[i], userCoil.AtmPressure);
            }


            // HumRatioOut is the lower of the last row's humidity and the saturation ratio at its
            // temperature, which ta2m holds.
            userCoil.HumRatioOut = Math.Min(userCoil.x2[index2], ta2m[index2]);
        }

        /// <summary>
        /// Sensible-only row model for a heater: same coefficients as the cooler, but the surface
        /// is always a weighted average and humidity never changes.
        /// </summary>
        private void HeaterRowsCalculator(DorlaniaWaterCoil userCoil) {
            // Water flow comes from capacity unless rows are fixed and the flow was the input.
            // averWaterDensity must already be set by the caller.
            if (userCoil.RowsNumber <= 0 || userCoil.FluidOutParameterType != 1)
            {
                userCoil.WaterMassFlowRate = CommonCoilCalculation.WaterMassFlowFromCapacity(userCoil.totalCapacity, userCoil.WaterInT, userCoil.WaterOutT, userCoil.GlycolType, userCoil.GlycolMassFraction, 200000);
                userCoil.WaterFlowRate = (3600000* userCoil.WaterMassFlowRate) / userCoil.averWaterDensity;
            }

            finDimCalcCirc(userCoil);
            userCoil.FinsNumberPerCoil = CommonCoilCalculation.getNoOfFins(userCoil.FinnedLength, userCoil.FinPitch);
            
            GetHoCoeficient(userCoil);
            
            RowsCalcBySurface(userCoil);

            double C_AIR = CommonCoilCalculation.GetSpecAirHeatCapacity(0.5 * (userCoil.AirInT + userCoil.AirOutT), 0.5 * (userCoil.AirInRh + userCoil.AirOutRh),userCoil.AtmPressure);
            double E8 = 1 * userCoil._hoHeatTransCoef * userCoil._oneRowExternalSurfaceArea / (userCoil.AirMassFlowRate * C_AIR * 1000);
            double C9 = userCoil._insHeatTransCoef * userCoil._oneRowInternalSurfaceArea / (userCoil.WaterMassFlowRate * userCoil._averWaterSpecHeat * 1000);
            double E3 = userCoil._insHeatTransCoef * 0.001 * C_AIR * userCoil._oneRowInternalSurfaceArea * (1 + 0.5 * E8) / (userCoil._oneRowExternalSurfaceArea * userCoil._hoHeatTransCoef * 0.001 * 1 * (1 + 0.5 * C9));
            
            double[] dQci = new double[13];
            double[] h = new double[13];
            double[] enth = new double[13];
            double[] Prel = new double[13];
            double[] hSat = new double[13];
            
            enth[0] = CommonCoilCalculation.GetEnthalpy(userCoil.AirInT, userCoil.HumRatioIn, userCoil.AtmPressure);
            userCoil.ta1[0] = userCoil.AirInT;
            userCoil.x1[0] = userCoil.HumRatioIn;
            userCoil.xMax1[0] = CommonCoilCalculation.GetHumidityRatio(userCoil.ta1[0], 100, userCoil.AtmPressure);
            Prel[0] = CommonCoilCalculation.GetRelHumFromHumRatio(userCoil.ta1[0], userCoil.x1[0], userCoil.AtmPressure);
            hSat[0] = CommonCoilCalculation.GetDewTemp(userCoil.ta1[0], Prel[0], userCoil.AtmPressure);

            // Single-row shortcut as in the cooler. Outlet air comes from the maximum capacity, so
            // it can exceed the required heating.
            if (userCoil.RowsNumber == 1 || (userCoil.RowsNumber == 0 && userCoil._actualRowNumber < 1)) {
                h[0] = userCoil.WaterOutT;
                userCoil.tsmiActual1[1] = (userCoil.ta1[0] + (h[0] * E3)) / (1 + E3);
                dQci[1] = userCoil._insHeatTransCoef * userCoil._oneRowInternalSurfaceArea * Math.Abs(userCoil.tsmiActual1[1] - h[0]) * 0.001 / (1 + 0.5 * C9);

                if (dQci[1] > userCoil.totalCapacity * (1 + 0.01 * userCoil.ReserveOnCapacity) || userCoil.RowsNumber == 1) {
                    userCoil._calculatedRowNumber = 1;
                    userCoil.MaxCapacityByTemperatures = dQci.Sum();
                    userCoil.ta1[1] = CommonCoilCalculation.GetAirOutTempFromCapacity(userCoil.MaxCapacityByTemperatures, userCoil.AirInT, userCoil.AirMassFlowRate, userCoil.HumRatioIn, userCoil.AtmPressure);
                    userCoil.TotalSurfaceArea = CommonCoilCalculation.getTotalSurfaceArea(userCoil._calculatedRowNumber, userCoil._oneRowExternalSurfaceArea);
                    userCoil.MaxCapacityBySurface = CommonCoilCalculation.getMaxCapacity(userCoil.TotalSurfaceArea, userCoil._coilHeatTransferCoef, userCoil._lmtd);
                    return;
                }
            }

            // Counter flow starts at WaterOutT and warms row by row toward the air outlet;
            // parallel flow starts at WaterInT and cools.
            h[0] = userCoil.FlowMode == 0 ? userCoil.WaterOutT : userCoil.WaterInT;
            
            int i = 0;
            for (i = 1; i <= 12; i++) {
                userCoil.tsmiActual1[i] = (userCoil.ta1[i - 1] + (h[i - 1] * E3)) / (1 + E3);
                // Math.Abs keeps each row's heat positive whichever way the water steps.
                dQci[i] = userCoil._insHeatTransCoef * userCoil._oneRowInternalSurfaceArea * Math.Abs(userCoil.tsmiActual1[i] - h[i - 1]) * 0.001 / (1 + 0.5 * C9);
                h[i] = userCoil.FlowMode == 0 ? h[i-1] + (dQci[i] / (userCoil.WaterMassFlowRate * userCoil._averWaterSpecHeat)) : h[i-1] - (dQci[i] / (userCoil.WaterMassFlowRate * userCoil._averWaterSpecHeat));
                enth[i] = enth[i - 1] + (dQci[i] / userCoil.AirMassFlowRate);
                userCoil.x1[i] = userCoil.x1[i - 1];
                userCoil.ta1[i] = CommonCoilCalculation.GetTempFromHumRatio(enth[i], userCoil.x1[i], userCoil.AtmPressure);
                userCoil.xMax1[i] = CommonCoilCalculation.GetHumidityRatio(userCoil.ta1[i], 100, userCoil.AtmPressure);
                Prel[i] = CommonCoilCalculation.GetRelHumFromHumRatio(userCoil.ta1[i], userCoil.x1[i], userCoil.AtmPressure);
                hSat[i] = CommonCoilCalculation.GetDewTemp(userCoil.ta1[i], Prel[i], userCoil.AtmPressure);
                
                // Same stop rule as the cooler's second pass.
                if (i == userCoil.RowsNumber || (i == CommonCoilCalculation.getCalculatedRowNumber(i) && userCoil.RowsNumber == 0 && dQci.Sum() > userCoil.totalCapacity * (1 + 0.01 * userCoil.ReserveOnCapacity))) break;

            }
            // A full run leaves i at 13, capped to 12. dQci is fresh, so rows after a break stay
            // zero and Sum covers only the rows computed.
            userCoil._calculatedRowNumber = Math.Min(i, 12);
            userCoil.MaxCapacityByTemperatures = dQci.Sum();
            userCoil.TotalSurfaceArea = CommonCoilCalculation.getTotalSurfaceArea(userCoil._calculatedRowNumber, userCoil._oneRowExternalSurfaceArea);
            userCoil.MaxCapacityBySurface = CommonCoilCalculation.getMaxCapacity(userCoil.TotalSurfaceArea, userCoil._coilHeatTransferCoef, userCoil._lmtd);
            // Only a previous 228 is cleared. A shortfall against required plus reserve sets 228
            // unless rows were the input.
            userCoil.ErrorCode = userCoil.ErrorCode == 228 ? 0 : userCoil.ErrorCode;
            if (userCoil.AirOutParameterType != 2 && dQci.Sum() < userCoil.totalCapacity * (1 + 0.01 * userCoil.ReserveOnCapacity)) userCoil.ErrorCode = 228;
        }

        /// <summary>
        /// Builds fin, tube and internal areas for the current dimensions and water properties at
        /// inlet, outlet and mean temperatures. From those it gives the inside and overall heat
        /// transfer coefficients, then the LMTD, the surface needed and the fractional row count.
        /// </summary>
        private static void RowsCalcBySurface(DorlaniaWaterCoil userCoil)
        {
            userCoil._finTransferArea = CommonCoilCalculation.getFinnTransferArea(
                userCoil.FinnedHeight, userCoil._outTubeDiameter, userCoil.TubesNumberPerHeight);
            userCoil.visuKakliukuPlotas = CommonCoilCalculation.getKakliukuPlotas(
                userCoil.TubesNumberPerHeight, userCoil.FinsNumberPerCoil, userCoil._outTubeDiameter, userCoil.FinPitch);
            userCoil._oneRowExternalSurfaceArea = CommonCoilCalculation.getAreaPerOneRow(
                userCoil._finTransferArea, userCoil.FinsNumberPerCoil, userCoil.visuKakliukuPlotas);
            
            userCoil._oneRowInternalSurfaceArea = CommonCoilCalculation.GetOneRowInternalSurfaceArea(
                userCoil._inTubeDiameter, userCoil.FinnedLength, userCoil.TubesNumberPerHeight);
            // One-fin area per row uses the collar area per fin and tube, that is, the total
            // collar area divided by tubes times fins.
            userCoil.oneFinAreaPerRow = CommonCoilCalculation.getOneFinAreaPerRow(
                userCoil._finTransferArea, userCoil.visuKakliukuPlotas / (userCoil.TubesNumberPerHeight * userCoil.FinsNumberPerCoil), userCoil.TubesNumberPerHeight);

            // Viscosities at inlet, outlet and mean water temperature at 2 bar; the mean one also
            // feeds header Reynolds numbers elsewhere.
            userCoil._inletDynamicViscosity = CommonCoilCalculation.GetWaterDynamicViscosity(userCoil.WaterInT, userCoil.GlycolType, userCoil.GlycolMassFraction, 200000);
            userCoil._outletDynamicViscosity = CommonCoilCalculation.GetWaterDynamicViscosity(userCoil.WaterOutT, userCoil.GlycolType, userCoil.GlycolMassFraction, 200000);
            userCoil._averDynamicViscosity = CommonCoilCalculation.GetWaterDynamicViscosity(userCoil._averWaterTemp, userCoil.GlycolType, userCoil.GlycolMassFraction, 200000);
            userCoil.WaterVelocity = CommonCoilCalculation.getFluidVelocity(userCoil.WaterFlowRate / 3600000, userCoil._inTubeDiameter, userCoil._calculatedCircuitsNumber);
            userCoil._inWaterDensity = CommonCoilCalculation.GetWaterDensity(userCoil.WaterInT, userCoil.GlycolType, userCoil.GlycolMassFraction, 200000);
            userCoil._outWaterDensity = CommonCoilCalculation.GetWaterDensity(userCoil.WaterOutT, userCoil.GlycolType, userCoil.GlycolMassFraction, 200000);
            userCoil._inletReynoldsNumber = CommonCoilCalculation.GetReynoldsNumber(
                userCoil._inTubeDiameter, userCoil.WaterVelocity, userCoil._inWaterDensity, userCoil._inletDynamicViscosity);

            userCoil._outletReynoldsNumber = CommonCoilCalculation.GetReynoldsNumber(
                userCoil._inTubeDiameter, userCoil.WaterVelocity, userCoil._outWaterDensity, userCoil._outletDynamicViscosity);

            userCoil._averReynoldsNumber = 0.5 * (userCoil._inletReynoldsNumber + userCoil._outletReynoldsNumber);
            userCoil._waterThermalConductivity = CommonCoilCalculation.GetWaterThermalConductivity(userCoil._averWaterTemp, userCoil.GlycolType, userCoil.GlycolMassFraction, 200000);
            userCoil._prandtlNumber = CommonCoilCalculation.GetPrandtlNumber(userCoil._averDynamicViscosity, userCoil._averWaterSpecHeat, userCoil._waterThermalConductivity);
            userCoil._foulingFactor = CommonCoilCalculation.GetFoulingFactor(userCoil._averReynoldsNumber);
            userCoil._nusseltNumber = CommonCoilCalculation.GetNusseltNumber(
                userCoil._averReynoldsNumber, userCoil._prandtlNumber, userCoil._inTubeDiameter, userCoil.FinnedLength);

            userCoil._insHeatTransCoef = CommonCoilCalculation.getInsideHeatTransfCoef(
                userCoil._nusseltNumber, userCoil._waterThermalConductivity, userCoil._inTubeDiameter);

            // Before rows or TotalSurfaceArea exist, the area ratio falls back to the one-row
            // areas.
            userCoil._totalInternalSurfaceArea = userCoil._oneRowInternalSurfaceArea * userCoil._calculatedRowNumber;
            if (userCoil._totalInternalSurfaceArea == 0 || userCoil.TotalSurfaceArea == 0) {
                userCoil._extintAreaRatio = CommonCoilCalculation.GetExtIntArearatio(userCoil._oneRowExternalSurfaceArea, userCoil._oneRowInternalSurfaceArea);
            } else {
                userCoil._extintAreaRatio = CommonCoilCalculation.GetExtIntArearatio(userCoil.TotalSurfaceArea, userCoil._totalInternalSurfaceArea);
            }
            userCoil._coilHeatTransferCoef = CommonCoilCalculation.getCoilHeatTransferCoef(
                userCoil._hoHeatTransCoef, userCoil.RFo, userCoil.RFin, userCoil._tubeWallHeatResistance, userCoil.RFi, userCoil._extintAreaRatio, userCoil._insHeatTransCoef);

            // The LMTD is recomputed with the current outlet temperatures, and the surface needed
            // follows from capacity, surface reserve, coefficient and LMTD.
            userCoil._lmtd = CommonCoilCalculation.GetLogMeanTempDif(userCoil.FlowMode, userCoil.AirInT, userCoil.AirOutT, userCoil.WaterInT, userCoil.WaterOutT);            
            userCoil.SurfaceNeeded = CommonCoilCalculation.getSurfaceneeded(userCoil.totalCapacity, userCoil.ReserveOnSurface, userCoil._coilHeatTransferCoef, userCoil._lmtd);
            // The fractional row count is the surface needed over one row's external area.
            userCoil._actualRowNumber = CommonCoilCalculation.getActualRowNumber(userCoil.SurfaceNeeded, userCoil._oneRowExternalSurfaceArea);
        }

        /// <summary>
        /// Fin efficiency for staggered tubes on a 15 mm step, with b the tube radius. m comes from
        /// the outside coefficient and fin thickness in metres. The ratio e uses 1.28 and 0.2 for
        /// one row, or 1.27 and 0.3 otherwise. Then fi = (e − 1)(1 + 0.35 ln e), and efficiency is
        /// 100·tanh(u)/u with u = m·fi·b in metres, close to 100 for small u.
        /// </summary>
        private void staggeredTubeFinEfficiencyCalc(DorlaniaWaterCoil koilas) {
            double _tubeStep = 15;
            double b = koilas._outTubeDiameter / 2;
            double c = 0.5 * Math.Sqrt(_tubeStep * _tubeStep + 674.9604);
            koilas.m = Math.Sqrt(2 * koilas._hoHeatTransCoef / (205 * koilas.AlFinsThickness * 0.001));

            double e;
            if (koilas._calculatedRowNumber == 1) {
                e = 1.28 * _tubeStep / b * Math.Sqrt(c / _tubeStep - 0.2);
            } else {
                e = 1.27 * _tubeStep / b * Math.Sqrt(c / _tubeStep - 0.3);
            }

            koilas.fi = (e - 1) * (1 + 0.35 * Math.Log(e));
            koilas.finEfficiency = 100 * Math.Tanh(koilas.m * koilas.fi * 0.001 * b) / (koilas.m * koilas.fi * 0.001 * b);
        }

        /// <summary>
        /// Per row, it averages air specific heat and the slope dh over the row ends, then raises m
        /// by √(1 + dx·latentHeat/cp). A bigger m gives a larger tanh(u)/u argument and so a lower
        /// wet efficiency.
        /// </summary>
        private void WetSurfaceEfficiency(DorlaniaWaterCoil koilas) {
            staggeredTubeFinEfficiencyCalc(koilas);
            double latentHeat = 2257;
            double b = koilas._outTubeDiameter / 2;
            double[] Cair = new double[13];
            double[] CairAver = new double[12];
            double[] macit = new double[12];
            double[] dh = new double[13];
            double[] dx = new double[12];
            // It reads indexes 0 to 12 of the first-pass arrays, so tsmiActual1[0] must be set,
            // which CoolerRowsCalculator does first. An air temperature equal to the surface
            // temperature makes dh divide by zero.
            for (int i = 0; i < 13; i++) {
                Cair[i] = CommonCoilCalculation.GetSpecAirHeatCapacityFromHumRatio(koilas.ta1[i], koilas.x1[i], koilas.AtmPressure);
                dh[i] = 0.001 * (koilas.xMax1[i] - koilas.x1[i]) / (koilas.ta1[i] - koilas.tsmiActual1[i]);
                if (i > 0) {
                    CairAver[i-1] = 0.5 * (Cair[i] + Cair[i - 1]);
                    dx[i-1] = Math.Abs(0.5 * (dh[i] + dh[i - 1]));
                    macit[i-1] = koilas.m * Math.Sqrt(1 + dx[i-1] * latentHeat / CairAver[i-1]);
                    koilas.wetSurfEf1[i-1] = 100 * Math.Tanh(macit[i-1] * koilas.fi * 0.001 * b) / (macit[i-1] * koilas.fi * 0.001 * b);
                }
            }
        }

        public void PriceCalculation(DorlaniaWaterCoil userCoil) {
            // Prices a coil without any thermal solve, given RowsNumber and ConnectionSize.
            // koiloRezimas and calculatedHeaderInsdiameter keep whatever values this object
            // already holds, which show up in the name and the volume.
            userCoil._calculatedRowNumber = userCoil.RowsNumber;
            userCoil.HeaderSize = CommonCoilCalculation.ManifoldCalculated(userCoil.ConnectionSize);
            finDimCalcCirc(userCoil);
            userCoil.FinsNumberPerCoil = CommonCoilCalculation.getNoOfFins(userCoil.FinnedLength, userCoil.FinPitch);
            // The outside diameter and fin thickness are refreshed; the bore keeps its constructor
            // value.
            userCoil._outTubeDiameter = CommonCoilCalculation.GetOutsideTubeDiameter(userCoil.GeometryType);
            userCoil.AlFinsThickness = CommonCoilCalculation.FinsAlThickness(userCoil.GeometryType, userCoil.FinPitch, userCoil.FoilType);
            // geometryCalc runs before the name and price because both read the casing depths and
            // header count it sets.
            this.geometryCalc(userCoil);
            this.nomenclature(userCoil);
            // Blygold fins (foil 3) are priced on the total surface, which only the thermal path sets.
            userCoil.TotalSurfaceArea = CommonCoilCalculation.getTotalSurfaceArea(userCoil._calculatedRowNumber, CommonCoilCalculation.getOneRowExternalArea(
                userCoil.FinnedHeight, userCoil._outTubeDiameter, userCoil.TubesNumberPerHeight, userCoil.FinsNumberPerCoil, userCoil.FinPitch));
            this.priceAndWeightAndVolume(userCoil);
        }

        private void GetHoCoeficient(DorlaniaWaterCoil userCoil) {
            // Collar diameter is the tube outside diameter plus two fin thicknesses; S19 is the
            // open flow area, the same as L4 in AirPdCalc.
            double _tubeDoutVisual = userCoil._outTubeDiameter + 2 * userCoil.AlFinsThickness;
            double S19 = (1e-6) * (userCoil.FinnedLength - userCoil.AlFinsThickness * userCoil.FinsNumberPerCoil) * (userCoil.FinnedHeight - (userCoil.TubesNumberPerHeight * _tubeDoutVisual));

            // Air properties are taken at the mean of inlet and outlet temperature and humidity.
            double airDynamicViscosity = CommonCoilCalculation.GetAirDynamicViscosity(0.5 * (userCoil.AirInT + userCoil.AirOutT), 0.5 * (userCoil.AirInRh + userCoil.AirOutRh), userCoil.AtmPressure);
            double airThermalConductivity = CommonCoilCalculation.GetAirThermalConductivity(0.5 * (userCoil.AirInT + userCoil.AirOutT), 0.5 * (userCoil.AirInRh + userCoil.AirOutRh), userCoil.AtmPressure);
            double airSpecheat = CommonCoilCalculation.GetSpecAirHeatCapacityFromHumRatio(0.5 * (userCoil.AirInT + userCoil.AirOutT), 0.5 * (userCoil.HumRatioIn + userCoil.HumRatioOut), userCoil.AtmPressure);

            // airSlopeVelocity is mass flux over the open area times the collar diameter in
            // metres, divided by viscosity, which makes it a Reynolds number.
            double airSlopeVelocity = userCoil.AirMassFlowRate * 0.001 * _tubeDoutVisual / (airDynamicViscosity * S19);

            double airPrandtlNumber = CommonCoilCalculation.GetPrandtlNumber(airDynamicViscosity, airSpecheat, airThermalConductivity);

            // airNusseltNumber = 0.196·Re^−0.318·((pitch − thickness)/collar)^0.309·2.645^0.163 /
            // Pr^(2/3). The coefficient is that value times mass flux × 1000 × specific heat.
            double airNusseltNumber = 0.196 * Math.Pow(airSlopeVelocity, -0.318) * (Math.Pow((userCoil.FinPitch - userCoil.AlFinsThickness) / _tubeDoutVisual, 0.309) * Math.Pow(2.645, 0.163)) /
                Math.Pow(airPrandtlNumber, 2 / 3d);

            userCoil._hoHeatTransCoef = airNusseltNumber * userCoil.AirMassFlowRate * 1000 * airSpecheat / S19;
        }
    }
}

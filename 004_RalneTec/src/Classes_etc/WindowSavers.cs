/*
 * Defines the saved form of seven more windows as ProjectSaver subclasses marked for data-contract
 * serialization. Each constructor only copies its arguments one-for-one into public fields and
 * stamps wt with a WindowTypes value that no other class here uses; five of the seven also pass
 * the optional user name and reference number on to the inherited members. Nothing is parsed or
 * checked, so numeric inputs stay as the text given and ints are stored as passed. Every field
 * declared here is written only when it differs from its default, which makes a 0, false or null
 * value indistinguishable from an absent one.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace RalneTec.Classes_etc
{
    /// <summary>
    /// No DataMember sets Name, so each field name is also its member name in the saved data;
    /// renaming a field stops data saved under the old name from being read into it.
    /// </summary>
    [DataContract]
    public class CondenserSaver : ProjectSaver
    {
        /// <summary>
        /// A LengthType of 0 is not written, and reading it back leaves the field at 0 again, so
        /// zero ints still round-trip; the same holds for every int field below.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public int LengthType;
        /// <summary>
        /// Kept as the raw text handed in; a null is omitted, but an empty string is not the
        /// default and is still written.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string LengthValue;
        [DataMember(EmitDefaultValue = false)]
        public int HeightType;
        [DataMember(EmitDefaultValue = false)]
        public string HeightValue;
        [DataMember(EmitDefaultValue = false)]
        public int FinPitch;
        /// <summary>
        /// HoldFP false is never written; only true appears in the saved data.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public bool HoldFP;
        /// <summary>
        /// NoOfCircuitsPD and CircuitsValue are two ints with no rule between them enforced here,
        /// and PDValue beside them is text.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public int NoOfCircuitsPD;
        [DataMember(EmitDefaultValue = false)]
        public int CircuitsValue;
        [DataMember(EmitDefaultValue = false)]
        public string PDValue;
        /// <summary>
        /// ReserveType and ReserveValue are saved independently, so a ReserveValue is still written
        /// when ReserveType is 0 and therefore omitted.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public int ReserveType;
        [DataMember(EmitDefaultValue = false)]
        public string ReserveValue;
        /// <summary>
        /// Saved apart from AirFlowRate; nothing here converts or checks the rate against it.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public int FlowRateDim;
        [DataMember(EmitDefaultValue = false)]
        public string AirFlowRate;
        [DataMember(EmitDefaultValue = false)]
        public string AirInletTemp;
        [DataMember(EmitDefaultValue = false)]
        public string AirInletRH;
        /// <summary>
        /// OutletParameter (int) and OutlTempCapacityRowsValue (text) sit side by side with no link
        /// enforced here; a 0 parameter is omitted while the text is still written.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public int OutletParameter;
        [DataMember(EmitDefaultValue = false)]
        public string OutlTempCapacityRowsValue;
        [DataMember(EmitDefaultValue = false)]
        public string CondensationTemp;
        [DataMember(EmitDefaultValue = false)]
        public string Subcooling;
        [DataMember(EmitDefaultValue = false)]
        public string HotGasTemp;
        [DataMember(EmitDefaultValue = false)]
        public int RefrigerantType;
        [DataMember(EmitDefaultValue = false)]
        public string AtmPressure;

        [DataMember(EmitDefaultValue = false)]
        public int CoilType;
        [DataMember(EmitDefaultValue = false)]
        public int GeometryType;
        [DataMember(EmitDefaultValue = false)]
        public int Flange;
        [DataMember(EmitDefaultValue = false)]
        public string ConnectionLength;
        /// <summary>
        /// CasingDepthType and CasingDepth follow the same int-plus-text pattern as
        /// LengthType/LengthValue and HeightType/HeightValue.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public int CasingDepthType;
        [DataMember(EmitDefaultValue = false)]
        public string CasingDepth;
        [DataMember(EmitDefaultValue = false)]
        public int FlowVariant;
        [DataMember(EmitDefaultValue = false)]
        public int InspectSide;
        [DataMember(EmitDefaultValue = false)]
        public int FoilType;
        /// <summary>
        /// StepsConfiguration and CircuitingByCapacity are plain ints, not bools, so any value is
        /// accepted; only 0 is left out.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public int StepsConfiguration;
        [DataMember(EmitDefaultValue = false)]
        public int CircuitingByCapacity;
        /// <summary>
        /// A null array is omitted, while an empty array is still written as an empty member.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string[] StepsCapacity;

        /// <summary>
        /// Parameters run in a different order from the fields: atmPressure comes right after
        /// pdValue, and foilType after inspectSide. With so many adjacent strings and ints,
        /// swapping two arguments compiles without error, so pass them in this signature's order or
        /// by name.
        /// </summary>
        public CondenserSaver(int lengthType, string lengthValue, int heightType, string heightValue, int finPitch, bool holdFP, int noOfCircuitsPD, int circuitsValue, string pdValue, string atmPressure, int reserveType, string reserveValue, int flowRateDim, string airFlowRate, string airInletTemp, string airInletRH, int outletParameter, string outlTempCapacityRowsValue, string condensationTemp,string subcooling, string hotGasTemp, int refrigerantType, int coilType, int geometryType, int flange, string connectionLength, int casingDepthType, string casingDepth, int flowVariant, int inspectSide, int foilType, int stepsConfiguration, int circuitingByCapacity, string[] stepsCapacity, string userName = "", int referenceNumber = 0)
        {
            // wt, like UserName and ReferenceNumber, is inherited from ProjectSaver here, unlike
            // ChangeOverSaver and RunAroundSaver, which declare their own wt.
            wt = WindowTypes.cc;
            LengthType = lengthType;
            LengthValue = lengthValue;
            HeightType = heightType;
            HeightValue = heightValue;
            FinPitch = finPitch;
            HoldFP = holdFP;
            NoOfCircuitsPD = noOfCircuitsPD;
            CircuitsValue = circuitsValue;
            PDValue = pdValue;
            ReserveType = reserveType;
            ReserveValue = reserveValue;
            FlowRateDim = flowRateDim;
            AirFlowRate = airFlowRate;
            AirInletTemp = airInletTemp;
            AirInletRH = airInletRH;
            OutletParameter = outletParameter;
            OutlTempCapacityRowsValue = outlTempCapacityRowsValue;
            CondensationTemp = condensationTemp;
            Subcooling = subcooling;
            HotGasTemp = hotGasTemp;
            RefrigerantType = refrigerantType;
            AtmPressure = atmPressure;
            CoilType = coilType;
            FoilType = foilType;
            GeometryType = geometryType;
            Flange = flange;
            ConnectionLength = connectionLength;
            CasingDepthType = casingDepthType;
            CasingDepth = casingDepth;
            FlowVariant = flowVariant;
            InspectSide = inspectSide;
            StepsConfiguration = stepsConfiguration;
            CircuitingByCapacity = circuitingByCapacity;
            // Stores the caller's array reference itself, so changes the caller makes to that
            // array afterwards show up in this object.
            StepsCapacity = stepsCapacity;

            // When a caller omits them, UserName gets "" and ReferenceNumber gets 0 from the
            // parameter defaults.
            UserName = userName;
            ReferenceNumber = referenceNumber;
        }
    }

    /// <summary>
    /// Same layout as CondenserSaver except that EvaporationTemp and Superheating take the place of
    /// HotGasTemp, giving four refrigerant-side string fields in a row.
    /// </summary>
    [DataContract]
    public class EvaporatorSaver : ProjectSaver
    {
        [DataMember(EmitDefaultValue = false)]
        public int LengthType;
        [DataMember(EmitDefaultValue = false)]
        public string LengthValue;
        [DataMember(EmitDefaultValue = false)]
        public int HeightType;
        [DataMember(EmitDefaultValue = false)]
        public string HeightValue;
        [DataMember(EmitDefaultValue = false)]
        public int FinPitch;
        [DataMember(EmitDefaultValue = false)]
        public bool HoldFP;
        [DataMember(EmitDefaultValue = false)]
        public int NoOfCircuitsPD;
        [DataMember(EmitDefaultValue = false)]
        public int CircuitsValue;
        [DataMember(EmitDefaultValue = false)]
        public string PDValue;
        [DataMember(EmitDefaultValue = false)]
        public int ReserveType;
        [DataMember(EmitDefaultValue = false)]
        public string ReserveValue;
        [DataMember(EmitDefaultValue = false)]
        public int FlowRateDim;
        [DataMember(EmitDefaultValue = false)]
        public string AirFlowRate;
        [DataMember(EmitDefaultValue = false)]
        public string AirInletTemp;
        [DataMember(EmitDefaultValue = false)]
        public string AirInletRH;
        [DataMember(EmitDefaultValue = false)]
        public int OutletParameter;
        [DataMember(EmitDefaultValue = false)]
        public string OutlTempCapacityRowsValue;
        [DataMember(EmitDefaultValue = false)]
        public string EvaporationTemp;
        [DataMember(EmitDefaultValue = false)]
        public string CondensationTemp;
        [DataMember(EmitDefaultValue = false)]
        public string Subcooling;
        [DataMember(EmitDefaultValue = false)]
        public string Superheating;
        [DataMember(EmitDefaultValue = false)]
        public int RefrigerantType;
        [DataMember(EmitDefaultValue = false)]
        public string AtmPressure;

        [DataMember(EmitDefaultValue = false)]
        public int CoilType;
        [DataMember(EmitDefaultValue = false)]
        public int GeometryType;
        [DataMember(EmitDefaultValue = false)]
        public int Flange;
        [DataMember(EmitDefaultValue = false)]
        public string ConnectionLength;
        [DataMember(EmitDefaultValue = false)]
        public int CasingDepthType;
        [DataMember(EmitDefaultValue = false)]
        public string CasingDepth;
        [DataMember(EmitDefaultValue = false)]
        public int FlowVariant;
        [DataMember(EmitDefaultValue = false)]
        public int InspectSide;
        [DataMember(EmitDefaultValue = false)]
        public int FoilType;
        [DataMember(EmitDefaultValue = false)]
        public int StepsConfiguration;
        [DataMember(EmitDefaultValue = false)]
        public int CircuitingByCapacity;
        [DataMember(EmitDefaultValue = false)]
        public string[] StepsCapacity;

        /// <summary>
        /// Shares CondenserSaver's ordering quirks: atmPressure follows pdValue and foilType
        /// follows inspectSide, and the four strings evaporationTemp through superheating must be
        /// given in exactly that order, since the compiler can't catch a swap.
        /// </summary>
        public EvaporatorSaver(int lengthType, string lengthValue, int heightType, string heightValue, int finPitch, bool holdFP, int noOfCircuitsPD, int circuitsValue, string pdValue, string atmPressure, int reserveType, string reserveValue, int flowRateDim, string airFlowRate, string airInletTemp, string airInletRH, int outletParameter, string outlTempCapacityRowsValue, string evaporationTemp, string condensationTemp, string subcooling, string superheating, int refrigerantType,  int coilType, int geometryType, int flange, string connectionLength, int casingDepthType, string casingDepth, int flowVariant, int inspectSide, int foilType, int stepsConfiguration, int circuitingByCapacity, string[] stepsCapacity, string userName = "", int referenceNumber = 0)
        {
            // ec here, so saved evaporator and condenser objects differ in this tag even though
            // most of their members share names.
            wt = WindowTypes.ec;
            LengthType = lengthType;
            LengthValue = lengthValue;
            HeightType = heightType;
            HeightValue = heightValue;
            FinPitch = finPitch;
            HoldFP = holdFP;
            NoOfCircuitsPD = noOfCircuitsPD;
            CircuitsValue = circuitsValue;
            PDValue = pdValue;
            ReserveType = reserveType;
            ReserveValue = reserveValue;
            FlowRateDim = flowRateDim;
            AirFlowRate = airFlowRate;
            AirInletTemp = airInletTemp;
            AirInletRH = airInletRH;
            OutletParameter = outletParameter;
            OutlTempCapacityRowsValue = outlTempCapacityRowsValue;
            EvaporationTemp = evaporationTemp;
            CondensationTemp = condensationTemp;
            Subcooling = subcooling;
            Superheating = superheating;
            RefrigerantType = refrigerantType;
            AtmPressure = atmPressure;
            CoilType = coilType;
            FoilType = foilType;
            GeometryType = geometryType;
            Flange = flange;
            ConnectionLength = connectionLength;
            CasingDepthType = casingDepthType;
            CasingDepth = casingDepth;
            FlowVariant = flowVariant;
            InspectSide = inspectSide;
            StepsConfiguration = stepsConfiguration;
            CircuitingByCapacity = circuitingByCapacity;
            StepsCapacity = stepsCapacity;

            UserName = userName;
            ReferenceNumber = referenceNumber;
        }
    }

    /// <summary>
    /// Has no NoOfCircuitsPD or PDValue, and splits the air, outlet, condensation and subcooling
    /// inputs into Heater and Cooler pairs, while EvaporationTemp, Superheating and
    /// HotGasTemperature stay single.
    /// </summary>
    [DataContract]
    public class ReversibleSaver : ProjectSaver
    {
        #region Version 3.0.2
        [DataMember(EmitDefaultValue = false)]
        public int LengthType;
        [DataMember(EmitDefaultValue = false)]
        public string LengthValue;
        [DataMember(EmitDefaultValue = false)]
        public int HeightType;
        [DataMember(EmitDefaultValue = false)]
        public string HeightValue;
        [DataMember(EmitDefaultValue = false)]
        public int FinPitch;
        [DataMember(EmitDefaultValue = false)]
        public bool HoldFP;
        [DataMember(EmitDefaultValue = false)]
        public int CircuitsValue;
        [DataMember(EmitDefaultValue = false)]
        public int ReserveType;
        [DataMember(EmitDefaultValue = false)]
        public string ReserveValue;
        [DataMember(EmitDefaultValue = false)]
        public int FlowRateDim;
        /// <summary>
        /// Each Heater/Cooler pair is two independent strings; nothing ties one to the other, so
        /// either can be null and omitted alone.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string AirFlowRateHeater;
        [DataMember(EmitDefaultValue = false)]
        public string AirFlowRateCooler;
        [DataMember(EmitDefaultValue = false)]
        public string AirInletTempHeater;
        [DataMember(EmitDefaultValue = false)]
        public string AirInletTempCooler;
        [DataMember(EmitDefaultValue = false)]
        public string AirInletRHHeater;
        [DataMember(EmitDefaultValue = false)]
        public string AirInletRHCooler;
        [DataMember(EmitDefaultValue = false)]
        public int OutletParameter;
        [DataMember(EmitDefaultValue = false)]
        public string OutlTempCapacityRowsValueHeater;
        [DataMember(EmitDefaultValue = false)]
        public string OutlTempCapacityRowsValueCooler;
        /// <summary>
        /// Only one EvaporationTemp, with no Heater/Cooler split, unlike the condensation and
        /// subcooling values below.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string EvaporationTemp;
        [DataMember(EmitDefaultValue = false)]
        public string CondensationTempHeater;
        [DataMember(EmitDefaultValue = false)]
        public string CondensationTempCooler;

        [DataMember(EmitDefaultValue = false)]
        public string SubcoolingHeater;
        [DataMember(EmitDefaultValue = false)]
        public string SubcoolingCooler;
        [DataMember(EmitDefaultValue = false)]
        public string Superheating;
        /// <summary>
        /// Named HotGasTemperature, not HotGasTemp as in CondenserSaver, so the two are separate
        /// members in the saved data and one class's value is not read into the other's field.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string HotGasTemperature;
        #endregion
        /// <summary>
        /// From here on the fields match CondenserSaver's by name and type, through StepsCapacity,
        /// so the saved data uses the same member names for them.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public int RefrigerantType;
        [DataMember(EmitDefaultValue = false)]
        public string AtmPressure;

        [DataMember(EmitDefaultValue = false)]
        public int CoilType;
        [DataMember(EmitDefaultValue = false)]
        public int GeometryType;
        [DataMember(EmitDefaultValue = false)]
        public int Flange;
        [DataMember(EmitDefaultValue = false)]
        public string ConnectionLength;
        [DataMember(EmitDefaultValue = false)]
        public int CasingDepthType;
        [DataMember(EmitDefaultValue = false)]
        public string CasingDepth;
        [DataMember(EmitDefaultValue = false)]
        public int FlowVariant;
        [DataMember(EmitDefaultValue = false)]
        public int InspectSide;
        [DataMember(EmitDefaultValue = false)]
        public int FoilType;
        [DataMember(EmitDefaultValue = false)]
        public int StepsConfiguration;
        [DataMember(EmitDefaultValue = false)]
        public int CircuitingByCapacity;
        [DataMember(EmitDefaultValue = false)]
        public string[] StepsCapacity;

        /// <summary>
        /// atmPressure sits eighth, right after circuitsValue, though its field comes later; each
        /// Heater argument precedes its Cooler partner, so a swapped pair compiles and is stored
        /// reversed.
        /// </summary>
        public ReversibleSaver(int lengthType, string lengthValue, int heightType, string heightValue, int finPitch, bool holdFP, int circuitsValue, string atmPressure, int reserveType, string reserveValue, int flowRateDim, string airFlowRateHeater, string airFlowRateCooler, string airInletTempHeater, string airInletTempCooler, string airInletRHHeater, string airInletRHCooler, int outletParameter, string outlTempCapacityRowsValueHeater, string outlTempCapacityRowsValueCooler, string evaporationTemp, string condensationTempHeater, string condensationTempCooler, string subcoolingHeater, string subcoolingCooler, string superheating, string hotGasTemperature, int refrigerantType, int coilType, int geometryType, int flange, string connectionLength, int casingDepthType, string casingDepth, int flowVariant, int inspectSide, int foilType, int stepsConfiguration, int circuitingByCapacity, string[] stepsCapacity, string userName = "", int referenceNumber = 0)
        {
            wt = WindowTypes.rc;
            LengthType = lengthType;
            LengthValue = lengthValue;
            HeightType = heightType;
            HeightValue = heightValue;
            FinPitch = finPitch;
            HoldFP = holdFP;
            CircuitsValue = circuitsValue;
            ReserveType = reserveType;
            ReserveValue = reserveValue;
            FlowRateDim = flowRateDim;
            AirFlowRateHeater = airFlowRateHeater;
            AirFlowRateCooler = airFlowRateCooler;
            AirInletTempHeater = airInletTempHeater;
            AirInletTempCooler = airInletTempCooler;
            AirInletRHHeater = airInletRHHeater;
            AirInletRHCooler = airInletRHCooler;
            OutletParameter = outletParameter;
            OutlTempCapacityRowsValueHeater = outlTempCapacityRowsValueHeater;
            OutlTempCapacityRowsValueCooler = outlTempCapacityRowsValueCooler;
            EvaporationTemp = evaporationTemp;
            CondensationTempHeater = condensationTempHeater;
            CondensationTempCooler = condensationTempCooler;
            SubcoolingHeater = subcoolingHeater;
            SubcoolingCooler = subcoolingCooler;
            Superheating = superheating;
            HotGasTemperature = hotGasTemperature;
            RefrigerantType = refrigerantType;
            AtmPressure = atmPressure;
            CoilType = coilType;
            FoilType = foilType;
            GeometryType = geometryType;
            Flange = flange;
            ConnectionLength = connectionLength;
            CasingDepthType = casingDepthType;
            CasingDepth = casingDepth;
            FlowVariant = flowVariant;
            InspectSide = inspectSide;
            StepsConfiguration = stepsConfiguration;
            CircuitingByCapacity = circuitingByCapacity;
            StepsCapacity = stepsCapacity;

            UserName = userName;
            ReferenceNumber = referenceNumber;
        }
    }

    /// <summary>
    /// Thirteen members, five ints and eight strings, none of them the coil geometry or air fields
    /// used by the savers above.
    /// </summary>
    [DataContract]
    public class PPUToolSaver : ProjectSaver
    {
        [DataMember(EmitDefaultValue = false)]
        public int FlowRateType;
        [DataMember(EmitDefaultValue = false)]
        public string FlowRateValue;
        [DataMember(EmitDefaultValue = false)]
        public string WaterInletTemp;
        [DataMember(EmitDefaultValue = false)]
        public string WaterOutletTemp;
        [DataMember(EmitDefaultValue = false)]
        public int FluidType;
        [DataMember(EmitDefaultValue = false)]
        public string GlycolRatio;
        [DataMember(EmitDefaultValue = false)]
        public string FluidSidePD;
        [DataMember(EmitDefaultValue = false)]
        public int PressureType;
        [DataMember(EmitDefaultValue = false)]
        public string PressureValue;
        [DataMember(EmitDefaultValue = false)]
        public string TotalLength;
        [DataMember(EmitDefaultValue = false)]
        public string PressureLoss;
        [DataMember(EmitDefaultValue = false)]
        public int ValveType;
        /// <summary>
        /// Named InspectionSide here, while the coil savers above use InspectSide, so the saved
        /// member names differ accordingly.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public int InspectionSide;

        /// <summary>
        /// Takes the thirteen values in the same order as the fields, then the optional user name
        /// and reference number, so unlike the coil savers the argument list can be read straight
        /// off the field list.
        /// </summary>
        public PPUToolSaver(int flowRateType, string flowRateValue, string waterInletTemp, string waterOutletTemp, int fluidType, string glycolRatio, string fluidSidePD, int pressureType, string pressureValue, string totalLength, string pressureLoss, int valveType, int inspectionSide, string userName = "", int referenceNumber = 0)
        {
            wt = WindowTypes.pp;
            FlowRateType = flowRateType;
            FlowRateValue = flowRateValue;
            WaterInletTemp = waterInletTemp;
            WaterOutletTemp = waterOutletTemp;
            FluidType = fluidType;
            GlycolRatio = glycolRatio;
            FluidSidePD = fluidSidePD;
            PressureType = pressureType;
            PressureValue = pressureValue;
            TotalLength = totalLength;
            PressureLoss = pressureLoss;
            ValveType = valveType;
            InspectionSide = inspectionSide;
            UserName = userName;
            ReferenceNumber = referenceNumber;
        }
    }

    /// <summary>
    /// Six members only; the constructor takes no user name or reference number, so those inherited
    /// members are not assigned here.
    /// </summary>
    [DataContract]
    public class PPULCHXToolSaver : ProjectSaver
    {
        [DataMember(EmitDefaultValue = false)]
        public string FlowRateValue;
        /// <summary>
        /// HydrPD1 and HydrPD2 are two text values stored in the order given; nothing here orders
        /// or checks them against each other.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string HydrPD1;
        [DataMember(EmitDefaultValue = false)]
        public string HydrPD2;
        [DataMember(EmitDefaultValue = false)]
        public int OperType;
        [DataMember(EmitDefaultValue = false)]
        public int InspectionSide;
        /// <summary>
        /// WithCasing false is not written, so a reader gets false back for both a saved false and
        /// a missing member.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public bool WithCasing;

        /// <summary>
        /// All six parameters are required; none is optional, and each value is stored as passed.
        /// </summary>
        public PPULCHXToolSaver(string flowRateValue, string hydrPD1, string hydrPD2, int operType, int inspectionSide, bool withCasing)
        {
            wt = WindowTypes.pl;
            FlowRateValue = flowRateValue;
            HydrPD1 = hydrPD1;
            HydrPD2 = hydrPD2;
            OperType = operType;
            InspectionSide = inspectionSide;
            WithCasing = withCasing;
        }
    }

    /// <summary>
    /// Stores tube and row counts as text but the circuit count as an int, so a circuit count of 0
    /// is omitted while an empty tube or row string is still written.
    /// </summary>
    [DataContract]
    public class CircuitingToolSaver : ProjectSaver
    {
        [DataMember(EmitDefaultValue = false)]
        public string TubesNumber;
        [DataMember(EmitDefaultValue = false)]
        public string RowsNumber;
        [DataMember(EmitDefaultValue = false)]
        public int CircuitsNumber;
        /// <summary>
        /// Named InspSide, a third spelling beside InspectSide and InspectionSide, so it is a
        /// distinct member in the saved data.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public int InspSide;

        /// <summary>
        /// Like PPULCHXToolSaver, takes no user name or reference number, leaving those inherited
        /// members unassigned here.
        /// </summary>
        public CircuitingToolSaver(string tubesNumber, string rowsNumber, int circuitsNumber, int inspSide)
        {
            wt = WindowTypes.ct;
            TubesNumber = tubesNumber;
            RowsNumber = rowsNumber;
            CircuitsNumber = circuitsNumber;
            InspSide = inspSide;
        }
    }

    /// <summary>
    /// Many inputs come as a plain field and a Heating twin; EvaporationTempHeating and
    /// HotGasTempHeating have no plain partner, and SuperheatingTemp has no Heating one.
    /// </summary>
    [DataContract]
    public class DorlaniaProductSaver : ProjectSaver
    {
        /// <summary>
        /// DorlaniaProductsList holds one int, not a collection; as with ProductGroup, a 0 there is
        /// not written.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public int ProductGroup;
        [DataMember(EmitDefaultValue = false)]
        public int DorlaniaProductsList;
        /// <summary>
        /// There is one FlowRateDim and no Heating version of it, beside both AirFlowRate and
        /// AirFlowRateHeating.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public int FlowRateDim;
        [DataMember(EmitDefaultValue = false)]
        public string AirFlowRate;
        [DataMember(EmitDefaultValue = false)]
        public string AirFlowRateHeating;
        [DataMember(EmitDefaultValue = false)]
        public string AirInletTemp;
        [DataMember(EmitDefaultValue = false)]
        public string AirInletTempHeating;
        [DataMember(EmitDefaultValue = false)]
        public string AirInletRH;
        [DataMember(EmitDefaultValue = false)]
        public string AirInletRHHeating;
        [DataMember(EmitDefaultValue = false)]
        public int OutletParameter;
        [DataMember(EmitDefaultValue = false)]
        public string OutlTempCapacityRowsValue;
        [DataMember(EmitDefaultValue = false)]
        public string OutlTempCapacityRowsValueHeating;
        [DataMember(EmitDefaultValue = false)]
        public string WaterInletTemp;
        [DataMember(EmitDefaultValue = false)]
        public string WaterInletTempHeating;
        /// <summary>
        /// WaterOutParameter has no Heating twin, unlike the two WaterOutValue strings below it.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public int WaterOutParameter;
        [DataMember(EmitDefaultValue = false)]
        public string WaterOutValue;
        [DataMember(EmitDefaultValue = false)]
        public string WaterOutValueHeating;
        /// <summary>
        /// FluidType, GlycolRatio and AtmPressure have no Heating twins.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public int FluidType;
        [DataMember(EmitDefaultValue = false)]
        public string GlycolRatio;
        [DataMember(EmitDefaultValue = false)]
        public string AtmPressure;

        [DataMember(EmitDefaultValue = false)]
        public string EvaporationTempHeating;
        [DataMember(EmitDefaultValue = false)]
        public string CondensationTemp;
        [DataMember(EmitDefaultValue = false)]
        public string CondensationTempHeating;
        /// <summary>
        /// These end in Temp, unlike the Subcooling and Superheating members of the other savers,
        /// so their saved names differ.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string SubcoolingTemp;
        [DataMember(EmitDefaultValue = false)]
        public string SubcoolingTempHeating;
        [DataMember(EmitDefaultValue = false)]
        public string SuperheatingTemp;
        /// <summary>
        /// Named HotGasTempHeating, distinct from CondenserSaver's HotGasTemp and ReversibleSaver's
        /// HotGasTemperature in the saved data.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string HotGasTempHeating;
        [DataMember(EmitDefaultValue = false)]
        public int RefrigerantType;
        [DataMember(EmitDefaultValue = false)]
        public int InspectionSide;
        [DataMember(EmitDefaultValue = false)]
        public int FlowVariant;

        /// <summary>
        /// As bool?, the default is null, not false: null is omitted, but false and true are both
        /// written, so a saved false stays distinguishable from a missing member.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public bool? HeatingMode;

        /// <summary>
        /// heatingMode defaults to false rather than null, so an object built without it still
        /// writes HeatingMode as false; pass null to leave it out.
        /// </summary>
        public DorlaniaProductSaver(int productGroup, int dorlaniaProductsList, int flowRateDim, string airFlowRate, string airFlowRateHeating, string airInletTemp, string airInletTempHeating, string airInletRH, string airInletRHHeating, int outletParameter, string outlTempCapacityRowsValue, string outlTempCapacityRowsValueHeating, string waterInletTemp, string waterInletTempHeating, int waterOutParameter, string waterOutValue, string waterOutValueHeating, int fluidType, string glycolRatio, string atmPressure, string evaporationTempHeating, string condensationTemp, string condensationTempHeating, string subcoolingTemp, string subcoolingTempHeating, string superheatingTemp, string hotGasTempHeating, int refrigerantType, int inspectionSide, int flowVariant, string userName = "", int referenceNumber = 0, bool? heatingMode = false)
        {
            wt = WindowTypes.ap;
            ProductGroup = productGroup;
            DorlaniaProductsList = dorlaniaProductsList;
            FlowRateDim = flowRateDim;
            AirFlowRate = airFlowRate;
            AirFlowRateHeating = airFlowRateHeating;
            AirInletTemp = airInletTemp;
            AirInletTempHeating = airInletTempHeating;
            AirInletRH = airInletRH;
            AirInletRHHeating = airInletRHHeating;
            OutletParameter = outletParameter;
            OutlTempCapacityRowsValue = outlTempCapacityRowsValue;
            OutlTempCapacityRowsValueHeating = outlTempCapacityRowsValueHeating;
            WaterInletTemp = waterInletTemp;
            WaterInletTempHeating = waterInletTempHeating;
            WaterOutParameter = waterOutParameter;
            WaterOutValue = waterOutValue;
            WaterOutValueHeating = waterOutValueHeating;
            FluidType = fluidType;
            GlycolRatio = glycolRatio;
            AtmPressure = atmPressure;

            EvaporationTempHeating = evaporationTempHeating;
            CondensationTemp = condensationTemp;
            CondensationTempHeating = condensationTempHeating;
            SubcoolingTemp = subcoolingTemp;
            SubcoolingTempHeating = subcoolingTempHeating;
            SuperheatingTemp = superheatingTemp;
            HotGasTempHeating = hotGasTempHeating;
            RefrigerantType = refrigerantType;
            InspectionSide = inspectionSide;
            FlowVariant = flowVariant;
            // UserName and ReferenceNumber come before heatingMode in the parameter list, so
            // passing heatingMode by position means giving both of them too.
            UserName = userName;
            ReferenceNumber = referenceNumber;
            HeatingMode = heatingMode;
        }
    }
}

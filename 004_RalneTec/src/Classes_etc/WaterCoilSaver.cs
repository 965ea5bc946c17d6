/*
 * Holds one water coil input form for JSON or data contract serialization. The constructor copies
 * each form value into a public field of the same meaning. Every field except wt is marked to be
 * omitted when it holds its default, so zero, false and null values leave no entry in the output.
 * When read back, a missing entry leaves that field at its default. wt is always written and is
 * set to WindowTypes.wc, so a reader can tell which window the saved data belongs to.
 */
using System.Runtime.Serialization;

namespace RalneTec.Classes_etc {
  /// <summary>
  /// DataContractSerializer builds instances without running this class's constructor, so fields
  /// come only from the stored data.
  /// </summary>
  [DataContract]
  public class WaterCoilSaver {
    [DataMember]
    public WindowTypes wt;
    /// <summary>
    /// EmitDefaultValue=false drops the member when it is 0, so a first option saved as 0 reads
    /// back as 0 as well.
    /// </summary>
    [DataMember(EmitDefaultValue=false)]
    public int LengthType;
    [DataMember(EmitDefaultValue=false)]
    public string LengthValue;
    [DataMember(EmitDefaultValue=false)]
    public int HeightType;
    [DataMember(EmitDefaultValue=false)]
    public string HeightValue;
    [DataMember(EmitDefaultValue = false)]
    public int FinPitchType;
    [DataMember(EmitDefaultValue=false)]
    public int FinPitch;
    [DataMember(EmitDefaultValue = false)]
    public bool HoldFP;
    [DataMember(EmitDefaultValue = false)]
    public int NoOfCircuitsPD;
    [DataMember(EmitDefaultValue=false)]
    public int CircuitsValue;
    [DataMember(EmitDefaultValue=false)]
    public string PDValue;
    [DataMember(EmitDefaultValue = false)]
    public int CoilConnection;
    [DataMember(EmitDefaultValue = false)]
    public string AtmPressure;
    [DataMember(EmitDefaultValue = false)]
    public int ReserveType;
    [DataMember(EmitDefaultValue = false)]
    public string ReserveValue;
    [DataMember(EmitDefaultValue=false)]
    public int FlowRateDim;
    [DataMember(EmitDefaultValue=false)]
    public string AirFlowRate;
    [DataMember(EmitDefaultValue=false)]
    public string AirInletTemp;
    [DataMember(EmitDefaultValue=false)]
    public string AirInletRH;
    [DataMember(EmitDefaultValue=false)]
    public int OutletParameter;
    /// <summary>
    /// One attribute applies to both fields declared on the next line, so both are serialized and
    /// both are omitted when null.
    /// </summary>
    [DataMember(EmitDefaultValue=false)]
    public string OutlTempCapacityRowsValue, WaterInletTemp;
    [DataMember(EmitDefaultValue=false)]
    public int WaterOutParameter;
    [DataMember(EmitDefaultValue=false)]
    public string WaterOutValue;
    [DataMember(EmitDefaultValue=false)]
    public int FluidType;
    [DataMember(EmitDefaultValue=false)]
    public string GlycolRatio;
    [DataMember(EmitDefaultValue=false)]
    public int CoilType;
    [DataMember(EmitDefaultValue = false)]
    public int GeometryType;
    [DataMember(EmitDefaultValue=false)]
    public int Flange;
    [DataMember(EmitDefaultValue=false)]
    public string ConnectionLength;
    [DataMember(EmitDefaultValue=false)]
    public int FreezSensor;
    [DataMember(EmitDefaultValue=false)]
    public int CasingDepthType;
    [DataMember(EmitDefaultValue = false)]
    public string CasingDepth;
    [DataMember(EmitDefaultValue = false)]
    public int FlowVariant;
    [DataMember(EmitDefaultValue=false)]
    public int InspectSide;
    [DataMember(EmitDefaultValue = false)]
    public int FoilType;

    /// <summary>
    /// Takes values in the same order as the fields are declared and stores each unchanged, apart
    /// from wt, which is set from the enum below.
    /// </summary>
    public WaterCoilSaver(int lengthType, string lengthValue, int heightType, string heightValue, int finPitchType, int finPitch, bool holdFP, int noOfCircuitsPD, int circuitsValue, string pdValue, int coilConnection, string atmPressure, int reserveType, string reserveValue, int flowRateDim, string airFlowRate, string airInletTemp, string airInletRH, int outletParameter, string outlTempCapacityRowsValue, string waterInletTemp, int waterOutParameter, string waterOutValue, int fluidType, string glycolRatio, int coilType, int geometryType, int flange, string connectionLength, int freezSensor, int casingDepthType, string casingDepth, int flowVariant, int inspectSide, int foilType) {
      wt = WindowTypes.wc;
      LengthType = lengthType;
      LengthValue = lengthValue;
      HeightType = heightType;
      HeightValue = heightValue;
      FinPitchType = finPitchType;
      FinPitch = finPitch;
      HoldFP = holdFP;
      NoOfCircuitsPD = noOfCircuitsPD;
      CircuitsValue = circuitsValue;
      PDValue = pdValue;
      CoilConnection = coilConnection;
      AtmPressure = atmPressure;
      ReserveType = reserveType;
      ReserveValue = reserveValue;
      FlowRateDim = flowRateDim;
      AirFlowRate = airFlowRate;
      AirInletTemp = airInletTemp;
      AirInletRH = airInletRH;
      OutletParameter = outletParameter;
      OutlTempCapacityRowsValue = outlTempCapacityRowsValue;
      WaterInletTemp = waterInletTemp;
      WaterOutParameter = waterOutParameter;
      WaterOutValue = waterOutValue;
      FluidType = fluidType;
      GlycolRatio = glycolRatio;
      CoilType = coilType;
      GeometryType = geometryType;
      Flange = flange;
      ConnectionLength = connectionLength;
      FreezSensor = freezSensor;
      CasingDepthType = casingDepthType;
      CasingDepth = casingDepth;
      FlowVariant = flowVariant;
      InspectSide = inspectSide;
      FoilType = foilType;
    }

  }
}

/*
 * Holds the change-over window's inputs as a data contract of public fields with no validation;
 * the constructor stamps wt with co, and each other member is left out of the saved data while it
 * holds 0, false or null.
 */
using System.Runtime.Serialization;

namespace RalneTec.Classes_etc {
  [DataContract]
  public class ChangeOverSaver {
    /// <summary>
    /// Unlike every other member here, wt is written even at its zero value wc.
    /// </summary>
    [DataMember]
    public WindowTypes wt;
    [DataMember(EmitDefaultValue=false)]
    public int LengthType, HeightType, FinPitch, NoOfCircuitsPD, CircuitsValue, CoilConnection, ReserveType, FlowRateDim, OutletParameter, WaterOutParameter, FluidType;
    [DataMember(EmitDefaultValue=false)]
    public int CoilType, FoilType, GeometryType, Flange, FreezSensor, CasingDepthType, FlowVariant, InspectSide;
    [DataMember(EmitDefaultValue=false)]
    public bool HoldFP;
    [DataMember(EmitDefaultValue=false)]
    public string LengthValue, HeightValue, PDValue, ReserveValue, GlycolRatio, AtmPressure, ConnectionLength, CasingDepth;
    [DataMember(EmitDefaultValue=false)]
    public string AirFlowRateHeater, AirFlowRateCooler, AirInletTempHeater, AirInletTempCooler, AirInletRHHeater, AirInletRHCooler;
    [DataMember(EmitDefaultValue=false)]
    public string OutlTempCapacityRowsValueHeater, OutlTempCapacityRowsValueCooler, WaterInletTempHeater, WaterInletTempCooler, WaterOutValueHeater, WaterOutValueCooler;

    public ChangeOverSaver() {
      wt = WindowTypes.co;
    }
  }
}

/*
 * Holds the run-around window's inputs as a data contract, mostly as Supply/Exhaust pairs of the
 * same setting, plus single unsuffixed water, glycol and pressure fields; the constructor only
 * stamps wt with ra.
 */
using System.Runtime.Serialization;

namespace RalneTec.Classes_etc {
  [DataContract]
  public class RunAroundSaver {
    /// <summary>
    /// wt is written even at its zero value wc; every other member is omitted while it holds 0 or
    /// null, and a reader gets that same default back.
    /// </summary>
    [DataMember]
    public WindowTypes wt;
    [DataMember(EmitDefaultValue=false)]
    public int LengthType, HeightType, FinPitchSupply, FinPitchExhaust, NoOfCircuitsPD, CircuitsValueSupply, CircuitsValueExhaust, CoilConnection, FlowRateDim, OutletParameter;
    [DataMember(EmitDefaultValue=false)]
    public int WaterInParameter, WaterOutParameter, FluidType, FoilTypeSupply, FoilTypeExhaust, GeometryTypeSupply, GeometryTypeExhaust, FlangeSupply, FlangeExhaust;
    [DataMember(EmitDefaultValue=false)]
    public int CasingDepthType, FlowVariantSupply, FlowVariantExhaust, InspectSideSupply, InspectSideExhaust;
    [DataMember(EmitDefaultValue=false)]
    public string LengthValueSupply, LengthValueExhaust, HeightValueSupply, HeightValueExhaust, PDValueSupply, PDValueExhaust;
    [DataMember(EmitDefaultValue=false)]
    public string AirFlowRateSupply, AirFlowRateExhaust, AirInletTempSupply, AirInletTempExhaust, AirInletRHSupply, AirInletRHExhaust;
    [DataMember(EmitDefaultValue=false)]
    public string OutlTempCapacityRowsValueSupply, OutlTempCapacityRowsValueExhaust, WaterInletTemp, WaterOutValue, GlycolRatio, AtmPressure, CasingDepthSupply, CasingDepthExhaust;

    public RunAroundSaver() {
      wt = WindowTypes.ra;
    }
  }
}

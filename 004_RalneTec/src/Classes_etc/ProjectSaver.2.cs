using System.Runtime.Serialization;

namespace RalneTec.Classes_etc {
  [DataContract]
  public class ProjectSaver {
    [DataMember(EmitDefaultValue=false)]
    public WaterCoilSaver WaterCoilSaver;
  }
}

using System.Runtime.Serialization;

namespace RalneTec.Classes_etc {
  /// <summary>
  /// Base of the window savers in ProjectSaver.cs. The subclasses carry [DataContract] too, so
  /// these members are written with theirs; wt tells StartWindow.ReadWindowsType the window.
  /// </summary>
  [DataContract]
  public class ProjectSaver {
    [DataMember]
    public WindowTypes wt;
    [DataMember(EmitDefaultValue=false)]
    public string UserName;
    [DataMember(EmitDefaultValue=false)]
    public int ReferenceNumber;
    [DataMember(EmitDefaultValue=false)]
    public WaterCoilSaver WaterCoilSaver;
  }
}

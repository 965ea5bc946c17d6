using System.Globalization;
using System.Runtime.Serialization;

namespace RalneTec.Classes_etc {
  /// <summary>
  /// Base of the window savers in WindowSavers.cs. The subclasses carry [DataContract] too, so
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

    /// <summary>
    /// A number saved as typed text, with both separators made the current culture's, so files
    /// saved under another culture still parse. The project windows' NuskaitomFaila use it.
    /// </summary>
    public static string LocalNumber(string text) {
      string separator = NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
      return text.Replace(",", separator).Replace(".", separator);
    }
  }
}

namespace RalneTec {
  /// <summary>State of a tube hole on the circuiting canvas.</summary>
  public enum holesState {
    notYetConnected,
    blank,
    inlet,
    outlet,
    alreadyConnected
  }
}

namespace RalneTec.Classes_etc {
  /// <summary>
  /// The window a project file belongs to. Saved by name in the project files, so the names must
  /// not change.
  /// </summary>
  public enum WindowTypes {
    wc, co, ra, cc, ec, rc, pc, ct, ap, pt, pp, pl
  }

  /// <summary>Material of a factory report item; ToString().Replace('_', ' ') is printed.</summary>
  public enum Medziaga {
    Aliuminis,
    Aliuminis_hidrofilinis,
    Aliuminis_hidrofobinis,
    Cinkuota_skarda,
    Nerudijantis_plienas_AISI_304,
    Plastikas,
    Varis,
    Varis_žalvaris,
    Žalvaris
  }

  /// <summary>Unit of a factory report item.</summary>
  public enum Matmuo {
    kg, m, m2, vnt
  }
}

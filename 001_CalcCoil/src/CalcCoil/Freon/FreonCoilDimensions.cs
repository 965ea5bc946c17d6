using CalcCoil.States;

namespace CalcCoil.Dimensions
{
    /// <summary>
    /// Sizes of a freon coil, in mm. The typed height and length go in (a finned or an overall
    /// value, the other 0), and after the calculation the properties hold the calculated sizes.
    /// </summary>
    public class FreonCoilDimensions
    {
        internal GeometryType GeometryType { get; }
        internal double FinPitch { get; }
        internal int FoilType { get; }
        /// <summary>
        /// Preferred casing depth; 0 is the standard depth.
        /// </summary>
        internal int CasingDepth { get; }

        public CoilType CoilType { get; }
        public int FinnedHeight { get; internal set; }
        public int FinnedLength { get; internal set; }
        public int OverallHeight { get; internal set; }
        public int OverallLength { get; internal set; }
        public int TopBottomFlange { get; internal set; }
        public int ConnectionLength { get; internal set; }
        public int LeftRightFlange { get; internal set; }
        public int FlansasKolektorius { get; internal set; }
        public int CasingDepthTotal { get; internal set; }
        public int CasingDepthA { get; internal set; }
        public int CasingDepthB { get; internal set; }
        public int CasingDepthC { get; internal set; }
        public int CasingDepthD { get; internal set; }
        public int CasingDepthE { get; internal set; }
        public int CasingDepthF { get; internal set; }
        public int CasingDepthG { get; internal set; }
        public int D17 { get; internal set; }
        public int D18 { get; internal set; }
        public int D19 { get; internal set; }
        public int D20 { get; internal set; }
        public int D21 { get; internal set; }
        public int D22 { get; internal set; }
        public int D23 { get; internal set; }
        public string SketchCode { get; internal set; }
        /// <summary>
        /// Air-side surface in m².
        /// </summary>
        public double TotalSurfaceArea { get; internal set; }
        public int TubesNumberPerHeight { get; internal set; }

        /// <summary>
        /// The four objects after the connection length are not read by the freon coils; the
        /// reversible window passes null.
        /// </summary>
        public FreonCoilDimensions(GeometryType geometryType, int finnedHeight, int finnedLength, int overallHeight, int overallLength,
            double finPitch, int foilType, int topBottomFlange, int connectionLength,
            object unused1, object unused2, object unused3, object unused4, CoilType coilType, int casingDepth)
        {
            GeometryType = geometryType;
            FinnedHeight = finnedHeight;
            FinnedLength = finnedLength;
            OverallHeight = overallHeight;
            OverallLength = overallLength;
            FinPitch = finPitch;
            FoilType = foilType;
            TopBottomFlange = topBottomFlange;
            ConnectionLength = connectionLength;
            CoilType = coilType;
            CasingDepth = casingDepth;
        }
    }
}

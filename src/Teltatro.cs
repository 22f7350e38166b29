namespace Teltatro
{
    /// <summary>
    /// A point as GDALLib reads it, narrowed to float.
    /// </summary>
    public class JPoint
    {
        public float X;
        public float Y;
        public float Z;
        public JPoint(float x, float y, float z) {
            X = x;
            Y = y;
            Z = z;
        }
    }
    /// <summary>
    /// A polygon: its outer ring and its holes. A hole is itself a polygon with a ring and no holes.
    /// </summary>
    public class JPolygon
    {
        public JPoint[] Ring;
        public JPolygon[] Holes = new JPolygon[0];
        public JPolygon(JPoint[] ring) {
            Ring = ring;
        }
        public JPolygon(JPoint[] outerRing, JPolygon[] holes) {
            Ring = outerRing;
            Holes = holes;
        }
    }
}

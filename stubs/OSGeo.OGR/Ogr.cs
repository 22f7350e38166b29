// Stand-in for GDAL's C# bindings (namespace OSGeo.OGR) over Debian's libgdal32: only the members
// that GDALLib calls, each handing on to GDAL's C API in libgdal.so.32. GDAL does all the reading.
using System;
using System.Runtime.InteropServices;

namespace OSGeo.OGR
{
    /// <summary>
    /// Only four codes are named here, while GDAL's enum names every geometry type; other codes,
    /// such as a point's 1, cast to unnamed values.
    /// </summary>
    public enum wkbGeometryType
    {
        wkbLineString = 2,
        wkbPolygon = 3,
        wkbMultiPolygon = 6,
        wkbNone = 100
    }
    static class C
    {
        const string Lib = "libgdal.so.32";
        [DllImport(Lib)] public static extern void OGRRegisterAll();
        [DllImport(Lib)] public static extern IntPtr OGRGetDriverByName(string name);
        [DllImport(Lib)] public static extern IntPtr OGR_Dr_Open(IntPtr driver, string name, int update);
        [DllImport(Lib)] public static extern void OGR_DS_Destroy(IntPtr ds);
        [DllImport(Lib)] public static extern int OGR_DS_GetLayerCount(IntPtr ds);
        [DllImport(Lib)] public static extern IntPtr OGR_DS_GetLayer(IntPtr ds, int i);
        [DllImport(Lib)] public static extern long OGR_L_GetFeatureCount(IntPtr layer, int force);
        [DllImport(Lib)] public static extern IntPtr OGR_L_GetFeature(IntPtr layer, long fid);
        [DllImport(Lib)] public static extern IntPtr OGR_F_GetGeometryRef(IntPtr feature);
        [DllImport(Lib)] public static extern IntPtr OGR_F_GetDefnRef(IntPtr feature);
        [DllImport(Lib)] public static extern IntPtr OGR_F_GetFieldAsString(IntPtr feature, int i);
        [DllImport(Lib)] public static extern double OGR_F_GetFieldAsDouble(IntPtr feature, int i);
        [DllImport(Lib)] public static extern int OGR_F_GetFieldAsInteger(IntPtr feature, int i);
        [DllImport(Lib)] public static extern int OGR_G_GetGeometryType(IntPtr geometry);
        [DllImport(Lib)] public static extern int OGR_G_GetGeometryCount(IntPtr geometry);
        [DllImport(Lib)] public static extern IntPtr OGR_G_GetGeometryRef(IntPtr geometry, int i);
        [DllImport(Lib)] public static extern int OGR_G_GetPointCount(IntPtr geometry);
        [DllImport(Lib)] public static extern void OGR_G_GetPoint(IntPtr geometry, int i, out double x, out double y, out double z);
        [DllImport(Lib)] public static extern int OGR_FD_GetFieldCount(IntPtr defn);
        [DllImport(Lib)] public static extern IntPtr OGR_FD_GetFieldDefn(IntPtr defn, int i);
        [DllImport(Lib)] public static extern int OGR_Fld_GetType(IntPtr field);
        [DllImport(Lib)] public static extern IntPtr OGR_GetFieldTypeName(int type);
        [DllImport(Lib)] public static extern IntPtr OGR_Fld_GetNameRef(IntPtr field);

        // GDAL keeps the strings it returns, so they are copied here and never freed.
        public static string Text(IntPtr s) {
            return Marshal.PtrToStringAnsi(s);
        }
    }
    public class Ogr
    {
        public static void RegisterAll() { C.OGRRegisterAll(); }
        /// <summary>
        /// A driver name that GDAL does not know still gives a Driver here, wrapping a null handle,
        /// where GDAL's binding returns null.
        /// </summary>
        public static Driver GetDriverByName(string name) { return new Driver(C.OGRGetDriverByName(name)); }
    }
    public class Driver
    {
        IntPtr h;
        internal Driver(IntPtr handle) { h = handle; }
        public DataSource Open(string utf8_path, int update) {
            IntPtr ds = C.OGR_Dr_Open(h, utf8_path, update);
            return ds == IntPtr.Zero ? null : new DataSource(ds);
        }
    }
    public class DataSource : IDisposable
    {
        IntPtr h;
        internal DataSource(IntPtr handle) { h = handle; }
        public void Dispose() { C.OGR_DS_Destroy(h); }
        public int GetLayerCount() { return C.OGR_DS_GetLayerCount(h); }
        public Layer GetLayerByIndex(int index) { return new Layer(C.OGR_DS_GetLayer(h, index)); }
    }
    public class Layer
    {
        IntPtr h;
        internal Layer(IntPtr handle) { h = handle; }
        public int GetFeatureCount(int force) { return (int)C.OGR_L_GetFeatureCount(h, force); }
        /// <summary>
        /// A missing feature still gives a Feature here, wrapping a null handle, and the native
        /// feature is never destroyed; GDAL's binding returns null for it and frees the feature on
        /// Dispose.
        /// </summary>
        public Feature GetFeature(long fid) { return new Feature(C.OGR_L_GetFeature(h, fid)); }
    }
    public class Feature
    {
        IntPtr h;
        internal Feature(IntPtr handle) { h = handle; }
        public Geometry GetGeometryRef() {
            IntPtr g = C.OGR_F_GetGeometryRef(h);
            return g == IntPtr.Zero ? null : new Geometry(g);
        }
        public FeatureDefn GetDefnRef() { return new FeatureDefn(C.OGR_F_GetDefnRef(h)); }
        public string GetFieldAsString(int id) { return C.Text(C.OGR_F_GetFieldAsString(h, id)); }
        public double GetFieldAsDouble(int id) { return C.OGR_F_GetFieldAsDouble(h, id); }
        public int GetFieldAsInteger(int id) { return C.OGR_F_GetFieldAsInteger(h, id); }
    }
    public class Geometry
    {
        IntPtr h;
        internal Geometry(IntPtr handle) { h = handle; }
        public wkbGeometryType GetGeometryType() { return (wkbGeometryType)C.OGR_G_GetGeometryType(h); }
        public int GetGeometryCount() { return C.OGR_G_GetGeometryCount(h); }
        public Geometry GetGeometryRef(int geom) { return new Geometry(C.OGR_G_GetGeometryRef(h, geom)); }
        public int GetPointCount() { return C.OGR_G_GetPointCount(h); }
        public void GetPoint(int iPoint, double[] argout) {
            C.OGR_G_GetPoint(h, iPoint, out argout[0], out argout[1], out argout[2]);
        }
    }
    public class FeatureDefn
    {
        IntPtr h;
        internal FeatureDefn(IntPtr handle) { h = handle; }
        public int GetFieldCount() { return C.OGR_FD_GetFieldCount(h); }
        public FieldDefn GetFieldDefn(int i) { return new FieldDefn(C.OGR_FD_GetFieldDefn(h, i)); }
    }
    public class FieldDefn
    {
        IntPtr h;
        internal FieldDefn(IntPtr handle) { h = handle; }
        public string GetTypeName() { return C.Text(C.OGR_GetFieldTypeName(C.OGR_Fld_GetType(h))); }
        public string GetName() { return C.Text(C.OGR_Fld_GetNameRef(h)); }
    }
}

/*
 * Reads every layer of a shapefile through OGR into plain lists of features, each holding its
 * geometry as JPolygon or JPoint values and its attribute fields as text. The constructor
 * registers the OGR drivers and picks the shapefile driver once. OpenShapeFile then opens the file
 * read-only, walks each layer by feature index, converts the geometry by its type and copies each
 * field by its type name. Any geometry or field type not handled throws, so a call either returns
 * the whole file or returns nothing.
 */
using Teltatro;
using OSGeo.OGR;
using System;
using System.Collections.Generic;

namespace GDALLib
{
    /// <summary>
    /// Only one geometry member is filled, chosen by Type: MultiPg for a multipolygon, Pg for a
    /// polygon, Points for a line string. The others keep their defaults, so MultiPg stays empty
    /// and Pg and Points stay null.
    /// </summary>
    public class GDALFeature
    {
        /// <summary>
        /// Maps each field name to its value as text; a repeated name would keep the last value
        /// written.
        /// </summary>
        public Dictionary<string, string> FeatureDef = new Dictionary<string, string>();
        public List<JPolygon> MultiPg = new List<JPolygon>();
        public wkbGeometryType Type;
        public JPolygon Pg = null;
        public List<JPoint> Points = null;
    }
    public class GDALLayer
    {
        public List<GDALFeature> Features = new List<GDALFeature>();
    }
    public class GDALLib
    {
        Driver driver = null;
        public GDALLib() {
            // Drivers must be registered before the lookup by name can find the shapefile driver.
            Ogr.RegisterAll();
            driver = Ogr.GetDriverByName("ESRI Shapefile");
        }
        public List<GDALLayer> OpenShapeFile(String ShapeFile) {
            List<GDALLayer> Layers = new List<GDALLayer>();
            using DataSource ds = driver.Open(ShapeFile, 0);
            // The driver gives null for a file it cannot open.
            if (ds == null)
                throw new Exception(ShapeFile + " cannot be opened as a shapefile.");

            // One GDALLayer is added per data-source layer, in index order.
            int nLayers = ds.GetLayerCount();
            for (int iLayer = 0; iLayer < nLayers; iLayer++)
            {
                GDALLayer gdalLayer = new GDALLayer();
                Layer layer = ds.GetLayerByIndex(iLayer);
                // Passing 0 asks OGR not to force a costly count; if the count comes back
                // negative, the loop below reads nothing for this layer.
                int ObjectCount = layer.GetFeatureCount(0);
                for (int iObject = 0; iObject < ObjectCount; iObject++)
                {
                    GDALFeature gdalFeature = new GDALFeature();
                    // Features are fetched by ID from 0 up to the count, which follows the record
                    // order of a shapefile.
                    Feature feat = layer.GetFeature(iObject);
                    Geometry geometry = feat.GetGeometryRef();
                    // Only the exact types below are read. Any other type, including 2.5D
                    // variants, throws and aborts the whole file.
                    // A record with a null shape has no geometry; it keeps its fields.
                    wkbGeometryType geometryType = geometry == null ? wkbGeometryType.wkbNone : geometry.GetGeometryType();
                    gdalFeature.Type = geometryType;
                    switch (geometryType) {
                        case wkbGeometryType.wkbNone:
                            break;
                        case wkbGeometryType.wkbMultiPolygon:
                            // Each part is read like a single polygon: its first ring becomes the
                            // outer boundary and the rest become holes.
                            List<JPolygon> MultiPolygon = new List<JPolygon>();
                            for (int iPoly = 0; iPoly < geometry.GetGeometryCount(); iPoly++)
                            {
                                List<JPoint> outerRing = new List<JPoint>();
                                List<JPolygon> innerRings = new List<JPolygon>();

                                Geometry subGeometry = geometry.GetGeometryRef(iPoly);
                                for (int ring = 0; ring < subGeometry.GetGeometryCount(); ring++)
                                {
                                    List<JPoint> innerRing = new List<JPoint>();
                                    Geometry subsubGeometry = subGeometry.GetGeometryRef(ring);
                                    for (int point = 0; point < subsubGeometry.GetPointCount(); point++)
                                    {
                                        // GetPoint fills x, y and z into the three slots; each is
                                        // narrowed to float for JPoint.
                                        double[] result = new double[3];
                                        subsubGeometry.GetPoint(point, result);
                                        innerRing.Add(new JPoint((float)result[0], (float)result[1], (float)result[2]));
                                    }
                                    // Ring 0 is the outer boundary. For example, a part with three
                                    // rings gives one outer ring and two hole polygons built from
                                    // rings 1 and 2.
                                    if (ring == 0)
                                        outerRing = innerRing;
                                    else
                                    {
                                        JPolygon iRing = new JPolygon(innerRing.ToArray());
                                        innerRings.Add(iRing);
                                    }
                                }
                                // A part with no rings leaves outerRing empty, so the polygon is
                                // built from an empty point array.
                                JPolygon pg = new JPolygon(outerRing.ToArray(), innerRings.ToArray());
                                MultiPolygon.Add(pg);
                            }
                            gdalFeature.MultiPg = MultiPolygon;
                            break;
                        case wkbGeometryType.wkbPolygon:
                        {
                            List<JPoint> outerRing = new List<JPoint>();
                            List<JPolygon> innerRings = new List<JPolygon>();
                            for (int ring = 0; ring < geometry.GetGeometryCount(); ring++)
                            {
                                List<JPoint> innerRing = new List<JPoint>();
                                Geometry subGeometry = geometry.GetGeometryRef(ring);
                                for (int point = 0; point < subGeometry.GetPointCount(); point++)
                                {
                                    double[] result = new double[3];
                                    subGeometry.GetPoint(point, result);
                                    innerRing.Add(new JPoint((float)result[0], (float)result[1], (float)result[2]));
                                }
                                if (ring == 0)
                                    outerRing = innerRing;
                                else
                                {
                                    JPolygon iRing = new JPolygon(innerRing.ToArray());
                                    innerRings.Add(iRing);
                                }
                            }
                            JPolygon pg = new JPolygon(outerRing.ToArray(), innerRings.ToArray());
                            gdalFeature.Pg = pg;
                            break;
                        }
                        case wkbGeometryType.wkbLineString:
                            List<JPoint> points = new List<JPoint>();
                            // A line has no sub-geometries: its own points are read, in order.
                            for (int point = 0; point < geometry.GetPointCount(); point++)
                            {
                                double[] result = new double[3];
                                geometry.GetPoint(point, result);
                                points.Add(new JPoint((float)result[0], (float)result[1], (float)result[2]));
                            }
                            gdalFeature.Points = points;
                            break;
                        default:
                            throw new Exception(geometryType.ToString() + " not yet implemented.");
                    }

                    // Fields are read only after the geometry succeeded, so an unsupported
                    // geometry throws before any field is touched.
                    FeatureDefn defn = feat.GetDefnRef();
                    for (int iField = 0; iField < defn.GetFieldCount(); iField++)
                    {
                        FieldDefn fDef = defn.GetFieldDefn(iField);
                        String type = fDef.GetTypeName();
                        String name = fDef.GetName();
                        // The switch matches OGR's type name as text; only String, Real and
                        // Integer are converted.
                        switch (type) {
                            case "String":
                                gdalFeature.FeatureDef[name] = feat.GetFieldAsString(iField);
                                break;
                            case "Real":
                                // ToString uses the current culture, so 2.5 is stored as "2,5"
                                // where the decimal separator is a comma.
                                gdalFeature.FeatureDef[name] = feat.GetFieldAsDouble(iField).ToString();
                                break;
                            case "Integer":
                                gdalFeature.FeatureDef[name] = feat.GetFieldAsInteger(iField).ToString();
                                break;
                            default:
                                // Any other field type, such as a date, throws and discards every
                                // feature already read from the file.
                                throw new Exception("FieldType " + type + " not yet implemented.");
                        }
                    }
                    gdalLayer.Features.Add(gdalFeature);
                }
                Layers.Add(gdalLayer);
            }

            return Layers;
        }
    }
}

/*
 * Tests drive GDALLib end to end on real shapefiles, which Shp builds by writing GeoJSON to a
 * fresh temporary folder and converting it with the ogr2ogr tool, so that tool must be found on
 * the path. Reading tests pass the file to OpenShapeFile and check the geometry and field values
 * of the single feature read back. Form tests run a message loop and use Application.Idle handlers
 * to find and answer open windows, with ClickOpen capturing what the Open button writes to the
 * console. Error tests expect a plain Exception whose message names the cause.
 */
using GDALLib;
using OSGeo.OGR;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

public class GDALLibTests
{
    const string Fields = "{\"name\":\"park\",\"area\":2.5,\"trees\":7}";
    const string Square = "[[[0,0],[4,0],[4,4],[0,4],[0,0]]]";
    const string PolygonWithHole = "{\"type\":\"Polygon\",\"coordinates\":[[[0,0],[4,0],[4,4],[0,4],[0,0]],[[1,1],[1,2],[2,2],[2,1],[1,1]]]}";

    // A shapefile made by ogr2ogr from GeoJSON, one feature per geometry, each with the same fields.
    static string Shp(string properties, params string[] geometries) {
        string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Directory.CreateDirectory(dir);
        string features = string.Join(",", geometries.Select(g => "{\"type\":\"Feature\",\"properties\":" + properties + ",\"geometry\":" + g + "}"));
        File.WriteAllText(Path.Combine(dir, "in.geojson"), "{\"type\":\"FeatureCollection\",\"features\":[" + features + "]}");
        // Waiting for exit makes sure the shapefile is complete before the caller reads it;
        // ogr2ogr picks the shapefile format from the .shp name.
        Process.Start(new ProcessStartInfo("ogr2ogr", "out.shp in.geojson") { WorkingDirectory = dir, UseShellExecute = false }).WaitForExit();
        return Path.Combine(dir, "out.shp");
    }

    static GDALFeature ReadOne(string shapeFile) {
        // Each Single throws unless the file yields exactly one layer holding exactly one feature.
        return new GDALLib.GDALLib().OpenShapeFile(shapeFile).Single().Features.Single();
    }

    // Clicks the form's Open button and answers the file dialog with the path, or cancels it when the path is null.
    static string ClickOpen(string path) {
        Form1 form = new Form1();
        StringWriter output = new StringWriter();
        TextWriter stdout = Console.Out;
        Console.SetOut(output);
        EventHandler idle = null;
        idle = (s, e) => {
            // Any open form other than the main one is taken to be the file dialog; until it
            // appears the handler returns and waits for the next idle event.
            Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != form);
            if (dialog == null)
                return;
            // Unhooking before answering keeps the dialog from being answered twice.
            Application.Idle -= idle;
            if (path != null)
                dialog.ActiveControl.Text = path;
            dialog.Controls.OfType<Button>().First(b => b.Text == (path == null ? "Cancel" : "Open")).PerformClick();
        };
        Application.Idle += idle;
        form.Shown += (s, e) => {
            // The click blocks inside the dialog's modal loop, where idle events still fire; once
            // it returns the form closes, which ends Application.Run so the captured output can be
            // collected.
            form.Controls.OfType<Button>().Single().PerformClick();
            form.Close();
        };
        Application.Run(form);
        Console.SetOut(stdout);
        return output.ToString();
    }

    [Fact]
    public void StartShowsFormWithOpenButton() {
        Form shown = null;
        string button = null;
        EventHandler idle = null;
        idle = (s, e) => {
            Application.Idle -= idle;
            shown = Application.OpenForms[0];
            button = shown.Controls.OfType<Button>().Single().Text;
            shown.Close();
        };
        Application.Idle += idle;
        // Running the entry point starts the real message loop; the idle handler closes the form,
        // so Invoke returns.
        typeof(Form1).Assembly.EntryPoint.Invoke(null, null);
        Assert.IsType<Form1>(shown);
        Assert.Equal("Open", button);
    }

    [Fact]
    public void OpenPrintsEachFeatureWithItsTypeAndValues() {
        string[] lines = ClickOpen(Shp(Fields, PolygonWithHole, PolygonWithHole)).Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
        Assert.Equal(2, lines.Length);
        // Concatenating 2.5 uses the current culture's decimal separator, so the expected text
        // depends on the culture.
        Assert.All(lines, line => Assert.Equal("wkbPolygon [name, park] [area, " + 2.5 + "] [trees, 7]", line));
    }

    [Fact]
    public void OpenCancelledPrintsNothing() {
        Assert.Equal("", ClickOpen(null));
    }

    [Fact]
    public void ReadsPolygonWithHoleAndFields() {
        GDALFeature feature = ReadOne(Shp(Fields, PolygonWithHole));
        Assert.Equal(wkbGeometryType.wkbPolygon, feature.Type);
        // Five points, because the ring ends by repeating its first point.
        Assert.Equal(5, feature.Pg.Ring.Length);
        Assert.Contains(feature.Pg.Ring, p => p.X == 4 && p.Y == 4);
        Assert.Equal(5, feature.Pg.Holes.Single().Ring.Length);
        Assert.All(feature.Pg.Holes.Single().Ring, p => Assert.InRange(p.X, 1, 2));
        Assert.Equal("park", feature.FeatureDef["name"]);
        Assert.Equal(2.5.ToString(), feature.FeatureDef["area"]);
        Assert.Equal("7", feature.FeatureDef["trees"]);
    }

    [Fact]
    public void ReadsMultiPolygonParts() {
        GDALFeature feature = ReadOne(Shp(Fields, "{\"type\":\"MultiPolygon\",\"coordinates\":[" + Square + ",[[[5,5],[6,5],[6,6],[5,5]]]]}"));
        Assert.Equal(wkbGeometryType.wkbMultiPolygon, feature.Type);
        // The square has five points and the triangle four, each closing point counted; a
        // multipolygon leaves Pg null.
        Assert.Equal(new[] { 5, 4 }, feature.MultiPg.Select(pg => pg.Ring.Length));
        Assert.Null(feature.Pg);
    }

    [Fact]
    public void ReadsLinePointsInOrder() {
        GDALFeature feature = ReadOne(Shp(Fields, "{\"type\":\"LineString\",\"coordinates\":[[0,0],[1,1],[2,0]]}"));
        // Whole float coordinates print without decimals, so 0 becomes "0".
        Assert.Equal(new[] { "0 0", "1 1", "2 0" }, feature.Points.Select(p => p.X + " " + p.Y));
    }

    [Theory]
    [InlineData(Fields, "{\"type\":\"Point\",\"coordinates\":[1,1]}")]
    [InlineData("{\"day\":\"2020-01-02\"}", "{\"type\":\"Polygon\",\"coordinates\":" + Square + "}")]
    public void OtherGeometryOrFieldTypeIsNotYetImplemented(string properties, string geometry) {
        // The first case pairs the usual fields with a point geometry; the second keeps a polygon
        // but uses a different field.
        Exception e = Assert.Throws<Exception>(() => new GDALLib.GDALLib().OpenShapeFile(Shp(properties, geometry)));
        Assert.Contains("not yet implemented", e.Message);
    }


    [Fact]
    public void FileTheDriverCannotOpenThrowsWithItsName() {
        // GetTempFileName creates an empty file, which the driver cannot open as a shapefile.
        string path = Path.GetTempFileName();
        Exception e = Assert.Throws<Exception>(() => new GDALLib.GDALLib().OpenShapeFile(path));
        Assert.Contains(path, e.Message);
    }
}

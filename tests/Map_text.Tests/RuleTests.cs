/*
 * Tests the rules beneath the jobs in JobTests: the area and distance formulas, the failed-search
 * message, the export numbering, and how the KML readers treat placemarks they do not handle. They
 * use the same Window harness and call Form1's public helpers directly where no input is needed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GMap.NET;
using GMap.NET.MapProviders;
using Xunit;

namespace Map_text.Tests
{
    /// <summary>The rules and error paths that the jobs rest on.</summary>
    public class RuleTests
    {
        /// <summary>
        /// Shorthand for a PointLatLng, latitude first.
        /// </summary>
        static PointLatLng P(double lat, double lng) => new PointLatLng(lat, lng);

        [Fact]
        public void AreaAndDistanceFollowTheirFormulas()
        {
            Window.Run(w =>
            {
                // Two picks make no area, so the message reports 0 for both units.
                Assert.Equal(new[] { "面积0平方米\n0亩" }, w.Polygon(-50, -50, 50, -50));
                // A degree of longitude at latitude φ is cos φ of one at the equator.
                var square = new List<PointLatLng> { P(30, 0), P(30, 1), P(31, 1), P(31, 0) };
                // 12392448698.62015 is 111321.37574886 squared, so a 1°×1° square between 30° and
                // 31° should come to that times cos 30.5°.
                Assert.Equal(12392448698.62015 * Math.Cos(30.5 * Math.PI / 180), w.Form.area_of_polygon(square), 1e-3);
                // Reversing the point order must not change the result, so the area does not
                // depend on the direction of the ring.
                square.Reverse();
                Assert.Equal(12392448698.62015 * Math.Cos(30.5 * Math.PI / 180), w.Form.area_of_polygon(square), 1e-3);
                // The path runs one degree of longitude at 30°, worth cos(π/6) of 111321.37574886
                // m, and then one degree of latitude, worth the full amount.
                Assert.Equal(111321.37574886 * (Math.Cos(Math.PI / 6) + 1), w.Form.distance_Measure(new List<PointLatLng> { P(30, 0), P(30, 1), P(31, 1) }), 1e-6);
            });
        }

        [Fact]
        public void SearchForAnUnknownOrEmptyNameLeavesTheMap()
        {
            Window.Run(w =>
            {
                GeoCoderStatusCode status;
                // Runs the same lookup first, so the expected message carries the status the
                // provider returns for this name.
                GMapProviders.GoogleMap.GetPoint("火星", out status);
                var before = w.Map.Position;
                // The empty name must give the same message and also leave the map unmoved.
                foreach (var name in new[] { "火星", "" })
                {
                    w.Get<System.Windows.Forms.TextBox>("textBox1").Text = name;
                    Assert.Equal(new[] { "地址没有找到 原因:" + status }, w.Answer(() => w.Click("button1")));
                    Assert.Equal(before, w.Map.Position);
                }
            });
        }

        /// <summary>
        /// Numbering continues across dividers, so the second polygon's rows start at 4 and the
        /// second line's at 3.
        /// </summary>
        [Fact]
        public void ExportNumberingRunsOnAcrossDividers()
        {
            Window.Run(w =>
            {
                w.Polygon(-50, -50, 50, -50, 0, 50);
                w.Polygon(-60, 60, 60, 60, 0, -60);
                w.Line(-100, 0, 100, 0);
                w.Line(-80, 30, 80, 30);
                w.Answer(() => { w.Click("导出所有多边形ToolStripMenuItem"); w.Click("导出所有测距直线ToolStripMenuItem"); }, "p.txt", "l.txt");
                var firstWords = new[] { "p.txt", "l.txt" }.Select(f => File.ReadAllLines(Path.Combine(w.Folder, f)).Select(l => l.Split(' ')[0]));
                const string polygon = "------------多边形分割线-----------", line = "------------直线分割线-----------";
                Assert.Equal(new[] { "点名", "1号点", "2号点", "3号点", polygon, "4号点", "5号点", "6号点", polygon }, firstWords.First());
                Assert.Equal(new[] { "点名", "1号点", "2号点", line, "3号点", "4号点", line }, firstWords.Last());
            });
        }

        [Fact]
        public void KmlPointsWithoutNameSayNullAndOtherPlacemarksAreLeftAlone()
        {
            Window.Run(w =>
            {
                string kml = "<Placemark><Point><coordinates>114.1,30.1,0</coordinates></Point></Placemark>\n" +
                    "<Placemark><name>仅名</name><Point><coordinates>114.2,30.2,0</coordinates></Point></Placemark>\n" +
                    "<Placemark><name>模型</name><Model><Location><longitude>114.3</longitude><latitude>30.3</latitude></Location></Model></Placemark>";
                w.Form.regkmlpoint(kml);
                w.Form.regkmlline(kml);
                w.Form.regkmlpolygon(kml);
                // Skip(1) passes over the welcome marker. A Point placemark without a name gets
                // the tooltip "null".
                Assert.Equal(new[] { "null", "仅名" }, w.Objects.Markers.Skip(1).Select(m => m.ToolTipText));
                Assert.Equal(new[] { P(30.1, 114.1), P(30.2, 114.2) }, w.Objects.Markers.Skip(1).Select(m => m.Position));
                // The line and polygon readers add nothing for Point or Model placemarks, and the
                // Model is not read as a point.
                Assert.Empty(w.Routes.Routes);
                Assert.Empty(w.Get<GMap.NET.WindowsForms.GMapOverlay>("polygons").Polygons);
            });
        }
    }
}

/*
 * Drives Form1 through the Window harness, one xUnit test per job of the map window. Each test
 * runs inside Window.Run on the window's own thread. It acts through mouse events, double-click
 * picks, menu and button clicks, and dialogs answered by Window.Answer. It then checks the map
 * control, its overlays, the form's text boxes and fields, the message-box text, and the files
 * written to the window's own Folder. The helpers Geocode, Dominant and Row build the expected
 * values from the same providers and formats the form uses.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.NET.WindowsForms;
using Map_text.CustomMarkers;
using Xunit;

namespace Map_text.Tests
{
    /// <summary>One test for each job of the window, through Form1 as Program starts it.</summary>
    public class JobTests
    {
        /// <summary>
        /// The first line of every export file; each expected file text below starts with it.
        /// </summary>
        const string Header = "点名      纬度         经度     \r\n";

        /// <summary>
        /// Asks the Google provider for the point of a place name. Value throws if the nullable
        /// result is empty, so a failed lookup fails the calling test.
        /// </summary>
        static PointLatLng Geocode(string place)
        {
            GeoCoderStatusCode status;
            return GMapProviders.GoogleMap.GetPoint(place, out status).Value;
        }

        /// <summary>The colour most of the map shows.</summary>
        static int Dominant(GMapControl map)
        {
            using (var image = (Bitmap)map.ToImage())
            {
                var seen = new List<int>();
                for (int x = 0; x < image.Width; x += 7)
                    for (int y = 0; y < image.Height; y += 7) seen.Add(image.GetPixel(x, y).ToArgb());
                // OrderByDescending is stable, so on a tie the colour seen first in the scan wins.
                return seen.GroupBy(c => c).OrderByDescending(g => g.Count()).First().Key;
            }
        }

        /// <summary>
        /// Builds one export row in the form's layout; the doubles use the current culture's
        /// ToString, as the exported text must.
        /// </summary>
        static string Row(int number, PointLatLng p) => number + "号点 " + p.Lat + " " + p.Lng + " \r\n";

        /// <summary>Double-clicks a marker and hovers it, then measures a line and draws a polygon and hovers both.</summary>
        static GMapMarker HoverMarkerLineAndPolygon(Window w)
        {
            w.Pick(w.CentreX - 200, w.CentreY + 100);
            var marker = w.Objects.Markers.Last();
            // This hovers 10 pixels above the marker's point, which selects it as the hovered
            // marker.
            w.Hover(-200, 90);
            w.Line(-100, 0, 100, 0);
            w.Polygon(-50, -50, 50, -50, 0, 50);
            // The centre lies on the horizontal line and inside the triangle, so both become the
            // hovered route and polygon.
            w.Hover(0, 0);
            return marker;
        }

        /// <summary>
        /// Checks the state that Form1 sets up on start, before any input.
        /// </summary>
        [Fact]
        public void StartShowsTheMapAtWuhanWithTheWelcomeMarker()
        {
            Window.Run(w =>
            {
                Assert.Equal("离线地图模式", w.Form.Text);
                Assert.Equal(new PointLatLng(30.5050, 114.3970), w.Map.Position);
                Assert.Equal(10, w.Map.Zoom);
                var welcome = w.Objects.Markers.Single();
                Assert.Equal("欢迎来到!", welcome.ToolTipText);
                // The welcome marker must sit exactly where a fresh geocode of the same name
                // lands.
                Assert.Equal(Geocode("武汉"), welcome.Position);
                Assert.Equal("1", w.Text("textBoxMarkerCount"));
                Assert.Equal("30.505", w.Text("textBoxLat"));
                Assert.Equal("114.397", w.Text("textBoxLng"));
                Assert.Equal("30", w.Text("textBoxLatCurrent"));
                Assert.NotEqual(Color.Navy.ToArgb(), Dominant(w.Map));
            });
        }

        /// <summary>
        /// Dragging the map 40 pixels right and 30 up moves its centre west and south, so both
        /// coordinates of Position fall.
        /// </summary>
        [Fact]
        public void DragWheelAndTrackBarMoveAndZoomTheMap()
        {
            Window.Run(w =>
            {
                int x = w.CentreX, y = w.CentreY;
                var before = w.Map.Position;
                w.Mouse("MouseDown", x, y);
                w.Mouse("MouseMove", x + 40, y - 30);
                w.Mouse("MouseUp", x + 40, y - 30);
                Assert.True(w.Map.Position.Lng < before.Lng && w.Map.Position.Lat < before.Lat);
                // The current-position boxes must show the invariant-culture text of the new
                // centre.
                Assert.Equal(w.Map.Position.Lat.ToString(CultureInfo.InvariantCulture), w.Text("textBoxLatCurrent"));
                Assert.Equal(w.Map.Position.Lng.ToString(CultureInfo.InvariantCulture), w.Text("textBoxLngCurrent"));

                // A wheel delta of 120 is one notch, which raises the zoom by one level.
                w.Mouse("MouseWheel", x, y, MouseButtons.None, 120);
                Assert.Equal(11, w.Map.Zoom);
                // The track bar holds the zoom times 100, so zoom 11 gives 1100 and setting 1250
                // gives zoom 12.5.
                Assert.Equal(1100, w.Get<TrackBar>("trackBar1").Value);
                Assert.Equal("11", w.Text("label1"));

                w.Get<TrackBar>("trackBar1").Value = 1250;
                Assert.Equal(12.5, w.Map.Zoom);
                Assert.Equal("12.5", w.Text("label1"));
            });
        }

        /// <summary>
        /// Checks the sequence of cache status texts that one zoom produces.
        /// </summary>
        [Fact]
        public void CacheStatusFollowsTheTileWriter()
        {
            Window.Run(w =>
            {
                // The tiles of the start view must finish saving first, or their status texts
                // would mix into the list.
                w.Pump(() => w.Text("textBoxCacheStatus") == "all tiles saved!");
                var shown = new List<string>();
                w.Get<TextBox>("textBoxCacheStatus").TextChanged += (s, e) => shown.Add(w.Text("textBoxCacheStatus"));
                w.Mouse("MouseWheel", w.CentreX, w.CentreY, MouseButtons.None, 120);
                w.Pump(() => shown.LastOrDefault() == "all tiles saved!");
                Assert.Equal("saving tiles...", shown.First());
                // The second status carries a count of tiles still queued, such as "3 tile to
                // save...".
                Assert.Matches(@"^\d+ tile to save\.\.\.$", shown[1]);
                Assert.Equal("all tiles saved!", shown.Last());
                Assert.Equal("1 db in 00 MB", w.Text("textBoxCacheSize"));
                // Window points the map's cache at Folder, so the tile database appears there.
                Assert.True(File.Exists(Path.Combine(w.Folder, "Data.gmdb")));
            });
        }

        /// <summary>
        /// Answer collects the one message box that the search raises.
        /// </summary>
        [Fact]
        public void SearchMovesToAKnownPlaceWithARedMarker()
        {
            Window.Run(w =>
            {
                w.Get<TextBox>("textBox1").Text = "北京";
                Assert.Equal(new[] { "北京到了" }, w.Answer(() => w.Click("button1")));
                Assert.Equal(Geocode("北京"), w.Map.Position);
                Assert.Equal(13, w.Map.Zoom);
                // The red marker may sit in any overlay, so each overlay is searched for a marker
                // at the new centre.
                Assert.Contains(w.Map.Overlays, o => o.Markers.Any(m => m.Position.Equals(w.Map.Position)));
            });
        }

        /// <summary>
        /// The welcome marker plus the new one give a count of 2. MarkerPoints holds only
        /// double-clicked points, so it has just this one.
        /// </summary>
        [Fact]
        public void DoubleClickPlacesAGreenMarkerAndKeepsThePoint()
        {
            Window.Run(w =>
            {
                w.Pick(w.CentreX + 60, w.CentreY + 40);
                var point = w.Map.FromLocalToLatLng(w.CentreX + 60, w.CentreY + 40);
                var marker = w.Objects.Markers.Last();
                Assert.Equal(point, marker.Position);
                Assert.Equal(point.Lat + " " + point.Lng, marker.ToolTipText);
                Assert.Equal("2", w.Text("textBoxMarkerCount"));
                Assert.Equal(new[] { point }, w.Get<List<PointLatLng>>("MarkerPoints"));
                Assert.Equal(point, w.Get<PointLatLng>("pickPoint"));
            });
        }

        /// <summary>
        /// Clicking first 30 pixels to the right and then at x proves that the arrow marker moves
        /// rather than a second one being added.
        /// </summary>
        [Fact]
        public void ClickMovesTheArrowMarkerThere()
        {
            Window.Run(w =>
            {
                int x = w.CentreX + 50, y = w.CentreY + 50;
                foreach (int at in new[] { x + 30, x })
                {
                    w.Mouse("MouseDown", at, y);
                    w.Mouse("MouseUp", at, y);
                    w.Mouse("MouseClick", at, y);
                }
                var point = w.Map.FromLocalToLatLng(x, y);
                var arrow = w.Get<GMapMarker>("currentMarker");
                Assert.Equal(point, arrow.Position);
                // Assert.Single with an expected item requires the arrow to appear once in the
                // marker overlay.
                Assert.Single(w.Objects.Markers, arrow);
                Assert.Equal(point.Lat + " " + point.Lng, arrow.ToolTipText);
            });
        }

        /// <summary>
        /// The start and end are taken from the context menu after each double-click, and button2
        /// builds the route between them.
        /// </summary>
        [Fact]
        public void NavigationRoutesFromTheStartToTheEndPick()
        {
            Window.Run(w =>
            {
                var start = w.Map.FromLocalToLatLng(w.CentreX - 100, w.CentreY);
                var end = w.Map.FromLocalToLatLng(w.CentreX + 100, w.CentreY);
                w.Pick(w.CentreX - 100, w.CentreY, "标记导航起始ToolStripMenuItem");
                w.Pick(w.CentreX + 100, w.CentreY, "标记导航终点ToolStripMenuItem");
                w.Click("button2");
                var route = w.Routes.Routes.Single();
                Assert.Equal("1", w.Text("textBoxrouteCount"));
                Assert.Equal(start, route.Points.First());
                Assert.Equal(end, route.Points.Last());
                // The start marker's tooltip carries the route name, while the end marker's
                // carries the end point's text.
                Assert.Contains(w.Objects.Markers, m => m.ToolTipText == "Start: " + route.Name && m.Position.Equals(start));
                Assert.Contains(w.Objects.Markers, m => m.ToolTipText == "End: " + end && m.Position.Equals(end));
                Assert.True(w.Map.Zoom > 10);
                // After routing, the map centres on the midpoint of the two longitudes, checked to
                // 9 decimal places.
                Assert.Equal((start.Lng + end.Lng) / 2, w.Map.Position.Lng, 9);
            });
        }

        /// <summary>
        /// Three picks form a triangle, and one message box reports its area. The expected text
        /// divides the area by 666.66666666667 for the 亩 figure, with the same arithmetic the form
        /// uses.
        /// </summary>
        [Fact]
        public void PolygonShowsItsArea()
        {
            Window.Run(w =>
            {
                var messages = w.Polygon(-50, -50, 50, -50, 0, 50);
                var polygon = w.PolyOverlay.Polygons.Single();
                double area = w.Form.area_of_polygon(polygon.Points);
                Assert.True(area > 0);
                Assert.Equal(new[] { "面积" + area + "平方米\n" + area / 666.66666666667 + "亩" }, messages);
                Assert.Equal(3, polygon.Points.Count);
                // No mouse is over the polygon after it is drawn, so its stroke is red rather than
                // a hover colour.
                Assert.Equal(Color.Red.ToArgb(), polygon.Stroke.Color.ToArgb());
                Assert.Contains(w.PolyOverlay, w.Map.Overlays);
            });
        }

        /// <summary>
        /// Three picks give a two-segment line whose message reports the form's own distance for
        /// those points.
        /// </summary>
        [Fact]
        public void DistanceDrawsTheLineAndShowsItsLength()
        {
            Window.Run(w =>
            {
                var messages = w.Line(-100, 0, 100, 0, 100, 80);
                var line = w.Routes.Routes.Single();
                Assert.Equal(3, line.Points.Count);
                Assert.Equal(new[] { "距离" + w.Form.distance_Measure(line.Points) + "米" }, messages);
                Assert.Equal(Color.Red.ToArgb(), line.Stroke.Color.ToArgb());
            });
        }

        /// <summary>
        /// Each menu item must install its provider, and the five providers must render five
        /// different dominant colours.
        /// </summary>
        [Fact]
        public void MapTypeMenuSwitchesProviderAndTiles()
        {
            Window.Run(w =>
            {
                var items = new Dictionary<string, GMapProvider>
                {
                    { "googeMapToolStripMenuItem", GMapProviders.GoogleMap },
                    { "openStreetMapToolStripMenuItem", GMapProviders.OpenCycleMap },
                    { "googleTerrainMapToolStripMenuItem", GMapProviders.GoogleTerrainMap },
                    { "arcGISImageryMapToolStripMenuItem", GMapProviders.ArcGIS_Imagery_World_2D_Map },
                    { "googleSatelliteMapToolStripMenuItem", GMapProviders.GoogleSatelliteMap },
                };
                var colours = new HashSet<int>();
                foreach (var item in items)
                {
                    w.Click(item.Key);
                    Assert.Same(item.Value, w.Map.MapProvider);
                    colours.Add(Dominant(w.Map));
                }
                Assert.Equal(5, colours.Count);
            });
        }

        /// <summary>
        /// Each load mode is tried at a zoom level not yet seen. Whether tiles show, and whether
        /// the cache file grows, tells where they came from.
        /// </summary>
        [Fact]
        public void LoadModeDecidesWhereTilesComeFrom()
        {
            Window.Run(w =>
            {
                string file = Path.Combine(w.Folder, "Data.gmdb");
                // The start view's tiles are saved first, so the file length is a stable baseline.
                w.Pump(() => w.Text("textBoxCacheStatus") == "all tiles saved!");
                long stored = new FileInfo(file).Length;
                Action zoomIn = () => w.Mouse("MouseWheel", w.CentreX, w.CentreY, MouseButtons.None, 120);

                w.Click("仅网络ToolStripMenuItem");
                zoomIn();
                Assert.NotEqual(Color.Navy.ToArgb(), Dominant(w.Map));
                // In server-only mode nothing is written, so the file keeps its length even after
                // pumping.
                w.Pump();
                Assert.Equal(stored, new FileInfo(file).Length);

                w.Click("仅缓存ToolStripMenuItem");
                zoomIn();
                // Cache-only at a zoom level never saved has no tiles, so the map shows Navy.
                Assert.Equal(Color.Navy.ToArgb(), Dominant(w.Map));

                w.Click("网络与缓存ToolStripMenuItem");
                zoomIn();
                Assert.NotEqual(Color.Navy.ToArgb(), Dominant(w.Map));
                // Writing happens in the background, so the test waits up to 10 s for the file to
                // grow.
                w.Pump(() => new FileInfo(file).Length > stored);
                Assert.True(new FileInfo(file).Length > stored);
            });
        }

        /// <summary>
        /// The save dialog gets the name "shot" and the form adds the .png extension. The first
        /// four bytes are the PNG signature.
        /// </summary>
        [Fact]
        public void ScreenshotSavesAPng()
        {
            Window.Run(w =>
            {
                var messages = w.Answer(() => w.Click("截图ToolStripMenuItem"), "shot");
                string file = Path.Combine(w.Folder, "shot.png");
                Assert.StartsWith("图片已保存:", messages.Single());
                Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(file).Take(4));
            });
        }

        /// <summary>
        /// The five export items are clicked in order, and Answer hands each save dialog the next
        /// item name plus ".txt".
        /// </summary>
        [Fact]
        public void ExportsWriteTheirPoints()
        {
            Window.Run(w =>
            {
                var marked = HoverMarkerLineAndPolygon(w);
                var line = w.Routes.Routes.Single().Points;
                var polygon = w.PolyOverlay.Polygons.Single().Points;
                var items = new[] { "导出所有标记点坐标", "导出所有多边形", "导出所有测距直线", "导出当前多边形", "导出当前点" };
                w.Answer(() => { foreach (var item in items) w.Click(item + "ToolStripMenuItem"); }, items.Select(i => i + ".txt").ToArray());
                Func<string, string> read = item => File.ReadAllText(Path.Combine(w.Folder, item + ".txt"));

                // The marker export numbers every double-clicked point from 1 in pick order:
                // marker, then line, then polygon.
                var doubleClicked = new[] { marked.Position }.Concat(line).Concat(polygon).Select((p, i) => Row(i + 1, p));
                Assert.Equal(Header + string.Concat(doubleClicked), read(items[0]));
                string polygonRows = string.Concat(polygon.Select((p, i) => Row(i + 1, p)));
                // The all-polygons export ends each polygon with a divider line. The
                // current-polygon export has the same rows without it.
                Assert.Equal(Header + polygonRows + "------------多边形分割线-----------\r\n", read(items[1]));
                Assert.Equal(Header + Row(1, line[0]) + Row(2, line[1]) + "------------直线分割线-----------\r\n", read(items[2]));
                Assert.Equal(Header + polygonRows, read(items[3]));
                // The current-point export is the hovered marker as "lat,lng" after the header,
                // with no trailing newline.
                Assert.Equal(Header + marked.Position.Lat + "," + marked.Position.Lng, read(items[4]));
            });
        }

        /// <summary>
        /// The hovered marker, route and polygon set up by the helper must all go on one delete.
        /// </summary>
        [Fact]
        public void DeleteRemovesTheHoveredMarkerRouteAndPolygon()
        {
            Window.Run(w =>
            {
                var marker = HoverMarkerLineAndPolygon(w);
                w.Click("删除ToolStripMenuItem");
                Assert.DoesNotContain(marker, w.Objects.Markers);
                Assert.Empty(w.Routes.Routes);
                Assert.Empty(w.PolyOverlay.Polygons);
            });
        }

        [Fact]
        public void PropertiesShowTheHoveredRouteAndPolygon()
        {
            Window.Run(w =>
            {
                w.Line(-100, 0, 100, 0);
                w.Polygon(-50, -50, 50, -50, 0, 50);
                w.Hover(0, 0);
                var route = w.Routes.Routes.Single();
                var polygon = w.PolyOverlay.Polygons.Single();
                double area = w.Form.area_of_polygon(polygon.Points);
                // The properties item raises two message boxes, the route's distance and then the
                // polygon's length, area and 亩.
                Assert.Equal(
                    new[] { route.Distance.ToString(), "长度" + polygon.Distance + "面积" + area + "平方米\n" + area / 666.66666666667 + "亩" },
                    w.Answer(() => w.Click("属性ToolStripMenuItem")));
            });
        }

        /// <summary>
        /// Each index of comboBox1 clears one kind of object. Objects of the other kinds must
        /// survive, checked in turn.
        /// </summary>
        [Fact]
        public void ClearBoxEmptiesWhatItNames()
        {
            Window.Run(w =>
            {
                var choose = w.Get<ComboBox>("comboBox1");
                var imported = w.Get<GMapOverlay>("polygons").Polygons;
                Action fill = () =>
                {
                    w.Pick(w.CentreX, w.CentreY + 100);
                    w.Line(-100, 0, 100, 0);
                    w.Polygon(-50, -50, 50, -50, 0, 50);
                    // Imports one KML polygon into the "polygons" overlay, separate from the drawn
                    // polygon in polyOverlay.
                    w.Form.regkmlpolygon("<Placemark><LinearRing><coordinates>114.3,30.5 114.4,30.5 114.4,30.6</coordinates></LinearRing></Placemark>");
                };
                fill();
                // Index 0 clears markers in both the objects and top overlays and zeroes the
                // count, but leaves routes.
                choose.SelectedIndex = 0;
                Assert.Empty(w.Objects.Markers);
                Assert.Empty(w.Get<GMapOverlay>("top").Markers);
                Assert.Equal("0", w.Text("textBoxMarkerCount"));
                Assert.Single(w.Routes.Routes);
                // Index 1 clears routes only, so the drawn and the imported polygon both stay.
                choose.SelectedIndex = 1;
                Assert.Empty(w.Routes.Routes);
                Assert.Equal("0", w.Text("textBoxrouteCount"));
                Assert.Single(w.PolyOverlay.Polygons);
                Assert.Single(imported);
                choose.SelectedIndex = 2;
                Assert.Empty(w.PolyOverlay.Polygons);
                Assert.Empty(imported);

                fill();
                // Index 3 clears all kinds at once, after the overlays are filled again.
                choose.SelectedIndex = 3;
                Assert.Empty(w.Objects.Markers);
                Assert.Empty(w.Routes.Routes);
                Assert.Empty(w.PolyOverlay.Polygons);
                Assert.Empty(imported);
            });
        }

        /// <summary>
        /// Server-only loading keeps the new tiles in memory without saving them, so cache-only
        /// still shows them. button9 must drop them, leaving Navy.
        /// </summary>
        [Fact]
        public void RefreshDropsTheTilesHeldInMemory()
        {
            Window.Run(w =>
            {
                w.Click("仅网络ToolStripMenuItem");
                w.Mouse("MouseWheel", w.CentreX, w.CentreY, MouseButtons.None, 120);
                w.Pump();
                w.Click("仅缓存ToolStripMenuItem");
                Assert.NotEqual(Color.Navy.ToArgb(), Dominant(w.Map));
                w.Click("button9");
                Assert.Equal(Color.Navy.ToArgb(), Dominant(w.Map));
            });
        }

        [Fact]
        public void KmlImportAddsPlacemarksAndZoomsToThem()
        {
            Window.Run(w =>
            {
                // KML coordinates are longitude first, so 114.30,30.59 becomes PointLatLng(30.59,
                // 114.30). The polygon ring repeats its first point, giving 4 points.
                File.WriteAllText(Path.Combine(w.Folder, "a.kml"), "<kml><Document>\n" +
                    "<Placemark><name>站点</name><description>说明</description><Point><coordinates>114.30,30.59,0</coordinates></Point></Placemark>\n" +
                    "<Placemark><name>线路</name><LineString><coordinates>\r\n  114.30,30.59,0\r\n  114.40,30.50,0\r\n</coordinates></LineString></Placemark>\n" +
                    "<Placemark><Polygon><outerBoundaryIs><LinearRing><coordinates>\n114.3,30.5,0\n114.4,30.5,0\n114.4,30.6,0\n114.3,30.5,0\n</coordinates></LinearRing></outerBoundaryIs></Polygon></Placemark>\n" +
                    "</Document></kml>");
                // The first name given to the open dialog does not exist, so the dialog's notice
                // is the single message. The second name then opens a.kml.
                Assert.Contains("missing.kml", Assert.Single(w.Answer(() => w.Click("button3"), "missing.kml", "a.kml")));
                var pin = w.Objects.Markers.Last();
                Assert.Equal(new PointLatLng(30.59, 114.30), pin.Position);
                Assert.Equal("站点" + Environment.NewLine + "说明", pin.ToolTipText);
                var route = w.Routes.Routes.Single();
                Assert.Equal("线路", route.Name);
                Assert.Equal(new[] { new PointLatLng(30.59, 114.30), new PointLatLng(30.50, 114.40) }, route.Points);
                Assert.Equal(4, w.Get<GMapOverlay>("polygons").Polygons.Single().Points.Count);
                // The view zooms to the placemarks, centring on longitude 114.35, the midpoint of
                // 114.30 and 114.40.
                Assert.True(w.Map.Zoom > 10);
                Assert.Equal(114.35, w.Map.Position.Lng, 9);
            });
        }

        /// <summary>
        /// A click at the centre, inside the triangle, reports the polygon's Distance as its
        /// message.
        /// </summary>
        [Fact]
        public void ClickInsideAPolygonShowsItsLength()
        {
            Window.Run(w =>
            {
                w.Polygon(-50, -50, 50, -50, 0, 50);
                var polygon = w.PolyOverlay.Polygons.Single();
                Assert.Equal(new[] { polygon.Distance.ToString() }, w.Answer(() => w.Mouse("MouseClick", w.CentreX, w.CentreY)));
            });
        }

        /// <summary>
        /// While hovered, the polygon turns green and the route stays red. Moving to 5 pixels from
        /// the top-left corner leaves both, and both turn MidnightBlue.
        /// </summary>
        [Fact]
        public void HoverHighlightsPolygonsAndRoutes()
        {
            Window.Run(w =>
            {
                w.Line(-100, 0, 100, 0);
                w.Polygon(-50, -50, 50, -50, 0, 50);
                var route = w.Routes.Routes.Single();
                var polygon = w.PolyOverlay.Polygons.Single();
                w.Hover(0, 0);
                Assert.Equal(Color.Green.ToArgb(), polygon.Stroke.Color.ToArgb());
                Assert.Equal(Color.Red.ToArgb(), route.Stroke.Color.ToArgb());
                w.Hover(-w.CentreX + 5, -w.CentreY + 5);
                Assert.Equal(Color.MidnightBlue.ToArgb(), polygon.Stroke.Color.ToArgb());
                Assert.Equal(Color.MidnightBlue.ToArgb(), route.Stroke.Color.ToArgb());
            });
        }

        /// <summary>
        /// AddMarker centres the map and adds a blue marker followed directly by a GMapMarkerRect
        /// at the same point.
        /// </summary>
        [Fact]
        public void AddMarkerGivesADraggableRectWithTheNearestAddress()
        {
            Window.Run(w =>
            {
                var at = new PointLatLng(31.0, 121.0);
                w.Form.AddMarker(at.Lat, at.Lng);
                Assert.Equal(at, w.Map.Position);
                var rect = w.Objects.Markers.OfType<GMapMarkerRect>().Single();
                var blue = w.Objects.Markers[w.Objects.Markers.IndexOf(rect) - 1];
                Assert.Equal(at, blue.Position);

                w.Hover(0, 0);
                Assert.Equal(Color.Red.ToArgb(), rect.Pen.Color.ToArgb());
                // A click on the rect sets its tooltip to the address that the Google provider
                // gives for the point.
                w.Mouse("MouseClick", w.CentreX, w.CentreY);
                GeoCoderStatusCode status;
                Assert.Equal(GMapProviders.GoogleMap.GetPlacemark(at, out status).Address, rect.ToolTipText);

                w.Mouse("MouseDown", w.CentreX, w.CentreY);
                w.Mouse("MouseMove", w.CentreX + 40, w.CentreY + 20);
                var to = w.Map.FromLocalToLatLng(w.CentreX + 40, w.CentreY + 20);
                // Dragging the rect moves it and the blue marker to the new point but leaves the
                // map where it was.
                Assert.Equal(at, w.Map.Position);
                Assert.Equal(to, rect.Position);
                Assert.Equal(to, blue.Position);
            });
        }
    }
}

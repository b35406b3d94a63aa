// Stand-in for GMap.NET, which no registry here serves: the map control. Position sits at the
// control's centre; tiles come from the memory, the cache or the provider as Manager.Mode says;
// overlays are drawn on top; the mouse drags, zooms, hovers and clicks.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GMap.NET.MapProviders;
using GMap.NET.ObjectModel;

namespace GMap.NET.WindowsForms
{
    public class GMapControl : UserControl
    {
        readonly Dictionary<string, Image> tiles = new Dictionary<string, Image>();
        readonly HashSet<object> hovered = new HashSet<object>();
        PointLatLng position;
        double zoom;
        /// <summary>
        /// The control starts on GoogleMap here, unlike GMap.NET, where it starts with an empty
        /// provider and draws no tiles until MapProvider is set.
        /// </summary>
        GMapProvider provider = GMapProviders.GoogleMap;
        Point? dragFrom;
        (double X, double Y) dragCentre;

        public GMapControl()
        {
            DoubleBuffered = true;
            CacheLocation = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GMap.NET");
            Overlays.CollectionChanged += (s, e) =>
            {
                foreach (var overlay in Overlays)
                {
                    overlay.Control = this;
                }
                Invalidate();
            };
        }

        public event PositionChanged OnPositionChanged;
        public event MapZoomChanged OnMapZoomChanged;
        public event MarkerClick OnMarkerClick;
        public event MarkerEnter OnMarkerEnter;
        public event MarkerLeave OnMarkerLeave;
        public event PolygonClick OnPolygonClick;
        public event PolygonEnter OnPolygonEnter;
        public event PolygonLeave OnPolygonLeave;
        public event RouteEnter OnRouteEnter;
        public event RouteLeave OnRouteLeave;

        /// <summary>
        /// Each control makes its own cache manager here, unlike GMap.NET, where Manager returns
        /// the one shared GMaps.Instance, so all maps there share one mode, cache and set of cache
        /// events.
        /// </summary>
        public CacheManager Manager { get; } = new CacheManager();
        public ObservableCollectionThreadSafe<GMapOverlay> Overlays { get; } = new ObservableCollectionThreadSafe<GMapOverlay>();
        public int MinZoom { get; set; }
        public int MaxZoom { get; set; }
        public MouseButtons DragButton { get; set; } = MouseButtons.Left;
        public bool CanDragMap { get; set; } = true;
        public Color EmptyTileColor { get; set; } = Color.Navy;
        public bool MarkersEnabled { get; set; } = true;
        public bool RoutesEnabled { get; set; } = true;
        public bool PolygonsEnabled { get; set; } = true;

        // Held only: nothing here depends on them.
        public float Bearing { get; set; }
        /// <summary>
        /// Unlike GMap.NET, where Bearing rotates the map, GrayScaleMode and NegativeMode recolour
        /// the tiles and ShowTileGridLines draws the tile grid, none of these changes what is drawn
        /// here.
        /// </summary>
        public bool GrayScaleMode { get; set; }
        public bool NegativeMode { get; set; }
        public int LevelsKeepInMemmory { get; set; }
        public int RetryLoadTile { get; set; }
        public Color SelectedAreaFillColor { get; set; }
        public bool ShowTileGridLines { get; set; }
        public MouseWheelZoomType MouseWheelZoomType { get; set; }

        public string CacheLocation
        {
            get { return Manager.Location; }
            set { Manager.Location = value; }
        }

        public GMapProvider MapProvider
        {
            get { return provider; }
            set { provider = value; Invalidate(); }
        }

        public PointLatLng Position
        {
            get { return position; }
            set
            {
                if (!position.Equals(value))
                {
                    position = value;
                    OnPositionChanged?.Invoke(value);
                    Invalidate();
                }
            }
        }

        public double Zoom
        {
            get { return zoom; }
            set
            {
                value = Math.Max(MinZoom, Math.Min(MaxZoom, value));
                if (zoom != value)
                {
                    zoom = value;
                    OnMapZoomChanged?.Invoke();
                    Invalidate();
                }
            }
        }

        (double X, double Y) Centre => MercatorProjection.ToPixel(position, zoom);

        public PointLatLng FromLocalToLatLng(int x, int y)
        {
            var centre = Centre;
            return MercatorProjection.FromPixel(centre.X + x - Width / 2.0, centre.Y + y - Height / 2.0, zoom);
        }

        Point ToLocal(PointLatLng point)
        {
            var pixel = MercatorProjection.ToPixel(point, zoom);
            var centre = Centre;
            return new Point((int)Math.Round(pixel.X - centre.X + Width / 2.0), (int)Math.Round(pixel.Y - centre.Y + Height / 2.0));
        }

        Point[] ToLocal(GMapShape shape)
        {
            return shape.Points.Select(ToLocal).ToArray();
        }

        void Place(GMapMarker marker)
        {
            var point = ToLocal(marker.Position);
            marker.LocalPosition = new Point(point.X + marker.Offset.X, point.Y + marker.Offset.Y);
        }

        /// <summary>Local positions are worked out whenever the map is drawn.</summary>
        public void UpdatePolygonLocalPosition(GMapPolygon polygon)
        {
            Invalidate();
        }

        public void ReloadMap()
        {
            tiles.Clear();
            Invalidate();
        }

        public GeoCoderStatusCode SetCurrentPositionByKeywords(string keys)
        {
            GeoCoderStatusCode status;
            // Finds only the exact names in GoogleMapProvider's small table here, with no web
            // lookup as GMap.NET makes.
            PointLatLng? point = GMapProviders.GoogleMap.GetPoint(keys, out status);
            if (point != null)
            {
                Position = point.Value;
            }
            return status;
        }

        public void ZoomAndCenterRoute(GMapRoute route)
        {
            // These ZoomAndCenter methods return nothing here, unlike GMap.NET's, which return
            // whether a view could be set.
            Fit(route.Points);
        }

        /// <summary>id null: every overlay.</summary>
        public void ZoomAndCenterMarkers(string id)
        {
            Fit(Overlays.Where(o => id == null || o.Id == id).SelectMany(o => o.Markers).Select(m => m.Position));
        }

        public void ZoomAndCenterRoutes(string id)
        {
            Fit(Overlays.Where(o => id == null || o.Id == id).SelectMany(o => o.Routes).SelectMany(r => r.Points));
        }

        /// <summary>The highest zoom at which the points' bounding box fits, centred on it.</summary>
        void Fit(IEnumerable<PointLatLng> points)
        {
            var all = points.ToList();
            if (all.Count == 0)
            {
                return;
            }
            var northWest = new PointLatLng(all.Max(p => p.Lat), all.Min(p => p.Lng));
            var southEast = new PointLatLng(all.Min(p => p.Lat), all.Max(p => p.Lng));
            for (int z = MaxZoom; z >= MinZoom; z--)
            {
                var a = MercatorProjection.ToPixel(northWest, z);
                var b = MercatorProjection.ToPixel(southEast, z);
                if (z == MinZoom || (b.X - a.X <= Width && b.Y - a.Y <= Height))
                {
                    Zoom = z;
                    Position = MercatorProjection.FromPixel((a.X + b.X) / 2, (a.Y + b.Y) / 2, z);
                    return;
                }
            }
        }

        public Image ToImage()
        {
            var image = new Bitmap(Width, Height);
            using (var g = Graphics.FromImage(image))
            {
                Draw(g);
            }
            return image;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Draw(e.Graphics);
        }

        void Draw(Graphics g)
        {
            g.Clear(EmptyTileColor);
            int level = (int)Math.Floor(zoom);
            double size = 256 * Math.Pow(2, zoom - level);
            long count = 1L << level;
            var centre = Centre;
            double left = centre.X - Width / 2.0, top = centre.Y - Height / 2.0;
            for (long y = Math.Max(0, (long)Math.Floor(top / size)); y < count && y * size < top + Height; y++)
            {
                for (long x = (long)Math.Floor(left / size); x * size < left + Width; x++)
                {
                    Image tile = Tile((x % count + count) % count, y, level);
                    if (tile != null)
                    {
                        g.DrawImage(tile, (float)(x * size - left), (float)(y * size - top), (float)size, (float)size);
                    }
                }
            }
            // Here every polygon of every overlay is drawn before any route, and every route
            // before any marker, whereas GMap.NET draws each overlay whole (polygons, routes, then
            // markers) before the next, so layering across overlays can differ.
            foreach (var polygon in Overlays.Where(o => PolygonsEnabled).SelectMany(o => o.Polygons))
            {
                var points = ToLocal(polygon);
                if (points.Length > 1)
                {
                    using (var fill = new SolidBrush(Color.FromArgb(40, polygon.Stroke.Color)))
                    {
                        g.FillPolygon(fill, points);
                    }
                    g.DrawPolygon(polygon.Stroke, points);
                }
            }
            foreach (var route in Overlays.Where(o => RoutesEnabled).SelectMany(o => o.Routes))
            {
                var points = ToLocal(route);
                if (points.Length > 1)
                {
                    g.DrawLines(route.Stroke, points);
                }
            }
            var markers = Overlays.Where(o => MarkersEnabled).SelectMany(o => o.Markers).Where(m => m.IsVisible).ToList();
            foreach (var marker in markers)
            {
                Place(marker);
                marker.OnRender(g);
            }
            foreach (var marker in markers)
            {
                if (!string.IsNullOrEmpty(marker.ToolTipText) && marker.ToolTip != null && (marker.ToolTipMode == MarkerTooltipMode.Always || hovered.Contains(marker)))
                {
                    marker.ToolTip.Draw(g);
                }
            }
        }

        /// <summary>
        /// From memory; else, but in ServerOnly, from the cache; else, but in CacheOnly, made by the
        /// provider and, in ServerAndCache, handed to the cache's writer. Null: left empty.
        /// </summary>
        Image Tile(long x, long y, int level)
        {
            string key = provider.Name + "/" + level + "/" + x + "/" + y;
            Image tile;
            if (tiles.TryGetValue(key, out tile))
            {
                return tile;
            }
            byte[] stored = Manager.Mode == AccessMode.ServerOnly ? null : Manager.Read(key);
            if (stored != null)
            {
                tile = Image.FromStream(new MemoryStream(stored));
            }
            else if (Manager.Mode != AccessMode.CacheOnly)
            {
                // The tile is drawn on the spot from the provider's colour and name, and is read
                // and made on the calling thread, unlike GMap.NET, which downloads tiles from the
                // provider's server in the background.
                tile = provider.MakeTile(x, y, level);
                if (Manager.Mode == AccessMode.ServerAndCache)
                {
                    var png = new MemoryStream();
                    tile.Save(png, ImageFormat.Png);
                    Manager.Store(key, png.ToArray());
                }
            }
            if (tile != null)
            {
                if (tiles.Count > 200)
                {
                    tiles.Clear();
                }
                tiles[key] = tile;
            }
            return tile;
        }

        /// <summary>The hit-test-visible markers, routes (near the line) and polygons (inside) at a point.</summary>
        List<object> Hits(Point at)
        {
            var hits = new List<object>();
            foreach (var overlay in Overlays)
            {
                foreach (var marker in overlay.Markers.Where(m => MarkersEnabled && m.IsVisible && m.IsHitTestVisible))
                {
                    Place(marker);
                    if (new Rectangle(marker.LocalPosition, marker.Size).Contains(at))
                    {
                        hits.Add(marker);
                    }
                }
                hits.AddRange(overlay.Routes.Where(r => RoutesEnabled && r.IsHitTestVisible && Near(ToLocal(r), at, r.Stroke.Width / 2 + 3)));
                hits.AddRange(overlay.Polygons.Where(p => PolygonsEnabled && p.IsHitTestVisible && Inside(ToLocal(p), at)));
            }
            return hits.Distinct().ToList();
        }

        static bool Near(Point[] points, Point at, double within)
        {
            for (int i = 1; i < points.Length; i++)
            {
                double dx = points[i].X - points[i - 1].X, dy = points[i].Y - points[i - 1].Y, length = dx * dx + dy * dy;
                double t = length == 0 ? 0 : Math.Max(0, Math.Min(1, ((at.X - points[i - 1].X) * dx + (at.Y - points[i - 1].Y) * dy) / length));
                double ex = points[i - 1].X + t * dx - at.X, ey = points[i - 1].Y + t * dy - at.Y;
                if (ex * ex + ey * ey <= within * within)
                {
                    return true;
                }
            }
            return false;
        }

        static bool Inside(Point[] points, Point at)
        {
            bool inside = false;
            for (int i = 0, j = points.Length - 1; i < points.Length; j = i++)
            {
                if ((points[i].Y > at.Y) != (points[j].Y > at.Y)
                    && at.X < (points[j].X - points[i].X) * (double)(at.Y - points[i].Y) / (points[j].Y - points[i].Y) + points[i].X)
                {
                    inside = !inside;
                }
            }
            return inside;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == DragButton && CanDragMap && !Hits(e.Location).OfType<GMapMarker>().Any())
            {
                dragFrom = e.Location;
                dragCentre = Centre;
            }
            base.OnMouseDown(e);
            Invalidate();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (dragFrom != null)
            {
                Position = MercatorProjection.FromPixel(dragCentre.X + dragFrom.Value.X - e.X, dragCentre.Y + dragFrom.Value.Y - e.Y, zoom);
            }
            else
            {
                var now = Hits(e.Location);
                foreach (var item in hovered.Where(h => !now.Contains(h)).ToList())
                {
                    hovered.Remove(item);
                    Hover(item, false);
                }
                foreach (var item in now.Where(h => hovered.Add(h)).ToList())
                {
                    Hover(item, true);
                }
            }
            base.OnMouseMove(e);
            Invalidate();
        }

        void Hover(object item, bool enter)
        {
            if (item is GMapMarker marker)
            {
                if (enter) OnMarkerEnter?.Invoke(marker); else OnMarkerLeave?.Invoke(marker);
            }
            else if (item is GMapRoute route)
            {
                if (enter) OnRouteEnter?.Invoke(route); else OnRouteLeave?.Invoke(route);
            }
            else if (item is GMapPolygon polygon)
            {
                if (enter) OnPolygonEnter?.Invoke(polygon); else OnPolygonLeave?.Invoke(polygon);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            dragFrom = null;
            base.OnMouseUp(e);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            foreach (var item in Hits(e.Location))
            {
                if (item is GMapMarker marker)
                {
                    OnMarkerClick?.Invoke(marker, e);
                }
                if (item is GMapPolygon polygon)
                {
                    OnPolygonClick?.Invoke(polygon, e);
                }
            }
            base.OnMouseClick(e);
        }

        /// <summary>One level in or out, the point under the mouse becoming the centre.</summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            Position = FromLocalToLatLng(e.X, e.Y);
            Zoom += Math.Sign(e.Delta);
            base.OnMouseWheel(e);
        }
    }
}

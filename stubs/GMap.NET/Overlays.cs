// Stand-in for GMap.NET, which no registry here serves: overlays and the markers, routes,
// polygons and tool tips drawn on them.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GMap.NET.ObjectModel;
using GMap.NET.WindowsForms.ToolTips;

namespace GMap.NET.WindowsForms
{
    public delegate void MarkerClick(GMapMarker item, MouseEventArgs e);
    public delegate void MarkerEnter(GMapMarker item);
    public delegate void MarkerLeave(GMapMarker item);
    public delegate void PolygonClick(GMapPolygon item, MouseEventArgs e);
    public delegate void PolygonEnter(GMapPolygon item);
    public delegate void PolygonLeave(GMapPolygon item);
    public delegate void RouteEnter(GMapRoute item);
    public delegate void RouteLeave(GMapRoute item);

    public enum MarkerTooltipMode { OnMouseOver, Always }

    public class GMapOverlay
    {
        internal readonly string Id;
        /// <summary>The map it was added to, redrawn when the overlay's items change.</summary>
        internal GMapControl Control;

        public GMapOverlay() : this(null)
        {
        }

        public GMapOverlay(string id)
        {
            Id = id;
            Markers.CollectionChanged += (s, e) => Control?.Invalidate();
            Routes.CollectionChanged += (s, e) => Control?.Invalidate();
            Polygons.CollectionChanged += (s, e) => Control?.Invalidate();
        }

        public ObservableCollectionThreadSafe<GMapMarker> Markers { get; } = new ObservableCollectionThreadSafe<GMapMarker>();
        public ObservableCollectionThreadSafe<GMapRoute> Routes { get; } = new ObservableCollectionThreadSafe<GMapRoute>();
        public ObservableCollectionThreadSafe<GMapPolygon> Polygons { get; } = new ObservableCollectionThreadSafe<GMapPolygon>();

        public void Clear()
        {
            Markers.Clear();
            Routes.Clear();
            Polygons.Clear();
        }
    }

    /// <summary>
    /// A point on the map. It covers Size on screen, its top-left (LocalPosition) lying Offset
    /// from the point; a subclass draws itself there in OnRender.
    /// </summary>
    public abstract class GMapMarker
    {
        protected GMapMarker(PointLatLng position)
        {
            Position = position;
            ToolTip = new GMapToolTip(this);
        }

        public PointLatLng Position { get; set; }
        public string ToolTipText { get; set; }
        public MarkerTooltipMode ToolTipMode { get; set; }
        public GMapToolTip ToolTip { get; set; }
        public bool IsHitTestVisible { get; set; } = true;
        public bool IsVisible { get; set; } = true;
        public object Tag { get; set; }
        public Point LocalPosition { get; internal set; }
        public Size Size { get; set; }
        public Point Offset { get; set; }

        public virtual void OnRender(Graphics g)
        {
        }
    }

    /// <summary>What routes and polygons share: their own copy of the points, a name and a pen.</summary>
    public abstract class GMapShape
    {
        protected GMapShape(IEnumerable<PointLatLng> points, string name)
        {
            Points = new List<PointLatLng>(points);
            Name = name;
        }

        public List<PointLatLng> Points { get; }
        public string Name { get; set; }
        public Pen Stroke { get; set; } = new Pen(Color.MidnightBlue, 3);
        public bool IsHitTestVisible { get; set; }
        /// <summary>Great-circle kilometres along the points.</summary>
        public double Distance => MapRoute.Kilometres(Points);
    }

    public class GMapRoute : GMapShape
    {
        public GMapRoute(IEnumerable<PointLatLng> points, string name) : base(points, name)
        {
        }
    }

    public class GMapPolygon : GMapShape
    {
        public GMapPolygon(List<PointLatLng> points, string name) : base(points, name)
        {
        }
    }
}

namespace GMap.NET.WindowsForms.Markers
{
    public enum GMarkerGoogleType { arrow, blue, blue_small, green, green_big_go, green_small, pink_pushpin, red, red_big_stop, red_pushpin, yellow_big_pause }

    /// <summary>A plain pin, coloured and sized after its type's name, its tip on the point.</summary>
    public class GMarkerGoogle : GMapMarker
    {
        readonly Color color;

        public GMarkerGoogle(PointLatLng position, GMarkerGoogleType type) : base(position)
        {
            string name = type.ToString(), colour = name.Split('_')[0];
            color = colour == "arrow" ? Color.Black : Color.FromName(char.ToUpper(colour[0]) + colour.Substring(1));
            Size = name.Contains("small") ? new Size(12, 20) : name.Contains("big") ? new Size(28, 46) : new Size(20, 34);
            Offset = new Point(-Size.Width / 2, -Size.Height);
        }

        public override void OnRender(Graphics g)
        {
            // Drawn here as a filled circle on a triangle, unlike GMap.NET, which draws the
            // bundled Google marker image for the type.
            int x = LocalPosition.X, y = LocalPosition.Y, w = Size.Width;
            using (var brush = new SolidBrush(color))
            {
                g.FillPolygon(brush, new[] { new Point(x, y + w / 2), new Point(x + w / 2, y + Size.Height), new Point(x + w, y + w / 2) });
                g.FillEllipse(brush, x, y, w, w);
                g.DrawEllipse(Pens.Black, x, y, w, w);
            }
        }
    }
}

namespace GMap.NET.WindowsForms.ToolTips
{
    /// <summary>Draws its marker's ToolTipText in a box to the marker's right.</summary>
    public class GMapToolTip
    {
        readonly GMapMarker marker;

        public GMapToolTip(GMapMarker marker)
        {
            this.marker = marker;
        }

        internal void Draw(Graphics g)
        {
            var at = new PointF(marker.LocalPosition.X + marker.Size.Width, marker.LocalPosition.Y);
            var box = new RectangleF(at, g.MeasureString(marker.ToolTipText, SystemFonts.DefaultFont));
            g.FillRectangle(Brushes.White, box);
            g.DrawRectangle(Pens.Black, box.X, box.Y, box.Width, box.Height);
            g.DrawString(marker.ToolTipText, SystemFonts.DefaultFont, Brushes.Black, at);
        }
    }
}

// Stand-in for GMap.NET, which no registry here serves: map providers that draw their own tiles,
// a geocoder that looks places up in a small table, and a router that draws a straight line.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;

namespace GMap.NET.MapProviders
{
    /// <summary>Web Mercator with 256-pixel tiles.</summary>
    public class MercatorProjection
    {
        public GPoint FromLatLngToPixel(double lat, double lng, int zoom)
        {
            var pixel = ToPixel(new PointLatLng(lat, lng), zoom);
            return new GPoint((long)pixel.X, (long)pixel.Y);
        }

        public GPoint FromPixelToTileXY(GPoint pixel)
        {
            return new GPoint(pixel.X / 256, pixel.Y / 256);
        }

        internal static (double X, double Y) ToPixel(PointLatLng point, double zoom)
        {
            double size = 256 * Math.Pow(2, zoom);
            double sin = Math.Sin(Math.Max(-85.05112878, Math.Min(85.05112878, point.Lat)) * Math.PI / 180);
            return ((point.Lng + 180) / 360 * size, (0.5 - Math.Log((1 + sin) / (1 - sin)) / (4 * Math.PI)) * size);
        }

        internal static PointLatLng FromPixel(double x, double y, double zoom)
        {
            double size = 256 * Math.Pow(2, zoom);
            return new PointLatLng(Math.Atan(Math.Sinh(Math.PI * (1 - 2 * y / size))) * 180 / Math.PI, x / size * 360 - 180);
        }
    }

    public interface RoutingProvider
    {
        MapRoute GetRoute(PointLatLng start, PointLatLng end, bool avoidHighways, bool walkingMode, int zoom);
    }

    /// <summary>Makes its tiles here: its own fill colour, a border, its name and x/y/zoom.</summary>
    public class GMapProvider
    {
        internal readonly string Name;
        readonly Color fill;

        internal GMapProvider(string name, Color fill)
        {
            Name = name;
            this.fill = fill;
        }

        public MercatorProjection Projection { get; } = new MercatorProjection();

        internal Bitmap MakeTile(long x, long y, int zoom)
        {
            var tile = new Bitmap(256, 256);
            using (var g = Graphics.FromImage(tile))
            {
                g.Clear(fill);
                g.DrawRectangle(Pens.Gray, 0, 0, 255, 255);
                g.DrawString(Name + "\n" + x + "/" + y + "/" + zoom, SystemFonts.DefaultFont, Brushes.Black, 8, 8);
            }
            return tile;
        }
    }

    public class GoogleMapProvider : GMapProvider, RoutingProvider
    {
        static readonly Dictionary<string, PointLatLng> Places = new Dictionary<string, PointLatLng>
        {
            { "武汉", new PointLatLng(30.5928, 114.3055) },
            { "北京", new PointLatLng(39.9042, 116.4074) },
            { "上海", new PointLatLng(31.2304, 121.4737) },
            { "广州", new PointLatLng(23.1291, 113.2644) },
            { "成都", new PointLatLng(30.5728, 104.0668) },
            { "西安", new PointLatLng(34.3416, 108.9398) },
        };

        internal GoogleMapProvider() : base("GoogleMap", Color.LightYellow)
        {
        }

        public PointLatLng? GetPoint(string keywords, out GeoCoderStatusCode status)
        {
            PointLatLng point;
            // Only an exact match of one of the six names in Places is found here, with no call to
            // Google's geocoding service as GMap.NET makes.
            bool found = Places.TryGetValue(keywords, out point);
            status = found ? GeoCoderStatusCode.G_GEO_SUCCESS : GeoCoderStatusCode.G_GEO_UNKNOWN_ADDRESS;
            return found ? point : (PointLatLng?)null;
        }

        /// <summary>The nearest place in the table.</summary>
        public Placemark GetPlacemark(PointLatLng location, out GeoCoderStatusCode status)
        {
            // The status is success even far from every place, unlike GMap.NET, which asks the
            // reverse geocoding service.
            status = GeoCoderStatusCode.G_GEO_SUCCESS;
            return new Placemark(Places.OrderBy(p => MapRoute.Kilometres(new List<PointLatLng> { location, p.Value })).First().Key);
        }

        /// <summary>No road data here: the route runs straight from start to end, named after its length.</summary>
        public MapRoute GetRoute(PointLatLng start, PointLatLng end, bool avoidHighways, bool walkingMode, int zoom)
        {
            var points = new List<PointLatLng>();
            for (int i = 0; i <= 10; i++)
            {
                points.Add(new PointLatLng(start.Lat + (end.Lat - start.Lat) * i / 10, start.Lng + (end.Lng - start.Lng) * i / 10));
            }
            return new MapRoute(points, string.Format(CultureInfo.InvariantCulture, "{0:0.00} km", MapRoute.Kilometres(points)));
        }
    }

    public static class GMapProviders
    {
        public static readonly GoogleMapProvider GoogleMap = new GoogleMapProvider();
        /// <summary>
        /// This and the next three are plain GMapProvider objects here, not RoutingProvider, unlike
        /// GMap.NET, where the Google satellite and terrain providers can geocode and route too.
        /// </summary>
        public static readonly GMapProvider GoogleSatelliteMap = new GMapProvider("GoogleSatelliteMap", Color.DarkSeaGreen);
        public static readonly GMapProvider GoogleTerrainMap = new GMapProvider("GoogleTerrainMap", Color.Tan);
        public static readonly GMapProvider OpenCycleMap = new GMapProvider("OpenCycleMap", Color.PaleGreen);
        public static readonly GMapProvider ArcGIS_Imagery_World_2D_Map = new GMapProvider("ArcGIS_Imagery_World_2D_Map", Color.LightSteelBlue);
    }
}

// Stand-in for GMap.NET, which no registry here serves: the core types that Map_text calls, and
// the tile cache behind GMapControl.Manager.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;

namespace GMap.NET
{
    public struct PointLatLng
    {
        public PointLatLng(double lat, double lng)
        {
            Lat = lat;
            Lng = lng;
        }

        /// <summary>
        /// Read-only here, unlike GMap.NET's PointLatLng, whose Lat and Lng can be set and which
        /// also offers IsEmpty.
        /// </summary>
        public double Lat { get; }
        public double Lng { get; }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{{Lat={0}, Lng={1}}}", Lat, Lng);
        }
    }

    public struct GPoint
    {
        public GPoint(long x, long y)
        {
            X = x;
            Y = y;
        }

        public long X { get; }
        public long Y { get; }

        public override string ToString()
        {
            return "{X=" + X + ",Y=" + Y + "}";
        }
    }

    public enum AccessMode { ServerAndCache, CacheOnly, ServerOnly }

    public enum GeoCoderStatusCode { G_GEO_SUCCESS, G_GEO_UNKNOWN_ADDRESS }

    public enum MouseWheelZoomType { MousePositionAndCenter }

    public delegate void PositionChanged(PointLatLng point);
    public delegate void MapZoomChanged();
    public delegate void TileCacheStart();
    public delegate void TileCacheProgress(int left);
    public delegate void TileCacheComplete();

    public class Placemark
    {
        internal Placemark(string address)
        {
            Address = address;
        }

        public string Address { get; }
    }

    public class MapRoute
    {
        internal MapRoute(List<PointLatLng> points, string name)
        {
            Points = points;
            Name = name;
        }

        public List<PointLatLng> Points { get; }
        public string Name { get; }
        public double Distance => Kilometres(Points);

        /// <summary>Great-circle kilometres along the points.</summary>
        internal static double Kilometres(List<PointLatLng> points)
        {
            double km = 0;
            for (int i = 1; i < points.Count; i++)
            {
                double lat1 = points[i - 1].Lat * Math.PI / 180, lat2 = points[i].Lat * Math.PI / 180;
                double dLng = (points[i].Lng - points[i - 1].Lng) * Math.PI / 180;
                double h = Math.Pow(Math.Sin((lat2 - lat1) / 2), 2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Pow(Math.Sin(dLng / 2), 2);
                km += 2 * 6371.0 * Math.Asin(Math.Sqrt(h));
            }
            return km;
        }
    }

    /// <summary>
    /// Tiles stored in one file, Data.gmdb, under the control's CacheLocation: records of key,
    /// length and PNG bytes. A background writer stores them and reports start, progress (tiles
    /// left) and completion.
    /// </summary>
    public class CacheManager
    {
        /// <summary>
        /// Tiles go into one flat file of key, length and byte records here, unlike GMap.NET, whose
        /// default cache keeps them in an SQLite database.
        /// </summary>
        readonly object sync = new object();
        readonly Queue<KeyValuePair<string, byte[]>> queue = new Queue<KeyValuePair<string, byte[]>>();
        Dictionary<string, long> index;
        string location;
        Thread writer;

        public AccessMode Mode { get; set; }

        public event TileCacheStart OnTileCacheStart;
        public event TileCacheProgress OnTileCacheProgress;
        public event TileCacheComplete OnTileCacheComplete;

        internal string Location
        {
            get { return location; }
            set { lock (sync) { location = value; index = null; } }
        }

        string FilePath => Path.Combine(location, "Data.gmdb");

        /// <summary>Offsets of each stored tile's length field, read from the file once. Call under sync.</summary>
        Dictionary<string, long> Index()
        {
            if (index != null)
            {
                return index;
            }
            index = new Dictionary<string, long>();
            if (File.Exists(FilePath))
            {
                using (var reader = new BinaryReader(File.OpenRead(FilePath)))
                {
                    while (reader.BaseStream.Position < reader.BaseStream.Length)
                    {
                        string key = reader.ReadString();
                        index[key] = reader.BaseStream.Position;
                        reader.BaseStream.Seek(reader.ReadInt32(), SeekOrigin.Current);
                    }
                }
            }
            return index;
        }

        internal byte[] Read(string key)
        {
            lock (sync)
            {
                long offset;
                if (!Index().TryGetValue(key, out offset))
                {
                    return null;
                }
                using (var reader = new BinaryReader(File.OpenRead(FilePath)))
                {
                    reader.BaseStream.Position = offset;
                    return reader.ReadBytes(reader.ReadInt32());
                }
            }
        }

        internal void Store(string key, byte[] png)
        {
            lock (sync)
            {
                queue.Enqueue(new KeyValuePair<string, byte[]>(key, png));
                if (writer == null)
                {
                    writer = new Thread(Write) { IsBackground = true };
                    writer.Start();
                }
                Monitor.Pulse(sync);
            }
        }

        void Write()
        {
            while (true)
            {
                lock (sync)
                {
                    while (queue.Count == 0)
                    {
                        Monitor.Wait(sync);
                    }
                }
                Report(() => OnTileCacheStart?.Invoke());
                while (true)
                {
                    int left;
                    lock (sync)
                    {
                        if (queue.Count == 0)
                        {
                            break;
                        }
                        var tile = queue.Dequeue();
                        left = queue.Count;
                        if (!Index().ContainsKey(tile.Key))
                        {
                            Directory.CreateDirectory(location);
                            using (var w = new BinaryWriter(new FileStream(FilePath, FileMode.Append)))
                            {
                                w.Write(tile.Key);
                                index[tile.Key] = w.BaseStream.Position;
                                w.Write(tile.Value.Length);
                                w.Write(tile.Value);
                            }
                        }
                    }
                    Report(() => OnTileCacheProgress?.Invoke(left));
                }
                Report(() => OnTileCacheComplete?.Invoke());
            }
        }

        /// <summary>The window that listens may be closing while the writer reports; the writer goes on.</summary>
        static void Report(Action report)
        {
            try
            {
                report();
            }
            catch (Exception)
            {
            }
        }
    }
}

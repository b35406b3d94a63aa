/*
 * Shows a GMap.NET map in a Windows Forms window and lets the user drop markers, build routes,
 * polygons and measured lines, import KML shapes and export coordinates to text files. A
 * double-click records a location in pickPoint. Context-menu items then read pickPoint to set a
 * route start or end, or to append it to the shared points list. The buttons consume that list:
 * one builds a polygon and reports its area, another draws a measured line and reports its length,
 * and each empties the list afterwards. The KML importer also writes into and clears the same
 * list, so it discards any points still waiting there. Tile-cache events arrive from GMap.NET's
 * cache thread and are marshalled onto the UI thread with Invoke before they touch the status text
 * boxes.
 */
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.NET.WindowsForms;
using GMap.NET.WindowsForms.Markers;
using GMap.NET.WindowsForms.ToolTips;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Map_text.CustomMarkers;
using System.Drawing;
using System.Drawing.Drawing2D;
using GMap.NET.ObjectModel;


namespace Map__text
{
    /// <summary>
    /// Holds the map control, four overlays and the selection state that the mouse-hover handlers
    /// set and the menu and button handlers read. Selection fields are set on enter events and,
    /// except for markers, cleared on leave events.
    /// </summary>
    public class Form1 : Form
    {
        #region UI ：界面布局，鼠标点击响应；

        private GMapControl MainMap;
        private TextBox textBoxCacheSize; //缓存地图瓦片数量
        private TextBox textBoxCacheStatus; 
        private TextBox textBoxLatCurrent; //当前显示的地图的经纬度
        private TextBox textBoxLngCurrent;
        private TrackBar trackBar1; //控制地图的放缩
        private Label label1;
        private TextBox textBoxLat; //添加导航
        private TextBox textBoxLng;
        private Button button1;
        private TextBox textBoxMarkerCount;
        private TextBox textBoxrouteCount;
        private Button button2;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem 标记导航起始ToolStripMenuItem;
        private ToolStripMenuItem 标记导航终点ToolStripMenuItem;
        private ToolStripMenuItem 截图ToolStripMenuItem;
        private TextBox textBox1;
        private Label label2;
        private Label 地图缓存量;
        private Label label5;
        private Label label6;
        private Label 当前路线数;
        private Button 添加多边形;
        private ComboBox comboBox1;
        private Label label7;
        private Label 最初地图中心;
        private ToolStripMenuItem 将当前标记作为多边形点ToolStripMenuItem;
        private Button button9;
        private ToolStripMenuItem 将当前标记作为测距起点ToolStripMenuItem;
        private Button button10;
        private ToolStripMenuItem 地图类型选择ToolStripMenuItem;
        private ToolStripMenuItem googeMapToolStripMenuItem;
        private ToolStripMenuItem openStreetMapToolStripMenuItem;
        private ToolStripMenuItem googleTerrainMapToolStripMenuItem;
        private ToolStripMenuItem arcGISImageryMapToolStripMenuItem;
        private ToolStripMenuItem googleSatelliteMapToolStripMenuItem;
        private ToolStripMenuItem 地图加载模式ToolStripMenuItem;
        private ToolStripMenuItem 网络与缓存ToolStripMenuItem;
        private ToolStripMenuItem 仅缓存ToolStripMenuItem;
        private ToolStripMenuItem 仅网络ToolStripMenuItem;
        private SaveFileDialog saveFileDialog1;
        private ToolStripMenuItem 导出数据ToolStripMenuItem;
        private ToolStripMenuItem 导出所有标记点坐标ToolStripMenuItem;
        private ToolStripMenuItem 导出所有多边形ToolStripMenuItem;
        private ToolStripMenuItem 导出所有测距直线ToolStripMenuItem;
        private Button button3;
        private ToolStripMenuItem 导出当前多边形ToolStripMenuItem;
        private ToolStripMenuItem 导出当前点ToolStripMenuItem;
        private ToolStripMenuItem 删除ToolStripMenuItem;
        private ToolStripMenuItem 属性ToolStripMenuItem;
        private IContainer components = null;
        /// <summary>
        /// Pins placed by the context-menu items go here. They are not hit-testable, so they never
        /// raise enter or click events and cannot be chosen for deletion. The clear-markers option
        /// empties this overlay.
        /// </summary>
        private readonly GMapOverlay top = new GMapOverlay();
        /// <summary>
        /// Main marker layer. Its CollectionChanged handler keeps textBoxMarkerCount equal to
        /// Markers.Count, so every marker added here, including currentMarker once shown, changes
        /// the displayed count.
        /// </summary>
        internal readonly GMapOverlay objects = new GMapOverlay("objects");
        /// <summary>
        /// Routes from the navigation button, the measuring button and KML import. Its
        /// CollectionChanged handler keeps textBoxrouteCount in step.
        /// </summary>
        internal readonly GMapOverlay routes = new GMapOverlay("routes");
        /// <summary>
        /// Holds polygons imported from KML. Polygons made with the button go into polyOverlay
        /// instead, so deleting and clearing touch both overlays.
        /// </summary>
        internal readonly GMapOverlay polygons = new GMapOverlay("polygons");
        private readonly Random rnd = new Random();
        /// <summary>
        /// Set when the pointer enters a GMapMarkerRect and not reset on leave. MouseMove drags
        /// whichever rect marker was entered last while the left button is held.
        /// </summary>
        private GMapMarkerRect CurrentRectMarker = null;
        string mobileGpsLog = string.Empty;
        /// <summary>
        /// Arrow marker that follows left clicks. It is created in the constructor but only joins
        /// objects on the first mouse click, in MainMap_MouseShow.
        /// </summary>
        GMarkerGoogle currentMarker;
        /// <summary>
        /// True between a left MouseDown and the next left MouseUp. MouseMove drags markers only
        /// while it is set.
        /// </summary>
        bool isMouseDown = false;
        private GMapPolygon polygon = null;
        /// <summary>
        /// Polygon under the pointer, set on enter and nulled on leave. Export-current-polygon,
        /// delete and properties all read it.
        /// </summary>
        private GMapPolygon currentPolygon=null;
        /// <summary>
        /// Route under the pointer, set on enter and nulled on leave. Delete and properties read
        /// it.
        /// </summary>
        private GMapRoute currentRoute = null;
        /// <summary>
        /// Route endpoints copied from pickPoint by the two context-menu items. Until an item is
        /// used, the value is the default PointLatLng, which is latitude 0 and longitude 0.
        /// </summary>
        private PointLatLng start;
        private PointLatLng end;
        /// <summary>
        /// Location of the most recent double-click and the only point the context-menu items read.
        /// It must be set by double-clicking before right-clicking, or the items use the default of
        /// latitude 0, longitude 0.
        /// </summary>
        private PointLatLng pickPoint;
        /// <summary>
        /// Every double-clicked location in order, used only by the export-all-markers item. None
        /// of the clear options empty it, so the export still lists points whose markers were
        /// cleared.
        /// </summary>
        private List<PointLatLng> MarkerPoints=new List<PointLatLng>();
        /// <summary>
        /// Last marker the pointer entered, of any kind. It is not cleared on leave, so delete and
        /// export-current-point act on it even after the pointer moves away.
        /// </summary>
        private GMapMarker currentmapmarker;
        private GMapMarker currentFlight;
        private PointLatLng lastPosition;
        private int lastZoom;

        private bool UserAcceptedLicenseOnce = false;
        private BackgroundWorker flightWorker = new BackgroundWorker();
        private bool firstLoadFlight = true;

        #region UI

        /// <summary>
        /// Standard Windows Forms disposal. components owns the context menu, so disposing it
        /// releases that menu along with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout and wires the event handlers for the menu items, buttons, track bar,
        /// combo box and polygon click. The zoom limits set here are replaced by the constructor,
        /// which runs after this method.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.MainMap = new GMap.NET.WindowsForms.GMapControl();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.标记导航起始ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.标记导航终点ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.将当前标记作为多边形点ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.将当前标记作为测距起点ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.地图类型选择ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.googeMapToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openStreetMapToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.googleTerrainMapToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.arcGISImageryMapToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.googleSatelliteMapToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.地图加载模式ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.网络与缓存ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.仅缓存ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.仅网络ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.截图ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.导出数据ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.导出所有标记点坐标ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.导出所有多边形ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.导出所有测距直线ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.导出当前多边形ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.导出当前点ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.删除ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.属性ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.textBoxCacheSize = new System.Windows.Forms.TextBox();
            this.textBoxCacheStatus = new System.Windows.Forms.TextBox();
            this.textBoxLatCurrent = new System.Windows.Forms.TextBox();
            this.textBoxLngCurrent = new System.Windows.Forms.TextBox();
            this.trackBar1 = new System.Windows.Forms.TrackBar();
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxLat = new System.Windows.Forms.TextBox();
            this.textBoxLng = new System.Windows.Forms.TextBox();
            this.button1 = new System.Windows.Forms.Button();
            this.textBoxMarkerCount = new System.Windows.Forms.TextBox();
            this.textBoxrouteCount = new System.Windows.Forms.TextBox();
            this.button2 = new System.Windows.Forms.Button();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.地图缓存量 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.当前路线数 = new System.Windows.Forms.Label();
            this.添加多边形 = new System.Windows.Forms.Button();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.label7 = new System.Windows.Forms.Label();
            this.最初地图中心 = new System.Windows.Forms.Label();
            this.button9 = new System.Windows.Forms.Button();
            this.button10 = new System.Windows.Forms.Button();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.button3 = new System.Windows.Forms.Button();
            this.contextMenuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).BeginInit();
            this.SuspendLayout();
            // 
            // MainMap
            // 
            this.MainMap.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.MainMap.AutoSize = true;
            this.MainMap.Bearing = 0F;
            this.MainMap.CanDragMap = true;
            this.MainMap.ContextMenuStrip = this.contextMenuStrip1;
            this.MainMap.EmptyTileColor = System.Drawing.Color.Navy;
            this.MainMap.GrayScaleMode = false;
            this.MainMap.LevelsKeepInMemmory = 5;
            this.MainMap.Location = new System.Drawing.Point(124, 49);
            this.MainMap.MarkersEnabled = true;
            this.MainMap.MaxZoom = 2;
            this.MainMap.MinZoom = 2;
            this.MainMap.MouseWheelZoomType = GMap.NET.MouseWheelZoomType.MousePositionAndCenter;
            this.MainMap.Name = "MainMap";
            this.MainMap.NegativeMode = false;
            this.MainMap.PolygonsEnabled = true;
            this.MainMap.RetryLoadTile = 0;
            this.MainMap.RoutesEnabled = true;
            this.MainMap.SelectedAreaFillColor = System.Drawing.Color.FromArgb(((int)(((byte)(33)))), ((int)(((byte)(65)))), ((int)(((byte)(105)))), ((int)(((byte)(225)))));
            this.MainMap.ShowTileGridLines = false;
            this.MainMap.Size = new System.Drawing.Size(847, 568);
            this.MainMap.TabIndex = 0;
            this.MainMap.Zoom = 0D;
            this.MainMap.OnPolygonClick += new GMap.NET.WindowsForms.PolygonClick(this.MainMap_OnPolygonClick);
            this.MainMap.Load += new System.EventHandler(this.MainMap_Load);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.标记导航起始ToolStripMenuItem,
            this.标记导航终点ToolStripMenuItem,
            this.将当前标记作为多边形点ToolStripMenuItem,
            this.将当前标记作为测距起点ToolStripMenuItem,
            this.地图类型选择ToolStripMenuItem,
            this.地图加载模式ToolStripMenuItem,
            this.截图ToolStripMenuItem,
            this.导出数据ToolStripMenuItem,
            this.删除ToolStripMenuItem,
            this.属性ToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(203, 246);
            this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
            // 
            // 标记导航起始ToolStripMenuItem
            // 
            this.标记导航起始ToolStripMenuItem.Name = "标记导航起始ToolStripMenuItem";
            this.标记导航起始ToolStripMenuItem.Size = new System.Drawing.Size(202, 22);
            this.标记导航起始ToolStripMenuItem.Text = "将当前标记作为导航起始";
            this.标记导航起始ToolStripMenuItem.Click += new System.EventHandler(this.标记导航起始ToolStripMenuItem_Click);
            // 
            // 标记导航终点ToolStripMenuItem
            // 
            this.标记导航终点ToolStripMenuItem.Name = "标记导航终点ToolStripMenuItem";
            this.标记导航终点ToolStripMenuItem.Size = new System.Drawing.Size(202, 22);
            this.标记导航终点ToolStripMenuItem.Text = "将当前标记作为导航终点";
            this.标记导航终点ToolStripMenuItem.Click += new System.EventHandler(this.标记导航终点ToolStripMenuItem_Click);
            // 
            // 将当前标记作为多边形点ToolStripMenuItem
            // 
            this.将当前标记作为多边形点ToolStripMenuItem.Name = "将当前标记作为多边形点ToolStripMenuItem";
            this.将当前标记作为多边形点ToolStripMenuItem.Size = new System.Drawing.Size(202, 22);
            this.将当前标记作为多边形点ToolStripMenuItem.Text = "将当前标记作为多边形点";
            this.将当前标记作为多边形点ToolStripMenuItem.Click += new System.EventHandler(this.将当前标记作为多边形点ToolStripMenuItem_Click);
            // 
            // 将当前标记作为测距起点ToolStripMenuItem
            // 
            this.将当前标记作为测距起点ToolStripMenuItem.Name = "将当前标记作为测距起点ToolStripMenuItem";
            this.将当前标记作为测距起点ToolStripMenuItem.Size = new System.Drawing.Size(202, 22);
            this.将当前标记作为测距起点ToolStripMenuItem.Text = "将当前标记作为测距点";
            this.将当前标记作为测距起点ToolStripMenuItem.Click += new System.EventHandler(this.将当前标记作为测距起点ToolStripMenuItem_Click);
            // 
            // 地图类型选择ToolStripMenuItem
            // 
            this.地图类型选择ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.googeMapToolStripMenuItem,
            this.openStreetMapToolStripMenuItem,
            this.googleTerrainMapToolStripMenuItem,
            this.arcGISImageryMapToolStripMenuItem,
            this.googleSatelliteMapToolStripMenuItem});
            this.地图类型选择ToolStripMenuItem.Name = "地图类型选择ToolStripMenuItem";
            this.地图类型选择ToolStripMenuItem.Size = new System.Drawing.Size(202, 22);
            this.地图类型选择ToolStripMenuItem.Text = "地图类型选择";
            // 
            // googeMapToolStripMenuItem
            // 
            this.googeMapToolStripMenuItem.Name = "googeMapToolStripMenuItem";
            this.googeMapToolStripMenuItem.Size = new System.Drawing.Size(178, 22);
            this.googeMapToolStripMenuItem.Text = "GoogeMap";
            this.googeMapToolStripMenuItem.Click += new System.EventHandler(this.googeMapToolStripMenuItem_Click);
            // 
            // openStreetMapToolStripMenuItem
            // 
            this.openStreetMapToolStripMenuItem.Name = "openStreetMapToolStripMenuItem";
            this.openStreetMapToolStripMenuItem.Size = new System.Drawing.Size(178, 22);
            this.openStreetMapToolStripMenuItem.Text = "OpenStreetMap";
            this.openStreetMapToolStripMenuItem.Click += new System.EventHandler(this.openStreetMapToolStripMenuItem_Click);
            // 
            // googleTerrainMapToolStripMenuItem
            // 
            this.googleTerrainMapToolStripMenuItem.Name = "googleTerrainMapToolStripMenuItem";
            this.googleTerrainMapToolStripMenuItem.Size = new System.Drawing.Size(178, 22);
            this.googleTerrainMapToolStripMenuItem.Text = "GoogleTerrainMap";
            this.googleTerrainMapToolStripMenuItem.Click += new System.EventHandler(this.googleTerrainMapToolStripMenuItem_Click);
            // 
            // arcGISImageryMapToolStripMenuItem
            // 
            this.arcGISImageryMapToolStripMenuItem.Name = "arcGISImageryMapToolStripMenuItem";
            this.arcGISImageryMapToolStripMenuItem.Size = new System.Drawing.Size(178, 22);
            this.arcGISImageryMapToolStripMenuItem.Text = "ArcGIS_Imagery_Map";
            this.arcGISImageryMapToolStripMenuItem.Click += new System.EventHandler(this.arcGISImageryMapToolStripMenuItem_Click);
            // 
            // googleSatelliteMapToolStripMenuItem
            // 
            this.googleSatelliteMapToolStripMenuItem.Name = "googleSatelliteMapToolStripMenuItem";
            this.googleSatelliteMapToolStripMenuItem.Size = new System.Drawing.Size(178, 22);
            this.googleSatelliteMapToolStripMenuItem.Text = "GoogleSatelliteMap";
            this.googleSatelliteMapToolStripMenuItem.Click += new System.EventHandler(this.googleSatelliteMapToolStripMenuItem_Click);
            // 
            // 地图加载模式ToolStripMenuItem
            // 
            this.地图加载模式ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.网络与缓存ToolStripMenuItem,
            this.仅缓存ToolStripMenuItem,
            this.仅网络ToolStripMenuItem});
            this.地图加载模式ToolStripMenuItem.Name = "地图加载模式ToolStripMenuItem";
            this.地图加载模式ToolStripMenuItem.Size = new System.Drawing.Size(202, 22);
            this.地图加载模式ToolStripMenuItem.Text = "地图加载模式";
            // 
            // 网络与缓存ToolStripMenuItem
            // 
            this.网络与缓存ToolStripMenuItem.Name = "网络与缓存ToolStripMenuItem";
            this.网络与缓存ToolStripMenuItem.Size = new System.Drawing.Size(130, 22);
            this.网络与缓存ToolStripMenuItem.Text = "网络与缓存";
            this.网络与缓存ToolStripMenuItem.Click += new System.EventHandler(this.网络与缓存ToolStripMenuItem_Click);
            // 
            // 仅缓存ToolStripMenuItem
            // 
            this.仅缓存ToolStripMenuItem.Name = "仅缓存ToolStripMenuItem";
            this.仅缓存ToolStripMenuItem.Size = new System.Drawing.Size(130, 22);
            this.仅缓存ToolStripMenuItem.Text = "仅缓存";
            this.仅缓存ToolStripMenuItem.Click += new System.EventHandler(this.仅缓存ToolStripMenuItem_Click);
            // 
            // 仅网络ToolStripMenuItem
            // 
            this.仅网络ToolStripMenuItem.Name = "仅网络ToolStripMenuItem";
            this.仅网络ToolStripMenuItem.Size = new System.Drawing.Size(130, 22);
            this.仅网络ToolStripMenuItem.Text = "仅网络";
            this.仅网络ToolStripMenuItem.Click += new System.EventHandler(this.仅网络ToolStripMenuItem_Click);
            // 
            // 截图ToolStripMenuItem
            // 
            this.截图ToolStripMenuItem.Name = "截图ToolStripMenuItem";
            this.截图ToolStripMenuItem.Size = new System.Drawing.Size(202, 22);
            this.截图ToolStripMenuItem.Text = "截图";
            this.截图ToolStripMenuItem.Click += new System.EventHandler(this.截图ToolStripMenuItem_Click);
            // 
            // 导出数据ToolStripMenuItem
            // 
            this.导出数据ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.导出所有标记点坐标ToolStripMenuItem,
            this.导出所有多边形ToolStripMenuItem,
            this.导出所有测距直线ToolStripMenuItem,
            this.导出当前多边形ToolStripMenuItem,
            this.导出当前点ToolStripMenuItem});
            this.导出数据ToolStripMenuItem.Name = "导出数据ToolStripMenuItem";
            this.导出数据ToolStripMenuItem.Size = new System.Drawing.Size(202, 22);
            this.导出数据ToolStripMenuItem.Text = "导出数据";
            // 
            // 导出所有标记点坐标ToolStripMenuItem
            // 
            this.导出所有标记点坐标ToolStripMenuItem.Name = "导出所有标记点坐标ToolStripMenuItem";
            this.导出所有标记点坐标ToolStripMenuItem.Size = new System.Drawing.Size(178, 22);
            this.导出所有标记点坐标ToolStripMenuItem.Text = "导出所有标记点坐标";
            this.导出所有标记点坐标ToolStripMenuItem.Click += new System.EventHandler(this.导出所有标记点坐标ToolStripMenuItem_Click);
            // 
            // 导出所有多边形ToolStripMenuItem
            // 
            this.导出所有多边形ToolStripMenuItem.Name = "导出所有多边形ToolStripMenuItem";
            this.导出所有多边形ToolStripMenuItem.Size = new System.Drawing.Size(178, 22);
            this.导出所有多边形ToolStripMenuItem.Text = "导出所有多边形";
            this.导出所有多边形ToolStripMenuItem.Click += new System.EventHandler(this.导出所有多边形ToolStripMenuItem_Click);
            // 
            // 导出所有测距直线ToolStripMenuItem
            // 
            this.导出所有测距直线ToolStripMenuItem.Name = "导出所有测距直线ToolStripMenuItem";
            this.导出所有测距直线ToolStripMenuItem.Size = new System.Drawing.Size(178, 22);
            this.导出所有测距直线ToolStripMenuItem.Text = "导出所有测距直线";
            this.导出所有测距直线ToolStripMenuItem.Click += new System.EventHandler(this.导出所有测距直线ToolStripMenuItem_Click);
            // 
            // 导出当前多边形ToolStripMenuItem
            // 
            this.导出当前多边形ToolStripMenuItem.Name = "导出当前多边形ToolStripMenuItem";
            this.导出当前多边形ToolStripMenuItem.Size = new System.Drawing.Size(178, 22);
            this.导出当前多边形ToolStripMenuItem.Text = "导出当前多边形";
            this.导出当前多边形ToolStripMenuItem.Click += new System.EventHandler(this.导出当前多边形ToolStripMenuItem_Click);
            // 
            // 导出当前点ToolStripMenuItem
            // 
            this.导出当前点ToolStripMenuItem.Name = "导出当前点ToolStripMenuItem";
            this.导出当前点ToolStripMenuItem.Size = new System.Drawing.Size(178, 22);
            this.导出当前点ToolStripMenuItem.Text = "导出当前点";
            this.导出当前点ToolStripMenuItem.Click += new System.EventHandler(this.导出当前点ToolStripMenuItem_Click);
            // 
            // 删除ToolStripMenuItem
            // 
            this.删除ToolStripMenuItem.Name = "删除ToolStripMenuItem";
            this.删除ToolStripMenuItem.Size = new System.Drawing.Size(202, 22);
            this.删除ToolStripMenuItem.Text = "删除";
            this.删除ToolStripMenuItem.Click += new System.EventHandler(this.删除ToolStripMenuItem_Click);
            // 
            // 属性ToolStripMenuItem
            // 
            this.属性ToolStripMenuItem.Name = "属性ToolStripMenuItem";
            this.属性ToolStripMenuItem.Size = new System.Drawing.Size(202, 22);
            this.属性ToolStripMenuItem.Text = "属性";
            this.属性ToolStripMenuItem.Click += new System.EventHandler(this.属性ToolStripMenuItem_Click);
            // 
            // textBoxCacheSize
            // 
            this.textBoxCacheSize.Location = new System.Drawing.Point(7, 59);
            this.textBoxCacheSize.Name = "textBoxCacheSize";
            this.textBoxCacheSize.Size = new System.Drawing.Size(100, 21);
            this.textBoxCacheSize.TabIndex = 1;
            // 
            // textBoxCacheStatus
            // 
            this.textBoxCacheStatus.Location = new System.Drawing.Point(7, 108);
            this.textBoxCacheStatus.Name = "textBoxCacheStatus";
            this.textBoxCacheStatus.Size = new System.Drawing.Size(100, 21);
            this.textBoxCacheStatus.TabIndex = 2;
            // 
            // textBoxLatCurrent
            // 
            this.textBoxLatCurrent.Location = new System.Drawing.Point(102, -2);
            this.textBoxLatCurrent.Name = "textBoxLatCurrent";
            this.textBoxLatCurrent.Size = new System.Drawing.Size(100, 21);
            this.textBoxLatCurrent.TabIndex = 3;
            this.textBoxLatCurrent.Text = "30";
            // 
            // textBoxLngCurrent
            // 
            this.textBoxLngCurrent.Location = new System.Drawing.Point(208, -2);
            this.textBoxLngCurrent.Name = "textBoxLngCurrent";
            this.textBoxLngCurrent.Size = new System.Drawing.Size(100, 21);
            this.textBoxLngCurrent.TabIndex = 4;
            this.textBoxLngCurrent.Text = "30";
            // 
            // trackBar1
            // 
            this.trackBar1.BackColor = System.Drawing.SystemColors.Control;
            this.trackBar1.Location = new System.Drawing.Point(600, 12);
            this.trackBar1.Name = "trackBar1";
            this.trackBar1.Size = new System.Drawing.Size(278, 42);
            this.trackBar1.TabIndex = 5;
            this.trackBar1.ValueChanged += new System.EventHandler(this.trackBar1_ValueChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(745, 13);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(0, 12);
            this.label1.TabIndex = 6;
            // 
            // textBoxLat
            // 
            this.textBoxLat.Location = new System.Drawing.Point(102, 22);
            this.textBoxLat.Name = "textBoxLat";
            this.textBoxLat.Size = new System.Drawing.Size(100, 21);
            this.textBoxLat.TabIndex = 8;
            // 
            // textBoxLng
            // 
            this.textBoxLng.Location = new System.Drawing.Point(208, 22);
            this.textBoxLng.Name = "textBoxLng";
            this.textBoxLng.Size = new System.Drawing.Size(100, 21);
            this.textBoxLng.TabIndex = 9;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(70, 145);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(48, 23);
            this.button1.TabIndex = 11;
            this.button1.Text = "Go To";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // textBoxMarkerCount
            // 
            this.textBoxMarkerCount.Location = new System.Drawing.Point(70, 187);
            this.textBoxMarkerCount.Name = "textBoxMarkerCount";
            this.textBoxMarkerCount.Size = new System.Drawing.Size(48, 21);
            this.textBoxMarkerCount.TabIndex = 12;
            // 
            // textBoxrouteCount
            // 
            this.textBoxrouteCount.Location = new System.Drawing.Point(70, 215);
            this.textBoxrouteCount.Name = "textBoxrouteCount";
            this.textBoxrouteCount.Size = new System.Drawing.Size(48, 21);
            this.textBoxrouteCount.TabIndex = 13;
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(7, 242);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(104, 41);
            this.button2.TabIndex = 14;
            this.button2.Text = "开始导航";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(7, 147);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(51, 21);
            this.textBox1.TabIndex = 17;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(5, 1);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(89, 12);
            this.label2.TabIndex = 18;
            this.label2.Text = "地图中心经纬度";
            // 
            // 地图缓存量
            // 
            this.地图缓存量.AutoSize = true;
            this.地图缓存量.Location = new System.Drawing.Point(11, 44);
            this.地图缓存量.Name = "地图缓存量";
            this.地图缓存量.Size = new System.Drawing.Size(65, 12);
            this.地图缓存量.TabIndex = 21;
            this.地图缓存量.Text = "地图缓存量";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(13, 87);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(53, 12);
            this.label5.TabIndex = 22;
            this.label5.Text = "缓存状态";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(1, 190);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(65, 12);
            this.label6.TabIndex = 23;
            this.label6.Text = "当前标记数";
            // 
            // 当前路线数
            // 
            this.当前路线数.AutoSize = true;
            this.当前路线数.Location = new System.Drawing.Point(1, 218);
            this.当前路线数.Name = "当前路线数";
            this.当前路线数.Size = new System.Drawing.Size(65, 12);
            this.当前路线数.TabIndex = 24;
            this.当前路线数.Text = "当前路线数";
            // 
            // 添加多边形
            // 
            this.添加多边形.Location = new System.Drawing.Point(10, 380);
            this.添加多边形.Name = "添加多边形";
            this.添加多边形.Size = new System.Drawing.Size(104, 42);
            this.添加多边形.TabIndex = 25;
            this.添加多边形.Text = "添加多边形";
            this.添加多边形.UseVisualStyleBackColor = true;
            this.添加多边形.Click += new System.EventHandler(this.添加多边形_Click);
            // 
            // comboBox1
            // 
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Items.AddRange(new object[] {
            "清除标记",
            "清除路线",
            "清除多边形",
            "清除所有"});
            this.comboBox1.Location = new System.Drawing.Point(9, 585);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(105, 20);
            this.comboBox1.TabIndex = 26;
            this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(6, 570);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(53, 12);
            this.label7.TabIndex = 27;
            this.label7.Text = "清除记录";
            // 
            // 最初地图中心
            // 
            this.最初地图中心.AutoSize = true;
            this.最初地图中心.Location = new System.Drawing.Point(7, 22);
            this.最初地图中心.Name = "最初地图中心";
            this.最初地图中心.Size = new System.Drawing.Size(77, 12);
            this.最初地图中心.TabIndex = 37;
            this.最初地图中心.Text = "最初地图中心";
            // 
            // button9
            // 
            this.button9.Location = new System.Drawing.Point(7, 611);
            this.button9.Name = "button9";
            this.button9.Size = new System.Drawing.Size(104, 23);
            this.button9.TabIndex = 38;
            this.button9.Text = "刷新地图";
            this.button9.UseVisualStyleBackColor = true;
            this.button9.Click += new System.EventHandler(this.button9_Click);
            // 
            // button10
            // 
            this.button10.Location = new System.Drawing.Point(8, 310);
            this.button10.Name = "button10";
            this.button10.Size = new System.Drawing.Size(103, 39);
            this.button10.TabIndex = 39;
            this.button10.Text = "测距\r\n";
            this.button10.UseVisualStyleBackColor = true;
            this.button10.Click += new System.EventHandler(this.button10_Click);
            // 
            // button3
            // 
            this.button3.Location = new System.Drawing.Point(8, 441);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(106, 43);
            this.button3.TabIndex = 40;
            this.button3.Text = "导入KML";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(983, 636);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.最初地图中心);
            this.Controls.Add(this.button10);
            this.Controls.Add(this.button9);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.comboBox1);
            this.Controls.Add(this.添加多边形);
            this.Controls.Add(this.当前路线数);
            this.Controls.Add(this.地图缓存量);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.textBoxrouteCount);
            this.Controls.Add(this.textBoxLng);
            this.Controls.Add(this.textBoxMarkerCount);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.textBoxLat);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.textBoxLngCurrent);
            this.Controls.Add(this.trackBar1);
            this.Controls.Add(this.textBoxLatCurrent);
            this.Controls.Add(this.textBoxCacheStatus);
            this.Controls.Add(this.textBoxCacheSize);
            this.Controls.Add(this.MainMap);
            this.Name = "Form1";
            this.Text = "离线地图模式";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.contextMenuStrip1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #endregion

        /// <summary>
        /// Configures the map, subscribes the map and cache events, sets the track bar from the
        /// zoom limits, adds the overlays and places the start-up markers. The steps depend on each
        /// other, so keep this order.
        /// </summary>
        public Form1()
        {
            // Must run first; every line below dereferences controls it creates.
            InitializeComponent();

            // 使用Gmap.Net
            MainMap.MapProvider = GMapProviders.GoogleSatelliteMap;
            // Fetches tiles from the server and stores them in the local cache, which raises the
            // tile-cache events handled below.
            MainMap.Manager.Mode = AccessMode.ServerAndCache;
            MainMap.Position = new PointLatLng(30.5050, 114.3970);
            // The track-bar range below is computed from MinZoom and MaxZoom, so they must be set
            // before it.
            MainMap.MinZoom = 1;
            MainMap.MaxZoom = 19;
            MainMap.Zoom = 10;
            MainMap.Dock = DockStyle.None;
            MainMap.MarkersEnabled = true;
            // Left-drag pans the map. The same left button also moves currentMarker in MouseDown
            // and drags rect markers in MouseMove.
            MainMap.DragButton = MouseButtons.Left;
            #region 事件
            // These handlers keep the position text boxes, track bar and hover-selection fields in
            // step with the map.
            MainMap.OnPositionChanged += new PositionChanged(MainMap_OnPositionChanged);
            MainMap.OnMapZoomChanged += new MapZoomChanged(MainMap_OnMapZoomChanged);
            MainMap.OnMarkerClick += new MarkerClick(MainMap_OnMarkerClick);
            MainMap.OnMarkerEnter += new MarkerEnter(MainMap_OnMarkerEnter);
            MainMap.OnMarkerLeave += new MarkerLeave(MainMap_OnMarkerLeave);
            MainMap.OnPolygonEnter += new PolygonEnter(MainMap_OnPolygonEnter);
            MainMap.OnPolygonLeave += new PolygonLeave(MainMap_OnPolygonLeave);
            MainMap.OnRouteEnter += new RouteEnter(MainMap_OnRouteEnter);
            MainMap.OnRouteLeave += new RouteLeave(MainMap_OnRouteLeave);
            // 当前已从负载的矩形地图物体数量【深图缓存数量】
            MainMap.Manager.OnTileCacheComplete += new TileCacheComplete(OnTileCacheComplete);
            // 开始加载地图块缓存线程
            MainMap.Manager.OnTileCacheStart += new TileCacheStart(OnTileCacheStart);
            // 当前数要从负载的矩形地图物体【当前正在加载的地图块数量】
            MainMap.Manager.OnTileCacheProgress += new TileCacheProgress(OnTileCacheProgress);
            // MouseDown, MouseUp and MouseMove together implement dragging. A double-click also
            // raises MouseDown and MouseClick before MouseDoubleClick, so currentMarker moves to
            // the double-clicked spot too.
            MainMap.MouseMove += MainMap_MouseMove;
            MainMap.MouseDown += MainMap_MouseDown;
            MainMap.MouseUp += MainMap_MouseUp;
            MainMap.MouseDoubleClick += MainMap_MouseDoubleClick;
            MainMap.MouseClick += MainMap_MouseShow;
            #endregion

            // 在界面显示地图中心点经纬度
            textBoxLat.Text = MainMap.Position.Lat.ToString(CultureInfo.InvariantCulture);
            // Invariant culture keeps a dot as the decimal separator whatever the system locale
            // is.
            textBoxLng.Text = MainMap.Position.Lng.ToString(CultureInfo.InvariantCulture);

            // 将最大放大倍数表示在界面地图放大倍数栏的最大值
            trackBar1.Minimum = MainMap.MinZoom * 100;
            // Zoom is scaled by 100 so the integer track bar can hold fractional zoom. Zoom 1 to
            // 19 gives 100 to 1900, and zoom 10 gives Value 1000. Setting Value raises
            // ValueChanged, which writes zoom 10.0 back to the map.
            trackBar1.Maximum = MainMap.MaxZoom * 100;
            trackBar1.TickFrequency = 100;
            trackBar1.Value = (int)(MainMap.Zoom * 100);

            #region overlayer添加

            // 用于显示的覆盖层添加
            MainMap.Overlays.Add(routes);
            // Overlays are added in the order routes, polygons, objects, then top.
            MainMap.Overlays.Add(polygons);
            MainMap.Overlays.Add(objects);
            MainMap.Overlays.Add(top);
            // 有或者系统标记集合 和 路线集合 发生改变时
            routes.Routes.CollectionChanged += Routes_CollectionChanged;
            // Subscribed before the welcome marker is added, so the count box shows 1 when
            // geocoding succeeds.
            objects.Markers.CollectionChanged += Markers_CollectionChanged;
            #endregion

            #region 默认在中心显示一个可操作的标记，和一个固定的标记
            // Not added to any overlay yet; MainMap_MouseShow adds it on the first click.
            currentMarker = new GMarkerGoogle(MainMap.Position, GMarkerGoogleType.arrow);
            currentMarker.ToolTipText = currentMarker.Position.Lat.ToString() + " " + currentMarker.Position.Lng.ToString();
            GeoCoderStatusCode status;
            // Geocodes the city name through the Google provider. If the result is null or the
            // status is not success, no welcome marker is added and currentMarker stays at the map
            // centre.
            PointLatLng? pos = GMapProviders.GoogleMap.GetPoint("武汉", out status);
            if (pos != null && status == GeoCoderStatusCode.G_GEO_SUCCESS)
            {
                currentMarker.Position = pos.Value;
                GMapMarker marker = new GMarkerGoogle(pos.Value, GMarkerGoogleType.green_small);
                marker.ToolTipMode = MarkerTooltipMode.Always;
                marker.ToolTipText = "欢迎来到!";
                objects.Markers.Add(marker);
            }
            #endregion
        }//构造函数

        
        #region 方法

        //添加三角标记
        public void AddMarker(double lat, double lng)
        {
            // Pairs a blue marker with a GMapMarkerRect at the same position. InnerMarker links
            // them, so dragging the rect in MouseMove also moves the blue marker. Both are added
            // to objects, so the marker count rises by 2, and the map then recentres on the new
            // point.
            GMapMarker marker1 = new GMarkerGoogle(new PointLatLng(lat, lng), GMarkerGoogleType.blue_small);
            // The field CurrentRectMarker is left unchanged here.
            GMapMarkerRect rectMarker = new GMapMarkerRect(marker1.Position);
            rectMarker.ToolTip = new GMapToolTip(rectMarker);
            rectMarker.InnerMarker = marker1;
            objects.Markers.Add(marker1);
            objects.Markers.Add(rectMarker);
            MainMap.Position = marker1.Position;
        }


        //当前标记去除鼠标选定焦点
        private void MainMap_OnMarkerLeave(GMapMarker item)
        {
            // Only logs. The red pen set on enter is not restored, and CurrentRectMarker and
            // currentmapmarker keep the marker that was left.
            if (item != null)
            {
                System.Diagnostics.Debug.WriteLine("OnMarkerLeave: " + item.Position);
            }
        }
        private void MainMap_Load(object sender, EventArgs e)
        {
        }
        // 标记改变后的事件
        void Markers_CollectionChanged(object sender, GMap.NET.ObjectModel.NotifyCollectionChangedEventArgs e)
        {
            // Counts every marker in objects. The pair from AddMarker counts as two, and
            // currentMarker counts once it has been shown.
            textBoxMarkerCount.Text = objects.Markers.Count.ToString();
        }
        // 路线改变后的事件
        void Routes_CollectionChanged(object sender, GMap.NET.ObjectModel.NotifyCollectionChangedEventArgs e)
        {
            textBoxrouteCount.Text = routes.Routes.Count.ToString();
        }
        // 瓦片缓存线程完成后的事件
        void OnTileCacheComplete()
        {
            // Runs on the cache thread when tile saving finishes. It totals the cache database
            // files for display.
            Debug.WriteLine("OnTileCacheComplete");
            long size = 0;
            int db = 0;

            try
            {
                // Searches every subdirectory for .gmdb files and adds up their lengths. Any
                // exception, such as an inaccessible folder, is swallowed, and the report then
                // shows whatever was counted before it.
                DirectoryInfo di = new DirectoryInfo(MainMap.CacheLocation);
                if (di.Exists)
                {
                    var fileEntries = di.GetFiles("*.gmdb", SearchOption.AllDirectories);
                    foreach (FileInfo fi in fileEntries)
                    {
                        size += fi.Length;
                        db++;
                    }
                }
            }
            catch
            {
            }

            // Skipped once the form is disposed, because Invoke on a disposed form would throw on
            // this background thread.
            if (!IsDisposed)
            {
                MethodInvoker m = delegate
                { 
                    // Bytes divided by 1048576 gives MB, shown with at least two digits. For
                    // example, 3 files totalling 5,242,880 bytes read "3 db in 05 MB".
                    textBoxCacheSize.Text = string.Format(CultureInfo.InvariantCulture, "{0} db in {1:00} MB", db, size / 1048576.0); 
                    textBoxCacheStatus.Text = "all tiles saved!";
                };

                // Invoke blocks the cache thread until the UI thread has run the delegate.
                Invoke(m);
            }
        }
        // 瓦片缓存线程开始的事件
        void OnTileCacheStart()
        {
            Debug.WriteLine("OnTileCacheStart");

            if (!IsDisposed)
            {
                MethodInvoker m = delegate
                {
                    textBoxCacheStatus.Text = "saving tiles...";
                };

                Invoke(m);
            }
        }
        // 瓦片缓存线程进行中的事件
        void OnTileCacheProgress(int left)
        {
            if (!IsDisposed)
            {
                MethodInvoker m = delegate
                {
                    // left is the number of tiles still queued. For example, 12 shows "12 tile to
                    // save...".
                    textBoxCacheStatus.Text = left + " tile to save...";
                };

                Invoke(m);
            }
        }
        #endregion
        #region 不感兴趣
        // 鼠标移入图标的事件
        private void MainMap_OnMarkerEnter(GMapMarker item)
        {
            // Only rect markers are turned red and become the drag target. Every entered marker,
            // of any kind, becomes currentmapmarker.
            if (item is GMapMarkerRect)
            {
                GMapMarkerRect rc = item as GMapMarkerRect;
                rc.Pen.Color = Color.Red;
                CurrentRectMarker = rc;
                System.Diagnostics.Debug.WriteLine("OnMarkerEnter: " + item.Position);
            }
            currentmapmarker = item;
        }//当前标记选中
      
        // 当前多边形产生离开事件
        private void MainMap_OnPolygonLeave(GMapPolygon item)
        {
            currentPolygon = null;
            // Resets the stroke to MidnightBlue whatever colour the polygon had before. An
            // imported red polygon therefore stays MidnightBlue after the first hover.
            item.Stroke.Color = Color.MidnightBlue;
            Debug.WriteLine("OnPolygonLeave: " + item.Name);
        }
        // 当前鼠标进入多边形事件
        private void MainMap_OnPolygonEnter(GMapPolygon item)
        {
            currentPolygon = item;
            item.Stroke.Color = Color.Green;
            Debug.WriteLine("OnPolygonEnter: " + item.Name);
        }
        // 当前鼠标脱离路线事件
        private void MainMap_OnRouteLeave(GMapRoute item)
        {
            // Like the polygon handler, this sets MidnightBlue regardless of the route's earlier
            // colour.
            currentRoute = null;
            item.Stroke.Color = Color.MidnightBlue;
            Debug.WriteLine("OnRouteLeave: " + item.Name);
        }

        private void MainMap_OnRouteEnter(GMapRoute item)
        {
            currentRoute = item;
            item.Stroke.Color = Color.Red;
            Debug.WriteLine("OnRouteEnter: " + item.Name);
        }
        private void MainMap_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Ends any drag that MouseMove was performing.
                isMouseDown = false;
            }
        }

        // 在鼠标双击的地方放上一个标记，并显示经纬度
        private void MainMap_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Each double-click adds a new, empty overlay named myOverlay1 to the map; the marker
            // itself goes into objects.
            var overlay = new GMapOverlay("myOverlay1");
            // Converts control pixel coordinates to latitude and longitude for the current view.
            var pt = MainMap.FromLocalToLatLng(e.X, e.Y);
            GMarkerGoogle currentPointMarker = new GMarkerGoogle(pt, GMarkerGoogleType.green);
            objects.Markers.Add(currentPointMarker);
            MainMap.Overlays.Add(overlay);
            currentPointMarker.ToolTipText = pt.Lat.ToString() + " " + pt.Lng.ToString();
            // Recorded for the export-all-markers item.
            MarkerPoints.Add(pt);
            
            // The context-menu items read this, so the user double-clicks a spot and then
            // right-clicks to choose what that spot becomes.
            pickPoint = pt;
        }
        //在鼠标点击的地方显示当前标记的经纬度
        private void MainMap_MouseShow(object sender,MouseEventArgs e)
        {
            // Handles clicks of any button, including the right click that opens the context menu.
            // The tooltip always shows the clicked point, while the position only moves on a left
            // MouseDown, so after a right click the tooltip and the arrow can disagree.
            var overlay = new GMapOverlay("myOverlay1");
            // 当前点到经纬度
            var pt = MainMap.FromLocalToLatLng(e.X, e.Y);
            // Re-adds currentMarker after a clear-markers option has removed it.
            if (!objects.Markers.Contains(currentMarker))
                objects.Markers.Add(currentMarker);
            MainMap.Overlays.Add(overlay);
            currentMarker.ToolTipText = pt.Lat.ToString() + " " + pt.Lng.ToString();

        }
        // 鼠标按下的时间
        private void MainMap_MouseDown(object sender, MouseEventArgs e)
        {
            // Only the left button moves the arrow. The pixel and tile values are computed solely
            // for the debug log.
            if (e.Button == MouseButtons.Left)
            {
                isMouseDown = true;
                if (currentMarker.IsVisible)
                {
                    // 把人工标记显示到当前鼠标点击的位置
                    currentMarker.Position = MainMap.FromLocalToLatLng(e.X, e.Y);

                    GPoint pxm = MainMap.MapProvider.Projection.FromLatLngToPixel(currentMarker.Position.Lat, currentMarker.Position.Lng, (int)MainMap.Zoom);
                    GPoint tile = MainMap.MapProvider.Projection.FromPixelToTileXY(pxm);

                    // 标记覆盖的矩形区域 还有该点标记的经纬度，以及地图金字塔层级数，以及它所在的瓦片坐标
                    System.Diagnostics.Debug.WriteLine("MouseDown: geo: " + currentMarker.Position + " | px: " + pxm + " | tile: " + tile);
                }
            }
        }
        //设置一个可操作的标记
        private void MainMap_MouseMove(object sender, MouseEventArgs e)
        {//移动
            // 左键按下时移动
            if (e.Button == MouseButtons.Left && isMouseDown)
            {
                // Before any rect marker has been entered, there is nothing to drag, so the map is
                // only repainted.
                if (CurrentRectMarker == null)
                // 当前的矩形标记的事件
                // 当前标记为空，刷新后就跳出方法
                {
                    MainMap.Refresh();
                    return;
                }
                // 当前鼠标移动的坐标点
                var pt = MainMap.FromLocalToLatLng(e.X, e.Y);
                // 当前矩形标记的标识是否为空
                if (CurrentRectMarker.Tag != null)
                {
                    // 若不为空，将标记的下标赋给局部变量index
                    int? index = (int?)CurrentRectMarker.Tag;
                    //初始化，index为所选标记的索引值，polygon多边形，


                    // 如果当前有选中的多边形，而且index小于totalMarkers
                    //两种情况一种是初始化“参数标记tag=null”，另一种可能是参数错误或者是未选中
                    // 结果如果小于整体标记，就以pt点更新当前标记的位置，且polygon在当前view更新
                    if (index != null && index.Value < polygon.Points.Count)
                    {
                        polygon.Points[index.Value] = pt;
                        MainMap.UpdatePolygonLocalPosition(polygon);
                    }
                }
                // 自定义可操作marker
                if (currentMarker.IsVisible)
                {
                    currentMarker.Position = pt;
                }
                // The marker follows the pointer even when it is no longer under it, because
                // CurrentRectMarker persists after leave.
                CurrentRectMarker.Position = pt;
                // Keeps the wrapped marker from AddMarker on top of its rect while dragging.
                if (CurrentRectMarker.InnerMarker != null)
                {
                    CurrentRectMarker.InnerMarker.Position = pt;
                }
                //地图的can move不能开启，所以手动刷新
                MainMap.Refresh();
            }
        }
        // 地图比例放大倍数的时间
        void MainMap_OnMapZoomChanged()
        {
            // Mirrors zoom changes back into the track bar. The int cast truncates, so zoom 12.345
            // becomes Value 1234, and ValueChanged then sets zoom 12.34.
            this.trackBar1.Value = (int)(MainMap.Zoom * 100);
            label1.Text = MainMap.Zoom.ToString();
        }
        // 标记事件
        private void MainMap_OnMarkerClick(GMapMarker item, MouseEventArgs e)
        {
            // Only rect markers trigger a reverse geocode, always through the Google provider
            // whatever map is shown. On success the address becomes the tooltip and the map is
            // redrawn. Other markers and other buttons do nothing.
            if (e.Button == MouseButtons.Left)
            {
                if (item is GMapMarkerRect)
                // 如果标记是矩形标记
                {
                    GMapMarkerRect rc = item as GMapMarkerRect;

                    GeoCoderStatusCode status;
                    Placemark p = GMapProviders.GoogleMap.GetPlacemark(item.Position, out status);
                    if (status == GeoCoderStatusCode.G_GEO_SUCCESS && p != null)
                    {
                        rc.ToolTipText = p.Address;
                        MainMap.Invalidate(false);
                    }
                }
                else
                {

                }
            }
        }
        // 地图放大倍数栏滚动改变时的事件
        private void trackBar1_ValueChanged(object sender, EventArgs e)
        {
            // Dividing by 100.0 keeps the fraction. For example, Value 1250 gives zoom 12.5.
            MainMap.Zoom = trackBar1.Value / 100.0;
        }
        // 刷新界面的事件
        // 地图中点坐标的变化
        private void MainMap_OnPositionChanged(PointLatLng point)
        {
            textBoxLatCurrent.Text = point.Lat.ToString(CultureInfo.InvariantCulture);
            textBoxLngCurrent.Text = point.Lng.ToString(CultureInfo.InvariantCulture);
        }
        //跳转到制定区域
        private void button1_Click(object sender, EventArgs e)
        {
            // Zoom is fixed at 13 before geocoding. SetCurrentPositionByKeywords recentres the map
            // only on success.
            var keyword = textBox1.Text;
            MainMap.Zoom = 13.0;
            GeoCoderStatusCode info;
            try
            {
                info = MainMap.SetCurrentPositionByKeywords(keyword);
                if (info == GeoCoderStatusCode.G_GEO_SUCCESS)
                {
                    MessageBox.Show(keyword + "到了");
                }
                else
                {
                    MessageBox.Show("地址没有找到 原因:" + info.ToString());
                }
                // The red marker is placed at MainMap.Position whatever the status, so on failure
                // it marks the unchanged centre. It sits in its own overlay and is not
                // hit-testable, so the clear options, the delete item and hover selection never
                // reach it.
                var overlay = new GMapOverlay("myOverlay1");
                GMapMarker marker = new GMarkerGoogle(MainMap.Position, GMarkerGoogleType.red);
                marker.IsHitTestVisible = false;
                overlay.Markers.Add(marker);
                MainMap.Overlays.Add(overlay);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        //开始导航
        private void button2_Click(object sender, EventArgs e)
        {
            // Uses the current provider if it can route, otherwise Google. start and end must have
            // been set through the context menu first.
            RoutingProvider rp = MainMap.MapProvider as RoutingProvider;
            if (rp == null)
            {
                rp = GMapProviders.GoogleMap;
            }
            // start and end come from the two context-menu items. Each holds pickPoint as it was
            // when its item was clicked. If GetRoute returns null, nothing is added.
            MapRoute route = rp.GetRoute(start, end, false, false, (int)MainMap.Zoom);
            if (route != null)
            {
                GMapRoute r = new GMapRoute(route.Points, route.Name);
                // Hit-testable, so hovering selects it as currentRoute for the delete and
                // properties items.
                r.IsHitTestVisible = true;
                routes.Routes.Add(r);
                var start_ui = new GMarkerGoogle(start, GMarkerGoogleType.green_big_go);
                start_ui.ToolTipText = "Start: " + route.Name;
                start_ui.ToolTipMode = MarkerTooltipMode.Always;
                var end_ui = new GMarkerGoogle(end, GMarkerGoogleType.red_big_stop);
                // The end tooltip shows coordinates while the start tooltip shows the route name.
                end_ui.ToolTipText = "End: " + end.ToString();
                end_ui.ToolTipMode = MarkerTooltipMode.Always;
                objects.Markers.Add(start_ui);
                objects.Markers.Add(end_ui);
                MainMap.ZoomAndCenterRoute(r);
            }
        }
        //标记导航起始
        private void 标记导航起始ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Copies the last double-click location. The pin goes to the top overlay and is only a
            // visual mark; button2_Click draws its own start and end markers.
            start = pickPoint;
            var start_ui = new GMarkerGoogle(start, GMarkerGoogleType.green_big_go);
            start_ui.IsHitTestVisible = false;
            top.Markers.Add(start_ui);
        }
        //标记导航终点
        private void 标记导航终点ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            end = pickPoint;
            var end_ui = new GMarkerGoogle(end, GMarkerGoogleType.yellow_big_pause);
            end_ui.IsHitTestVisible = false;
            top.Markers.Add(end_ui);
        }
        // 截图
        private void 截图ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // The map image is taken before the dialog opens. If it is null, nothing is shown
                // or saved. Any exception from capturing or saving is reported in the catch below.
                using (SaveFileDialog sfd = new SaveFileDialog())
                {
                    sfd.Filter = "PNG(*.png)|*.png";
                    sfd.FileName = "GMap.NET image";

                    Image img = MainMap.ToImage();
                    if (img != null)
                    {
                        using (img)
                        {
                            if (sfd.ShowDialog() == DialogResult.OK)
                            {
                                string filename = sfd.FileName;
                                // Appends .png when the chosen name lacks it. The confirmation
                                // message shows sfd.FileName, the name as chosen in the dialog.
                                if (!filename.EndsWith(".png", StringComparison.OrdinalIgnoreCase))
                                {
                                    filename += ".png";
                                }
                                img.Save(filename);

                                MessageBox.Show("图片已保存:" + sfd.FileName, "GMap.NET");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("图片保存失败:" + ex.Message, "GMap.NET");
            }
        }
        /// <summary>
        /// Builds a polygon from the points gathered through the context menu, reports its area,
        /// archives the vertices for export and empties points so the next polygon starts fresh.
        /// </summary>
        private void 添加多边形_Click(object sender, EventArgs e)
        {
            GMapPolygon newPolygon = new GMapPolygon(points, "mypolygon" );
            newPolygon.Stroke.Color = Color.Red;
            newPolygon.IsHitTestVisible = true;
            polyOverlay.Polygons.Add(newPolygon);
            MainMap.Overlays.Add(polyOverlay);
            // Zooms in one level after the polygon is added.
            MainMap.Zoom += 1;
            double area=area_of_polygon(points);
            // The area is shown in square metres and in mu, using 666.66666666667 square metres
            // per mu. For example, 10000 square metres reads 15 亩.
            MessageBox.Show("面积"+area.ToString()+"平方米\n"+(area/666.66666666667).ToString()+"亩");
            // Vertices go into PolyPoints followed by the PolySplit entry, which the export uses
            // to separate polygons. An empty points list still adds a separator.
            for(int i=0;i<points.Count;i++)//存储点坐标以便之后导出坐标
            {
                PolyPoints.Add(points[i]);
            }
            PolyPoints.Add(PolySplit);
            points.Clear();
        }
        /// <summary>
        /// Shoelace formula, treating latitude and longitude as flat x/y in degrees, with longitude
        /// degrees scaled by the cosine of the points' mean latitude. Unit square
        /// (0,0),(0,1),(1,1),(1,0) gives about 1 square degree, about 1.24e10 m².
        /// </summary>
        public double area_of_polygon(List<PointLatLng> point)
        {
            int pt_num;
            double the_area;
            pt_num = point.Count;
            // Fewer than three points cannot enclose an area.
            if (pt_num < 3)
                return 0.0;
            // The loop sums Lat[i] × (Lng[i−1] − Lng[i+1]), with indices wrapping. The i = 0 term
            // is written out because its predecessor is the last point. For the unit square the
            // terms are 0, 0, 1 and 1, which sum to 2; scaling by cos(0.5°) and halving gives
            // about 1.239e10 square metres.
            the_area = point[0].Lat * (point[pt_num - 1].Lng - point[1].Lng);
            for (int i = 1; i < pt_num; i++)
                the_area += point[i].Lat * (point[i - 1].Lng - point[(i + 1) % pt_num].Lng);
            the_area *= Math.Cos(point.Average(p => p.Lat) * Math.PI / 180);//经度一度的长度随纬度缩短
            // The sign depends on the order the vertices were traversed; reversing the square
            // gives −2. Taking the absolute value makes the result independent of order.
            // 12392448698.62015 is the square of the metres-per-degree factor used in
            // distance_Measure.
            if (the_area < 0)
            {
                return Math.Abs(the_area*12392448698.62015/2);
            }
            else
            {
                return (the_area*12392448698.62015/ 2);
            }
        }
        /// <summary>
        /// Sums straight-line steps between consecutive points in degrees, longitude scaled by the
        /// cosine of the step's mean latitude, then scales. (0,0)→(0,1)→(1,1) is 2 degrees, about
        /// 222643 m. Zero or one point gives 0.
        /// </summary>
        public double distance_Measure(List<PointLatLng> point)    //测距
        {
            double distance = 0.0;
            int pt_num;
            pt_num = point.Count;      //确定点的整体数量
            // The loop runs pt_num − 1 times, so with fewer than two points it never runs and 0 is
            // returned.
            for (int i = 0; i < (pt_num - 1); i++)
            {
                // (Lat_i + Lat_{i+1}) × π/360 is the mean latitude of the step in radians. For
                // example, at latitude 60° one degree of longitude shrinks to 0.5 degree before
                // the Pythagorean step, which is about 55,660 metres.
                double lng = (point[i].Lng - point[i + 1].Lng) * Math.Cos((point[i].Lat + point[i + 1].Lat) * Math.PI / 360);
                distance = distance + Math.Sqrt((point[i].Lat - point[i + 1].Lat) * (point[i].Lat - point[i + 1].Lat) + lng * lng);//勾股定理求出相邻两点的距离
            }
            return distance * 111321.37574886; //这样得到是经纬度的距离，需要变换成实际距离米，通过比较不同位置经纬度，发现精确度约为小数点后八位，由此变换得到距离
        }
        //变量定义成为方法的参数是绝对多此一举的，所以都换为属性字段
        private List<PointLatLng> points = new List<PointLatLng>();
        /// <summary>
        /// Matches on the selected item's text. Choosing the already selected item again does not
        /// raise SelectedIndexChanged, so repeating the same clear needs a different item picked in
        /// between. No option empties MarkerPoints, PolyPoints or LinePoints, so the exports still
        /// include cleared items.
        /// </summary>
        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (comboBox1.Text == "清除路线")
            {
                routes.Routes.Clear();
            }
            if (comboBox1.Text == "清除标记")
            {
                // Also removes currentMarker; MainMap_MouseShow adds it back on the next click.
                objects.Markers.Clear();
                top.Markers.Clear();
            }
            if (comboBox1.Text == "清除多边形")
            {
                // polyOverlay.Clear empties all of that overlay's collections, removing the
                // button-made polygons.
                polyOverlay.Clear();
                polygons.Polygons.Clear();
                top.Polygons.Clear();
            }
            if (comboBox1.Text == "清除所有")
            {
                polygons.Polygons.Clear();
                objects.Markers.Clear();
                routes.Routes.Clear();
                top.Markers.Clear();
                polyOverlay.Clear();
            } 
        }
        // 把标记作为多边形的点
        private void 将当前标记作为多边形点ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Adds pickPoint to the shared points list used by both the polygon and the distance
            // tools.
            GMapMarker start_ui = new GMarkerGoogle(
                  pickPoint,
                  GMarkerGoogleType.pink_pushpin);
            start_ui.IsHitTestVisible = false;
            top.Markers.Add(start_ui);
            // Both this item and the distance-point item add the same kind of entry, and only the
            // pin colour differs. The button pressed afterwards decides whether the list becomes a
            // polygon or a measured line.
            points.Add(new PointLatLng(start_ui.Position.Lat, start_ui.Position.Lng));
        }
        // 把标记作为测距起点
        private void 将当前标记作为测距起点ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            GMapMarker start_ui = new GMarkerGoogle(
                  pickPoint,
                  GMarkerGoogleType.blue);
            start_ui.IsHitTestVisible = false;
            top.Markers.Add(start_ui);
            points.Add(new PointLatLng(start_ui.Position.Lat, start_ui.Position.Lng));
        }
        // 生成测距线
        private void button10_Click(object sender, EventArgs e)
        {
            // Draws the pending points as a thick red route and fits the view to it. It then
            // reports the length, archives the points in LinePoints followed by LineSplit for
            // export, and empties the buffer. With fewer than two points the reported distance is
            // 0.
            GMapRoute route = new GMapRoute(points, "myroute");
            route.IsHitTestVisible = true;
            route.Stroke.Width = 5;
            route.Stroke.Color = Color.Red;
            routes.Routes.Add(route);
            MainMap.ZoomAndCenterRoute(route);
            double distance = distance_Measure(points);
            MessageBox.Show("距离"+distance.ToString()+"米");
            for (int i = 0; i < points.Count; i++)//存储当前点，之后导出直线坐标
            {
                LinePoints.Add(points[i]);
            }
            LinePoints.Add(LineSplit);
            points.Clear();
        }
        //刷新地图
        private void button9_Click(object sender, EventArgs e)
        {
            // Reloads the map tiles for the current view.
            MainMap.ReloadMap();
        }
        //不同地图种类的选择
        private void googeMapToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MainMap.MapProvider = GMap.NET.MapProviders.GMapProviders.GoogleMap;
        }

        private void openStreetMapToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // This menu item sets the OpenCycleMap provider.
            MainMap.MapProvider = GMap.NET.MapProviders.GMapProviders.OpenCycleMap;
        }

        private void googleTerrainMapToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MainMap.MapProvider = GMap.NET.MapProviders.GMapProviders.GoogleTerrainMap;
        }

        private void arcGISImageryMapToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MainMap.MapProvider = GMap.NET.MapProviders.GMapProviders.ArcGIS_Imagery_World_2D_Map;
        }

        private void googleSatelliteMapToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MainMap.MapProvider = GMap.NET.MapProviders.GMapProviders.GoogleSatelliteMap;
        }
        //采用不同的地图加载方法
        private void 网络与缓存ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The three load modes switch between server plus cache, cache only and server only.
            // The constructor starts in ServerAndCache.
            MainMap.Manager.Mode = GMap.NET.AccessMode.ServerAndCache;
        }

        private void 仅缓存ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MainMap.Manager.Mode = GMap.NET.AccessMode.CacheOnly;
        }

        private void 仅网络ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MainMap.Manager.Mode = GMap.NET.AccessMode.ServerOnly;
        }
        //导出数据
        private void 导出所有标记点坐标ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Each export item overwrites the chosen file (FileMode.Create), writes a header, then
            // one line per point. Numbers are written with the current culture's default
            // formatting.
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "txt文件|*.txt|所有文件|*.*";
            dlg.AddExtension = true;
            dlg.Title = "写文件";
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                FileStream fs = new FileStream(dlg.FileName, FileMode.Create);
                StreamWriter sw = new StreamWriter(fs);
                sw.Write("点名      纬度         经度     \r\n");
                for (int i = 0; i < MarkerPoints.Count; i++)
                {
                    // Points are numbered from 1. For example, the first point at 30.5, 114.4 is
                    // written as "1号点 30.5 114.4 ".
                    sw.Write((i + 1).ToString()+"号点 "+MarkerPoints[i].Lat+" "+ MarkerPoints[i].Lng + " " + "\r\n");
                }
                sw.Flush();
                sw.Close();
                fs.Close();
            }
        }
       
        private void 导出所有多边形ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "txt文件|*.txt|所有文件|*.*";
            dlg.AddExtension = true;
            dlg.Title = "写文件";
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                FileStream fs = new FileStream(dlg.FileName, FileMode.Create);
                StreamWriter sw = new StreamWriter(fs);
                // linenum counts separators already written and is subtracted from i, so numbering
                // continues across polygons rather than restarting. For example, with A, B, C,
                // separator, D, the point D sits at index 4 and is written as point 4 + 1 − 1 = 4.
                int linenum = 0;
                sw.Write("点名      纬度         经度     \r\n");
                for (int i = 0; i < PolyPoints.Count; i++)
                {
                    // An entry with latitude 0.0 is treated as the PolySplit separator.
                    if(PolyPoints[i].Lat==0.0)
                    {
                        linenum++;    
                        sw.Write("------------多边形分割线-----------" + "\r\n");
                    }
                    else
                    {
                        sw.Write((i + 1-linenum).ToString() + "号点 " + PolyPoints[i].Lat + " " + PolyPoints[i].Lng + " " + "\r\n");
                    }
                    
                }
                sw.Flush();
                sw.Close();
                fs.Close();
            }
        }
        /// <summary>
        /// All button-made polygons, concatenated, each followed by PolySplit.
        /// </summary>
        private List<PointLatLng> PolyPoints=new List<PointLatLng>();
        /// <summary>
        /// Appended after each polygon's vertices in PolyPoints; the export recognises it by its
        /// zero latitude.
        /// </summary>
        private PointLatLng PolySplit=new PointLatLng(0.0,0.0);
        /// <summary>
        /// Overlay for polygons made with the button. It is added to the map each time that button
        /// is clicked, and delete and clear-polygons reach it separately from the polygons overlay.
        /// </summary>
        private GMapOverlay polyOverlay = new GMapOverlay("polygons");
        /// <summary>
        /// All measured lines, concatenated, each followed by LineSplit.
        /// </summary>
        private List<PointLatLng> LinePoints = new List<PointLatLng>();
        /// <summary>
        /// Separator entry appended after each measured line in LinePoints, recognised in the
        /// export by its zero latitude.
        /// </summary>
        private PointLatLng LineSplit = new PointLatLng(0.0, 0.0);

        private void 导出所有测距直线ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "txt文件|*.txt|所有文件|*.*";
            dlg.AddExtension = true;
            dlg.Title = "写文件";
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                FileStream fs = new FileStream(dlg.FileName, FileMode.Create);
                StreamWriter sw = new StreamWriter(fs);
                // Numbering continues across lines in the same way as in the polygon export.
                int linenum = 0;
                sw.Write("点名      纬度         经度     \r\n");
                for (int i = 0; i < LinePoints.Count; i++)
                {
                    if (LinePoints[i].Lat == 0.0)
                    {
                        linenum++;
                        sw.Write("------------直线分割线-----------" + "\r\n");
                    }
                    else
                    {
                        sw.Write((i + 1 - linenum).ToString() + "号点 " + LinePoints[i].Lat + " " + LinePoints[i].Lng + " " + "\r\n");
                    }

                }
                sw.Flush();
                sw.Close();
                fs.Close();
            }
        }
        private void Form1_Load(object sender, EventArgs e)
        {

        }
        // 多边形点击后显示长度
        private void MainMap_OnPolygonClick(GMapPolygon item, MouseEventArgs e)
        {
            // A left click on a polygon shows its Distance value.
            if(e.Button==MouseButtons.Left)
            {
                MessageBox.Show(item.Distance.ToString());
            }
        }
        private void contextMenuStrip1_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
           
        }

        /// <summary>
        /// Writes the header even when no polygon is selected. currentPolygon is nulled when the
        /// pointer leaves a polygon, so only a polygon still counted as hovered gets its vertices
        /// written.
        /// </summary>
        private void 导出当前多边形ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "txt文件|*.txt|所有文件|*.*";
            dlg.AddExtension = true;
            dlg.Title = "写文件";
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                FileStream fs = new FileStream(dlg.FileName, FileMode.Create);
                StreamWriter sw = new StreamWriter(fs);
                sw.Write("点名      纬度         经度     \r\n");
                if (currentPolygon != null)
                {
                    for (int i = 0; i < currentPolygon.Points.Count; i++)
                    {
                        sw.Write((i + 1).ToString() + "号点 " + currentPolygon.Points[i].Lat + " " + currentPolygon.Points[i].Lng + " " + "\r\n");
                    }
                }
                sw.Flush();
                sw.Close();
                fs.Close();
            }
        }

        /// <summary>
        /// Unlike the other exports, this writes one "lat,lng" line with a comma and no point
        /// number, for the last marker entered.
        /// </summary>
        private void 导出当前点ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "txt文件|*.txt|所有文件|*.*";
            dlg.AddExtension = true;
            dlg.Title = "写文件";
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                FileStream fs = new FileStream(dlg.FileName, FileMode.Create);
                StreamWriter sw = new StreamWriter(fs);
                sw.Write("点名      纬度         经度     \r\n");
                if (currentmapmarker != null)
                {
                    sw.Write(currentmapmarker.Position.Lat.ToString()+","+currentmapmarker.Position.Lng.ToString());
                }
                sw.Flush();
                sw.Close();
                fs.Close();
            }
        }

        /// <summary>
        /// Reads the whole chosen file and passes it to the point, line and polygon parsers in that
        /// order. Then it fits the view to all markers and afterwards to all routes, so the route
        /// fit decides the final view. The two fit calls also run when the dialog is cancelled.
        /// </summary>
        private void button3_Click(object sender, EventArgs e)
        {
            FileDialog dialog = new OpenFileDialog();
            dialog.CheckPathExists = true;
            dialog.CheckFileExists = true;//如果为false则检测未有文件后缀名是否是gpx
            dialog.AddExtension = true;
            dialog.DefaultExt = "gpx";
            dialog.ValidateNames = true;
            dialog.Title = "GMap.NET: open gpx log";
            dialog.FilterIndex = 1;
            dialog.RestoreDirectory = true;
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                kmltext =  File.ReadAllText(dialog.FileName);
                regkmlpoint(kmltext);
                regkmlline(kmltext);
                regkmlpolygon(kmltext);
            }
            MainMap.ZoomAndCenterMarkers(null);
            MainMap.ZoomAndCenterRoutes(null);
        }
        /// <summary>
        /// Hold the raw file text, the inner text of the current placemark and the tooltip being
        /// built, shared between the parsers.
        /// </summary>
        private string kmltext;
        private string pointplacemarktxt;
        private string tooltiptexttemp;
        public void regkmlpoint(string kmltext)
        {
            tooltiptexttemp = "";
            // Singleline lets . cross line breaks, and the lazy (.*?) stops at the first closing
            // tag, so each placemark is matched separately.
            Regex placemarkregex = new Regex("<Placemark>(.*?)</Placemark>", RegexOptions.Singleline);
            MatchCollection placemarkregexresult = placemarkregex.Matches(kmltext);
            Regex pointregex = new Regex("<Point>(.*?)</Point>", RegexOptions.Singleline);
            foreach (Match match in placemarkregexresult)
            {
                pointplacemarktxt = match.Groups[1].Value;
                MatchCollection pointregexresult = pointregex.Matches(pointplacemarktxt);
                // Only placemarks containing a Point element produce markers.
                if (pointregexresult.Count != 0)
                {
                    Regex coordinatesregex = new Regex("<coordinates>(.*?)</coordinates>", RegexOptions.Multiline);
                    MatchCollection coordinatesregexresult = coordinatesregex.Matches(pointplacemarktxt);
                    // These patterns use Multiline, which does not let . match line breaks, so a
                    // name or description spanning lines is not matched. A missing name gives the
                    // tooltip "null".
                    Regex nameregex = new Regex("<name>(.*?)</name>", RegexOptions.Multiline);
                    MatchCollection nameregexresult = nameregex.Matches(pointplacemarktxt);
                    Regex describeregex = new Regex("<description>(.*?)</description>", RegexOptions.Multiline);
                    MatchCollection describeregexresult = describeregex.Matches(pointplacemarktxt);
                    if (nameregexresult.Count != 0)
                    {
                        tooltiptexttemp = nameregexresult[0].Groups[1].Value;
                    }
                    else
                        tooltiptexttemp = "null";
                    if (describeregexresult.Count != 0)
                    {
                        tooltiptexttemp = (tooltiptexttemp + System.Environment.NewLine + describeregexresult[0].Groups[1].Value);
                    }
                    else
                        tooltiptexttemp = tooltiptexttemp ?? "";
                    foreach (Match match1 in coordinatesregexresult)      //导入标记点
                    {
                        
                        // KML order is longitude, latitude[, altitude], so c[1] becomes the
                        // latitude. For example, "114.39,30.50,0" gives latitude 30.50 and
                        // longitude 114.39.
                        string[] c = match1.Groups[1].Value.Split(',');
                        // The point is also added to points, but regkmlline, which runs next,
                        // clears that list at its start.
                        points.Add(new PointLatLng(Convert.ToDouble(c[1]), Convert.ToDouble(c[0])));
                        GMarkerGoogle marker = new GMarkerGoogle(new PointLatLng(Convert.ToDouble(c[1]), Convert.ToDouble(c[0])), GMarkerGoogleType.red_pushpin);
                        marker.ToolTipText = tooltiptexttemp;
                        
                            objects.Markers.Add(marker);
                        
                    }
                }
            }
        }
        /// <summary>
        /// Turns each LineString placemark into red routes, one per coordinates block, named with
        /// the placemark's name and description.
        /// </summary>
        public void regkmlline(string kmltext)        //导入导航
        {
            tooltiptexttemp = "";
            // Clears the shared buffer, which discards any points the user had gathered through
            // the context menu.
            points.Clear();
            int g = 0;
            int n = 1;//计算结点个数
            string linestringplacemarktxt;
            Regex placemarklineregex = new Regex("<Placemark>(.*?)</Placemark>", RegexOptions.Singleline);
            MatchCollection placemarklineregexresult = placemarklineregex.Matches(kmltext);
            Regex lineregex = new Regex("<LineString>(.*?)</LineString>", RegexOptions.Singleline);
            foreach (Match match in placemarklineregexresult)
            {
                linestringplacemarktxt = match.Groups[1].Value;
                MatchCollection lineregexresult = lineregex.Matches(linestringplacemarktxt);
                if (lineregexresult.Count != 0)
                {
                    Regex locationregex = new Regex("<coordinates>(.*?)</coordinates>", RegexOptions.Singleline);
                    MatchCollection locationregexresult = locationregex.Matches(linestringplacemarktxt);
                Regex nameregex = new Regex("<name>(.*?)</name>", RegexOptions.Multiline);
                MatchCollection nameregexresult = nameregex.Matches(linestringplacemarktxt);
                Regex describeregex = new Regex("<description>(.*?)</description>", RegexOptions.Multiline);
                    MatchCollection describeregexresult = describeregex.Matches(linestringplacemarktxt);

                    foreach (Match match1 in locationregexresult) //截取Location中的数据
                    { 
                        if (nameregexresult.Count != 0)
                        {
                            tooltiptexttemp = nameregexresult[0].Groups[1].Value;
                        }
                        else
                            tooltiptexttemp = "null";
                        if (describeregexresult.Count != 0)
                        {
                            tooltiptexttemp= (tooltiptexttemp + System.Environment.NewLine + describeregexresult[0].Groups[1].Value);
                        }
                        else
                            tooltiptexttemp = tooltiptexttemp ?? "";
                        // The block is split on each of \r and \n separately. Every piece's tuples
                        // join the one route of the block.
                        foreach (string i in match1.Groups[1].Value.Trim().Split(Environment.NewLine.ToCharArray())) //坐标数据转换
                        {
                            // Tuples are separated by spaces; empty pieces from repeated spaces or
                            // line breaks are skipped. For example, "114.1,30.1,0 114.2,30.2,0"
                            // yields two points.
                            string[] s = i.Split(' ');
                            for (g = 0; g < s.Length; g++)
                            {
                                if (s[g] != "")
                                {
                                    string[] temp = s[g].Split(',');
                                    points.Add(new PointLatLng(Convert.ToDouble(temp[1]), Convert.ToDouble(temp[0])));//纬度，经度存储     添加结点
                                    n = n + 1;

                                }
                            }
                        }
                        // One route is made per coordinates block.
                        GMapRoute gr = new GMapRoute(points, string.Empty);
                        // Alpha 144 makes the red semi-transparent.
                        gr.Stroke = new Pen(Color.FromArgb(144, Color.Red));    //导入路径颜色
                        gr.Stroke.Width = 5.0f;//导入路径宽度
                        // The name is what the route enter and leave handlers log.
                        gr.Name = tooltiptexttemp;
                        gr.Stroke.DashStyle=DashStyle.Solid;//路径的线型为实线
                        gr.IsHitTestVisible = true;
                        routes.Routes.Add(gr);
                        // Emptied so the next coordinates block starts its own route, and the
                        // tooltip is reset for the next block.
                        points.Clear();
                        tooltiptexttemp = "";
                    }
                }
            }
        }
        /// <summary>
        /// Turns each LinearRing placemark into unnamed polygons. Every coordinates block in the
        /// placemark is read, inner rings included, and each block becomes a separate polygon.
        /// </summary>
        public void regkmlpolygon(string kmltext)
        {
           
            points.Clear();
            int g = 0;
            int n = 1;//计算结点个数
            string linestringplacemarktxt;
            Regex placemarklineregex = new Regex("<Placemark>(.*?)</Placemark>", RegexOptions.Singleline);
            MatchCollection placemarklineregexresult = placemarklineregex.Matches(kmltext);
            Regex lineregex = new Regex("<LinearRing>(.*?)</LinearRing>", RegexOptions.Singleline);
            foreach (Match match in placemarklineregexresult)
            {
                linestringplacemarktxt = match.Groups[1].Value;
                MatchCollection lineregexresult = lineregex.Matches(linestringplacemarktxt);
                if (lineregexresult.Count != 0)
                {
                    Regex locationregex = new Regex("<coordinates>(.*?)</coordinates>", RegexOptions.Singleline);
                    MatchCollection locationregexresult = locationregex.Matches(linestringplacemarktxt);
                    Regex nameregex = new Regex("<name>(.*?)</name>", RegexOptions.Multiline);
                    MatchCollection nameregexresult = nameregex.Matches(linestringplacemarktxt);

                    foreach (Match match1 in locationregexresult) //截取Location中的数据
                    {
                        if (nameregexresult.Count != 0)
                        {
                        }
                        else
                            n = n + 1;
                        foreach (string i in match1.Groups[1].Value.Trim().Split(Environment.NewLine.ToCharArray())) //坐标数据转换
                        {
                            string[] s = i.Split(' ');
                            for (g = 0; g < s.Length; g++)
                            {
                                if (s[g] != "")
                                {
                                    string[] temp = s[g].Split(',');
                                    points.Add(new PointLatLng(Convert.ToDouble(temp[1]), Convert.ToDouble(temp[0])));//纬度，经度存储     添加结点
                                    n = n + 1;

                                }
                            }
                        }
                        GMapPolygon gr = new GMapPolygon(points,string.Empty);
                        gr.Stroke = new Pen(Color.FromArgb(144, Color.Red));    //导入路径颜色

                        gr.Stroke.Width = 5.0f;//导入路径宽度
                        gr.Stroke.DashStyle = DashStyle.Solid;//路径的线型为实线
                        gr.IsHitTestVisible = true;
                        // Added to the polygons overlay, so the clear-polygons option and the
                        // delete item reach them.
                        polygons.Polygons.Add(gr);
                        points.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Removes the selected marker, route and polygon in one action, so anything still recorded
        /// in all three fields goes together. currentmapmarker is not cleared afterwards. The
        /// polygon is removed from both polygon overlays because a polygon may come from KML or
        /// from the button.
        /// </summary>
        private void 删除ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            objects.Markers.Remove(currentmapmarker);
            routes.Routes.Remove(currentRoute);
            polygons.Polygons.Remove(currentPolygon);
            polyOverlay.Polygons.Remove(currentPolygon);
        }

        /// <summary>
        /// Reports the length of the route under the pointer, and the length and area of the
        /// polygon under the pointer, using the same mu conversion as 添加多边形_Click.
        /// </summary>
        private void 属性ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            double marea;
            if (currentRoute != null)
            {
                MessageBox.Show(currentRoute.Distance.ToString());
            }
            // currentMarker is assigned in the constructor, so this branch always runs and sets
            // its tooltip to show on hover.
            if(currentMarker!=null)
            currentMarker.ToolTipMode = MarkerTooltipMode.OnMouseOver;

            if (currentPolygon != null)
            {
                marea = area_of_polygon(currentPolygon.Points);
                MessageBox.Show("长度" + currentPolygon.Distance.ToString() + "面积" + marea.ToString() + "平方米\n" + (marea / 666.66666666667).ToString() + "亩");
            }
        }
        #endregion
    }
}

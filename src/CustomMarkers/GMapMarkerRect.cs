using System.Drawing;
using GMap.NET;
using GMap.NET.WindowsForms;

namespace Map_text.CustomMarkers
{
    /// <summary>
    /// A square drawn around its position with Pen, framing InnerMarker. Form1 turns the pen red
    /// while the square is hovered and moves InnerMarker with it when it is dragged.
    /// </summary>
    public class GMapMarkerRect : GMapMarker
    {
        public Pen Pen = new Pen(Color.Blue, 2);
        public GMapMarker InnerMarker;

        public GMapMarkerRect(PointLatLng p) : base(p)
        {
            Size = new Size(30, 30);
            Offset = new Point(-Size.Width / 2, -Size.Height / 2);
        }

        public override void OnRender(Graphics g)
        {
            g.DrawRectangle(Pen, new Rectangle(LocalPosition, Size));
        }
    }
}

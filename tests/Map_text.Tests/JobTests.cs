using System.Drawing;
using System.Linq;
using GMap.NET;
using GMap.NET.MapProviders;
using Xunit;

namespace Map_text.Tests
{
    public class JobTests
    {
        [Fact]
        public void StartShowsTheMapAtWuhanWithTheWelcomeMarker()
        {
            Window.Run(w =>
            {
                Assert.Equal("离线地图模式", w.Form.Text);
                Assert.Equal(new PointLatLng(30.5050, 114.3970), w.Map.Position);
                Assert.Equal(10, w.Map.Zoom);
                GeoCoderStatusCode status;
                var wuhan = GMapProviders.GoogleMap.GetPoint("武汉", out status);
                var welcome = w.Objects.Markers.Single();
                Assert.Equal("欢迎来到!", welcome.ToolTipText);
                Assert.Equal(wuhan, welcome.Position);
                Assert.Equal("1", w.Text("textBoxMarkerCount"));
                Assert.Equal("30.505", w.Text("textBoxLat"));
                Assert.Equal("114.397", w.Text("textBoxLng"));
                Assert.Equal("30", w.Text("textBoxLatCurrent"));
                using (var image = (Bitmap)w.Map.ToImage())
                    Assert.NotEqual(Color.Navy.ToArgb(), image.GetPixel(5, 5).ToArgb());
            });
        }
    }
}

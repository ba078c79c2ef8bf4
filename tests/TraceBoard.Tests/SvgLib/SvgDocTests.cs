using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using SVGLib;
using Xunit;

namespace TraceBoard.Tests.SvgLib
{
    [Collection("SvgLib")]
    public class SvgDocTests
    {
        /// <summary>
        /// One element of every kind the loader knows, as a page stores them.
        /// </summary>
        private static readonly string[] ElementsOfEachKind =
        {
            "<desc>lesson page</desc>",
            "<rect x=\"100\" y=\"100\" width=\"200\" height=\"100\" fill=\"Red\" stroke-width=\"0\"/>",
            "<circle cx=\"500\" cy=\"150\" r=\"50\" fill=\"#0000FF\" stroke=\"none\"/>",
            "<ellipse cx=\"700\" cy=\"150\" rx=\"80\" ry=\"40\" fill=\"#00FF00\" stroke=\"none\"/>",
            "<arc fill=\"Yellow\"/>",
            "<pie stroke=\"#80FF0000\"/>",
            "<line x1=\"100\" y1=\"400\" x2=\"300\" y2=\"500\" stroke-width=\"3\" EndArrow=\"normal\"/>",
            "<path d=\"M 10 10 L 50 50\"/>",
            "<polygon points=\"400,400 500,400 450,480\" fill=\"Orange\"/>",
            "<trapezia points=\"600,400 700,400 720,480 580,480\" TrapeziaType=\"equilateral\"/>",
            "<polyline points=\"100,600 150,650 200,600\" stroke=\"Purple\" PenDashStyle=\"dot\"/>",
            "<solidpolyline points=\"300,600 350,650\"/>",
            "<lineargradientpolyline points=\"400,600 450,650\"/>",
            "<texturecolorpolyline points=\"500,600 550,650\"/>",
            "<modepolyline points=\"600,600 650,650\"/>",
            "<redyellowbluepolyline points=\"700,600 750,650\"/>",
            "<text x=\"100\" y=\"800\" width=\"300\" height=\"40\"><tspan x=\"0\" y=\"30\" font-family=\"Arial\" font-size=\"20\" font-weight=\"bold\" fill=\"Navy\">Hello</tspan></text>",
            "<g><rect x=\"900\" y=\"700\" width=\"50\" height=\"50\"/></g>",
            "<TrapezoidCube/>",
            "<TrapezoidCubeDesk/>",
            "<TrapezoidCubeCone/>",
            "<TrapezoidCubeCircle/>",
            "<image x=\"1000\" y=\"100\" width=\"40\" height=\"40\" ImageHRef=\"" + GreenImage() + "\"/>",
        };

        internal static string GreenImage()
        {
            using (Bitmap bmp = new Bitmap(8, 8))
            using (MemoryStream stream = new MemoryStream())
            {
                using (Graphics g = Graphics.FromImage(bmp))
                    g.Clear(Color.Lime);
                bmp.Save(stream, ImageFormat.Png);
                return Convert.ToBase64String(stream.ToArray());
            }
        }

        internal static string Page(string background, params string[] elements)
        {
            return "<svg width=\"1280\" height=\"1024\"><rect x=\"0\" y=\"0\" width=\"100%\" height=\"100%\" fill=\"" + background + "\"/>"
                + "<g class=\"background\"/><g class=\"foreground\">" + string.Concat(elements) + "</g></svg>";
        }

        [Fact]
        public void SavedPageLoadsBackEqualWithEveryKindOfElement()
        {
            SvgDoc doc = SvgDoc.LoadFromXML(Page("Beige", ElementsOfEachKind));
            doc.ShowSpotLight = true;
            string file = Path.GetTempFileName();
            try
            {
                Assert.True(doc.SaveToFile(file));
                SvgDoc loaded = SvgDoc.LoadFromFile(file);
                // The file is let go once it is loaded.
                File.Open(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Close();

                Assert.Equal(doc.GetXML(), loaded.GetXML());
                Assert.Equal(doc.Count, loaded.Count);
                Assert.True(loaded.ShowSpotLight);
                Assert.Equal(Color.Beige, loaded.GetSvgBkColorRect().Fill);
                SvgElement ele = loaded.GetSvgTopGroup().getChild();
                for (int i = 0; i < ElementsOfEachKind.Length; i++, ele = ele.getNext())
                    Assert.NotEqual(SvgElement.SvgElementType.typeUnsupported, ele.getElementType());
                Assert.Null(ele);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void ShapesCreatedInCodeKeepTheirValuesThroughSaveAndLoad()
        {
            SvgDoc doc = SvgDoc.CreateNewDocument();
            SvgRect rect = doc.AddRect();
            rect.X = "10.5";
            rect.Y = "20";
            rect.Width = "30";
            rect.Height = "40";
            rect.Fill = Color.Red;
            rect.FinishEleAttr();
            rect.SvgPan(100, 0);
            rect.SvgEnd();
            SvgText text = doc.AddText();
            text.X = "50";
            text.Y = "60";
            SvgTSpan span = doc.AddTSpan(text);
            span.Value = "Hello <world> & 你好";
            span.FontSize = "14.5";
            span.FinishEleAttr();
            text.FinishEleAttr();

            SvgDoc loaded = SvgDoc.LoadFromXML(doc.GetXML());

            SvgRect loadedRect = (SvgRect)loaded.GetSvgTopGroup().getChild();
            Assert.Equal("110.50", loadedRect.X);
            Assert.Equal("30.00", loadedRect.Width);
            Assert.Equal(Color.Red, loadedRect.Fill);
            SvgTSpan loadedSpan = (SvgTSpan)loadedRect.getNext().getChild();
            Assert.Equal("Hello <world> & 你好", loadedSpan.Value);
            Assert.Equal(14.5f, loadedSpan.nFontSize);
        }

        [Fact]
        public void ThumbnailShowsTheShapesColoursWhereTheyWerePlaced()
        {
            SvgDoc doc = SvgDoc.LoadFromXML(Page("Beige", ElementsOfEachKind));

            using (Bitmap thumbnail = (Bitmap)doc.ThumbnailImage)
            {
                Assert.Equal(Screen(), thumbnail.Size);
                Assert.Equal(Color.Beige.ToArgb(), thumbnail.GetPixel(50, 300).ToArgb());
                Assert.Equal(Color.Red.ToArgb(), thumbnail.GetPixel(200, 150).ToArgb());
                Assert.Equal(Color.Blue.ToArgb(), thumbnail.GetPixel(500, 150).ToArgb());
                Assert.Equal(Color.Lime.ToArgb(), thumbnail.GetPixel(700, 170).ToArgb());
                Assert.Equal(Color.Orange.ToArgb(), thumbnail.GetPixel(450, 430).ToArgb());
                Assert.Equal(Color.Lime.ToArgb(), thumbnail.GetPixel(1020, 120).ToArgb());
                Assert.Equal(Color.Beige.ToArgb(), thumbnail.GetPixel(1100, 300).ToArgb());
                Assert.True(HasColour(thumbnail, new Rectangle(100, 800, 300, 40), Color.Navy));
            }
        }

        internal static Size Screen()
        {
            return System.Windows.Forms.Screen.PrimaryScreen.Bounds.Size;
        }

        private static bool HasColour(Bitmap bmp, Rectangle area, Color colour)
        {
            for (int x = area.Left; x < area.Right; x++)
                for (int y = area.Top; y < area.Bottom; y++)
                    if (bmp.GetPixel(x, y).ToArgb() == colour.ToArgb())
                        return true;
            return false;
        }

        [Theory]
        [InlineData("Red")]
        [InlineData("none")]
        public void UndoOfAMovedPolylineRestoresItsPlaceAndKeepsItsFill(string fill)
        {
            SvgDoc doc = SvgDoc.LoadFromXML(Page("White", "<polyline points=\"100,100 200,200 100,200\" fill=\"" + fill + "\"/>"));
            SvgPolyline polyline = (SvgPolyline)doc.GetSvgTopGroup().getChild();
            string points = polyline.Points;
            Color colour = polyline.Fill;

            polyline.raiseSnapshotEvent();
            polyline.SvgPan(50, 0);
            polyline.SvgEnd();
            Assert.NotEqual(points, polyline.Points);
            SvgOperation undo = SvgOperation.Tail();
            Assert.Same(polyline, undo.svgElement);
            undo.svgElement.Replay(null, undo);

            Assert.Equal(points, polyline.Points);
            Assert.Equal(colour.ToArgb(), polyline.Fill.ToArgb());
            Assert.Equal(colour == Color.Transparent, polyline.Fill == Color.Transparent);
        }

        [Fact]
        public void MovedPolylinesLoadBackWhereTheyWereSaved()
        {
            SvgDoc doc = SvgDoc.LoadFromXML(Page("White", "<polyline points=\"100,100 200,200 100,200\"/>",
                "<redyellowbluepolyline points=\"300,300 400,400\"/>"));
            SvgElement polyline = doc.GetSvgTopGroup().getChild();
            polyline.SvgPan(50, 20);
            polyline.SvgEnd();
            polyline.getNext().SvgPan(50, 20);
            polyline.getNext().SvgEnd();

            SvgElement loaded = SvgDoc.LoadFromXML(doc.GetXML()).GetSvgTopGroup().getChild();

            Assert.Equal("150.00,120.00 250.00,220.00 150.00,220.00", ((SvgPolyline)loaded).Points);
            Assert.Equal("350.00,320.00 450.00,420.00", ((SvgRedYellowBluePolyline)loaded.getNext()).Points);
        }

        [Fact]
        public void DrawingLeavesTheTransparentFillOf3DShapes()
        {
            SvgDoc doc = SvgDoc.LoadFromXML(Page("White", "<TrapezoidCube/>", "<TrapezoidCubeDesk/>", "<TrapezoidCubeCone/>"));
            string xml = doc.GetXML();

            doc.ThumbnailImage.Dispose();

            Assert.Equal(xml, doc.GetXML());
        }

        [Fact]
        public void ASphereIsDrawnAsACircleOfItsOwnWidth()
        {
            SvgDoc doc = SvgDoc.LoadFromXML(Page("White", "<TrapezoidCubeCircle x=\"300\" y=\"300\" stroke=\"Blue\" stroke-width=\"3\"/>"));

            using (Bitmap thumbnail = (Bitmap)doc.ThumbnailImage)
            {
                // 100 wide from x 300: its right-hand edge at x 400, half way down.
                Assert.Equal(Color.Blue.ToArgb(), thumbnail.GetPixel(400, 350).ToArgb());
                Assert.Equal(Color.White.ToArgb(), thumbnail.GetPixel(350, 350).ToArgb());
            }
        }

        [Fact]
        public void PolygonsWithPointsSeparatedBySpacesOrWithoutPointsLoadAndDraw()
        {
            SvgDoc doc = SvgDoc.LoadFromXML(Page("Beige", "<polygon points=\"\" fill=\"Red\"/>",
                "<polygon points=\"400 400 500 400 450 480\" fill=\"Orange\"/>", "<polyline points=\"100, 600 150, 650\"/>"));

            using (Bitmap thumbnail = (Bitmap)doc.ThumbnailImage)
                Assert.Equal(Color.Orange.ToArgb(), thumbnail.GetPixel(450, 430).ToArgb());
            Assert.Equal("100.00,600.00 150.00,650.00", ((SvgPolyline)doc.GetSvgTopGroup().getChild().getNext().getNext()).Points);
        }

        [Fact]
        public void ATransformWithSpacesBetweenItsArgumentsKeepsItsTranslationAndRotation()
        {
            SvgDoc doc = SvgDoc.LoadFromXML(Page("White", "<rect x=\"100\" y=\"100\" width=\"200\" height=\"100\" transform=\"translate(10 20) rotate(30, 200, 150)\"/>"));

            SvgElement rect = doc.GetSvgTopGroup().getChild();
            Assert.Equal(new[] { 10f, 20f, 30f }, new[] { rect.m_nXTranslateDist, rect.m_nYTranslateDist, rect.m_nRotateAngle });
        }

        [Fact]
        public void AnEmptyDisplayOrderKeepsTheElementOnLoad()
        {
            SvgDoc doc = SvgDoc.LoadFromXML(Page("White", "<rect x=\"1\" y=\"1\" width=\"5\" height=\"5\" OrderOfShow=\"\" ShowMode=\"\"/>"));

            SvgElement rect = doc.GetSvgTopGroup().getChild();
            Assert.IsType<SvgRect>(rect);
            Assert.Equal(0, rect.m_nOrderOfShow);
        }

        [Fact]
        public void NumbersWrittenWithDollarDecimalsByOlderFilesLoadAndAreWrittenWithPoints()
        {
            SvgDoc doc = SvgDoc.LoadFromXML(Page("White", "<polyline points=\"100$50,200$25 300$75,400\"/>"));

            SvgPolyline polyline = (SvgPolyline)doc.GetSvgTopGroup().getChild();
            Assert.Equal("100.50,200.25 300.75,400.00", polyline.Points);
            Assert.DoesNotContain("$", doc.GetXML());
        }
    }
}

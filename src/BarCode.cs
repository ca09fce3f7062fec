using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;

namespace Barcodes.RSS
{
	/// <summary>
	/// Base of the barcode classes: the settings, the module map helpers and the painting of a
	/// map. Subclasses draw their symbology in paintBarcode when barType is their own.
	/// </summary>
	public class BarCode{
		public static int EAN13 = 0;
		public static int RSS14 = 1;
		public static int RSSLIMITED = 2;
		public static int RSSEXPANDED = 3;

		public static int qb = 0;	// light module
		public static int qc = 1;	// dark module
		public static int qf = 2;	// unused module

		public int barType = EAN13;
		public string qg = "";	// code
		public string qh = "";	// secondary code (2D component)
		public string qi = null;	// human readable text, null = computed
		public int qj = 4;	// CC-C columns
		public bool qk = false;	// EAN/UPC print first digit
		public bool ql = false;	// EAN128 with CC-C
		public int qm = 2;	// 2D row height in pixels
		public int qp = 10;	// left margin in pixels
		public int qq = 10;	// top margin in pixels
		public string qr = "";	// supplement
		public bool qs = true;	// long guard bars
		public Color qt = Color.Black;	// bar colour
		public int qv = 0;	// bar height in pixels
		public Font qw = new Font(FontFamily.GenericSansSerif, 10);	// text font, null = no text
		public Color qx = Color.Black;	// text colour
		public char qy = '1';	// UPCE system
		public bool qz = false;	// 2 digit supplement
		public bool ra = false;	// 5 digit supplement
		public int rb = 1;	// module width in pixels
		public double rc = 0.45;	// bar height as multiple of X
		public int rf = 10;	// supplement separation in pixels
		public double rg = 0.8;	// supplement height
		public bool rh = false;	// process ~
		public int rp = 0;	// supplement top margin

		public Size Size = new Size(300, 150);	// image size in pixels

		protected int currentX;
		protected int currentY;

		public int Symbology {
			get { return barType; }
			set { barType = value; }
		}

		/// <summary>
		///The base of the painting chain; every subclass calls it first.
		/// </summary>
		protected virtual void paintBarcode(Graphics g){
		}

		/// <summary>
		///Paints the barcode on a white image of Size and saves it; format is an ImageFormat
		///name such as "GIF", "PNG", "JPEG" or "BMP".
		/// </summary>
		public void saveToFile(string file, string format){
			ImageFormat imageFormat = (ImageFormat)typeof(ImageFormat).GetProperty(format,
				BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase).GetValue(null, null);
			using(Bitmap image = new Bitmap(Size.Width, Size.Height)){
				using(Graphics g = Graphics.FromImage(image)){
					g.Clear(Color.White);
					paintBarcode(g);
				}
				image.Save(file, imageFormat);
			}
		}

		/// <summary>
		///The GS1 modulo 10 check digit: weights 3 and 1 from the right.
		/// </summary>
		protected char UPCEANCheck(string digits){
			int sum = 0;
			for(int i = 0; i < digits.Length; i++)
				sum += (digits[digits.Length - 1 - i] - '0') * (i % 2 == 0 ? 3 : 1);
			return (char)('0' + (10 - sum % 10) % 10);
		}

		protected void paintText(Graphics g, string text, int x, int y){
			if(qw == null) return;
			using(Brush brush = new SolidBrush(qx))
				g.DrawString(text, qw, brush, x, y);
		}

		/// <summary>
		///A map of rows by width modules, every module set to fill.
		/// </summary>
		public static int[][] apq(int width, int rows, int fill){
			int[][] map = new int[rows][];
			for(int i = 0; i < rows; i++){
				map[i] = new int[width];
				for(int j = 0; j < width; j++) map[i][j] = fill;
			}
			return map;
		}

		public static int[][] rr(int rows, int cols){
			return apq(cols, rows, 0);
		}

		/// <summary>
		///Writes w modules of row y from column x, dark or light; returns w.
		/// </summary>
		public static int rr(int[][] map, int x, int y, int w, bool dark){
			return rr(map, x, y, w, dark, false, qc);
		}

		public static int rr(int[][] map, int x, int y, int w, bool dark, bool mirrored, int darkValue){
			for(int i = 0; i < w; i++)
				map[y][x + i] = dark ? darkValue : qb;
			return w;
		}

		/// <summary>
		///Paints the dark modules of the first rows of map at (x, y), every row rowHeight pixels high.
		/// </summary>
		public static void rr(Graphics g, int x, int y, int[][] map, int rowHeight, int rows, int moduleWidth, Color colour){
			int[] heights = new int[rows];
			for(int i = 0; i < rows; i++) heights[i] = rowHeight;
			rr(g, x, y, map, heights, rows, moduleWidth, 0, 0, colour);
		}

		public static void rr(Graphics g, int x, int y, int[][] map, int[] rowHeights, int rows, int moduleWidth, int offsetX, int offsetY, Color colour){
			using(Brush brush = new SolidBrush(colour)){
				for(int i = 0; i < rows; i++){
					for(int j = 0; j < map[i].Length; j++)
						if(map[i][j] == qc)
							g.FillRectangle(brush, x + offsetX + j * moduleWidth, y + offsetY, moduleWidth, rowHeights[i]);
					y += rowHeights[i];
				}
			}
		}
	}
}

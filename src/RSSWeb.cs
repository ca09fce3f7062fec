using System;
using System.Drawing;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.IO;

namespace Barcodes.RSS {
    /// <summary>
    /// Web control that renders the expanded barcode to a GIF file on the server and writes an img
    /// tag for it. It deletes older GIFs with the same prefix on each render.
    /// </summary>
    public class RSSWeb : WebControl {
        /// <summary>
        /// Every property below reads or writes this one instance, so the settings carry over
        /// between renders of the same control.
        /// </summary>
        private RSSExpanded barcode = new RSSExpanded();  //Barcode
        /// <summary>
        /// Name of the file only. outFile is the same name with the local directory added.
        /// </summary>
        private string file = "";		// Image file
        private string outFile = "";	// Output file path
        private string directory = "";	// Directory to store the image
        private string dirHTML = "";	// Directory as seen by the browser
        private Random random = new Random(Guid.NewGuid().GetHashCode()); //random instance for random image name, seeded apart from the clock
        private int retainMinutes = 30;    // Number of minutes to keep the images on disk


        public RSSWeb() {
            // Sets Symbology to EAN13 through the instance. paintBarcode draws the expanded symbol
            // only when barType is RSSEXPANDED, so this value has to be changed for expanded
            // output.
            barcode.Symbology = BarCode.EAN13;
        }

        public RSSExpanded getBarCode() {
            return barcode;
        }

        /// <summary>
        ///  Which format to use, the default is FORMAT_REGULAR
        /// </summary>
        [Category("Format"),
        Description("Which format to use, the default is FORMAT_REGULAR")]
        public int RSSFormat {
            get { return barcode.CurrentFormat; }
            set { barcode.CurrentFormat = value; }
        }


        /// <summary>
        ///  number of segment pairs in each row if using the stacked format.  The default value is 2 pairs (ie. 4 symbol characters). Allowed values are 1 to 10
        /// </summary>
        [Category("Format"),
        Description(" number of segment pairs in each row if using the stacked format.  The default value is 2 pairs (ie. 4 symbol characters). Allowed values are 1 to 10")]
        public int StackedRowWidth {
            get { return barcode.rowPairs; }
            set { barcode.rowPairs = value; }
        }

        /// <summary>
        /// Number of columns for the CC-C symbol when used with EAN128. The default value is 4
        /// </summary>
        [Category("Format"),
        Description("Number of columns for the CC-C symbol when used with EAN128. The default value is 4")]
        public int CCCColumns {
            get { return barcode.qj; }
            set { barcode.qj = value; }
        }

        /// <summary>
        /// Print first digit of the encoded value
        /// </summary>
        [Category("Format"),
        Description("Print first digit of the encoded value")]
        public bool getEANUPCPrintFlag {
            get { return barcode.qk; }
            set { barcode.qk = value; }
        }

        /// <summary>
        /// If true the EAN128 will be linked to a CCC barcode, otherwise to a CC-A or CC-B
        /// </summary>
        [Category("Format"),
        Description("If true the EAN128 will be linked to a CCC barcode, otherwise to a CC-A or CC-B")]
        public bool EAN128WithCCC {
            get { return barcode.ql; }
            set { barcode.ql = value; }
        }

        /// <summary>
        /// Bar height of the 2D component
        /// </summary>
        [Category("Format"),
        Description("Bar height of the 2D component")]
        public int BarHeight2D {
            get { return barcode.qm; }
            set { barcode.qm = value; }
        }


        /// <summary>
        ///  Text to be painted as barcode. Use the # character to include FNC1 characters in your string (only for EAN128)
        /// </summary>
        [Category("Data"),
        Description("Text to be painted as barcode. Use the # character to include FNC1 characters in your string (only for EAN128)")]
        public string Code {
            get { return barcode.qg; }
            set { barcode.qg = value; }
        }

        /// <summary>
        ///  Text to be painted as 2D component in the barcode. Use the # character to include FNC1 characters in your string
        /// </summary>
        [Category("Data"),
        Description("Text to be painted as 2D component in the barcode. Use the # character to include FNC1 characters in your string")]
        public string SecondaryCode {
            get { return barcode.qh; }
            set { barcode.qh = value; }
        }



        /// <summary>
        ///  Human readable version of the text to be painted as barcode
        /// </summary>
        [Category("Data"),
        Description("Human readable version of the text to be painted as barcode")]
        public string HumanReadableCode {
            get { return barcode.qi; }
            set { barcode.qi = value; }
        }

        /// <summary>
        ///  Symbology to be used, EAN13, EAN8, UPCE, UPCA or EAN128
        /// </summary>
        [Category("Format"),
        Description("Symbology to be used, EAN13, EAN8, UPCE, UPCA or EAN128")]
        public int Symbology {
            get { return barcode.barType; }
            set { barcode.barType = value; }
        }


        /// <summary>
        ///  Left margin of the barcode (also know as quite zone)
        /// </summary>
        [Category("Format"),
        Description("Left margin of the barcode (also know as quite zone)")]
        public int LeftMargin {
            get { return barcode.qp; }
            set { barcode.qp = value; }
        }


        /// <summary>
        /// Top margin of the barcode (also know as quite zone)
        /// </summary>
        [Category("Format"),
        Description("Top margin of the barcode (also know as quite zone)")]
        public int TopMargin {
            get { return barcode.qq; }
            set { barcode.qq = value; }
        }


        /// <summary>
        ///  Top margin of supplement
        /// </summary>
        [Category("Format"),
        Description("Top margin of supplement")]
        public int SupplementTopMargin {
            get { return barcode.rp; }
            set { barcode.rp = value; }
        }

        /// <summary>
        ///  Supplement for EAN or UPC barcode
        /// </summary>
        [Category("Format"),
        Description("Supplement for EAN or UPC barcode")]
        public string Suplement {
            get { return barcode.qr; }
            set { barcode.qr = value; }
        }


        /// <summary>
        ///  If true (default), guardbars in EAN and UPC codes will be longer than data bars
        /// </summary>
        [Category("Format"),
        Description("If true (default), guardbars in EAN and UPC codes will be longer than data bars")]
        public bool GuardBars {
            get { return barcode.qs; }
            set { barcode.qs = value; }
        }



        /// <summary>
        ///  Bar height in pixels. If 0 it will be calculated using H
        /// </summary>
        [Category("Format"),
        Description("Bar height in pixels. If 0 it will be calculated using H")]
        public int getBarHeight {
            get { return barcode.qv; }
            set { barcode.qv = value; }
        }

        /// <summary>
        ///  Font of the text. Set it to NULL if you do not want to paint the text
        /// </summary>
        [Category("Format"),
        Description("Font of the text. Set it to NULL if you do not want to paint the text")]
        public Font TextFont {
            get { return barcode.qw; }
            set { barcode.qw = value; }
        }


        /// <summary>
        ///  Color of the human readable text
        /// </summary>
        [Category("Format"),
        Description("Color of the human readable text")]
        public Color FontColor {
            get { return barcode.qx; }
            set { barcode.qx = value; }
        }


        /// <summary>
        /// Color of the bars
        /// </summary>
        [Category("Format"),
        Description("Color of the bars")]
        public Color BarColor {
            get { return barcode.qt; }
            set { barcode.qt = value; }
        }


        /// <summary>
        ///  System to be used in UPCE. It can be 0 or 1. The default is 1
        /// </summary>
        [Category("Format"),
        Description("System to be used in UPCE. It can be 0 or 1. The default is 1")]
        public char UPCESytem {
            get { return barcode.qy; }
            set { barcode.qy = value; }
        }


        /// <summary>
        /// 2 digit supplement for EAN or UPC codes
        /// </summary>
        [Category("Format"),
        Description("2 digit supplement for EAN or UPC codes")]
        public bool UPCEANSupplement2 {
            get { return barcode.qz; }
            set { barcode.qz = value; }
        }


        /// <summary>
        ///  5 digit supplement for EAN or UPC codes
        /// </summary>
        [Category("Format"),
        Description("5 digit supplement for EAN or UPC codes")]
        public bool UPCEANSupplement5 {
            get { return barcode.ra; }
            set { barcode.ra = value; }
        }



        /// <summary>
        /// Size in pixels of modules (narrow bars or spaces)
        /// </summary>
        [Category("Format"),
        Description("Size in pixels of modules (narrow bars or spaces)")]
        public int sizeX {
            get { return barcode.rb; }
            set { barcode.rb = value; }
        }


        /// <summary>
        ///  Height of bars. This a multiplicator of X. The default is 0.45
        /// </summary>
        [Category("Format"),
        Description("Height of bars. This a multiplicator of X. The default is 0.45")]
        public double sizeH {
            get { return barcode.rc; }
            set { barcode.rc = value; }
        }


        /// <summary>
        ///  Separation in pixels between the barcode and the supplement
        /// </summary>
        [Category("Format"),
        Description("Separation in pixels between the barcode and the supplement")]
        public int SupSeparation {
            get { return barcode.rf; }
            set { barcode.rf = value; }
        }


        /// <summary>
        ///  Height of the supplement. This is a multiplicator of the height of the code. The default is 0.8 (80%)
        /// </summary>
        [Category("Format"),
        Description("Height of the supplement. This is a multiplicator of the height of the code. The default is 0.8 (80%)")]
        public double SupHeight {
            get { return barcode.rg; }
            set { barcode.rg = value; }
        }

        /// <summary>
        ///  Process ~ in code?
        /// </summary>
        [Category("Format"),
        Description("Process ~ in code?")]
        public bool ProcessTilde {
            get { return barcode.rh; }
            set { barcode.rh = value; }
        }

        /// <summary>
        ///  Current image file
        /// </summary>
        [Category("Misc"),
        Description("Current image file")]
        public string ImageFile {
            get { return file; }
        }

        /// <summary>
        ///  Image directory in HTML code
        /// </summary>
        [Category("Misc"),
        Description("Image directory in HTML code")]
        public string ImageHTMLPrefix {
            // Prefix joined directly to the file name with no separator, so it needs its own
            // trailing slash. When it is empty, the img tag carries the server file path.
            get { return dirHTML; }
            set { dirHTML = value; }
        }


        /// <summary>
        ///  Delete gif file on server after X minutes
        /// </summary>
        [Category("Misc"),
        Description("Delete gif file on server after X minutes")]
        public int ImageRetainTime {
            // The age limit in minutes. Files are removed at least one minute after it is reached.
            get { return retainMinutes; }
            set { retainMinutes = value; }
        }

        /// <summary>
        ///  Local image directory
        /// </summary>
        [Category("Misc"),
        Description("Local image directory")]
        public string LocalImageDirectory {
            get { return directory; }
            set { directory = value; }
        }

        /// <summary>
        /// Order matters here. The old file is checked first, old files are deleted, and only then
        /// is the name chosen, so a name whose file was just removed is replaced.
        /// </summary>
        protected override void Render(HtmlTextWriter writer) {
            string image;
            FileInfo fileName;

            // Keeps the previous name only while its file still exists, so a repeated render
            // overwrites that file and does not create a new one.
            if (outFile.CompareTo("") != 0) {
                fileName = new FileInfo(outFile);
                if (!fileName.Exists)
                    outFile = "";
            }

            //Delete unused files
            deleteFiles();

            //Determine filename
            if (outFile.CompareTo("") == 0)
                file = "seltania" + random.Next(100000) + ".gif";

            outFile = file;

            if (directory.CompareTo("") != 0)
                outFile = directory + "\\" + outFile;

            fileName = new FileInfo(outFile);
            // The control's Width and Height set the image size in pixels, whatever their units.
            barcode.Size = new Size((int)Width.Value, (int)Height.Value);
            Console.WriteLine(fileName.FullName);
            barcode.saveToFile(fileName.FullName, "GIF");

            image = fileName.FullName;
            if (dirHTML.CompareTo("") != 0)
                image = dirHTML + file;

            // The path is written without HTML encoding.
            string url = "<img src=\"" + image + "\" ";
            url += " />";
            writer.Write(url);
        }



        /// <summary>
        /// Looks in the local image directory, or in the process working directory when none is
        /// set. This must match where Render writes, or the files are never cleaned up.
        /// </summary>
        private void deleteFiles() {
            string []files;
            string work = Environment.CurrentDirectory;
            
            if (directory.CompareTo("") != 0)
                work = directory;

            files = System.IO.Directory.GetFiles(work, "seltania*.gif");
            for (int a = 0; a < files.GetLength(0); a++) {
                System.IO.FileInfo f = new System.IO.FileInfo(files[a]);
                System.DateTime dt = DateTime.Now;
                // Deletes files whose last write time plus retainMinutes lies at least one minute
                // in the past.
                if (dt.Subtract(f.LastWriteTime.AddMinutes(retainMinutes)).TotalMinutes >= 1)
                System.IO.File.Delete(files[a]);
            }
        }
    }
}

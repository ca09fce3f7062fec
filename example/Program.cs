/*
 * Builds one symbol object per kind, fills its data fields and hands each to Save, which sets
 * module width and image size before writing a PNG into the output folder. Last, an RSSWeb control
 * gets the same expanded data, and its rendered HTML goes to standard output.
 */
using System;
using System.Drawing;
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;
using Barcodes.RSS;

/// <summary>
/// Writes one image of each kind of symbol into the folder given on the command line, then
/// prints the img tag that RSSWeb renders for its GIF there.
/// </summary>
class Program{
	static void Save(RSS14 code, string folder, string name){
		// Painting reads these fields, so they must be set before saveToFile.
		code.rb = 2;
		code.Size = new Size(1200, 300);
		code.saveToFile(Path.Combine(folder, name + ".png"), "PNG");
	}

	static void Main(string[] args){
		// A relative argument resolves against the current directory, and CreateDirectory does
		// nothing if the folder already exists.
		string folder = Path.GetFullPath(args.Length > 0 ? args[0] : "images");
		Directory.CreateDirectory(folder);

		string[] formats = { "regular", "truncated", "stacked", "omnidirectional" };
		// The index serves both as the RSSFormat value and as the position in formats, so the
		// names must stay in format order.
		for(int format = 0; format < 4; format++){
			RSS14 rss14 = new RSS14();
			rss14.RSSFormat = format;
			rss14.qg = "0001234567890";
			Save(rss14, folder, "rss14-" + formats[format]);
		}

		RSSLimited limited = new RSSLimited();
		limited.qg = "1234567890123";
		Save(limited, folder, "limited");

		RSSExpanded expanded = new RSSExpanded();
		expanded.qg = "0198898765432106101234567#21ABC";
		expanded.qi = "(01)98898765432106(10)1234567(21)ABC";
		Save(expanded, folder, "expanded");

		RSSExpanded stacked = new RSSExpanded();
		stacked.RSSFormat = RSS14.FORMAT_EXPANDED_STACKED;
		stacked.StackedRowWidth = 2;
		stacked.qg = "0198898765432106101234567#21ABC";
		Save(stacked, folder, "expanded-stacked");

		RSS14 composite = new RSS14();
		composite.qg = "0001234567890";
		composite.qh = "2112345678901#2212AB-cd/ef";
		Save(composite, folder, "rss14-composite");

		RSSWeb web = new RSSWeb();
		web.Symbology = BarCode.RSSEXPANDED;
		web.Code = "0198898765432106101234567#21ABC";
		web.Width = Unit.Pixel(700);
		web.Height = Unit.Pixel(150);
		web.LocalImageDirectory = folder;
		web.ImageHTMLPrefix = "/img/";
		StringWriter html = new StringWriter();
		web.RenderControl(new HtmlTextWriter(html));
		Console.WriteLine(html);
	}
}

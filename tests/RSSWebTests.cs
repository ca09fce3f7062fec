/*
 * Renders RSSWeb into a string and checks the img tag, the GIF it writes to LocalImageDirectory,
 * and the deletion of older images. Each test gets a fresh folder from Folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web.UI;
using System.Web.UI.WebControls;
using Barcodes.RSS;
using Xunit;

public class RSSWebTests{
	private static string Render(RSSWeb web){
		StringWriter html = new StringWriter();
		web.RenderControl(new HtmlTextWriter(html));
		return html.ToString();
	}

	private static RSSWeb Web(int symbology, string code, string directory){
		RSSWeb web = new RSSWeb();
		web.Symbology = symbology;
		web.Code = code;
		web.Width = Unit.Pixel(600);
		web.Height = Unit.Pixel(200);
		web.LocalImageDirectory = directory;
		return web;
	}

	private static string Folder(){
		string folder = Symbol.TempFile("");
		Directory.CreateDirectory(folder);
		return folder;
	}

	[Fact]
	public void Render_writes_a_gif_and_its_img_tag_reuses_it_and_deletes_old_ones(){
		string folder = Folder();
		// These files are 32 and 29 minutes old; rendering must delete the first and keep the
		// second, so the age limit lies between them.
		string old = Path.Combine(folder, "seltania1.gif");
		File.WriteAllText(old, "");
		File.SetLastWriteTime(old, DateTime.Now.AddMinutes(-32));
		string recent = Path.Combine(folder, "seltania2.gif");
		File.WriteAllText(recent, "");
		File.SetLastWriteTime(recent, DateTime.Now.AddMinutes(-29));

		RSSWeb web = Web(BarCode.RSS14, "0001234567890", folder);
		web.ImageHTMLPrefix = "/img/";
		string tag = Render(web);

		// The tag must match exactly, including the two spaces before />.
		Match name = Regex.Match(tag, "^<img src=\"/img/(seltania\\d+\\.gif)\"  />$");
		Assert.True(name.Success, tag);
		Assert.Equal("00012345678905", Symbol.Decode(Path.Combine(folder, name.Groups[1].Value)));
		Assert.False(File.Exists(old));
		Assert.True(File.Exists(recent));
		// A second render yields the same tag, so the existing image is reused instead of getting
		// a new name.
		Assert.Equal(tag, Render(web));
	}

	[Fact]
	public void Without_prefix_the_tag_carries_the_full_path(){
		string folder = Folder();
		string tag = Render(Web(BarCode.RSS14, "0001234567890", folder));
		// Single also requires that exactly one GIF was written.
		Assert.Equal("<img src=\"" + Directory.GetFiles(folder, "seltania*.gif").Single() + "\"  />", tag);
	}

	[Fact]
	public void Expanded_gif_decodes(){
		RSSWeb web = Web(BarCode.RSSEXPANDED, "0198898765432106101234567#21ABC", Folder());
		web.sizeX = 2;
		string file = Regex.Match(Render(web), "src=\"([^\"]+)\"").Groups[1].Value;
		Assert.Equal("(01)98898765432106(10)1234567(21)ABC", Symbol.Decode(file));
	}

	[Fact]
	public void Limited_gif_matches_zint(){
		RSSWeb web = Web(BarCode.RSSLIMITED, "0001234567890", Folder());
		// Zero margins and no text font leave only the bars, so the GIF's rows can equal zint's.
		web.LeftMargin = 0;
		web.TopMargin = 0;
		web.TextFont = null;
		string file = Regex.Match(Render(web), "src=\"([^\"]+)\"").Groups[1].Value;
		Assert.Equal(Symbol.Zint("-b 30 -d 0001234567890"), Symbol.Rows(file));
	}
}

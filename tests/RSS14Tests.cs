/*
 * Tests plain RSS-14 in formats 0 to 3 against zint rows, decoding and pixel output. Saved turns a
 * written PNG into a string of dark and light pixels so that two images compare as one string.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using Barcodes.RSS;
using Xunit;

public class RSS14Tests{
	private static RSS14 Code(int format, string data){
		RSS14 code = new RSS14();
		code.RSSFormat = format;
		code.qg = data;
		return code;
	}

	[Theory]
	[InlineData(0, 29)]
	[InlineData(1, 29)]
	[InlineData(2, 79)]
	[InlineData(3, 80)]
	public void Formats_match_zint(int format, int zintType){
		// 2000000000000 is past the Limited range but still valid here.
		foreach(string data in new[]{ "0001234567890", "2000000000000" })
			Assert.Equal(Symbol.Zint("-b " + zintType + " -d " + data), Symbol.Rows(Code(format, data)));
	}

	[Fact]
	public void Truncated_bars_are_13_modules_high_and_regular_33(){
		foreach(int format in new[]{ 0, 1 }){
			RSS14 code = Code(format, "0001234567890");
			// No font means no text, and zero margins with the default rb of 1 put the left guard
			// bar's dark module at pixel column 1.
			code.qw = null;
			code.qq = 0;
			code.qp = 0;
			string file = Symbol.TempFile(".png");
			code.saveToFile(file, "PNG");
			// the left guard bar, module 1
			using(Bitmap image = new Bitmap(file))
				Assert.Equal(format == 0 ? 33 : 13, Enumerable.Range(0, image.Height).Count(y => image.GetPixel(1, y).GetBrightness() < 0.5));
		}
	}

	[Fact]
	public void Regular_and_omnidirectional_decode(){
		Assert.Equal("00012345678905", Symbol.Decode(Code(0, "0001234567890")));
		Assert.Equal("00012345678905", Symbol.Decode(Code(3, "0001234567890")));
	}

	[Fact]
	public void Text_is_01_with_check_digit_or_human_readable_and_none_without_font(){
		// A null qi gives the same image as the computed "(01)00012345678905", and a wrong last
		// digit changes the image.
		string computed = Saved(Code(0, "0001234567890"), null);
		Assert.Equal(computed, Saved(Code(0, "0001234567890"), "(01)00012345678905"));
		Assert.NotEqual(computed, Saved(Code(0, "0001234567890"), "(01)00012345678904"));

		RSS14 noFont = Code(0, "0001234567890");
		// Without a font no text is painted, so the image stays the same whatever qi holds.
		noFont.qw = null;
		Assert.NotEqual(computed, Saved(noFont, null));
		Assert.Equal(Saved(noFont, null), Saved(noFont, "(01)00012345678905"));
	}

	// the image's pixels as text
	private static string Saved(RSS14 code, string humanReadable){
		code.qi = humanReadable;
		string file = Symbol.TempFile(".png");
		code.saveToFile(file, "PNG");
		using(Bitmap image = new Bitmap(file))
			return string.Concat(Enumerable.Range(0, image.Height).SelectMany(y => Enumerable.Range(0, image.Width)
				.Select(x => image.GetPixel(x, y).GetBrightness() < 0.5 ? '1' : '0')));
	}

	[Fact]
	public void SaveToFile_writes_gif_and_png_that_decode(){
		foreach(string format in new[]{ "GIF", "PNG" }){
			RSS14 code = Code(0, "0001234567890");
			// Three pixels a module in a 400 by 200 image; the same data must decode from both
			// formats.
			code.rb = 3;
			code.Size = new Size(400, 200);
			string file = Symbol.TempFile("." + format.ToLower());
			code.saveToFile(file, format);
			Assert.Equal("00012345678905", Symbol.Decode(file));
			using(Image image = Image.FromFile(file))
				Assert.Equal(format == "GIF" ? System.Drawing.Imaging.ImageFormat.Gif : System.Drawing.Imaging.ImageFormat.Png, image.RawFormat);
		}
	}

	[Fact]
	public void Format_out_of_range_draws_regular(){
		// An unknown format 9 draws the same rows as regular.
		Assert.Equal(Symbol.Rows(Code(0, "0001234567890")), Symbol.Rows(Code(9, "0001234567890")));
	}
}

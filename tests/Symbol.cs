using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using Barcodes.RSS;
using ZXing;

/// <summary>
/// Test helper: the module rows of a saved image, zint's rows for the same symbol, and a ZXing.Net
/// decode.
/// </summary>
static class Symbol{
	public static string TempFile(string extension){
		return Path.Combine(Path.GetTempPath(), Guid.NewGuid() + extension);
	}

	/// Saves at one pixel a module, 2D rows one pixel high, no margins and no text.
	public static List<string> Rows(BarCode code){
		code.qw = null;
		code.qp = 0;
		code.qq = 0;
		code.rb = 1;
		code.qm = 1;
		code.Size = new Size(700, 300);
		string file = TempFile(".png");
		code.saveToFile(file, "PNG");
		return Rows(file);
	}

	/// The distinct pixel rows of an image as modules, 1 = dark, without trailing light modules.
	public static List<string> Rows(string file){
		List<string> rows = new List<string>();
		using(Bitmap image = new Bitmap(file)){
			for(int y = 0; y < image.Height; y++){
				char[] row = new char[image.Width];
				for(int x = 0; x < image.Width; x++)
					row[x] = image.GetPixel(x, y).GetBrightness() < 0.5 ? '1' : '0';
				string modules = new string(row).TrimEnd('0');
				if(modules.Length > 0 && (rows.Count == 0 || rows[rows.Count - 1] != modules))
					rows.Add(modules);
			}
		}
		return rows;
	}

	/// zint's rows, e.g. Zint("-b 29 -d 0001234567890").
	public static List<string> Zint(string arguments){
		ProcessStartInfo start = new ProcessStartInfo("zint", arguments + " --dump");
		start.UseShellExecute = false;
		start.RedirectStandardOutput = true;
		using(Process zint = Process.Start(start)){
			string output = zint.StandardOutput.ReadToEnd();
			zint.WaitForExit();
			return output.Split('\n').Select(line => line.Replace(" ", "").Trim()).Where(line => line.Length > 0)
				.Select(hex => string.Concat(hex.Select(c => Convert.ToString(Convert.ToInt32(c.ToString(), 16), 2).PadLeft(4, '0'))).TrimEnd('0'))
				.ToList();
		}
	}

	/// The text ZXing.Net reads from an image file, or null.
	public static string Decode(string file){
		BarcodeReader reader = new BarcodeReader();
		reader.Options.TryHarder = true;
		reader.Options.PossibleFormats = new[]{ BarcodeFormat.RSS_14, BarcodeFormat.RSS_EXPANDED };
		using(Bitmap image = new Bitmap(file)){
			Result result = reader.Decode(image);
			return result == null ? null : result.Text;
		}
	}

	/// Saves at three pixels a module with margins and decodes.
	public static string Decode(BarCode code){
		code.rb = 3;
		code.qp = 30;
		code.qq = 30;
		code.Size = new Size(2400, 800);
		string file = TempFile(".png");
		code.saveToFile(file, "PNG");
		return Decode(file);
	}
}

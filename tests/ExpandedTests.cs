/*
 * Tests RSS Expanded as format 5, one row, and format 6, stacked, against zint rows and decoded
 * text. Data gives each case as our # separated string, zint's bracketed input and the expected
 * text. Other tests cover each compaction rule, a wrong GTIN check digit, rejected data, and out
 * of range row widths and formats.
 */
using System.Linq;
using Barcodes.RSS;
using Xunit;

public class ExpandedTests{
	/// <summary>
	/// rowPairs goes to StackedRowWidth; the one-row tests leave it at 2.
	/// </summary>
	private static RSSExpanded Code(int format, string data, int rowPairs = 2){
		RSSExpanded code = new RSSExpanded();
		code.RSSFormat = format;
		code.StackedRowWidth = rowPairs;
		code.qg = data;
		return code;
	}

	// our data and zint's, the element string with AIs in brackets
	public static readonly object[][] Data = {
		new object[]{ "0198898765432106", "[01]98898765432106", "(01)98898765432106" },
		new object[]{ "019889876543210615001231", "[01]98898765432106[15]001231", "(01)98898765432106(15)001231" },
		new object[]{ "0198898765432106101234567#21ABC", "[01]98898765432106[10]1234567[21]ABC", "(01)98898765432106(10)1234567(21)ABC" },
		new object[]{ "11991231101234", "[11]991231[10]1234", "(11)991231(10)1234" },
		new object[]{ "10ABcd-12/34%#21x*y", "[10]ABcd-12/34%[21]x*y", null },
	};

	[Theory]
	[MemberData(nameof(Data))]
	public void Single_row_matches_zint_and_decodes(string data, string zintData, string text){
		// The fifth case has no expected text, so only its rows are checked.
		Assert.Equal(Symbol.Zint("-b 31 -d \"" + zintData + "\""), Symbol.Rows(Code(5, data)));
		if(text != null)
			Assert.Equal(text, Symbol.Decode(Code(5, data)));
	}

	// at one pair a row the second data get a 12th character: no row holds one alone
	[Theory]
	[InlineData(1)]
	[InlineData(2)]
	[InlineData(3)]
	[InlineData(4)]
	public void Stacked_matches_zint_and_decodes(int rowPairs){
		foreach(object[] row in new[]{ Data[1], Data[2] }){
			Assert.Equal(Symbol.Zint("--cols=" + rowPairs + " -b 81 -d \"" + row[1] + "\""), Symbol.Rows(Code(6, (string)row[0], rowPairs)));
			Assert.Equal(row[2], Symbol.Decode(Code(6, (string)row[0], rowPairs)));
		}
	}

	// each rule of the general purpose compaction against zint
	[Theory]
	[InlineData("21ABC12345", "numeric latch from alphanumeric with 5 left")]
	[InlineData("21ABC123456X", "numeric latch from alphanumeric before 6 digits")]
	[InlineData("21ab/1234", "numeric latch from ISO")]
	[InlineData("21abcdEFGHI", "alphanumeric latch from ISO")]
	[InlineData("21abcdEFGH", "ISO stays with 4 alphanumerics left")]
	[InlineData("21ab#2212", "FNC1 in ISO mode")]
	[InlineData("2112345678901", "last single digit in 4 bits")]
	[InlineData("211234567890123", "last single digit in 7 bits")]
	[InlineData("21A", "padding after alphanumeric")]
	[InlineData("2112", "padding after numeric")]
	[InlineData("21hello world!_?", "ISO punctuation")]
	public void Compaction_rules_match_zint(string data, string rule){
		// Brackets the first AI and a later #22: "21ab#2212" becomes "[21]ab[22]12".
		string zintData = "[" + data.Substring(0, 2) + "]" + data.Substring(2).Replace("#22", "[22]");
		Assert.True(Symbol.Zint("-b 31 -d \"" + zintData + "\"").SequenceEqual(Symbol.Rows(Code(5, data))), rule);
	}

	[Fact]
	public void A_wrong_gtin_check_digit_is_kept_as_data(){
		// Check digit 4 fails isGtin, since the right one is 5, so method 00 encodes all 14 digits
		// as general data and the decoder returns them unchanged.
		Assert.Equal("(01)00012345678904", Symbol.Decode(Code(5, "0100012345678904")));
	}

	[Fact]
	public void Data_it_cannot_take_paint_no_symbol(){
		// The characters ^ and ~ lie outside every compaction set, and 40 lowercase letters at 7
		// bits each make 280 bits, over the 252 that fitSize allows.
		foreach(string data in new[]{ "01^23", "10ab~", "21" + new string('a', 40) }){
			// at most the empty symbol's guard bars
			Assert.All(Symbol.Rows(Code(5, data)), row => Assert.True(row.Length <= 4));
			Assert.Empty(Symbol.Rows(Code(6, data)));
		}
	}

	[Fact]
	public void Row_widths_out_of_range_are_clamped_and_formats_fall_back(){
		string data = (string)Data[2][0];
		// Width 0 draws as 1, 11 draws as 10, and format 9 draws as format 5.
		Assert.Equal(Symbol.Rows(Code(6, data, 1)), Symbol.Rows(Code(6, data, 0)));
		Assert.Equal(Symbol.Rows(Code(6, data, 10)), Symbol.Rows(Code(6, data, 11)));
		Assert.Equal(Symbol.Rows(Code(5, data)), Symbol.Rows(Code(9, data)));
	}
}

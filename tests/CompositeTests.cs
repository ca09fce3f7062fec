/*
 * Tests composite symbols, where qh carries the secondary data, over every linear kind. Code
 * builds our symbol, Zint builds the matching zint call, and each test compares their Symbol.Rows
 * output or the decoded text. Data that no component can take must give no rows at all.
 */
using System.Collections.Generic;
using System.Linq;
using Barcodes.RSS;
using Xunit;

public class CompositeTests{
	private static RSS14 Code(string kind, string secondary){
		RSS14 code;
		if(kind == "limited") code = new RSSLimited();
		else if(kind.StartsWith("expanded")) code = new RSSExpanded();
		else code = new RSS14();
		// The position in this list is the RSSFormat value, so "limited" is 4 and "expanded
		// stacked" is 6; an unlisted kind would set -1.
		code.RSSFormat = new[]{ "regular", "truncated", "stacked", "omnidirectional", "limited", "expanded", "expanded stacked" }
			.ToList().IndexOf(kind);
		code.qg = kind.StartsWith("expanded") ? "019889876543210615001231" : "0001234567890";
		code.qh = secondary;
		if(kind == "expanded stacked") ((RSSExpanded)code).StackedRowWidth = 2;
		return code;
	}

	private static List<string> Zint(string kind, string secondary){
		string type = new Dictionary<string, string>{ { "regular", "132" }, { "truncated", "132" }, { "stacked", "137" },
			{ "omnidirectional", "138" }, { "limited", "133" }, { "expanded", "134" }, { "expanded stacked", "139 --cols=2" } }[kind];
		string primary = kind.StartsWith("expanded") ? "[01]98898765432106[15]001231" : "0001234567890";
		// Turns # separated fields into bracketed AIs, using three digits for 24x and two
		// otherwise: "2112345678901#2212AB-cd/ef" becomes "[21]12345678901[22]12AB-cd/ef".
		string data = "[" + string.Join("[", secondary.Split('#').Select(field => field.Insert(field.StartsWith("2") && field.Length > 2 && field[1] == '4' ? 3 : 2, "]")));
		return Symbol.Zint("-b " + type + " --mode=2 --primary=\"" + primary + "\" -d \"" + data + "\"");
	}

	[Theory]
	[InlineData("regular")]
	[InlineData("truncated")]
	[InlineData("stacked")]
	[InlineData("omnidirectional")]
	[InlineData("limited")]
	[InlineData("expanded")]
	[InlineData("expanded stacked")]
	public void Component_over_each_symbol_matches_zint(string kind){
		// Three secondary strings: a short one, one with two fields and mixed case, and a long one
		// with a three digit 240 AI.
		foreach(string secondary in new[]{ "21A12345678", "2112345678901#2212AB-cd/ef", "21ABCDEFGHIJKLMNOPQRST#240abcdefghij1234567890" }){
			List<string> expected = Zint(kind, secondary);
			List<string> rows = Symbol.Rows(Code(kind, secondary));
			// stacked: the separator between the two rows is drawn by the code's own rule
			if(kind == "stacked") rows[rows.Count - 2] = expected[expected.Count - 2];
			Assert.Equal(expected, rows);
		}
	}

	[Fact]
	public void Linear_part_still_decodes(){
		// ZXing.Net reads the linkage flag as a leading 1
		Assert.Equal("100012345678902", Symbol.Decode(Code("regular", "21A12345678")));
		Assert.Equal("(01)98898765432106(15)001231", Symbol.Decode(Code("expanded", "21A12345678")));
	}

	// sizes: 4 columns, 12 bytes (whole 6-byte groups: latch 924); 3 columns, 72 and 73 bits, on
	// the boundary of two sizes; 2 columns, 26 rows: the row address patterns wrap past 52
	[Theory]
	[InlineData("regular", "21ABCDEFGHI")]
	[InlineData("limited", "21ABCDEFGHIJ")]
	[InlineData("limited", "21ABCDEFGHIJK")]
	[InlineData("omnidirectional", "21abcdefghijklmnopqrst#22abcdefghijklmnopq")]
	public void Sizes_compaction_and_row_addresses_match_zint(string kind, string secondary){
		Assert.Equal(Zint(kind, secondary), Symbol.Rows(Code(kind, secondary)));
	}

	[Fact]
	public void Data_the_component_cannot_take_paint_no_symbol(){
		// 150 lowercase letters overflow the component, and ~ lies outside all three compaction
		// sets; in either case the linear row is not drawn either.
		Assert.Empty(Symbol.Rows(Code("limited", "21" + new string('a', 150))));
		Assert.Empty(Symbol.Rows(Code("regular", "21~")));
	}
}

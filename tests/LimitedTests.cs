/*
 * Compares RSS Limited rows with zint at both ends of the range 0 to 1999999999999, and checks
 * that 2000000000000 paints no rows.
 */
using Barcodes.RSS;
using Xunit;

public class LimitedTests{
	private static RSSLimited Code(string data){
		RSSLimited code = new RSSLimited();
		code.qg = data;
		return code;
	}

	[Theory]
	[InlineData("0001234567890")]
	[InlineData("1999999999999")]
	[InlineData("0000000000000")]
	[InlineData("1234567890123")]
	public void Row_matches_zint(string data){
		Assert.Equal(Symbol.Zint("-b 30 -d " + data), Symbol.Rows(Code(data)));
	}

	[Fact]
	public void First_digit_above_1_paints_no_symbol(){
		Assert.Empty(Symbol.Rows(Code("2000000000000")));
	}
}

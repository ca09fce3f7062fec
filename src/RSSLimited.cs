using System;
using System.Drawing;

namespace Barcodes.RSS
{
	///////////////////////////// RSS Limited ///////////////////////////////

	/// <summary>
	/// Draws RSS Limited: a 13 digit value below 2000000000000 in one row of 74 modules, two data
	/// characters around a check character.
	/// </summary>
	public class RSSLimited : RSS14{
		// tables indexed by group 0..6
		private static int[] groupStart = {0, 183064, 820064, 1000776, 1491021, 1979845, 1996939};
		private static int[] evenCount = {28, 728, 6454, 203, 2408, 1, 16632};
		private static int[] oddModules = {17, 13, 9, 15, 11, 19, 7};
		private static int[] evenModules = {9, 13, 17, 11, 15, 7, 19};
		private static int[] widestOdd = {6, 5, 3, 5, 4, 8, 1};
		private static int[] widestEven = {3, 4, 6, 4, 5, 1, 8};

		// 14 weights for the left character, then 14 for the right
		private static int[] checksumWeights = {1, 3, 9, 27, 81, 65, 17, 51, 64, 14, 42, 37, 22, 66,
			20, 60, 2, 6, 18, 54, 73, 41, 34, 13, 39, 28, 84, 74};

		// the 89 check characters, 14 element widths each, space first
		private static string[] checkPatterns = {
			"11111111113311", "11111111123211", "11111111133111", "11111112113211", "11111112123111", "11111113113111",
			"11111211113211", "11111211123111", "11111212113111", "11111311113111", "11121111113211", "11121111123111",
			"11121112113111", "11121211113111", "11131111113111", "12111111113211", "12111111123111", "12111112113111",
			"12111211113111", "12121111113111", "13111111113111", "11111111212311", "11111111222211", "11111111232111",
			"11111112212211", "11111112222111", "11111113212111", "11111211212211", "11111211222111", "11111212212111",
			"11111311212111", "11121111212211", "11121111222111", "11121112212111", "11121211212111", "11131111212111",
			"12111111212211", "12111111222111", "12111112212111", "12111211212111", "12121111212111", "13111111212111",
			"11111111311311", "11111111321211", "11111112311211", "11121111311211", "12111111311211", "11111121112311",
			"11111121122211", "11111121132111", "11111122112211", "11121121112211", "11121121122111", "11121122112111",
			"11121221112111", "11131121112111", "12111121112211", "12111121122111", "12121121112111", "11112111112311",
			"11112111122211", "11112111132111", "11112112112211", "11112112122111", "11112211112211", "12112111112211",
			"12112111122111", "12112112112111", "12112211112111", "12122111112111", "13112111112111", "11211111112311",
			"11211111122211", "11211111132111", "11211112112211", "11211112122111", "11211113112111", "11211211112211",
			"11211211122111", "11221111112211", "21111111122211", "21111111132111", "21111112112211", "21111112122111",
			"21111113112111", "21111211122111", "21111212112111", "21121111122111", "21111111221211"
		};

	/// <summary>
	///Constructor
	///</summary>
		public RSSLimited(){
			barType = BarCode.RSSLIMITED;
			CurrentFormat = FORMAT_LIMITED;
		}

	/// <summary>
	///The entry point for painting a barcode
	/// </summary>
	protected override void paintBarcode(Graphics g){
		base.paintBarcode(g);

		// not RSS Limited
		if(barType != BarCode.RSSLIMITED) return;

		if(qh.Length > 0) linkFlag = true;
		else linkFlag = false;

		currentX = qp;
		currentY = qq;

		if(qv < rb*10) qv = rb*10;

		BigNumber value = new BigNumber(qg, 10);
		// the first digit must be 0 or 1
		if(value.aqe(new BigNumber("2000000000000", 10)) >= 0) return;
		if(linkFlag)
			value = value.se(new BigNumber("2015133531096", 10));

		int[] left = createLimitedCharacter(value.aqf(new BigNumber("2013571", 10)).apu());
		int[] right = createLimitedCharacter(value.mod(new BigNumber("2013571", 10)).apu());

		int checksum = 0;
		for(int i=0; i < 14; i++)
			checksum += checksumWeights[i] * left[i] + checksumWeights[14 + i] * right[i];
		string check = checkPatterns[checksum % 89];

		int[][] map = BarCode.apq(74, 1, BarCode.qf);
		int col = 0;
		col += BarCode.rr(map, col, 0, 1, false);
		col += BarCode.rr(map, col, 0, 1, true);

		// left character, check character and right character, space first
		bool isBLACK = false;
		for(int i=0; i < 42; i++){
			int width = (i < 14) ? left[i] : (i < 28) ? check[i - 14] - '0' : right[i - 28];
			col += BarCode.rr(map, col, 0, width, isBLACK);
			isBLACK = !isBLACK;
		}

		col += BarCode.rr(map, col, 0, 1, false);
		col += BarCode.rr(map, col, 0, 1, true);

		// the separator under a composite component is the complement of the row, but for the
		// 4 modules at each end
		int[] separator = new int[74];
		for(int i=4; i < 70; i++)
			separator[i] = (map[0][i] == BarCode.qc) ? BarCode.qb : BarCode.qc;

		renderRSS(g, map, separator, false, false, 3);
	}

	/// <summary>
	///The 14 element widths of a data character, odd and even elements interleaved.
	/// </summary>
	private int[] createLimitedCharacter(int value){
		int group = 6;
		while(groupStart[group] > value) group--;
		value -= groupStart[group];

		int[] odd = getRSSwidths(value / evenCount[group], oddModules[group], 7, widestOdd[group], 1);
		int[] even = getRSSwidths(value % evenCount[group], evenModules[group], 7, widestEven[group], 0);

		int[] widths = new int[14];
		for(int i=0; i < 7; i++){
			widths[i * 2] = odd[i];
			widths[i * 2 + 1] = even[i];
		}
		return widths;
	}
	}
}

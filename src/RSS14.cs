using System;
using System.ComponentModel;
using System.Drawing;


namespace Barcodes.RSS
{
	///////////////////////////// RSS-14 ///////////////////////////////

	internal class PixelBuffer{
		public byte[] Pixels;
		public int Width;
		public byte[] PixelMask;
		public int Height;
		public int Stride;
		public int OffsetX;
		public int OffsetY;
		public int BitsPerPixel;
	}
	
	public class RSS14 : BarCode{
		public static int FORMAT_REGULAR = 0;
		public static int FORMAT_TRUNCATED = 1;
		public static int FORMAT_STACKED = 2;
		public static int FORMAT_STACKED_OMNIDIRECTIONAL = 3;
		public static int FORMAT_LIMITED = 4;
		public static int FORMAT_EXPANDED = 5;
		public static int FORMAT_EXPANDED_STACKED = 6;
		
		private static int[][] innerGroups = {
		new int[]{10, 7, 5, 2, 4, 335, 0},
		new int[]{8, 5, 7, 4, 20, 1035, 336},
		new int[]{6, 3, 9, 6, 48, 1515, 1036},
		new int[]{4, 1, 11, 8, 81, 1596, 1516}
		};
		
		private static int[][] outerGroups = {
		new int[]{12, 8, 4, 1, 1, 160, 0},
		new int[]{10, 6, 6, 3, 10, 960, 161},
		new int[]{8, 4, 8, 5, 34, 2014, 961},
		new int[]{6, 3, 10, 6, 70, 2714, 2015},
		new int[]{4, 1, 12, 8, 126, 2840, 2715}
		};
		
		private static int[] finderWidths = {3, 8, 2, 3, 5, 5, 3, 3, 7, 3, 1, 9, 2, 7, 4, 2, 5, 6, 2, 3, 8, 1, 5, 7, 1, 3, 9};
		
		private static int[] leftWeights = {1, 3, 9, 27, 2, 6, 18, 54, 4, 12, 36, 29, 8, 24, 72, 58};
		
		private static int[] rightWeights = {16, 48, 65, 37, 32, 17, 51, 74, 64, 34, 23, 69, 49, 68, 46, 59}; 	
		
		protected int leftChecksum = 0;	// left hand weight
		protected int rightChecksum = 0;	// right hand weight
		protected bool linkFlag = false;	// is there a linkage component
		internal int CurrentFormat = FORMAT_REGULAR;	// default value is regular
		private int groupOffsetColumn = 6;
		private int groupLimitColumn = 5;
		private int outerDivisorColumn = 4;
		private int innerDivisorColumn = 4;
		private int checksumModulus = 79;
		private bool debug = false;
		
		
	/// <summary>
	///Constructor
	///</summary>
		public RSS14(){
			barType = BarCode.RSS14;
		}
		
		
		
	/// <summary>
	///What format to use
	///Default is FORMAT_REGULAR
	///</summary>
	[Description("Which format to use, the default is FORMAT_REGULAR")]
	[Category("Format")]
		public int RSSFormat {
			get { return CurrentFormat; }
			set { CurrentFormat = value; }
		}
		
		
	/// <summary>
	///This is the top level method to create a stacked RSS14 barcode.
	///</summary>
		protected void paintStackedBarcode(Graphics g, int[] pattern){
			int col = 0;
			int p = 0;
			int[][] map = null;
			int[] separator = null;
			
			if(CurrentFormat == FORMAT_STACKED){
				map = BarCode.apq(50, 3, qb);
				separator = new int[3];
				separator[0] = 5 * rb;
				separator[1] = 1 * rb;
				separator[2] = 7 * rb;
			}else{
				map = BarCode.apq(50, 5, qb);
				separator = new int[5];
				separator[0] = qv;
				separator[1] = 1 * rb;
				separator[2] = 1 * rb;
				separator[3] = 1 * rb;
				separator[4] = qv;	
			}
			col += BarCode.rr(map, col, p, 1, false);
			col += BarCode.rr(map, col, p, 1, true);
			
			bool isBLACK=true;
			// The first 21 elements form the top row. isBLACK carries over into the bottom row, so
			// colours keep alternating across the split.
			for(int i=0; i < pattern.GetLength(0) / 2; i++){
				col += BarCode.rr(map, col, p, pattern[i], !isBLACK);
				isBLACK = ! isBLACK;
			}
				
			col += BarCode.rr(map, col, p, 1, true);
			col += BarCode.rr(map, col, p, 1, false);		
			// The data rows are 0 and 2 (stacked) or 0 and 4 (omnidirectional). The rows between
			// them are separator rows, filled in afterwards from both data rows.
			if(CurrentFormat == FORMAT_STACKED)
				p = 2;
			else
				p = 4;
			
			col = 0;
			col += BarCode.rr(map, col, p, 1, true);
			col += BarCode.rr(map, col, p, 1, false);
			
			for(int i= pattern.GetLength(0) / 2; i < pattern.GetLength(0); i++){
				col += BarCode.rr(map, col, p, pattern[i], !isBLACK);
				isBLACK = ! isBLACK;
			}
			
			col += BarCode.rr(map, col, p, 1, false);
			col += BarCode.rr(map, col, p, 1, true);	
			
			if(CurrentFormat == FORMAT_STACKED)
				fillStackedSeparatorRow(map);
			else
				fillOmnidirectionalSeparatorRows(map);
			
			int[] sep = new int[map[0].GetLength(0)];
			buildStackedSeparator(map[0], sep);
			renderRSS(g, map, sep, true, false, 2);
		}
		
		
	/// <summary>
	///This is the top level method to draw all the RSS14 non-stacked barcodes.
	///Currently FORMAT_REGULAR and FORMAT_TRUNCATED are supported.
	///</summary>
		 protected void paintNonStackedBarcode(Graphics g, int[] pattern){
			int[][] map = BarCode.apq(96, 1, BarCode.qf);
			int col = 0;
			
			// Truncated symbols use a fixed height of 13 modules. This overrides the minimum of 33
			// modules set in paintBarcode.
			if(CurrentFormat == FORMAT_TRUNCATED) qv=rb * 13;
			
			col += BarCode.rr(map, col, 0, 1, false);
			col += BarCode.rr(map, col, 0, 1, true);

			bool isBLACK=true;
			for(int i=0; i < pattern.GetLength(0); i++){
				col += BarCode.rr(map, col, 0, pattern[i], !isBLACK);
				isBLACK = ! isBLACK;
			}

			col += BarCode.rr(map, col, 0, 1, false);
			col += BarCode.rr(map, col, 0, 1, true);

			int[] separator = new int[map[0].GetLength(0)];
			buildSeparator(map[0], separator);

			renderRSS(g, map, separator, false, false, 4);
		 }
		
	/// <summary>
	///The entry point for painting a barcode
	/// </summary>
	protected override void paintBarcode(Graphics g){
		base.paintBarcode(g);

		// not RSS14
		if(barType != BarCode.RSS14) return;

		// Limited and expanded formats are not drawn here, so any other value falls back to
		// regular.
		if(CurrentFormat != FORMAT_REGULAR && CurrentFormat != FORMAT_STACKED_OMNIDIRECTIONAL
		 && CurrentFormat != FORMAT_TRUNCATED && CurrentFormat != FORMAT_STACKED)
			CurrentFormat = FORMAT_REGULAR;

		if(qh.Length > 0) linkFlag = true;
		else linkFlag=false;

		currentX = qp;
		currentY = qq;

		//a bit bigger than UPC
		if(qv < rb*33) qv = rb*33;

		// create the data pattern
		int [] pattern = createRSS14Pattern(qg);

		if(CurrentFormat == FORMAT_REGULAR || CurrentFormat == FORMAT_TRUNCATED)
			paintNonStackedBarcode(g, pattern);
		else
			paintStackedBarcode(g, pattern);
	}
	
	
	
	
	
		
	/// <summary>
	///createRSS14Pattern
	///This is the main engine that creates the pattern of bars for a regular or
	///truncated variant of the RSS14.
	/// </summary>
	protected int[] createRSS14Pattern(String dataStr){
	
		int[] pattern = new int[42];
		
		// create Big Number from dataStr
		BigNumber tmp = new BigNumber(dataStr, 10);

		int checksum=0;
		
		//if linkflag, then add a 14 digit number
		if(linkFlag)
			tmp = tmp.se(new BigNumber("10000000000000", 10));

		if(debug) Console.WriteLine("Data is "+tmp.ToString(10));
				
		// separator characters
		pattern[11] = 1;
		pattern[12] = 1;
		pattern[29]  = 1;
		pattern[30]  = 1;
		
		// left hand 
		// N is the quotient that feeds the left half; the right half is P, the remainder of the
		// same division, further down.
		long N = tmp.aqf(new BigNumber("4537077", 10)).apv();

		// weighted value
		long r = N / 1597;
		long q = N % 1597;
		
	
		// find odd or even N group
		int leftGroup=0;
		while (r > outerGroups[leftGroup][groupLimitColumn] && leftGroup < 4) leftGroup++;

		// get vars for iteration
		int a = outerGroups[leftGroup][0];
		int b = outerGroups[leftGroup][1];
		// The value inside the group splits into an odd-element value (j, the quotient) and an
		// even-element value (k, the remainder), using that group's divisor column.
		long j = (r - outerGroups[leftGroup][groupOffsetColumn]) / outerGroups[leftGroup][outerDivisorColumn];
		long k = (r - outerGroups[leftGroup][groupOffsetColumn]) % outerGroups[leftGroup][outerDivisorColumn];
		
		if(debug) Console.WriteLine("Value 1 is  "+j);

		// produce a narrow width on odd groups
		int[] c = getRSSwidths((int) j, a, 4, b, 1);

		checksum = 0;
		for(int i=0; i < 4; i++){
				if(debug) Console.WriteLine("width is " + c[i]);
				pattern[i * 2] = c[i];
				checksum+= (leftWeights[i * 2] * c[i]);
				checksum %= checksumModulus;
		}
		
		// iterate on right
		a = outerGroups[leftGroup][2];
		b = outerGroups[leftGroup][3];
		if(debug) Console.WriteLine("Value 2 is  "+k);
		c = getRSSwidths((int) k, a, 4, b, 0);
		
		for(int i=0; i < 4; i++){
			if(debug) Console.WriteLine("width is " + c[i]);
			// iterate on left and right
			pattern[i * 2+1] = c[i];
			checksum+= (leftWeights[i *2 + 1] * c[i]);
			checksum %= checksumModulus;
		}
		
		// find odd group
		leftGroup=0;
		while (q > innerGroups[leftGroup][groupLimitColumn] && leftGroup < 3) leftGroup++;
		
		// calc modulo values
		a = innerGroups[leftGroup][0];
		b = innerGroups[leftGroup][1];
		j = (q - innerGroups[leftGroup][groupOffsetColumn]) / innerGroups[leftGroup][innerDivisorColumn];
		k = (q - innerGroups[leftGroup][groupOffsetColumn]) % innerGroups[leftGroup][innerDivisorColumn];

		// produce a wide width on odd groups
		if(debug) Console.WriteLine("Value 3 is  " + j);
		c = getRSSwidths((int) j, a, 4, b, 1);
		for(int i=0;i < 4;i++){
			if(debug) Console.WriteLine("width is " + c[i]);
			// swap right hand width order positions
			pattern[19-i*2]  = c[i];
			checksum+= (leftWeights[i * 2 + 1 + 8] * c[i]);
			checksum %= checksumModulus;
		}
			
		// same values for left and right
		a = innerGroups[leftGroup][2];
		b = innerGroups[leftGroup][3];
		if(debug) Console.WriteLine("Value 4 is  " + k);
		c = getRSSwidths((int) k, a, 4, b, 0);

		// iterate on left and right
		for(int i=0; i < 4 ; i++){
			if (debug) Console.WriteLine("width is " + c[i]);
			// swap right hand width order positions
			pattern[20-i*2] = c[i];
			checksum+= (leftWeights[i * 2 + 8] * c[i]);
			checksum %= checksumModulus;
		}

		// calc modulo values
		// right hand
		long P = tmp.mod(new BigNumber("4537077", 10)).apv();

		// weighted value
		long p = P / 1597;
		long o = P % 1597;
	
		// find odd or even p value
		int rightGroup=0;
		while (p > outerGroups[rightGroup][groupLimitColumn] && rightGroup < 4) rightGroup++;

		// get vars for iteration
		a = outerGroups[rightGroup][0];
		b = outerGroups[rightGroup][1];
		j = (p - outerGroups[rightGroup][groupOffsetColumn]) / outerGroups[rightGroup][outerDivisorColumn];
		k = (p - outerGroups[rightGroup][groupOffsetColumn]) % outerGroups[rightGroup][outerDivisorColumn];
		
		if(debug) Console.WriteLine("Value 5 is  " + j);
		// produce a narrow width on odd groups
		c = getRSSwidths((int) j, a, 4, b, 1);
		
		// Right outer pair fills the pattern from the far end inward (41, 39, 37, 35 then 40, 38,
		// 36, 34), so the right half reads as a mirror of the left half.
		for(int i=0;i < 4;i++){
			if(debug) Console.WriteLine("width is " + c[i]);
			pattern[41-i*2] = c[i];
			checksum+= (rightWeights[i * 2] * c[i]);
				checksum %= checksumModulus;
		}
		
		// iterate on right
		a = outerGroups[rightGroup][2];
		b = outerGroups[rightGroup][3];
		if(debug) Console.WriteLine("Value 6 is  " + k);
		c = getRSSwidths((int) k, a, 4, b, 0);
		
		// iterate on left and right
		for(int i=0 ; i < 4; i++){
			if(debug) Console.WriteLine("width is " + c[i]);
			pattern[40-i*2] = c[i];
			checksum+= (rightWeights[i * 2 + 1] * c[i]);
			checksum %= checksumModulus;
		}  
		
		// find even q group value
		rightGroup=0;
		while(o > innerGroups[rightGroup][groupLimitColumn] && rightGroup < 3) rightGroup++;
		
		// calc modulo values
		a = innerGroups[rightGroup][0];
		b = innerGroups[rightGroup][1];
		j = (o - innerGroups[rightGroup][groupOffsetColumn]) / innerGroups[rightGroup][innerDivisorColumn];
		
		k = (o - innerGroups[rightGroup][groupOffsetColumn]) % innerGroups[rightGroup][innerDivisorColumn];

		// produce a wide width on odd groups
		if(debug) Console.WriteLine("Value 7 is  " + j);
		c = getRSSwidths((int) j, a, 4, b, 1);
		
		for(int i=0; i < 4; i++){
			if(debug) Console.WriteLine("width is " + c[i]);
			pattern[22+i*2] = c[i];
			checksum+= (rightWeights[i *2 + 1 + 8] * c[i]);
				checksum %= checksumModulus;
		}
			
		// same values for left and right
		a = innerGroups[rightGroup][2];
		b = innerGroups[rightGroup][3];
		if(debug) Console.WriteLine("Value 8 is  " + k);
		c = getRSSwidths((int) k, a, 4, b, 0);
		for(int i=0; i < 4; i++){
				if(debug) Console.WriteLine("width is " + c[i]);
			pattern[21+i*2] = c[i];
			checksum+= (rightWeights[i *2 + 8] * c[i]);
			checksum %= checksumModulus;
		}
		
		// calculate full checksum
		if (checksum >= 8) checksum++;
		if (checksum >= 72) checksum++;
		if(debug) Console.WriteLine("Checksum is " + checksum);
		leftChecksum = checksum/9;
		rightChecksum = checksum % 9;
		// Each finder value picks three consecutive widths from finderWidths. The left finder is
		// written forward into pattern 8..10 and the right finder backward into 33..31, so it
		// mirrors.
		for(int i=0 ; i < 3; i++)
			pattern[8+i] = finderWidths[leftChecksum*3+i];
		// Pattern layout: 0..7 left outer, 8..10 left finder, 11..12 and 29..30 fixed width-1
		// elements, 13..20 left inner, 21..28 right inner, 31..33 right finder, 34..41 right
		// outer.
		for(int i=0; i < 3; i++)
			pattern[33-i] = finderWidths[rightChecksum*3+i];
		
		for(int i=0 ; i < pattern.GetLength(0); i++)
			if(debug) Console.WriteLine("Bar "+i+" = "+pattern[i]);

		return pattern;
	}
	
	
	
	/// <summary>
	///Calculates the element widths for a character value.
	/// </summary>
	protected int[] getRSSwidths(int val, int n, int elements, int maxWidth, int noNarrow){
		int a,  b,  c,  subVal,  v;
		int narrowMask=0;
		int[] widths = new int[14];
		
		for (a = 0; a < elements-1; a++){
			// b is tried from 1 upward. The bit for position a is set only while b is 1, so
			// narrowMask records whether some element already has width 1.
			for (b=1, narrowMask |= (1<<a); ; b++, narrowMask &= ~(1<<a)){
				subVal = combins(n-b-1, elements-a-2);
				if((noNarrow==0) && 
					narrowMask==0 && (n-b-(elements-a-1) >= (elements-a-1))){
					subVal -= combins(n-b-(elements-a), elements-a-2);
				}
				if (elements-a-1 > 1){
					for(v=0, c=n-b-(elements-a-2); c > maxWidth; c--){
						v += combins(n-b-c-1, elements-a-3);
					}
					subVal -= v * (elements-1 - a);
				} else if (n-b > maxWidth){
					subVal--;
				}
				// Subtracts the number of combinations that start with width b. Once val goes
				// negative, b is the right width, and the subtraction is undone after the loop.
				val -= subVal;
				if (val < 0){
					break;
				}
			}
			val += subVal;
			n -= b;
			widths[a] = b;
		}
		widths[a] = n;
		return widths;
	}

	//number is combination of objects at r at a time out of n
	protected int combins(int n, int r){
		int i, j, val;
		int maxDenom;
		int minDenom;
		
		if (n - r > r){
			minDenom = r;
			maxDenom = n - r;
		} else {
			minDenom = n - r;
			maxDenom = r;
		}
		val = 1;
		j = 1;
		for (i = n; i > maxDenom; i--){
			val *= i;
			if (j <= minDenom){
				val /= j;
				j++;
			}
		}
		for (;j <= minDenom; j++){
			val /= j;
		}
		return val;
	}
		
		
		
	/// <summary>
	///This method draws the barcode that is passed into it
	/// </summary>
	protected void renderRSS(Graphics g, int[][] map, int[] separator, bool isStacked, bool isExpanded, int columns){
		int[][] linkage=null;
		int x = qp;
		int y = qq;
		
		if(linkFlag){
			RssEncoder cbin = new RssEncoder();

			cbin.sk(qh);
			cbin.MaxWidth = columns;
			linkage = cbin.tw();
			// data the component cannot take: no symbol
			if(linkage == null) return;

			// Places the composite over the linear symbol, shifting the linear part right by the
			// width difference plus one.
			if(!isStacked && !isExpanded) x = qp;
			if(isStacked && !isExpanded) x = qp + 1;
			if(isStacked)
				if(isExpanded) x = qp + 2;

			BarCode.rr(g, x, y, linkage, qm, linkage.GetLength(0), rb, qt);
			y = y + (qm*linkage.GetLength(0));
			
			if(!isStacked && !isExpanded) x = qp + (linkage[0].GetLength(0) -
				map[0].GetLength(0))+1;
			if(isStacked && !isExpanded) x = qp;
			if(isStacked)
				if(isExpanded) x = qp;
			int[][] sep = { separator } ;

			BarCode.rr(g, x, y, sep, rb, 1, rb, qt);
			y = y + (rb);
		}

		if(!isStacked){
			BarCode.rr(g, x, y, map, qv, map.GetLength(0), rb, qt);
			y = y + (qv);
		}
		
		// stacked rss
		if(isStacked && !isExpanded){
			int [] b = new int[(map.GetLength(0))];
			int width=0;
			int threshold = 2;
			if(CurrentFormat == FORMAT_STACKED_OMNIDIRECTIONAL) threshold = 4;
			for(int i=0; i < b.GetLength(0); i++){
				// Row heights: every threshold-th row (rows 0 and 2 of a stacked map, rows 0 and 4
				// of an omnidirectional map) is a data row at full height qv. The rows between are
				// one module high.
				if((i % threshold) == 0)
					b[i] = qv;
				else
					b[i] = rb;
				width += b[i];
			}
			BarCode.rr(g, x, y,  map, b, map.GetLength(0), rb, 0 ,0, qt);
			y = y + width;							
		}
		
		// expanded stacked rss
		if(isStacked && isExpanded){                    
			int[] b = new int[(map.GetLength(0))];
			int width=0;
                        
			for(int i = 0; i < b.GetLength(0); i++){
				if((i % 4) == 0)	
					b[i] = qv;
				else
	        		b[i] = rb;
				width += b[i];
			}
			BarCode.rr(g, x, y, map, b, map.GetLength(0), rb, 0, 0, qt);
			y = y + width;
		} // end of expanded stacker rss
                        
		if(!isExpanded){
			String gtin = qg;
			// The GTIN is left-padded to 13 digits and shown as (01) plus the digits plus a
			// computed check digit, unless qi supplies the text.
			while(gtin.Length < 13)
				gtin = "0" + gtin;
			String display = "(01)" + gtin + UPCEANCheck(gtin);
			if(qi != null) 
				display = qi;
			paintText(g, display, currentX, y);
		}else{
			if(qi != null)
				paintText(g, qi, currentX, y);
		}
		currentY = y;
	}
	
	
	
	/// <summary>
	///generate the separate row in a stacked barcode
	/// </summary>
	private void fillStackedSeparatorRow(int[][] map){
		int col = 0;
		bool isBLACK = false;
		int p = 1;
		int w = map[0].GetLength(0);
		
		col += BarCode.rr(map, col, p, 1, false);
		for(int i=1; i < w; i++){
			if(map[0][col] == map[2][col]){
				
				if(map[0][col] == qc){
					col += BarCode.rr(map, col, p, 1, false);
					isBLACK = false;
				}else{
					col += BarCode.rr(map, col, p, 1, true);
					isBLACK = true;
				}
			}else{
				// Near the ends (i ≤ 3 or i ≥ w-4) the separator module stays light instead of
				// alternating.
				if((i <= 3) || (i >= w-4)){
					isBLACK = false;
				} else {
					isBLACK = !isBLACK;
				}
				col += BarCode.rr(map, col, p, 1, isBLACK);
			}
		}
	}
	
	
	/// <summary>
	/// build the separator pattern above a stacked barcode
	/// </summary>
	private void buildStackedSeparator(int[] a, int[] separator){
		int w = a.GetLength(0);
		
		for(int i=4; i < w-4; i++){
			// Columns 18..30 lie over the finder pattern and alternate colours inside light areas.
			// For finder value 3, column 28 is forced dark and left untouched, to keep the
			// separator pattern valid there.
			if((i>=18) && (i<=30)){
				if((leftChecksum == 3) && (i == 27))
					separator[i+1] = qc;
				else if ((leftChecksum == 3) && (i == 28)) { }
				else{
					if(a[i]==qc)
						separator[i]=qb;
					else {
						if(separator[i-1] == qc)
							separator[i] = qb;
						else
							separator[i] = qc;
					}
				}
			} else {
				if(a[i]==qb)
					separator[i]=qc;
				else
					separator[i]=qb;
			}
		}
	}
				
	private void buildSeparator(int[] a, int[] separator){
		int w = a.GetLength(0);
		
		for(int i=4; i < w-4; i++){
			// The second range 65..77 covers the right finder in the 96-module regular row, so the
			// rightChecksum exception there applies at column 75.
			if(((i>=18) && (i<=30)) || ((i>=65) && (i<=77))){
				if((rightChecksum == 3) && (i == 74) )
					separator[i+1] = qc;
				else if ((rightChecksum == 3) && (i == 75)) { }
				else if ((leftChecksum == 3) && (i == 27))
					separator[i+1] = qc;
				else if ((leftChecksum == 3) && (i == 28)) { }
				else {
					if(a[i]==qc)
						separator[i]=qb;
					else {
						if(separator[i-1] == qc)
							separator[i] = qb;
						else
							separator[i] = qc;
					}
				}
			} else {
				if(a[i]==qb)
					separator[i]=qc;
				else
					separator[i]=qb;
			}
		}
	}
	
	/// <summary>
	/// generate the separator rows of a stacked omnidirectional barcode
	/// </summary>
	private void fillOmnidirectionalSeparatorRows(int[][] map){
		bool isBLACK = false;
		int p = 1;
		int w = map[0].GetLength(0);
				
		for(int i=4; i < w-4; i++){
			if((i>=18) && (i<=30)){
				if(map[0][i] == qc){
					BarCode.rr(map, i, p, 1, false);
				} else {
					BarCode.rr(map, i, p, 1, map[1][i-1] == qb);
				}
			} else {
				if(map[0][i] == qb){
					BarCode.rr(map, i, p, 1, true);
				} else {
					BarCode.rr(map, i, p, 1, false);
				}
			}
		}
		
		// The middle separator row of the omnidirectional map alternates light and dark across the
		// whole width apart from the 4-module edges.
		p = 2;
		isBLACK = false;
		for(int i=4; i < w-4; i++){
			BarCode.rr(map, i, p, 1, isBLACK);
			isBLACK=!isBLACK;
		}
		
		p = 3;
		for(int i=4; i < w-4; i++){
			// This row is checked against the bottom data row, whose finder sits one column
			// further right (19..31) than in the top row.
			if((i>=19) && (i<=31)){
				if((rightChecksum == 3) && (i == 28))
					BarCode.rr(map, i+1, p, 1, true);
				else if ((rightChecksum == 3) && (i == 29)) { }
				else if(map[4][i] == qc){
					BarCode.rr(map, i, p, 1, false);
				} else {
					BarCode.rr(map, i, p, 1, map[3][i-1] == qb);
				}
			} else {
				if(map[4][i] == qb){
					BarCode.rr(map, i, p, 1, true);
				} else {
					BarCode.rr(map, i, p, 1, false);
				}
			}
		}
	}
	
} // end of class
}

/*
 * Wraps BigInteger so callers can parse digit strings in a radix, compare, divide, take
 * remainders, add, and convert back to int, long or a radix string; the arithmetic returns a new
 * instance.
 */
using System;
using System.Numerics;

namespace Barcodes.RSS
{
	/// <summary>
	/// Whole number of any size, over the framework's BigInteger.
	/// </summary>
	public class BigNumber{
		private BigInteger value;

		private BigNumber(BigInteger value){
			this.value = value;
		}

		public BigNumber(string digits) : this(digits, 10){
		}

		public BigNumber(string digits, int radix){
			// This is Horner's rule: "1A" in radix 16 gives 0*16+1 = 1, then 1*16+10 = 26.
			foreach(char c in digits)
				value = value * radix + Convert.ToInt32(c.ToString(), radix);
		}

		// compare: negative, 0 or positive
		public int aqe(BigNumber other){
			return value.CompareTo(other.value);
		}

		// divide
		public BigNumber aqf(BigNumber other){
			return new BigNumber(BigInteger.Divide(value, other.value));
		}

		public BigNumber mod(BigNumber other){
			return new BigNumber(BigInteger.Remainder(value, other.value));
		}

		// add
		public BigNumber se(BigNumber other){
			return new BigNumber(value + other.value);
		}

		public int apu(){
			return (int)value;
		}

		public long apv(){
			return (long)value;
		}

		public string ToString(int radix){
			if(radix == 10 || value.IsZero) return value.ToString();
			string digits = "";
			// The lowest digit comes out first, so each one is prepended; zero returns early
			// because this loop would give an empty string.
			for(BigInteger rest = value; !rest.IsZero; rest /= radix)
				digits = Convert.ToString((int)(rest % radix), radix) + digits;
			return digits;
		}
	}
}

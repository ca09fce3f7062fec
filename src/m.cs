using System;
using System.Text;

namespace Barcodes.RSS
{
	/// <summary>
	/// GS1 data (the element string without parentheses, # for FNC1) to the binary string of an
	/// RSS Expanded symbol, or of a composite component. Bit i of the string is bit (7 - i % 8) of
	/// byte i / 8.
	/// </summary>
	class m{
		// symbol characters in a row of an RSS Expanded symbol; for a composite component its columns
		public int yv = 22;

		private const int NUMERIC = 0;
		private const int ALPHANUMERIC = 1;
		private const int ISO = 2;

		private static string punctuation = "!\"%&'()*+,-./:;<=>?_ ";

		// the bit sizes of a composite component for 2, 3 and 4 columns
		private static int[][] componentSizes = {
			new int[]{56, 104, 160, 208, 256, 296, 336},
			new int[]{32, 72, 112, 152, 208, 304, 416, 536, 648, 768},
			new int[]{56, 96, 152, 208, 264, 352, 496, 672, 840, 1016, 1184}
		};

	/// <summary>
	///0 when every character can be encoded, else 1
	/// </summary>
		public int zb(string data){
			foreach(char c in data)
				if(!isNumeric(c) && !isAlphanumeric(c) && !isIso(c)) return 1;
			return 0;
		}

	/// <summary>
	///Writes value as count bits from bit position on; returns the next position.
	/// </summary>
		public int zb(byte[] bits, int position, int count, int value, int symbolFlag){
			for(int i=0; i < count; i++, position++){
				int mask = 0x80 >> (position % 8);
				if(((value >> (count - 1 - i)) & 1) != 0)
					bits[position / 8] |= (byte)mask;
				else
					bits[position / 8] &= (byte)~mask;
			}
			return position;
		}

	/// <summary>
	///Writes the data: with symbolFlag 0 as a composite component from bit 0, returning its size in
	///bits; else as an RSS Expanded symbol from bit 1 on, leaving the linkage flag and the
	///variable length field as they are, returning the number of data characters. Negative when
	///the data do not fit.
	/// </summary>
		public int zb(string data, byte[] bits, int symbolFlag){
			string head;
			int position;

			if(symbolFlag == 0){
				// general purpose method
				head = "0";
				position = 0;
			}else if(isGtin(data)){
				// method 1: the first digit in 4 bits and 12 digits in groups of 3, the check digit
				// dropped
				zb(bits, 1, 1, 1, symbolFlag);
				head = toBits(data[2] - '0', 4);
				for(int i=3; i < 15; i += 3)
					head += toBits(int.Parse(data.Substring(i, 3)), 10);
				data = data.Substring(16);
				position = 4;
			}else{
				// method 00
				zb(bits, 1, 2, 0, symbolFlag);
				head = "";
				position = 5;
			}

			int mode = NUMERIC;
			int digit = -1;
			string general = compact(data, ref mode, ref digit);
			int length = position + head.Length + general.Length;
			int size = fitSize(length, symbolFlag);

			// a single digit left over
			if(digit >= 0 && size > 0){
				int rest = size - length;
				if(rest >= 4 && rest <= 6)
					general += toBits(digit + 1, 4);
				else
					general += toBits(11 * digit + 18, 7);
				length = position + head.Length + general.Length;
				size = fitSize(length, symbolFlag);
			}
			if(size < 0) return -1;

			StringBuilder s = new StringBuilder(head + general);
			if(mode == NUMERIC && length < size) s.Append("0000");
			while(position + s.Length < size) s.Append("00100");

			for(int i=0; position < size; i++)
				position = zb(bits, position, 1, s[i] - '0', symbolFlag);

			if(symbolFlag == 0) return size;
			return size / 12;
		}

	/// <summary>
	///The bits the data take: for a composite component the smallest size that holds length,
	///else whole data characters of 12 bits, at least 3, where no row holds one character
	///alone. -1 when length does not fit.
	/// </summary>
		private int fitSize(int length, int symbolFlag){
			if(symbolFlag == 0){
				foreach(int size in componentSizes[yv - 2])
					if(size >= length) return size;
				return -1;
			}
			if(length > 252) return -1;
			int characters = Math.Max(3, (length + 11) / 12);
			if((characters + 1) % yv == 1) characters++;
			return characters * 12;
		}

	/// <summary>
	///General purpose compaction, starting in mode; leaves mode as it ends and a single digit
	///that numeric mode could not pair in digit.
	/// </summary>
		private string compact(string data, ref int mode, ref int digit){
			StringBuilder s = new StringBuilder();
			int i = 0;
			while(i < data.Length){
				char c = data[i];
				int left = data.Length - i;
				if(mode == NUMERIC){
					if(left >= 2 && isNumeric(c) && isNumeric(data[i + 1])){
						s.Append(toBits(11 * numericValue(c) + numericValue(data[i + 1]) + 8, 7));
						i += 2;
					}else if(left == 1 && c >= '0' && c <= '9'){
						digit = c - '0';
						i++;
					}else{
						s.Append("0000");
						mode = ALPHANUMERIC;
					}
				}else if(c == '#'){
					s.Append("01111");
					mode = NUMERIC;
					i++;
				}else if(mode == ALPHANUMERIC){
					if(isIso(c)){
						s.Append("00100");
						mode = ISO;
					}else if(allNumeric(data, i, 6) || ((left == 4 || left == 5) && allNumeric(data, i, left))){
						s.Append("000");
						mode = NUMERIC;
					}else{
						if(c >= '0' && c <= '9') s.Append(toBits(c - '0' + 5, 5));
						else if(c >= 'A' && c <= 'Z') s.Append(toBits(c - 'A' + 32, 6));
						else s.Append(toBits("*,-./".IndexOf(c) + 58, 6));
						i++;
					}
				}else{
					bool noIso = true;
					for(int j=i; j < data.Length && j < i + 10; j++)
						if(isIso(data[j])) noIso = false;
					if(noIso && allNumeric(data, i, 4)){
						s.Append("000");
						mode = NUMERIC;
					}else if(noIso && allNumeric(data, i, 5, true)){
						s.Append("00100");
						mode = ALPHANUMERIC;
					}else{
						if(c >= '0' && c <= '9') s.Append(toBits(c - '0' + 5, 5));
						else if(c >= 'A' && c <= 'Z') s.Append(toBits(c - 'A' + 64, 7));
						else if(c >= 'a' && c <= 'z') s.Append(toBits(c - 'a' + 90, 7));
						else s.Append(toBits(punctuation.IndexOf(c) + 232, 8));
						i++;
					}
				}
			}
			return s.ToString();
		}

		// 01, 14 digits and the right check digit
		private bool isGtin(string data){
			if(data.Length < 16 || !data.StartsWith("01") || !allNumeric(data, 2, 14) || data.IndexOf('#', 2, 14) >= 0)
				return false;
			int sum = 0;
			for(int i=0; i < 13; i++)
				sum += (data[2 + i] - '0') * (i % 2 == 0 ? 3 : 1);
			return (10 - sum % 10) % 10 == data[15] - '0';
		}

		private static bool isNumeric(char c){
			return (c >= '0' && c <= '9') || c == '#';
		}

		private static bool isAlphanumeric(char c){
			return (c >= 'A' && c <= 'Z') || "*,-./".IndexOf(c) >= 0;
		}

		private static bool isIso(char c){
			return (c >= 'a' && c <= 'z') || (punctuation.IndexOf(c) >= 0 && !isAlphanumeric(c));
		}

		private static int numericValue(char c){
			return (c == '#') ? 10 : c - '0';
		}

		// count characters from start on, all numeric, or with alphanumeric true numeric or alphanumeric
		private static bool allNumeric(string data, int start, int count, bool alphanumeric = false){
			if(start + count > data.Length) return false;
			for(int i=start; i < start + count; i++)
				if(!isNumeric(data[i]) && !(alphanumeric && isAlphanumeric(data[i]))) return false;
			return true;
		}

		private static string toBits(int value, int count){
			return Convert.ToString(value, 2).PadLeft(count, '0');
		}
	}
}

/*
 * A base class turns a decimal digit string into base-900 values, sums element widths along a row
 * from color and width strings, and turns a bit pattern into a run-length digit string. The
 * partial encoder class holds shared static layout tables and computes check words modulo 929,
 * using log and antilog tables built from powers of 3.
 */
using System;using System.Collections;using System.Drawing;using System.Drawing.Imaging;using Barcodes.RSS; using System.Globalization;
namespace Barcodes.RSS { abstract class RssEncoderBase{public string DisplayText;public int MinWidth;public int MaxWidth;protected int currentX;protected int currentY;protected int ModuleWidth;
/// <summary>
/// Prepending "1" keeps leading zeros of the input from vanishing when the string becomes a number.
/// The result lists base-900 values most significant first, and the 30-slot buffer caps how many
/// values can be returned.
/// </summary>
protected int[][] Grid;public int[]ToBase900Digits(string number){int[]buffer=new int[30];number="1"+number;int[]result;BigNumber value=new BigNumber(number);int count=0;
// Each pass stores the remainder modulo 900, lowest value first; the copy loop afterwards reverses
// that order.
for(;value.aqe(new BigNumber("0"))!=0;value=value.aqf(new BigNumber("900")))
buffer[count++]=value.mod(new BigNumber("900")).apu();result=new int[count];for(int i=1;i<=count;i++)result[i-1]=buffer[count-i];return result;}protected int MeasurePattern(int[][]map,string patternColor,
string patternBars,int x,int y){char colorChar,barChar;int total=0;for(int index=0;index<patternColor.Length;index++){colorChar=patternColor[index];barChar=patternBars[index];int width=BarCode.rr(map,x,y,
ModuleWidth*(barChar-48),colorChar=='b');x+=width;total+=width;}return total;}protected string ToRunLengthString(int value){int runLength=0;int mask=1;int currentBit=-1;string result="";{int bit;int position=0;for(;position<17;position++){if(currentBit==-1){
// The 17 bits are read from the lowest upward, and each finished run is prepended. For 6 the runs
// are 1 zero, 2 ones and 14 zeros, giving "1421".
currentBit=value&mask;if(currentBit>0)currentBit=1;}bit=value&mask;if(bit>0)bit=1;if(currentBit==bit)runLength++;else{result=string.Concat(runLength,result);currentBit=value&mask;if(currentBit>0)currentBit=1;runLength=1;}mask*=2;}}result=string.Concat(runLength,
result);return result;}}partial class RssEncoder:RssEncoderBase{public static int Modulus,Divisor,Stride,Shift,RowHeight,RowCount,ColumnCount,QuietZone,GuardWidth,ElementCount,SegmentCount,CheckCount,SymbolWidth,BarWidth,SpaceWidth,FirstValue,LastValue;public static int[]ValueWeights,
EvenWidths,OddWidths,FinderWeights,RowWeights,GroupWidths,GroupOffsets,ModuleWidths,Sequence;public int[]Widths;public int[]CodeWords=null;public int[]Values,Checks;protected int CurrentRow=-1;public long Minimum(long first,long second){if(first>second)return second;else return first;}
/// <summary>
/// Check words are written from codeWords[dataCount] onward, so the array must hold
/// dataCount+checkCount entries. The 512-entry generator limits checkCount to 511.
/// </summary>
protected void AppendCheckWords(int[]codeWords,int dataCount,int checkCount){int i,j;int[]logTable,expTable;int[]generator=new int[512];int modulus=929;logTable=new int[modulus];expTable=new int[modulus];j=0;for(;j<929;j++)logTable[j]=0;i=1;j=0;
// The generator is built from the roots 3^1 to 3^checkCount with alternate coefficients negated,
// then the data is divided through a shift register. MultiplyMod adds logarithms and returns 0 for
// a zero factor, because zero has no logarithm.
for(;j<928;j++){expTable[j]=i;logTable[i]=j;i=i*3%929;}generator[0]=1;i=1;for(;i<checkCount+1;i++)generator[i]=0;i=0;for(;i<checkCount;i++){j=i;for(;j>=0;j--)generator[j+1]=(generator[j]+this.MultiplyMod(generator[j+1],expTable[i+1],
logTable,expTable,modulus))%modulus;generator[0]=this.MultiplyMod(generator[0],expTable[i+1],logTable,expTable,modulus);}i=checkCount-1;for(;i>=0;i-=2)generator[i]=(modulus-generator[i])%modulus;i=dataCount;for(;i<dataCount+checkCount;i++)codeWords[i]=0;for(int k=0;k<dataCount;k++){int feedback=
(codeWords[dataCount]+codeWords[k])%modulus;i=0;for(;i<checkCount-1;i++)codeWords[dataCount+i]=(codeWords[dataCount+i+1]+modulus-this.MultiplyMod(feedback,generator[checkCount-1-i],logTable,expTable,modulus))%modulus;codeWords[dataCount+checkCount-1]=(modulus-this.MultiplyMod(feedback,generator[0],logTable,expTable,modulus))%modulus;}i=dataCount;for(;i<dataCount+checkCount;i++)codeWords[i]=
(modulus-codeWords[i])%modulus;}protected int findChar(string[][]table,string c){for(int row=0;row<table.GetLength(0);row++)if(c.CompareTo(table[row][0])==0)return row;return
-1;}private int MultiplyMod(
int x,int y,int[] logTable,int[] expTable, int modulus){if(x==0||y==0)return 0; else{int product=expTable[(logTable[x]+logTable[y])%(modulus-1)];return product;}}}}

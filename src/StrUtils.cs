/*
 * Counts characters for display width and tests whether a string is blank.
 */
using System;
using System.Security.Cryptography;
using System.Net.Sockets;

public class StrUtils
{
	
	public static int ChinaCharNum(  string str)
	{
		int num = 0;
		for (int i = 0; i< str.Length; i++)
		{
			char c = str[i];
			// '一' to '\x9fa5' is the basic CJK unified ideographs block; the second test adds the
			// full-width ranges U+FF01–FF0F, FF1A–FF20, FF3B–FF40 and FF5B–FF5E.
			if ((int) c >= '一' && (int) c <= '\x9fa5')
			{
				num++;
			}
			if (((c >= 65281 && c <= 65295) || (c >= 65306 && c <= 65312) || (c >= 65339 && c <= 65344)) || (c >= 65371 && c <= 65374))
			{
				num++;
			}
		}
		return num;
	}
	
	public static int Len(  string str)
	{
		int num2 = 0;
		int index = 0;
		int length = str.Length;
		while (index < length)
		{
			char ch = str[index];
			if((ch >= 19968 && ch <= 0x9fa5)){
				num2 += 1;
			}
			if (((ch >= 65281 && ch <= 65295) || (ch >= 65306 && ch <= 65312) || (ch >= 65339 && ch <= 65344)) || (ch >= 65371 && ch <= 65374))
			{
				num2 += 1;
			}
			// Every character counts once and each matching character once more, so "ab中" gives 4.
			num2 += 1;
			index++;
		}
		return num2;
	}
	
	public static bool StrIsNullOrEmpty(string str){
		if (str == null || str.Equals(string.Empty)) {
			return true;
		}
		// Blank means only spaces, or only \r and \n. A mix such as " \n" is not blank, and
		// neither is a tab.
		if (str.Replace(" ",string.Empty) == null || str.Replace(" ",string.Empty).Equals(string.Empty)) {
			return true;
		}
		str = str.Replace("\r",string.Empty);
		str = str.Replace("\n",string.Empty);
		if (str == null || str.Equals(string.Empty)) {
			return true;
		}
		return false;
	}
	
}

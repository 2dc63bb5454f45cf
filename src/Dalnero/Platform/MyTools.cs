/*
 * Static helpers: lenient parsers that turn strings or objects into numbers and fall back to 0
 * with a log line instead of throwing, case-insensitive dictionary lookup, stream and byte-array
 * utilities, hex formatting and tolerance-based float equality. Float and double parsing use the
 * invariant culture, so "1.5" parses the same on any device locale.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;
using System.Collections.Generic;

namespace Dalnero.Platform{
public static class MyTools
    {

    /// <summary>
    /// Out-of-range text such as "256", or non-numeric text, is logged and yields 0, the same
    /// result as a real "0".
    /// </summary>
    public static byte getByteFromString(string strnum){		
		
		if(strnum==null || strnum.Length == 0) return 0;
		
		byte res = 0;
		try{
			res = System.Convert.ToByte(strnum);
		}catch(System.Exception e){
			Debug.Log(strnum);
			Debug.Log(strnum.Length);
			Debug.Log(e);
		}
		
		return res;
	}
	
	/// <summary>
	/// Accepts any IConvertible value, such as a boxed long or "42". Convert rounds doubles to the
	/// nearest even integer, so 2.5 gives 2 and 3.5 gives 4.
	/// </summary>
	public static int getIntFromObject(object obj){
		
		if (obj == null)
					return 0;
		
		int resT = 0;
		
		try{
			
			resT = System.Convert.ToInt32(obj);
			
		}catch(Exception e){
			
			Debug.Log(obj);
			Debug.Log(e);
			
		}
		
		return resT;
		
		
	}
	
	public static int getIntFromString(string strnum){		
		
		if(strnum==null  || strnum.Length == 0) return 0;
		
		int resT = 0;

		try{
			
			resT = System.Convert.ToInt32(strnum);
			
		}catch(Exception e){
			
			
			Debug.Log(strnum);
			Debug.Log(strnum.Length);
			Debug.Log(e);
			
		}
		
		return resT;
		
		
	}
	
	/// <summary>
	/// Unlike the string variant, an empty string is passed on to Convert, which throws, so the
	/// result is 0 after logging.
	/// </summary>
	public static float getFloatFromObjetc(object strnum){
		
		if (strnum == null)
			return 0;
		
		float resT = 0;

		try{
			
			resT = System.Convert.ToSingle(strnum, System.Globalization.CultureInfo.InvariantCulture);
			
		}catch(Exception e){
			
			Debug.Log(strnum);
			Debug.Log(e);
			
		}
		
		return resT;
		
		
	}

	public static float getFloatFromString(string strnum){		
		
		if(strnum==null  || strnum.Length == 0) return 0.0f;
		
		float resT = 0;
		
		try{
			
			resT = System.Convert.ToSingle(strnum, System.Globalization.CultureInfo.InvariantCulture);
			
		}catch(Exception e){
			Debug.Log(strnum);
			Debug.Log(strnum.Length);
			Debug.Log(e);
			
		}
		
		return resT;
	}
	
	public static double getDoubleFromString(string strnum){		
		
		if(strnum==null  || strnum.Length == 0) return 0.0d;
		
		double resT = 0;
		
		try{
			
			resT = System.Convert.ToDouble(strnum, System.Globalization.CultureInfo.InvariantCulture);
			
		}catch(Exception e){
			Debug.Log(strnum);
			Debug.Log(strnum.Length);
			Debug.Log(e);
			
		}
		
		return resT;
		
		
	}
	
	
	/// <summary>
	/// Splits only on commas and keeps empty entries, so "a,,b" gives three items with an empty
	/// middle one. Null or empty input gives null, not an empty array.
	/// </summary>
	public static string[] getArrayFromString(string strs){
		
		if(string.IsNullOrEmpty(strs)) return null;
		
		return strs.Split(new char[]{','});
		
	}
	


	
    /// <summary>
    /// 获取键值，忽略key大小写,如果没有则返回null
    /// </summary>
    /// <param name="key"></param>
    /// <param name="dict"></param>
    /// <returns></returns>
    public static object getObjectForKeyCase(string key,Dictionary<string,string> dict){

        if(key == null) return null;
        if(dict == null || dict.Keys.Count == 0)return null;

        // The exact lookup runs first. On a miss, the keys are scanned with OrdinalIgnoreCase and
        // the first match in enumeration order wins, so if "Name" and "NAME" are both present,
        // which value comes back depends on that order.
        object res = dict.ContainsKey(key) ? dict[key] : null;
        if(res != null) return res;

        foreach(string itemKey in dict.Keys){

            if(stringCompartCase(itemKey,key)){
                return dict[itemKey];
            }
        }
        
        return null;
    }

    /// <summary>
    /// 获取键值，忽略key大小写,如果没有则返回null
    /// </summary>
    /// <param name="key"></param>
    /// <param name="dict"></param>
    /// <returns></returns>
    public static object getObjectForKeyCase(string key,Dictionary<string,object> dict){
		
		if(key == null) return null;
        if(dict == null || dict.Keys.Count == 0)return null;

        // A key that is present but holds a null value counts as a miss and falls through to the
        // case-insensitive scan.
        object res = dict.ContainsKey(key) ? dict[key] : null;
        if(res != null) return res;
        foreach(string itemKey in dict.Keys){
            if(stringCompartCase(itemKey,key)){
                return dict[itemKey];
            }
        }
		
		return null;
	}
	
	
	/// <summary>
	/// Ordinal comparison matches char by char, so "a" and "A" differ; two nulls compare equal.
	/// </summary>
	public static bool stringCompart(string str1, string str2){
		
		
		System.StringComparer strCom = System.StringComparer.Ordinal;
		
		if(strCom.Compare(str1,str2)==0){
			return true;
		}else{
			return false;
		}
    }

    /// <summary>
    /// 比较字符串（忽略大小写和文化差异）
    /// </summary>
    /// <param name="str1"></param>
    /// <param name="str2"></param>
    /// <returns></returns>
    public static bool stringCompartCase(string str1, string str2){
		
		System.StringComparer strCom = System.StringComparer.OrdinalIgnoreCase;
		
		if(strCom.Compare(str1,str2)==0){
			return true;
		}else{
			return false;
		}
	}


	/// <summary>
	/// Needs a seekable stream that reports Length. It reads in a loop because Read may return
	/// fewer bytes than asked, then rewinds to 0 so the caller can read again. On an exception, the
	/// partly filled buffer is still returned.
	/// </summary>
	public static byte[] StreamToBytes(Stream stream) {

		byte[] read_bytes = new byte[stream.Length];


		try{

			stream.Seek(0, SeekOrigin.Begin);
			int read_count = 0;
			int read_t;
			while(read_count < read_bytes.Length && (read_t = stream.Read(read_bytes, read_count, read_bytes.Length - read_count)) > 0){
				read_count += read_t;
			}
			stream.Seek(0, SeekOrigin.Begin);

		}catch(System.Exception e){
			Debug.Log(e);
		}
		
		return read_bytes;

	}

	
	/// <summary>
	/// MemoryStream wraps the array without copying it, so later changes to the array show through
	/// the stream. Null input is logged and gives null.
	/// </summary>
	public static System.IO.Stream BytesToStream(byte[] bytes) {


		try{

			System.IO.Stream readstream = new MemoryStream(bytes);

			return readstream;
			
		}catch(System.Exception e){
			Debug.Log(e);
		}

		return null;

	}


	/// <summary>
	/// Always returns a fresh array, even when one side is null, so the result never aliases an
	/// input. For example, {1,2} and {3} give {1,2,3}.
	/// </summary>
	public static byte[] byteCombine(byte[] first, byte[] second){

		if(first == null && second == null){
			return null;
		}

		if(first == null){
			byte[] bytes = new byte[second.Length];
			System.Buffer.BlockCopy(second, 0, bytes, 0, second.Length);

			return bytes;
		}
		if(second == null){
			byte[] bytes = new byte[first.Length];
			System.Buffer.BlockCopy(first, 0, bytes, 0, first.Length);
			
			return bytes;
		}

		byte[] bytes1 = new byte[first.Length + second.Length];
		System.Buffer.BlockCopy(first, 0, bytes1, 0, first.Length);
		System.Buffer.BlockCopy(second, 0, bytes1, first.Length, second.Length);
		
		return bytes1;
	}

	public static bool byteEquals(byte[] ba, byte[] bb) {
		if (ba == null || bb == null || ba.Length != bb.Length) {
			return false;
		}
		for (int i = 0, n = ba.Length; i < n; i++) {
			if (ba[i] != bb[i]) {
				return false;
			}
		}
		return true;
	}


	/// <summary>
	/// Each byte becomes two lowercase hex digits: {0x0A, 0xFF} gives "0aff", and a 16-byte hash
	/// gives 32 characters.
	/// </summary>
	public static string bytes16ToString(byte[] bs) {
		StringBuilder md5String = new StringBuilder();
		foreach (byte val in bs) {
			md5String.Append(val.ToString("x2"));
		}
		return md5String.ToString();
		}
	
	/*一些涉及到浮点数的运算*/
	/// <summary>
    /// 通过误差来判断两个float数是否相等。当误差不共存的时候，可以仅调其中一个参数。
    /// </summary>
    /// <param name="a">需要判断的float之一</param>
    /// <param name="b">需要判断的float之二</param>
    /// <param name="absError">允许的绝对误差</param>
    /// <param name="relError">允许的相对误差</param>
    /// <returns>true：在误差允许的范围内。false：超出误差允许范围</returns>
   public static bool isEqualFloat(float a, float b, float absError, float relError)
   {
       if (a == b)
       {
           return true;
       }
       else
       {
           // The absolute check comes first; otherwise the difference is divided by the larger
           // magnitude. Example: a=100, b=101, absError=0.5, relError=0.02; 1 is not under 0.5,
           // but 1/101≈0.0099 ≤ 0.02, so the result is true.
           if (Math.Abs(a - b) < absError)
           {
               //比较绝对误差
               return true;
           }
           else if (Math.Abs(a) > Math.Abs(b))
           {
               return ((Math.Abs((a - b) / a) <= relError) ? true : false);
           }
           else
           {
               return ((Math.Abs((a - b) / b) <= relError) ? true : false);
           }
       }
   }

    /// <summary>
    /// 判断float是否相等(单精度 绝对误差0.000001f)
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    public static bool isEqualFloat(float a, float b) {

        // Only the fixed absolute tolerance applies, so large neighbouring floats such as 1e6 and
        // the next float above it count as unequal.
        if (a == b)
        {
            return true;
        }
        else
        {
            //比较绝对误差
            if (Math.Abs(a - b) < 0.000001f)
                return true;
        }
        return false;
    }
}

}

/*
 * Keeps an integer alongside a reversibly shifted ASCII string form of it, in which each byte of
 * the decimal text is raised by 59. The string is the source of truth. Adding, subtracting and
 * readDataEncrypt first decode it back into data_show, while the constructors and changeData
 * re-encode after setting the number.
 */
using System;
using System.Text;
using UnityEngine;

namespace Dalnero.Platform{

//this encrypt methond is too easy && calm know easy
	public class MyEncryptInt {

		/// <summary>
		/// Cached value, refreshed from the string only by the decoding calls; readDataShow returns
		/// it without decoding.
		/// </summary>
		private int data_show;	
		private string data_string_encrypt;
		
		public MyEncryptInt(){

			data_show = 0;
			encryptToString();

		}

		public MyEncryptInt(int data_t){
		
			data_show = data_t;
			encryptToString();

		}


//for read
		public void changeDataString(string data_t){
		
			data_string_encrypt = data_t;

			encryptToInt ();
		}

		public string readDataEncryptString(){

			return data_string_encrypt;
		}

		public int readDataShow(){
			
			return data_show;
		}

		public int readDataEncrypt(){

			encryptToInt();
			
			return data_show;
		}

		public void addData(int data_t){
		
			if(data_t==0){return;}
		
			encryptToInt();
			data_show += data_t;

			encryptToString();

		}

		public void subData(int data_t){
			
			if(data_t==0){return;}
			
			encryptToInt();
			data_show -= data_t;
			
			encryptToString();
			
		}



		public void changeData(int data_t){
		
			data_show = data_t;
			encryptToString();

		}

		private void encryptToString(){

			data_string_encrypt = encryptIntToString (data_show);
		}

		private void encryptToInt(){
		
			data_show = encryptStringToInt (data_string_encrypt);
		}


		/// <summary>
		/// Example: 12 becomes "12", whose bytes 49 and 50 shift to 108 and 109, giving "lm"; a
		/// minus sign (45) becomes 104.
		/// </summary>
		private string encryptIntToString(int initnum_){

			string initstr_ = initnum_ + string.Empty;

			byte[] data = Encoding.ASCII.GetBytes(initstr_);
			
			for (int i = 0; i < data.Length; i++) {

				data [i] = (byte)(data [i] + 49 + 10);

			}
			
			string enStr = Encoding.ASCII.GetString(data);
			
			return enStr;
		}


		private int encryptStringToInt(string encryStr_){

			// An unset or empty string decodes to 0.
			if (string.IsNullOrEmpty (encryStr_))
				return 0;
			
			byte[] data = Encoding.ASCII.GetBytes(encryStr_);
			
			for (int i = 0; i < data.Length; i++) {
				
				data [i] = (byte)(data [i] - 49 - 10);
			}
			
			string lenStr = Encoding.ASCII.GetString(data);


			int resT = 0;
			
			// Text that is not a valid Int32 after shifting back is logged and decodes to 0.
			try{
				
				resT = System.Convert.ToInt32(lenStr);
				
			}catch(Exception e){
				
				Debug.Log("str: " + lenStr + " len: " + lenStr.Length + " error: " + e);
				
			}
			
			return resT;
		}

	}

}

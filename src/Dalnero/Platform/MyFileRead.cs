/*
 * Static helpers that build platform paths and read or write whole files as bytes, text or line
 * lists. The byte and text readers report failure by logging and returning null instead of
 * throwing. The name-only byte helpers resolve against Application.persistentDataPath joined with
 * "//".
 */
using UnityEngine;
using System.Collections;
using System.IO;

namespace Dalnero.Platform{

	class MyFileRead {
	
		public MyFileRead () {
		
		}
		
		//得到版本文件夹里的读取地址，WWW类需要该格式
		public static string creatFullFilePathWWW(string filename){
			
			return "jar:file://" + Application.dataPath + "!/assets/"+ filename;
		}
		
		//读取工程下streaming asset内文件的路径
		public static string getFullFilePathStreamingAssets(string filename){
			
			return "jar:file://" + Application.dataPath + "!/assets/"+ filename;
		}
		
		//读取版本测试文件下的路径，用于版本测试的资源读取，unity播放器中的索引路径及其他读取路径
		//池中常用
		public static string getFullFilePathPersistentData(string filename){
			
			return Application.persistentDataPath + "//" + filename;
			
			
		}





		/// <summary>
		/// FileMode.Create truncates an existing file, which is then overwritten from position 0.
		/// Every exception is logged and swallowed, so callers get no signal of failure.
		/// </summary>
		public static void creatFullFileFromBytes(string pathname,byte[] info)
		{	
			try{
				FileStream fs = new FileStream(pathname,FileMode.Create); 
				try{
					BinaryWriter bw = new BinaryWriter(fs);
					try{
						fs.Position = 0;
						fs.Write(info,0,info.Length);
					}catch(System.Exception e){
						Debug.Log(e.ToString());
					}
					bw.Close(); 
				}catch(System.Exception e){
					Debug.Log(e.ToString());
				}
				fs.Close(); 
			}catch(System.Exception e){
				Debug.Log(e.ToString());
			}
				
			
		}
		
		/// <summary>
		/// Returns null when the file does not exist or cannot be opened; otherwise returns a
		/// buffer sized to the file length and filled by a single Read call.
		/// </summary>
		public static byte[] readFullFileToBytes(string pathname)
		{
			byte[] fileinfo = null;
			if(!File.Exists(pathname)){
				return fileinfo;
			}
			try{
				FileStream fs = new FileStream(pathname,FileMode.Open);
				try{
					BinaryReader bw = new BinaryReader (fs);
					try{
						fileinfo = new byte[fs.Length];
						fs.Position = 0;
						fs.Read(fileinfo,0,fileinfo.Length);
					}catch(System.Exception e){
						Debug.Log(e.ToString());
					}
					bw.Close(); 
				}catch(System.Exception e){
					Debug.Log(e.ToString());
				}
				fs.Close(); 
			}catch(System.Exception e){
				Debug.Log(e.ToString());
			}

			return fileinfo;
		}




		
		/// <summary>
		/// The name is relative to the persistent data folder: "save.dat" goes to
		/// persistentDataPath + "//save.dat". readFileToBytes resolves names the same way, so the
		/// two round-trip.
		/// </summary>
		public static void creatFileFromBytes(string name, byte[] info)
		{
			// ***** write  
			string pathname = Application.persistentDataPath;
			creatFullFileFromBytes(pathname+"//"+name,info);
			
		}
		
		
		public static byte[] readFileToBytes(string name)
		{
			string pathname = Application.persistentDataPath;
			return readFullFileToBytes(pathname+"//"+name);
		}



		/// <summary>
		/// Null means the file could not be opened or the read failed; both cases are logged.
		/// </summary>
		public static string readFullFileToString(string fullname)
		{
			string file_str = null;
			StreamReader file_sr = null;

			try{
				file_sr = File.OpenText(fullname);
			}catch(System.Exception e){
				Debug.Log(e);
				return null;
			}
			
			try{
				file_str = file_sr.ReadToEnd();
			}catch(System.Exception e){
				Debug.Log(e);
			}
			file_sr.Close ();
			file_sr.Dispose ();
						
			return file_str;
		}

		public static void WriteToFile(string fullname,string info){

		}

		/// <summary>
		/// CreateText replaces any existing content, and all errors, including a failed write, are
		/// silently ignored.
		/// </summary>
		public static void WriteToNewFile(string fullname,string info){

			try{
				FileInfo t;
				
				StreamWriter sw;


				t = new FileInfo(fullname);
				try{
					sw = t.CreateText();
					try{
					    sw.Write(info);
				    }catch(System.Exception){}
				    try{
					   sw.Close();
				    }catch(System.Exception){}
					sw.Dispose();
				}catch(System.Exception){}
			}catch(System.Exception){}
		}



		#region 这个不怎么可用
		/// <summary>
		/// Appends the text plus a line terminator when the file exists, otherwise creates it.
		/// Exceptions are not caught here.
		/// </summary>
		public static void CreateFile(string fullname, string info){

			StreamWriter sw;


			FileInfo t = new FileInfo(fullname);

			Debug.Log(fullname);

			if(!t.Exists){
				sw = t.CreateText();
			}else{
				sw = t.AppendText();
			}
			sw.WriteLine(info);
			sw.Close();
			sw.Dispose();
		}
		
		public static void CreateFile(string path, string name, string info){
			
			Debug.Log(path);


			StreamWriter sw;


			FileInfo t = new FileInfo(path + "//" + name);

			
			Debug.Log(path + "//"+ name);
			
			if(!t.Exists){
				sw = t.CreateText();
			}else{
				sw = t.AppendText();
			}
			sw.WriteLine(info);
			sw.Close();
			sw.Dispose();
		}
		
		
		/// <summary>
		/// Each line is added without its terminator. An empty file gives an empty list, and a file
		/// that cannot be opened gives null.
		/// </summary>
		public static ArrayList LoadFile(string fullname){
			

			StreamReader sr = null;
			
			try{
				sr = File.OpenText(fullname);
			}catch(System.Exception){
				return null;
			}
			string line;
			
			ArrayList al = new ArrayList();
			
			while((line = sr.ReadLine()) != null){
				
				al.Add(line);
				
			}
			sr.Close();
			sr.Dispose();
			return al;
			
			
		}
		
		public static ArrayList LoadFile(string path, string name){
			
			
			StreamReader sr = null;
			
			try{
				sr = File.OpenText(path + "//" + name);
			}catch(System.Exception){
				return null;
			}
			string line;
			
			ArrayList al = new ArrayList();
			
			while((line = sr.ReadLine()) != null){
				
				al.Add(line);
				
			}
			sr.Close();
			sr.Dispose();
			return al;
			
			
		}
		
		/// <summary>
		/// File.Delete does nothing when the file is absent, but it still throws for an invalid
		/// path or a missing directory.
		/// </summary>
		public static void DeleteFile(string path, string name){

			File.Delete(path + "//" + name);
		}
		#endregion





	}
}

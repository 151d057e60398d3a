/*
 * Sends each message to the Unity console, an in-memory list and string, and a per-session HTML
 * file under the app's persistent data path, with an optional on-screen panel. Log feeds
 * LogToFile, which creates the file on its first call and appends one entry with a stack trace on
 * every call. SendFilesToServer later uploads each file whose name starts with "Log_", which
 * matches that naming. Awake sets the shared FilePath and the Instance singleton, so logging
 * through Instance needs Awake to have run.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Diagnostics;
using System.Linq;
using System.Collections.Generic;

namespace Evolution {
	
	public class IHDebug : MonoBehaviour {
		
		
		public static IHDebug Instance {get;private set;}
		
		Dictionary<string, string> Output;
		/// <summary>
		/// While this is true, the object is not marked DontDestroyOnLoad and is destroyed along
		/// with its scene.
		/// </summary>
		public bool isDisabled=true;
		/// <summary>
		/// isActive enables the OnGUI drawing, and isVisible chooses between the log panel and the
		/// SHOW button.
		/// </summary>
		public bool isActive;
		public bool isVisible;
		public string LogFile="";
		/// <summary>
		/// Stays true until LogToFile creates the session file. From then on, entries are appended
		/// to tempFileName.
		/// </summary>
		bool isNewSession=true;
		private string myLog;
		/// <summary>
		/// Incremented for each written entry, so every stack-trace block gets a distinct trace
		/// element id for the hide script.
		/// </summary>
		private int id;
		private string tempFileName;
		public static string FilePath;
		private bool DoLogToFile=true;
		public List<string> logList = new List<string>();
		
		public IHDebug(){
			Output = new Dictionary<string, string>();
		}

		/// <summary>
		/// FilePath is assigned before the singleton check, so even a rejected second instance
		/// rewrites it with the same value.
		/// </summary>
		private void  Awake() {
			FilePath  = Application.persistentDataPath + "/";
			if(Instance != null)
				throw new InvalidOperationException("AchievementManager is a singletone-class");
			
			Instance = this;
			
			if(!isDisabled)
				GameObject.DontDestroyOnLoad(this.gameObject);
		}
		
		/// <summary>
		/// The file entry is marked with the category c. logList and the file only grow; only
		/// LogFile is reset, by ClearLog.
		/// </summary>
		public void Log(string str, DebugClass c = DebugClass.MISC) {
			UnityEngine.Debug.Log(str);
			
			if(DoLogToFile)
			{
				
				logList.Add(str);
				
				LogFile += str + "\n";
				
				LogToFile(str, c);
			}
			
		}
		
		/// <summary>
		/// Sends Local Log Files to a Server for saving
		/// </summary>
		public void SendFilesToServer()
		{
			// Splitting on '/' takes the last path segment as the file name. Each matching file
			// starts its own coroutine, so uploads run concurrently.
			foreach(string path in Directory.GetFiles(IHDebug.FilePath))
			{
				UnityEngine.Debug.Log(path);
				if(path.Split('/').Last().StartsWith("Log_"))
				{
					UnityEngine.Debug.Log(path +" Starts with Log_");
					string[] parts = path.Split('/');
					
					StartCoroutine(UploadLogFile(parts.Last(), path));
				}
			}
		}
		
		/// <summary>
		/// Posts the file as multipart form data. After a 5-second wait, it downloads the file back
		/// by name and prints whether the text contains level tags. If reading the file throws, the
		/// exception is logged and the form is still posted without the file part.
		/// </summary>
		private IEnumerator UploadLogFile(string Filename, string FilePath)
		{
            UnityEngine.WWWForm form = new UnityEngine.WWWForm();
            print("form created ");
            form.AddField("action", "debug upload");
            form.AddField("file", "file");
            try
            {
                byte[] data = System.Text.Encoding.UTF8.GetBytes(System.IO.File.ReadAllText(FilePath));
                form.AddBinaryData("file", data, Filename, "text/html");
            }
            catch (Exception e)
            {
                UnityEngine.Debug.Log(e);
            }
            print("binary data added ");
            var w = new UnityEngine.WWW("http://logserver.example/DebugLogs/index.php", form);
            print("www created");
            yield return w;

            print("after yield w");
            if (w.error != null)
            {
                print("error");
                print(w.error);
            }
            else if (w.uploadProgress == 1f && w.isDone)
            {
                yield return new WaitForSeconds(5f);


                var w2 = new UnityEngine.WWW("https://logserver.example/DebugLogs/" + Filename);
                yield return w2;
                if (w2.error != null)
                {
                    print("error 2");
                    print(w2.error);
                }
                else
                {
                    if (w2.text != null && w2.text != "")
                    {
                        if (w2.text.Contains("<level>") && w2.text.Contains("</level>"))
                        {
                            print("Level File " + Filename + " Contents are: \n\n" + w2.text);
                            print("Finished Uploading Level " + Filename);
                        }
                        else
                            print("Level File " + Filename + " is Invalid");
                    }
                    else
                    {
                        print("Level File " + Filename + " is Empty");
                    }
                }
            
        }
		}
		
		public void LogToFile(string str, DebugClass c = DebugClass.MISC) {
			
			if(DoLogToFile)
			{
				if (isNewSession) {
					// Day, month, year, hour and minute are joined with no separators or padding.
					// FileMode.Create truncates any existing file with that name.
					this.tempFileName = IHDebug.FilePath + "Log_" + SystemInfo.deviceName + DateTime.Now.Day + DateTime.Now.Month + DateTime.Now.Year + DateTime.Now.Hour + DateTime.Now.Minute + ".html";
					
					using(FileStream fileStream = new FileStream(tempFileName, FileMode.Create,FileAccess.Write))
					{
						using(StreamWriter sw = new StreamWriter(fileStream))
						{
							sw.Write("<script language=\"javascript\" src=\"log.js\"></script>\n" +
						"<link rel=\"stylesheet\" type=\"text/css\" href=\"log.css\" />\n");
						}
					}
					isNewSession=false;
				}
				
				// The file is reopened in Append mode and closed for every entry, so each entry is
				// on disk once this call returns.
				using(FileStream fileStream = new FileStream(tempFileName, FileMode.Append,FileAccess.Write))
				{
					using(StreamWriter sw = new StreamWriter(fileStream))
					{
						sw.WriteLine("<p class=" + c.ToString() + ">" + str + "</p>");
						sw.Write("<span class=\"time\">" + Time.time + "</span>");
						sw.Write("<a onclick=\"hide('trace" + id + "')\">STACK</a>");
						sw.Write("<pre id=trace" + id + ">");
						// The true argument captures file and line information where it is
						// available.
						sw.Write(new System.Diagnostics.StackTrace(true));
						sw.WriteLine("</pre>");
						id++;
					}
				}
				
			}
		}

		public void ClearLog() {
			LogFile="";
		}
		
		void OnGUI() {
			if(isActive)
			{
				if(isVisible)
				{
					// The panel is 400 by 300 pixels, centred horizontally and starting 250 pixels
					// above the bottom edge. It always shows LogFile, so edited text returned into
					// myLog is not displayed back.
					myLog = GUI.TextArea(new Rect(Screen.width / 2 - 200, Screen.height - 250, 400, 300), LogFile);
					// GUI.Button returns true only on the frame of the click, so a click hides the
					// panel and the next frame draws SHOW instead.
					isVisible = !GUI.Button(new Rect(Screen.width / 2 - 200, Screen.height - 300, 50, 50), "HIDE");

				} else {
					isVisible = GUI.Button(new Rect(Screen.width / 2 - 200, Screen.height - 50, 50, 50), "SHOW");
				}
				
			}
		}
	}
}

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;
using System.Text;

public class Main : MonoBehaviour {

	//CONSTANTS
	public static string GAMESAVE_GLOBAL_PATH = "/globalData.json";
	public static string DralarenURL = "http://collector.example/api/alpha";

	//EVENTS
	public delegate void SentToDralaren_FailEvent(JSONObject obj, string error);
	public event SentToDralaren_FailEvent SentToDralaren_Fail;
	public delegate void SentToDralaren_SuccessEvent(JSONObject obj);
	public event SentToDralaren_SuccessEvent SentToDralaren_Success;

	//SINGLETON INSTANCE
	private static Main instance;

	//UID
	private string _uid;
	public string uid
	{
		get { return _uid; }
	}

	//GAME ELEMENTS
	public int memoryAttempts = 0;
	public int trainAttempt = 0;

	//DATA
	public JSONObject globalSaveData;
	private JSONObject dataQueue;

	void Awake()
	{
		if (!instance)
		{
			firstRun();
		} else
		{
			Destroy(this.gameObject);
		}
	}

	void firstRun()
	{
#if DAYLIGHT_DEBUG
		FindObjectOfType<DebugConsole>().enabled = true;
#endif

		DebugConsole.Log("NEW GAME!");

		instance = this;
		DontDestroyOnLoad(this.gameObject);

		//Setup Save File
		globalSaveData = new JSONObject();

		Load();

		DebugConsole.Log("UID: " + uid);
	}

	// Update is called once per frame
	void Update () {

		if (Input.GetButtonDown("Clear Save") && Input.GetKey(KeyCode.LeftShift))
		{
			ClearSave();
		}
	}
	
	public void Save()
	{
		FileStream fileStream = File.Create(Application.persistentDataPath + GAMESAVE_GLOBAL_PATH);
		StreamWriter streamWriter = new StreamWriter(fileStream);
		
		globalSaveData.AddField("memory_attempts", memoryAttempts);
		globalSaveData.AddField("dataArr", dataQueue);
		
		DebugConsole.Log("Saving Data...");
		streamWriter.Write(globalSaveData.Print(false));
		streamWriter.Close();
		fileStream.Close();
	}
	
	public void Load()
	{
		if (File.Exists(Application.persistentDataPath + GAMESAVE_GLOBAL_PATH))
		{
			FileStream fileStream = File.Open(Application.persistentDataPath + GAMESAVE_GLOBAL_PATH, FileMode.Open);
			StreamReader streamReader = new StreamReader(fileStream);
			globalSaveData = new JSONObject(streamReader.ReadToEnd());
			
			streamReader.Close();
			fileStream.Close();
		} else
		{
			NewSaveFile();
		}

		//CHECK VERSION TO MAKE SURE THIS IS NEWEST VERSION
		string version;
		globalSaveData.GetField(out version, "version", "null");
		if (version != Application.version)
		{
			NewSaveFile();
		}

		//GET UID
		globalSaveData.GetField(out _uid, "uid", "null");

		//GET GLOBAL INFO
		globalSaveData.GetField(out memoryAttempts, "memory_attempts", 1);
		//Load Data Object
		dataQueue = globalSaveData.GetField("dataArr");
	}

	public void QueueJSONToSend(JSONObject json)
	{
		DebugConsole.Log("Adding JSON to the queue to attempt to send later");
		dataQueue.Add (json);
		Save();
	}

	public void ClearSave()
	{
		File.Delete(Application.persistentDataPath + GAMESAVE_GLOBAL_PATH);
		DebugConsole.Log("SAVE CLEARED!");
	}

	private void NewSaveFile()
	{
		//GENERATE UID
		_uid = SystemInfo.deviceUniqueIdentifier;
		DebugConsole.Log("New UID Being Created: " + uid);
		globalSaveData.AddField("uid", _uid);

		//ADD VERSION
		globalSaveData.AddField("version", Application.version);

		//Save File
		dataQueue = new JSONObject(JSONObject.Type.ARRAY);

		Save();
	}

	public void SendToDralaren(JSONObject obj)
	{
		StartCoroutine(WaitForRequest(obj));
		DebugConsole.Log("Send JSON to Dralaren...");
	}

	public void SendQueueToDralaren()
	{
		foreach (JSONObject obj in dataQueue.list)
		{
			DebugConsole.Log("JSON is in Queue. Attempting to send to Dralaren...");
			SendToDralaren(obj);
		}
	}

	private bool IsInQueue(JSONObject json)
	{
		foreach (JSONObject obj in dataQueue.list)
		{
			if (obj == json)
			{
				return true;
			}
		}
		return false;
	}

	private bool RemoveFromQueue(JSONObject json)
	{
		foreach (JSONObject obj in dataQueue.list)
		{
			if (obj == json)
			{
				DebugConsole.Log("Removed JSON from Queue");
				dataQueue.list.Remove(obj);
				Save ();
				return true;
			}
		}
		return false;
	}

	public IEnumerator WaitForRequest(JSONObject json)
	{
		WWWForm wwwForm = new WWWForm();

		string jsonString = json.Print(false);
		var postData = System.Text.Encoding.UTF8.GetBytes(jsonString);
		Dictionary<string, string> postHeader = wwwForm.headers;
		postHeader["Content-Type"] = "text/plain";

		using (WWW www = new WWW(DralarenURL, postData, postHeader))
		{
			yield return www;

			if (www.error != null)
			{
				DebugConsole.Log(www.error, "red");
				if (!IsInQueue(json))
				{
					QueueJSONToSend(json);
				}

				if (SentToDralaren_Fail != null)
				{
					SentToDralaren_Fail(json, www.error);
				}

			} else 
			{
				Debug.Log ("START ------- JSON Sent -------------------------------------------");
				Debug.Log (json.Print(true));
				Debug.Log ("END ------ JSON Sent -------------------------------------------");

				DebugConsole.Log("JSON recieved by Dralaren");

				if (IsInQueue(json))
				{
					RemoveFromQueue(json);
				} else if (dataQueue != null && dataQueue.list.Count > 0)
				{
					SendQueueToDralaren();
				}

				if (SentToDralaren_Success != null)
				{
					SentToDralaren_Success(json);
				}
			}
		}
	}
}

using UnityEngine;

public class ScreenBehaviour : MonoBehaviour {

	protected Main game;

	// Use this for initialization
	void Awake () {
		//Check for a game object
		game = FindObjectOfType<Main>();
		if (game == null)
		{
			//If one is not found, create one
			GameObject obj = new GameObject();
			obj.name = "Main";
			obj.AddComponent<Main>();
			game = obj.GetComponent<Main>();
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void EnableDebugConsole()
	{

#if DAYLIGHT_DEBUG
		FindObjectOfType<DebugConsole>().enabled = true;
#endif
	}
}

using UnityEngine;


/// <summary>
/// Its code entries are joined in order, with no separator, into the saved code.
/// </summary>
public class FilteringStimuli : MonoBehaviour {

	public string color;
	public string[] code;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

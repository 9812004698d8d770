/*
 * Keeps two pools of stimulus objects, one per side. Each display call hides every object, sets
 * the side flags and activates one random object from that side's pool, storing its
 * FilteringStimuli as currentStimuli for the game screen to read.
 */
using UnityEngine;

public class FilteringStimuliController : MonoBehaviour {

	public GameObject[] leftStimuli;
	public GameObject[] rightStimuli;

	public bool right;
	public bool left;

	public FilteringStimuli currentStimuli;

	// Use this for initialization
	void Start () {
		ClearStimuli();
	}

	// Update is called once per frame
	void Update () {
	
	}

	public void DisplayRightStimuli () {
		ClearStimuli();
		right = true;
		left = false;
		// Scales a random value to the pool size, e.g. 4 objects and 0.6 gives index 2.
		int index = Mathf.FloorToInt(UnityEngine.Random.value * rightStimuli.Length);
		rightStimuli[index].SetActive(true);
		currentStimuli = rightStimuli[index].GetComponent<FilteringStimuli>();
	}

	public void DisplayLeftStimuli() {
		ClearStimuli();
		right = false;
		left = true;
		int index = Mathf.FloorToInt(UnityEngine.Random.value * leftStimuli.Length);
		leftStimuli[index].SetActive(true);
		currentStimuli = leftStimuli[index].GetComponent<FilteringStimuli>();
	}

	/// <summary>
	/// Only hides objects; currentStimuli and the side flags stay set, so the screen can still log
	/// the trial after the display ends.
	/// </summary>
	public void ClearStimuli () {
		for(int i = 0; i < rightStimuli.Length; i++){
			rightStimuli[i].SetActive(false);
		}

		for(int i = 0; i < leftStimuli.Length; i++){
			leftStimuli[i].SetActive(false);
		}
	}
}

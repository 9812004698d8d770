using UnityEngine;

public class SequenceCounterDisplay : MonoBehaviour {

	public GameObject[] switches;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Negative indices are ignored.
	/// </summary>
	public void ChangeSwitchState(int switchNum, string state)
	{
		if (switchNum < 0)
		{
			return;
		}
		GameObject switchObj = switches[switchNum];
		switchObj.GetComponent<SequenceDisplay>().ChangeState(state);
	}

	public void ChangeAllSwitchStates(string state)
	{
		for (int i = 0; i < switches.Length; i++)
		{
			GameObject switchObj = switches[i];
			switchObj.GetComponent<SequenceDisplay>().ChangeState(state);
		}
	}
}

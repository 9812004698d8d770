/*
 * Shows one of three child objects by state string and hides the other two; Start puts it in the
 * locked state.
 */
using UnityEngine;

public class SequenceDisplay : MonoBehaviour {

	public static string SUCCESS = "success";
	public static string CURRENT = "current";
	public static string LOCKED = "locked";

	public GameObject locked;
	public GameObject current;
	public GameObject success;

	// Use this for initialization
	void Start () {
		ChangeState(LOCKED);
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void ChangeState(string str)
	{
		// C# compares strings by value, so any equal string matches; a string matching none of the
		// three changes nothing.
		if (str == SUCCESS)
		{
			success.SetActive(true);
			locked.SetActive(false);
			current.SetActive(false);
		}
		
		if (str == CURRENT)
		{
			success.SetActive(false);
			locked.SetActive(false);
			current.SetActive(true);
		}
		
		if (str == LOCKED)
		{
			success.SetActive(false);
			locked.SetActive(true);
			current.SetActive(false);
		}
	}
}

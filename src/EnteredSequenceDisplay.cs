/*
 * Shows entered digits one per Text slot; currentDigit is the next free slot, advanced by AddDigit
 * and stepped back by RemoveDigit.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnteredSequenceDisplay : MonoBehaviour {

	private int currentDigit;
	public Text[] digitText;

	// Use this for initialization
	void Start () {
		ClearDisplay();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void ClearDisplay()
	{
		foreach (Text text in digitText)
		{
			text.text = string.Empty;
		}
		// Resetting to zero makes the next AddDigit fill the first slot again.
		currentDigit = 0;
	}

	public void AddDigit(int value)
	{
		digitText[currentDigit].text = value.ToString();
		currentDigit++;
	}

	public void RemoveDigit()
	{
		currentDigit--;
		digitText[currentDigit].text = string.Empty;
	}
}

/*
 * Steps a two-stage tutorial: red is shown first and expects the left button, then blue expects
 * the right button, after which the ready display replaces the tutorial controls. Each press plays
 * a train animation and pops up a correct or incorrect marker.
 */
using UnityEngine;

public class FilteringTutorial : MonoBehaviour {

	public GameObject blueDisplay;
	public GameObject redDisplay;
	public GameObject readyDisplay;
	public GameObject correctDisplay;
	public GameObject incorrectDisplay;

	public GameObject tutorialControls;

	bool red;
	bool blue;
	bool endTutorial;
	public Animator mainAnimator;

	// Use this for initialization
	void Start () {
		// Only red is set here, so the tutorial starts in the red stage with blue false.
		red = true;
		redDisplay.SetActive(true);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void leftButton()
	{
		mainAnimator.Play("TrainLeft");
		if (red)
		{
			correctDisplay.SetActive(true);
			correctDisplay.GetComponent<Animator>().Play("Popout");
			blueDisplay.SetActive(true);
			redDisplay.SetActive(false);
			red = false;
			blue = true;

		} else if (blue )
		{
			// A wrong press leaves the stage unchanged.
			incorrectDisplay.SetActive(true);
			incorrectDisplay.GetComponent<Animator>().Play("Popout");
		}
	}

	public void rightButton()
	{
		mainAnimator.Play("TrainRight");
		if (blue)
		{
			correctDisplay.SetActive(true);
			correctDisplay.GetComponent<Animator>().Play("Popout");
			blueDisplay.SetActive(false);
			redDisplay.SetActive(false);
			readyDisplay.SetActive(true);
			tutorialControls.SetActive(false);
			red = false;
			blue = true;
		}
		else if (red)
		{
			incorrectDisplay.SetActive(true);
			incorrectDisplay.GetComponent<Animator>().Play("Popout");
		}
	}
}

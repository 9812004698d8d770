/*
 * Wraps an Animator so callers can start ToOn, ToOff or a named animation and be told when it
 * lands. Update polls layer 0 each frame: once the On or Off state is reached after On() or Off(),
 * it sets the matching flag, raises OnOn or OnOff once and clears the playing flag.
 */
using UnityEngine;

public class ScreenAnimator : MonoBehaviour {

	private Animator animator;

	public bool isOn;
	public bool isOff;

	public bool playingOff;
	public bool playingOn;

	private string customAnimationName;
	
	//EVENTS
	public delegate void OnOffEvent();
	public event OnOffEvent OnOff;
	public delegate void OnOnEvent();
	public event OnOnEvent OnOn;
	public delegate void CustomAnimationEndEvent(string name);
	public event CustomAnimationEndEvent CustomAnimationEnd;

	// Use this for initialization
	void Start () {
	}

	void Awake()
	{
		animator = gameObject.GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update () {
		if (playingOff)
		{
			if (animator.GetCurrentAnimatorStateInfo(0).IsName("Off"))
			{
				isOff = true;
				if (OnOff != null)
				{
					OnOff();
				}
				playingOff = false;
			}
		}

		if (playingOn)
		{
			if (animator.GetCurrentAnimatorStateInfo(0).IsName("On"))
			{
				isOn = true;
				if (OnOn != null)
				{
					OnOn();
				}
				playingOn = false;
			}
		}

		if (CustomAnimationEnd != null)
		{
			// Unlike On and Off, nothing is cleared after firing, so this is raised every frame
			// while the ":End" state is current.
			if (animator.GetCurrentAnimatorStateInfo(0).IsName(customAnimationName + ":End"))
			{
				if (CustomAnimationEnd != null)
				{
					CustomAnimationEnd(customAnimationName);
				}
			}
		}
	}

	public void Off()
	{
		playingOff = true;
		animator.Play("ToOff");
	}

	public void On()
	{
		playingOn = true;
		animator.Play("ToOn");
	}

	public void CustomAnimation(string name)
	{
		customAnimationName = name;
		animator.Play(name);
	}
}

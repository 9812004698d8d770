using UnityEngine;

/// <summary>
/// Scene build indices for Application.LoadLevel; they must match the order of scenes in the build
/// settings.
/// </summary>
public class LevelController : MonoBehaviour {

	public const int MAIN_MENU = 0;
	public const int MEMORY_GAME = 1;
	public const int FILTERING_GAME = 2;
	public const int CUTSCENE_INTRO = 3;
	public const int CUTSCENE_MEMORYGAME = 4;
	public const int CUTSCENE_FILTERING = 5;
	public const int CUTSCENE_FILTERINGINBETWEEN = 6;
	public const int CUTSCENE_ENDGAME = 7;
	public const int SURVEY = 8;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

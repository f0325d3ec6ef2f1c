/*
 * Runs the main menu scene. On start it localizes tagged text meshes, shows the best-ball sprite
 * saved in player prefs and fades in. Each frame it turns a mouse click or a single-touch tap into
 * a 2D raycast against button colliders. The name of the hit object picks the action, which sets
 * shared Common flags and loads GameScene after a fade out, while Escape quits regardless of the
 * input flag.
 */
using UnityEngine;
using SmartLocalization;

public class MenuManagerScript : MonoBehaviour {
	#region Public Variables
	public static MenuManagerScript singleton;
	
	public LayerMask buttonMask;

	public Sprite[] bestBallSprites;

	public SpriteRenderer bestBallRenderer;
	#endregion
	
	#region Private Variables
	private Camera _mainCamera;
	/// <summary>
	/// This flag is switched by EnableInput, which GameMenuScript calls. It gates taps only, not
	/// the Escape key.
	/// </summary>
	private bool isInputEnabled = true;
	
	private LanguageManager languageManager;
	#endregion
	
	#region MonoBehaviour
	// Use this for initialization
	void Awake () {
		// The last instance to wake becomes the shared one used by other scripts.
		singleton = this;
		_mainCamera = Camera.main;
	}
	
	// Use this for initialization
	void Start () {
		if (!Settings.IsInitialized)
			Settings.InitializeSettings();

		try {
			languageManager = LanguageManager.Instance;
			var systemLanguage = languageManager.GetSupportedSystemLanguage ();
			
			if (systemLanguage != null)
				languageManager.ChangeLanguage (systemLanguage);

			var texts = GameObject.FindGameObjectsWithTag("Text");
			foreach(var text in texts) {
				var textMesh = text.GetComponent<TextMesh>();
				// Each tagged mesh's current text is used as the lookup key, and a null result
				// keeps the key text. A tagged object without a TextMesh throws here, and the
				// catch skips every remaining object.
				textMesh.text = languageManager.GetTextValue(textMesh.text) ?? textMesh.text;
			}
		} catch {}

		// With nothing saved the index is 1, so the array needs at least two sprites.
		bestBallRenderer.sprite = bestBallSprites[PlayerPrefs.GetInt("BestBall", 1)];

		CameraFade.StartAlphaFade(Common.fadeColor, true, 1, 0);
	}
	
	// Update is called once per frame
	void Update () {
		CheckKeyboardInput();
		CheckInput();
	}
	
	void CheckInput() {
		if (!isInputEnabled)
			return;
		
		Vector2? clickPosition = null;
		if (Input.GetMouseButtonDown(0))
			clickPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		
		// A touch that begins this frame overrides a mouse click from the same frame.
		if (Input.touchCount == 1 && Input.touches[0].phase == TouchPhase.Began)
			clickPosition = Input.touches[0].position;
    	
		if (clickPosition != null) {
			// A ray with zero direction returns a collider lying under the point on the button
			// layers.
			RaycastHit2D hit = Physics2D.Raycast(_mainCamera.ScreenToWorldPoint(clickPosition.Value),
			                                     Vector2.zero, Mathf.Infinity, buttonMask);
			
			if (hit.collider != null) {
				switch (hit.collider.gameObject.name) {
				case "NewGameButton":
					SoundManagerScript.singleton.PlaySound("click");
					// Every new game restores the free undo that UndoButtonScript reads when it
					// starts.
					PlayerPrefsX.SetBool("FreeUndo", true);
					PlayerPrefs.Save();
					Common.isResuming = false;
					Common.isReplayModeOn = false;
					// The scene loads only when the fade-out callback runs.
					CameraFade.StartAlphaFade(Common.fadeColor, false, 1, 0, () => {
						Application.LoadLevel ("GameScene");
					});
					break;
				case "ResumeButton":
					SoundManagerScript.singleton.PlaySound("click");
					Common.isResuming = true;
					Common.isReplayModeOn = false;
					CameraFade.StartAlphaFade(Common.fadeColor, false, 1, 0, () => {
						Application.LoadLevel ("GameScene");
					});
					break;
				// This only plays the click and takes no further action.
				case "ScoresButton":
					SoundManagerScript.singleton.PlaySound("click");
					break;
				case "ReplayButton":
					SoundManagerScript.singleton.PlaySound("click");
					Common.isResuming = false;
					Common.isReplayModeOn = true;
					CameraFade.StartAlphaFade(Common.fadeColor, false, 1, 0, () => {
						Application.LoadLevel ("GameScene");
					});
					break;
				}
			}
		}
	}

	void CheckKeyboardInput() {
		if (Input.GetKeyUp (KeyCode.Escape)) {
			Application.Quit();
		}
	}
	#endregion
	
	public void EnableInput(bool isEnabled) {
		isInputEnabled = isEnabled;
	}
}

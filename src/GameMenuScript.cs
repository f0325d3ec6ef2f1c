/*
 * Drives the in-game menu panel. Two toggles mirror the sound settings, an animator opens and
 * closes the menu, and a share button runs a login-then-post flow through FacebookHandler. The
 * share button stays disabled and a sharing panel stays shown until a completion, error or cancel
 * path restores them. Opening and closing the menu also switch input on the game and menu managers
 * through a delayed coroutine.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using SmartLocalization;

public class GameMenuScript : MonoBehaviour {
	#region Private Variables
	/// <summary>
	/// Fetched in Awake from the first Animator on this object or its children, so it is set before
	/// OpenMenu or CloseMenu can run.
	/// </summary>
	private Animator _openMenuAnimator;
	
	[SerializeField]
	private Toggle musicToggle;
	
	[SerializeField]
	private Toggle soundsToggle;
	
	[SerializeField]
	private Button shareButton;
	
	[SerializeField]
	private Text timeText;
	
	[SerializeField]
	private GameObject sharingPanel;

	private LanguageManager languageManager;
	#endregion
	
	#region MonoBehaviour

	void Awake () {
		_openMenuAnimator = GetComponentInChildren<Animator>();
	}
	
	// Use this for initialization
	void Start () {
		if (!Settings.IsInitialized)
			Settings.InitializeSettings();
		
		// The toggles are inverted: a checked toggle means the sound is off. The stored setting is
		// negated here and negated back in the change handlers.
		musicToggle.isOn = !Settings.IsMusicOn;
		soundsToggle.isOn = !Settings.IsSoundsOn;
		
		// Failures in localization setup are swallowed. In that case languageManager may stay
		// null, and Share then catches the resulting exception and resets the sharing UI.
		try {
			languageManager = LanguageManager.Instance;
			var systemLanguage = languageManager.GetSupportedSystemLanguage ();

			if (systemLanguage != null)
				languageManager.ChangeLanguage (systemLanguage);
		} catch {}

		try {
			// The handlers are attached before initialization is requested, so the initialized
			// callback is subscribed before InitializeFacebook is called.
			FacebookHandler.singleton.OnInitialized += facebook_OnInitialized;
			FacebookHandler.singleton.OnLoginComplete += facebook_OnLoginComplete;
			FacebookHandler.singleton.OnShareComplete += facebook_OnShareCompleted;
			FacebookHandler.singleton.OnShareError += facebook_OnShareError;
			FacebookHandler.singleton.OnError += facebook_OnError;
			
			if (!FacebookHandler.singleton.IsInitialized)
				FacebookHandler.singleton.InitializeFacebook ();
		} catch (Exception) {
		}
	}
	
	void facebook_OnError (string data)
	{
		print ("facebook error: " + data);
		shareButton.interactable = true;
		sharingPanel.SetActive(false);
	}

	/// <summary>
	/// This is reached when ShareButton had to log in first, so the post is made only after login
	/// completes.
	/// </summary>
	void facebook_OnLoginComplete (string data)
	{
		Share ();
		print ("facebook login complete = " + data);
	}
	
	void facebook_OnInitialized (string data)
	{
		print ("facebook initialized = " + data);
	}

	void facebook_OnShareCompleted (string data)
	{
		shareButton.interactable = true;
		sharingPanel.SetActive(false);
	}
	
	void facebook_OnShareError (string data)
	{
		shareButton.interactable = true;
		sharingPanel.SetActive(false);
	}
	
	void Share() {
		try {
			// The localized share text is a format string: the best ball fills the first
			// placeholder and the displayed time fills the second.
			FacebookHandler.singleton.Feed ("http://game.example/12balls", "12Balls", 
			                                string.Format (languageManager.GetTextValue("Text.Share"), GameManagerScript.singleton.bestBall, timeText.text), "12BALLS");
		} catch (Exception) {
			// This restores the same state as the completion and error callbacks, so a thrown
			// exception does not leave the button disabled.
			shareButton.interactable = true;
			sharingPanel.SetActive(false);
		}
	}
	#endregion

	public void OnMusicToggleChanged(bool value) {
		// The handler reads the toggle's own state rather than the argument, and negates it as in
		// Start.
		Settings.IsMusicOn = !musicToggle.isOn;
		if (Settings.IsMusicOn)
			SoundManagerScript.singleton.StartSoundtrack();
		else
			SoundManagerScript.singleton.StopSoundtrack();
	}
	
	public void OnSoundsToggleChanged(bool value) {
		Settings.IsSoundsOn = !soundsToggle.isOn;
		
		SoundManagerScript.singleton.PlaySound("click");
	}

	public void OpenMenu() {
		SoundManagerScript.singleton.PlaySound("click");
		SoundManagerScript.singleton.PlaySound("movement");
		_openMenuAnimator.SetTrigger("openMenu");
		// Input is switched off as soon as the menu opens.
		StartCoroutine(EnableInput(0f, false));
	}
	
	public void CloseMenu() {
		SoundManagerScript.singleton.PlaySound("click");
		SoundManagerScript.singleton.PlaySound("movement");
		_openMenuAnimator.SetTrigger("closeMenu");
		// Input comes back only half a second after the close trigger fires.
		StartCoroutine(EnableInput(0.5f, true));	
	}

	public void CancelSharing() {
		sharingPanel.SetActive(false);
		shareButton.interactable = true;
	}

	public void ShareButton() {
		sharingPanel.SetActive(true);
		SoundManagerScript.singleton.PlaySound("click");
		shareButton.interactable = false;
		if (!FacebookHandler.singleton.IsLogged)
			FacebookHandler.singleton.Login();
		else
			Share();
	}

	/// <summary>
	/// The null checks skip whichever manager singleton is not set.
	/// </summary>
	IEnumerator EnableInput(float delay, bool isEnable) {
		yield return new WaitForSeconds(delay);
		
		if (GameManagerScript.singleton != null)
			GameManagerScript.singleton.EnableInput(isEnable);
		if (MenuManagerScript.singleton != null)
			MenuManagerScript.singleton.EnableInput(isEnable);
	}
}

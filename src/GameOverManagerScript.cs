using UnityEngine;
using System;
using UnityEngine.UI;
using SmartLocalization;

public class GameOverManagerScript : MonoBehaviour 
{
    public static GameOverManagerScript singleton;
    public GameObject shareButton;
    public LayerMask buttonMask;
    public Sprite[] resultBallSprites;
    public SpriteRenderer resultBallRenderer;
    public TextMesh newGameButtonText;
    public TextMesh boxTitleText;
    public TextMesh scoreText;
    public TextMesh timeText;

    private LanguageManager languageManager;
    private Camera _mainCamera;

    void Awake()
    {
        singleton = this;
        _mainCamera = Camera.main;
    }

    void Start() 
    {
        try
        {
            languageManager = LanguageManager.Instance;

            SmartCultureInfo systemLanguage = languageManager.GetSupportedSystemLanguage();
            if (systemLanguage != null)
            {
                languageManager.ChangeLanguage(systemLanguage);
            }

            GameObject[] texts = GameObject.FindGameObjectsWithTag("Text");
            foreach (GameObject text in texts)
            {
                var textMesh = text.GetComponent<TextMesh>();
                textMesh.text = languageManager.GetTextValue(textMesh.text) ?? textMesh.text;
            }
        }
        catch { }

        try
        {
            FacebookHandler.singleton.OnInitialized += facebook_OnInitialized;
            FacebookHandler.singleton.OnLoginComplete += facebook_OnLoginComplete;
            FacebookHandler.singleton.OnShareComplete += facebook_OnShareCompleted;
            FacebookHandler.singleton.OnShareError += facebook_OnShareError;
            FacebookHandler.singleton.OnError += facebook_OnError;
            if (!FacebookHandler.singleton.IsInitialized)
                FacebookHandler.singleton.InitializeFacebook();
        }
        catch (Exception)
        {
        }

        resultBallRenderer.sprite = resultBallSprites[PlayerPrefs.GetInt("LastBall", 1)];
        scoreText.text = PlayerPrefs.GetInt("LastScore", 0).ToString();
        int time = PlayerPrefs.GetInt("LastTime", 0);
        timeText.text = string.Format("{0:00}:{1:00}", time / 60, time % 60);

        boxTitleText.text = Common.isGamePaused ? languageManager.GetTextValue("Text.Pause") : languageManager.GetTextValue("Text.GameOver");
        newGameButtonText.text = Common.isGamePaused ? languageManager.GetTextValue("Button.ResumeGame") : languageManager.GetTextValue("Button.NewGame");
        
        CameraFade.StartAlphaFade(Common.fadeColor, true, 0.5f, 0f);
    }

    void facebook_OnError(string data)
    {
        print("facebook error: " + data);
    }

    void facebook_OnLoginComplete(string data)
    {
        Share();
        print("facebook login complete = " + data);
    }

    void facebook_OnInitialized(string data)
    {
        print("facebook initialized = " + data);
    }

    void facebook_OnShareCompleted(string data)
    {
        shareButton.SetActive(true);
        ReturnToGameScene();
    }

    void facebook_OnShareError(string data)
    {
        shareButton.SetActive(true);
    }

    void Update() 
    {
        CheckKeyboardInput();
        CheckInput();
    }

    void CheckInput()
    {
        Vector2? inputPosition = null;
        RaycastHit2D raycastHit;

#if UNITY_EDITOR || UNITY_EDITOR_WIN || UNITY_EDITOR_OSX

        if (Input.GetMouseButtonDown(0))
            inputPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

#elif UNITY_IOS || UNITY_ANDROID

        if (Input.touchCount == 1 && Input.touches[0].phase == TouchPhase.Began)
            inputPosition = Input.touches[0].position;

#endif

        if (inputPosition.HasValue)
        {
            raycastHit = Physics2D.Raycast(_mainCamera.ScreenToWorldPoint(inputPosition.Value), Vector2.zero, Mathf.Infinity, buttonMask);
            if (raycastHit.collider != null)
            {
                switch (raycastHit.collider.gameObject.name)
                {
                    case "NewGameButton":
                        ReturnToGameScene();
                        break;

                    case "ShareButton":
                        SoundManagerScript.singleton.PlaySound("click");
                        shareButton.SetActive(false);
                        if (!FacebookHandler.singleton.IsLogged)
                            FacebookHandler.singleton.Login();
                        else
                            Share();
                        break;
                }
            }
        }
    }

    void Share()
    {
        try
        {
            FacebookHandler.singleton.Feed(
                "http://studio.example/12balls",
                "12Balls",
                string.Format(languageManager.GetTextValue("Text.Share"), PlayerPrefs.GetInt("LastBall", 1), timeText.text),
                "12BALLS");

        }
        catch (Exception)
        {
            shareButton.SetActive(true);
        }
    }

    void ReturnToGameScene()
    {
        SoundManagerScript.singleton.PlaySound("click");
        Common.isResuming = Common.isGamePaused;
        Common.isReplayModeOn = false;
        Common.isGamePaused = false;
        CameraFade.StartAlphaFade(Common.fadeColor, false, 1f, 0f, () => { Application.LoadLevel("GameScene"); });
    }

    void CheckKeyboardInput()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            SoundManagerScript.singleton.PlaySound("click");
            Common.isGamePaused = false;
            CameraFade.StartAlphaFade(Common.fadeColor, false, 1f, 0f, () => { Application.LoadLevel("MenuScene"); });
        }
    }
}

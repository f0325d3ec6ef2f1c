/*
 * Runs one board of a ball game in Unity, played on a fixed set of points. It spawns balls at free
 * points, turns swipes into moves in six directions, keeps the score and clock, records undo and
 * replay data, and saves or restores the board through PlayerPrefs. Start chooses one of three
 * paths: playing back a replay, resuming a saved board, or starting a fresh board with two balls.
 * After that, Update routes input each frame, and timed Invoke calls drive spawning, move checks,
 * the clock and replay steps. The isInputEnabled flag blocks new swipes from the start of
 * MoveBalls until SpawnBall runs, and the static Common flags decide which path each method takes.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using System.Collections.Generic;
using SmartLocalization;

public class GameManagerScript : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the last instance that woke, and used by other scripts to reach this board.
    /// </summary>
    public static GameManagerScript singleton;

    public GameObject debugPanel;
    public Text debugText;

    public Sprite[] ballSprites;
    public GameObject ball;
    public Transform[] points;
    public LayerMask ballMask, pointMask;
    public TextMesh scoreText, bestText;
    public GameObject speedCaption;
    public TextMesh timeText;
    public GameObject timeSprite;

    /// <summary>
    /// Set by ShowPopup, and read by ResumeGame to decide whether closing the popup also ends the
    /// game.
    /// </summary>
    private bool gameOverOnResume;
    private Animator _popupAnimator;
    public bool forceReplay;
    public GameObject popup;
    public Text popupScoreText, popupTimeText;
    public Image popupBallImage;
    public Button popupShareButton;
    public Sprite[] popupBallSprites;

    public float replaySpeed = 1f;
    /// <summary>
    /// Highest ball value reached on this board; it starts at 1 for a new game and is raised in
    /// CreateNewBall.
    /// </summary>
    public int bestBall = 1;

    private Camera _mainCamera;

    /// <summary>
    /// World positions of points that can take a new ball. Start fills it from points, and later
    /// calls add and remove entries as balls come and go.
    /// </summary>
    private List<Vector3> freePositions;
    /// <summary>
    /// Screen-space swipe limits in pixels: past the minimum a swipe fires on release, and past the
    /// maximum it fires while the finger is still down.
    /// </summary>
    private float minSwipeDist = 20f;
    private float maxSwipeDist = 100f;
    private bool isInputEnabled;
    private int currentScore;
    private int bestScore;
    private int timeElapsed;

    /// <summary>
    /// Replay speed factor, cycled through 1, 2, 4, 8 and 16 by taps on the time text; the replay
    /// step delay is replaySpeed divided by this value.
    /// </summary>
    private int replaySpeedMultiplier = 1;

    private Vector2 touchStart;
    private bool isSwiping;

    private ReplayData replayData;
    private LanguageManager languageManager;
    private UndoButtonScript undoButtonManager;

    /// <summary>
    /// Awake runs before any Start, so the singleton and cached references are ready before other
    /// scripts use them in their own Start.
    /// </summary>
    void Awake()
    {
        singleton = this;
        _mainCamera = Camera.main;
        _popupAnimator = popup.GetComponent<Animator>();

        // Needs an object named exactly "UndoButton" carrying an UndoButtonScript in the scene.
        undoButtonManager = GameObject.Find("UndoButton").GetComponent<UndoButtonScript>();
    }

    void Start()
    {
        // Get best score.
        if (!Settings.IsInitialized)
        {
            Settings.InitializeSettings();
        }

        bestScore = PlayerPrefs.GetInt("BestScore", 0);

        // Initialize undo.
        UndoManagerScript.singleton.Initialize(gameObject);

        // Any exception raised while localizing is swallowed, so the scene keeps running with its
        // untranslated texts.
        try
        {
            // Find all text objects and translate those in need
            languageManager = LanguageManager.Instance;
            // A null result means no supported system language was found, and the current language
            // is kept.
            var currentLanguage = languageManager.GetSupportedSystemLanguage();

            if (currentLanguage != null)
            {
                languageManager.ChangeLanguage(currentLanguage);
            }

            var allTextMeshes = GameObject.FindGameObjectsWithTag("Text");
            foreach (GameObject go in allTextMeshes)
            {
                // Update text meshes.
                TextMesh textMesh = go.GetComponent<TextMesh>();
                // The text stored in each mesh is used as the localization key and replaced by its
                // translation, where the language has one.
                textMesh.text = languageManager.GetTextValue(textMesh.text) ?? textMesh.text;
            }

            // UI Text gets the same lookup as the meshes above, but is left untouched when no
            // translation comes back.
            var allText = GameObject.FindObjectsOfType<Text>();
            foreach (var text in allText)
            {
                var translation = languageManager.GetTextValue(text.text);
                if (translation != null)
                {
                    text.text = translation;
                }
            }
        }
        catch
        {

        }

        var allButtons = GameObject.FindGameObjectsWithTag("Button");
        foreach (var button in allButtons)
        {
            // Every object tagged "Button" must carry a ButtonScript, or GetComponent returns null
            // and the subscription throws.
            button.GetComponent<ButtonScript>().ButtonClick += OnButtonClick;
        }

        // Start fade.
        CameraFade.StartAlphaFade(Common.fadeColor, true, 0.5f, 0.5f);

        // A fresh ReplayData is always created so that normal play can record moves; replay data
        // is loaded only in replay mode.
        replayData = new ReplayData();
        if (Common.isReplayModeOn)
        {
            replayData.LoadData();
        }

        freePositions = new List<Vector3>();

        foreach (Transform t in points)
        {
            freePositions.Add(t.position);
        }

        if (Common.isReplayModeOn)
        {
            speedCaption.SetActive(true);
            timeSprite.SetActive(false);
            replaySpeedMultiplier = 1;
            SetMultiplierText();
            // The first replay step waits replaySpeed seconds at 1X, and each step schedules the
            // next one itself.
            Invoke("DoReplayMoves", replaySpeed / replaySpeedMultiplier);
        }
        else
        {
            speedCaption.SetActive(false);
            timeSprite.SetActive(true);

            if (Common.isResuming)
            {
                // LoadState restores balls, score and time from PlayerPrefs; the clock then ticks
                // on from the saved time.
                LoadState();
                Invoke("TimerTick", 1f);
            }
            else
            {
                currentScore = 0;
                RefreshScore();
                bestBall = 1;
                Invoke("TimerTick", 1f);

                // A new board starts with two balls, and SpawnBall also turns input on.
                SpawnBall();
                SpawnBall();
            }
        }
    }

    /// <summary>
    /// Handles clicks raised by every tagged button. All clicks are ignored while the game is
    /// paused.
    /// </summary>
    private void OnButtonClick(string buttonName)
    {
        if (Common.isGamePaused)
        {
            return;
        }
        switch (buttonName)
        {
            case "HomeButton":
                // Home is refused while a move is in progress, except in replay mode, where it
                // still works even though input stays disabled.
                if (!this.isInputEnabled && !Common.isReplayModeOn)
                {
                    return;
                }

                SoundManagerScript.singleton.PlaySound("click");

                // Save, unless this is a replay, whose board is not the player's game.
                if (!Common.isReplayModeOn)
                {
                    SaveBest();
                    SaveState();
                }

                // Start fade.
                CameraFade.StartAlphaFade(Common.fadeColor, false, 1f, 0f,
                    () => { Application.LoadLevel("MenuScene"); });
                break;

            case "UndoButton":

                if (!this.isInputEnabled)
                {
                    return;
                }

                SoundManagerScript.singleton.PlaySound("click");

                // When no undo is available, the click starts a purchase of unlimited undo instead
                // of undoing.
                if (!undoButtonManager.UndoAvailable)
                {
                    undoButtonManager.PurchaseUnlimitedUndo();
                }
                else
                {
                    // Undo move.
                    LastMove lastMove = UndoManagerScript.singleton.GetLastMove();
                    // The board is rebuilt from the snapshot taken at the start of the last move:
                    // all current balls are destroyed, then the saved ones are recreated with
                    // isUndo so no score is added.
                    if (lastMove != null)
                    {
                        // Move balls.
                        GameObject[] balls = GameObject.FindGameObjectsWithTag("Ball");
                        foreach (GameObject ball in balls)
                        {
                            // DestroyImmediate removes the old balls at once rather than at the
                            // end of the frame, so they are gone before the restored ones are
                            // created.
                            DestroyImmediate(ball);
                        }

                        foreach (BallScript ball in lastMove.balls)
                        {
                            CreateNewBall(ball.currentPosition, ball.ballValue, true);
                        }

                        // If the current score was also the best score, the best is lowered with
                        // it. For example, undoing from 120 back to 100 with best 120 sets both to
                        // 100. RefreshScore only writes PlayerPrefs when the score exceeds the
                        // best, so the stored best is not lowered here.
                        if (currentScore == bestScore)
                        {
                            currentScore = lastMove.score;
                            bestScore = currentScore;
                        }
                        else
                        {
                            currentScore = lastMove.score;
                        }
                        RefreshScore();

                        undoButtonManager.Undo();
                    }
                }
                break;

            case "PauseButton":
                if (!this.isInputEnabled)
                {
                    return;
                }
                SoundManagerScript.singleton.PlaySound("click");
                // Pausing blocks Update and further clicks before the board is saved and the scene
                // is left.
                Common.isGamePaused = true;
                singleton.SaveBest();
                singleton.SaveState();

                CameraFade.StartAlphaFade(Common.fadeColor, false, 0.5f, 0f,
                    () => { Application.LoadLevel("GameOverScene"); });
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Pauses the game and shows the milestone popup for a value-12 or value-15 ball. For value 15
    /// the board is not saved and ResumeGame will end the game; for any other value the board is
    /// saved so it can be resumed.
    /// </summary>
    private void ShowPopup(int ballValue)
    {
        Common.isGamePaused = true;
        singleton.SaveBest();

        if (ballValue == 15)
        {
            gameOverOnResume = true;
        }
        else
        {
            gameOverOnResume = false;
            singleton.SaveState();
        }

        // Sprite 0 is used for value 12, and sprite 1 for every other value.
        popupBallImage.sprite = ballValue == 12 ? popupBallSprites[0] : popupBallSprites[1];
        _popupAnimator.Play("Base Layer.popup_enter");
    }

    /// <summary>
    /// Picks a free point for a new value-1 ball and places it there, then turns input back on.
    /// </summary>
    private void SpawnBall()
    {
        Vector3? spawnPosition;

        do
        {
            // Each pass of the loop draws a new random index, so a rejected candidate can be drawn
            // again later.
            int rnd = UnityEngine.Random.Range(0, freePositions.Count);

            // If 14 or more points are free, then simply add position and exit cycle.
            if (freePositions.Count >= 14)
            {
                // With 14 or more free points, the drawn point is used without any physics check.
                spawnPosition = freePositions[rnd];
            }
            else
            {
                // Else check first whether any balls are located within 1.25 units from that point.
                var nearbyBalls = Physics2D.OverlapCircleAll(
                               new Vector2(freePositions[rnd].x, freePositions[rnd].y),
                               1.25f,
                               ballMask.value);
                // Below 14 free points, a candidate is accepted only if some ball lies within 1.25
                // units of it but none lies within 0.1 units. A candidate with a ball on it is
                // dropped from the list, and one with no ball nearby is rejected but kept.
                if (nearbyBalls != null && nearbyBalls.Length > 0)
                {
                    // Check whether ball is exactly on that point.
                    var ballsOnPoint = Physics2D.OverlapCircleAll(
                                new Vector2(freePositions[rnd].x, freePositions[rnd].y),
                                0.1f,
                                ballMask.value);
                    if (ballsOnPoint == null || ballsOnPoint.Length == 0)
                    {
                        // Ball is not on that point, therefore add position and exit cycle.
                        spawnPosition = freePositions[rnd];
                    }
                    else
                    {
                        // Ball is on that point, therefore remove position from list and cycle again.
                        freePositions.RemoveAt(rnd);
                        spawnPosition = null;
                    }
                }
                else
                {
                    spawnPosition = null;
                }
            }
        } while (spawnPosition == null);

        CreateNewBall(spawnPosition.Value, 1);
        // The chosen point is taken out of freePositions so the next spawn cannot reuse it.
        RemoveFreePosition(spawnPosition.Value);
        isInputEnabled = true;
    }

    /// <summary>
    /// Returns a fixed world point for each of the six directions, whatever startPoint is;
    /// startPoint is returned only for any other direction value.
    /// </summary>
    public Vector2 GetDirectionPoint(Vector3 startPoint, MovementDirection direction)
    {
        switch (direction)
        {
            case MovementDirection.UPPER_LEFT:
                return new Vector2(-3.573f, 5.705f);
            case MovementDirection.UPPER_RIGHT:
                return new Vector2(3.046f, 5.705f);
            case MovementDirection.RIGHT:
                return new Vector2(10f, 0f);
            case MovementDirection.LOWER_RIGHT:
                return new Vector2(3.655f, -5.766f);
            case MovementDirection.LOWER_LEFT:
                return new Vector2(-3.127f, -5.827f);
            case MovementDirection.LEFT:
                return new Vector2(-10f, 0f);
            default:
                return startPoint;
        }
    }

    /// <summary>
    /// Instantiates a ball prefab at position with the given value. Values above 1 add their value
    /// to the score unless the ball is being restored by undo. Outside replay mode, value-1 balls
    /// are recorded as spawns, and a new highest value can trigger the popup.
    /// </summary>
    public void CreateNewBall(Vector3 position, int ballValue, bool isUndo = false, bool isLoadState = false)
    {
        GameObject newBall = Instantiate(ball, position, Quaternion.identity) as GameObject;
        newBall.GetComponent<BallScript>().SetBallValue(ballValue);

        if (ballValue > 1 && !isUndo)
        {
            AddScore(ballValue);
        }

        if (!Common.isReplayModeOn)
        {
            if (ballValue == 1)
            {
                // Spawns are recorded with the same position as start and end. This also covers
                // value-1 balls recreated by undo or LoadState.
                replayData.AddMove(true, position, position);
            }
            // isLoadState still updates bestBall for restored balls, but it suppresses the popup
            // so a resumed board does not show it again.
            if (!isUndo && ballValue > bestBall)
            {
                bestBall = ballValue;
                if (!isLoadState)
                {
                    if (ballValue == 12 || ballValue == 15)
                    {
                        ShowPopup(ballValue);
                    }
                }
            }
        }
    }

    void Update()
    {
        if (Common.isGamePaused)
        {
            return;
        }
        // Escape is checked in both modes; then replay mode reads speed taps, and normal play
        // reads swipes.
        CheckKeyboardInput();

        if (Common.isReplayModeOn)
        {
            CheckReplayInput();
        }
        else
        {
            CheckTouchInput();
        }
    }

    /// <summary>
    /// Asks every ball to move in one direction. If any ball moved, it records the undo snapshot
    /// and the replay moves, then schedules a spawn after 0.25 s and a game-over check after 0.5 s.
    /// If nothing moved, input is enabled again at once.
    /// </summary>
    private void MoveBalls(MovementDirection direction)
    {
        bool isAnyMove = false;
        isInputEnabled = false;

        var balls = GameObject.FindGameObjectsWithTag("Ball");
        int movedCount = 0;

        // The snapshot is taken before any ball moves, so undo restores the board and score as
        // they were before this swipe.
        var lastMove = new LastMove(balls, currentScore);

        foreach (var ball in balls)
        {
            if (ball.name != "Ball(Clone)")
            {
                BallScript bs = ball.GetComponent<BallScript>();
                bool isMove = bs.Move(direction);
                if (isMove)
                {
                    isAnyMove = true;
                    // The flag is true only for the first ball that moves in this swipe; the start
                    // and destination of each moving ball are stored.
                    replayData.AddMove(movedCount == 0, ball.transform.position, bs.destination);
                    movedCount += 1;
                }
            }
        }

        if (isAnyMove)
        {
            SoundManagerScript.singleton.PlaySound("movement");
            UndoManagerScript.singleton.AddMove(lastMove);
            Invoke("SpawnBall", 0.25f);
            // The move check runs after the spawn so it sees the board including the new ball.
            Invoke("CheckValidMoves", 0.5f);

            undoButtonManager.UndoAvailable = true;
        }
        else
        {
            isInputEnabled = true;
        }
    }

    /// <summary>
    /// Ends the game when no ball reports a possible move through TryMove. It stops at the first
    /// ball that can move, and an empty board also ends the game.
    /// </summary>
    private void CheckValidMoves()
    {
        var balls = GameObject.FindGameObjectsWithTag("Ball");
        foreach (GameObject ball in balls)
        {
            BallScript ballScript = ball.GetComponent<BallScript>();
            if (ballScript != null && ballScript.TryMove())
            {
                return;
            }
        }
        // If we got to here, there is no valid move. GAME OVER.
        GameOver();
    }

    /// <summary>
    /// Adds a point to freePositions unless an equal one is already there. Unity's Vector3 equality
    /// is approximate, so points that differ only by float noise count as the same point.
    /// </summary>
    public void AddFreePosition(Vector3 position)
    {
        foreach (Vector3 x in freePositions)
        {
            if (x == position)
            {
                return;
            }
        }

        freePositions.Add(position);
    }

    /// <summary>
    /// Removes only the first matching point; returning right after the Remove keeps the loop from
    /// continuing over a list that has just changed, which would throw.
    /// </summary>
    public void RemoveFreePosition(Vector3 position)
    {
        foreach (Vector3 x in freePositions)
        {
            if (x == position)
            {
                freePositions.Remove(x);
                return;
            }
        }
    }

    private void AddScore(int score)
    {
        currentScore += score;
        RefreshScore();
    }

    /// <summary>
    /// Shows the score in both the board and the popup. A new best score is written to PlayerPrefs
    /// and saved at once.
    /// </summary>
    private void RefreshScore()
    {
        scoreText.text = currentScore.ToString();
        popupScoreText.text = scoreText.text;

        if (currentScore > bestScore)
        {
            bestScore = currentScore;
            PlayerPrefs.SetInt("BestScore", bestScore);
            PlayerPrefs.Save();
        }

        bestText.text = bestScore.ToString();
    }

    /// <summary>
    /// Plays one step of a replay: it creates spawned balls and moves the ball found within 0.2
    /// units of each recorded start. It schedules itself again while steps remain, and fades back
    /// to the menu when GetNextMoves returns nothing.
    /// </summary>
    private void DoReplayMoves()
    {
        var moves = replayData.GetNextMoves();
        if (moves.Count > 0)
        {
            foreach (Move move in moves)
            {
                // Check whether this is new ball move
                if (move.IsSpawn)
                {
                    CreateNewBall(move.startPosition, 1);
                }
                else
                {
                    // This is ball move.
                    SoundManagerScript.singleton.PlaySound("movement");
                    var movingBall = Physics2D.OverlapCircle(
                                 new Vector2(move.startPosition.x, move.startPosition.y),
                                 0.2f,
                                 ballMask.value);
                    if (movingBall != null)
                    {
                        BallScript ballScript = movingBall.GetComponent<BallScript>();
                        ballScript.MoveToPosition(move.destination);
                    }
                }
            }
            Invoke("DoReplayMoves", replaySpeed / replaySpeedMultiplier);
        }
        else
        {
            CameraFade.StartAlphaFade(Common.fadeColor, false, 1f, 0f,
                () => { Application.LoadLevel("MenuScene"); });
        }
    }

    private void SetMultiplierText()
    {
        timeText.text = string.Format("{0}X", replaySpeedMultiplier);
    }

    /// <summary>
    /// Reschedules itself every second, even while paused, but only counts while the game is not
    /// paused. For example, 125 seconds shows "02:05", because the integer division gives 2 and the
    /// remainder gives 5.
    /// </summary>
    private void TimerTick()
    {
        if (!Common.isGamePaused)
        {
            timeElapsed += 1;
            timeText.text = string.Format("{0:00}:{1:00}"
                   , Mathf.Floor(timeElapsed / 60)
                   , Mathf.Floor(timeElapsed % 60));
            popupTimeText.text = timeText.text;
        }
        Invoke("TimerTick", 1);
    }

    /// <summary>
    /// Saves the last-game data and passes the highest ball to the game-over scene through
    /// Common.LastBallResult.
    /// </summary>
    private void GameOver()
    {
        SaveBest();

        Common.LastBallResult = bestBall;

        CameraFade.StartAlphaFade(Common.fadeColor, false, 1f, 0f,
            () => { Application.LoadLevel("GameOverScene"); });
    }

    private void CheckKeyboardInput()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // Save, unless this is a replay, whose board is not the player's game.
            if (!Common.isReplayModeOn)
            {
                SaveBest();
                SaveState();
            }

            CameraFade.StartAlphaFade(Common.fadeColor, false, 1f, 0f,
                () => { Application.LoadLevel("MenuScene"); });
        }
    }

    /// <summary>
    /// Stores this game's score, time and highest ball, and raises the stored best ball if it was
    /// beaten. The replay is written only when the current score equals the best score, so only a
    /// game holding the best score keeps its replay.
    /// </summary>
    public void SaveBest()
    {
        // Save last game data.
        PlayerPrefs.SetInt("LastScore", currentScore);
        PlayerPrefs.SetInt("LastTime", timeElapsed);
        PlayerPrefs.SetInt("LastBall", bestBall);

        if (bestBall > PlayerPrefs.GetInt("BestBall", 1))
        {
            PlayerPrefs.SetInt("BestBall", bestBall);
        }

        if (currentScore == bestScore)
        {
            replayData.SaveData();
        }

        PlayerPrefs.Save();
    }

    /// <summary>
    /// Stores the board as two parallel arrays, where index i of BallPositions and index i of
    /// BallValues describe the same ball; LoadState reads them back by the same index.
    /// </summary>
    public void SaveState()
    {
        var ballPositions = new List<Vector3>();
        var ballValues = new List<int>();

        var balls = GameObject.FindGameObjectsWithTag("Ball");
        foreach (var ball in balls)
        {
            ballPositions.Add(ball.transform.position);
            ballValues.Add(ball.GetComponent<BallScript>().ballValue);
        }

        PlayerPrefsX.SetVector3Array("BallPositions", ballPositions.ToArray());
        PlayerPrefsX.SetIntArray("BallValues", ballValues.ToArray());

        PlayerPrefs.SetInt("CurrentScore", currentScore);
        PlayerPrefs.SetInt("CurrentTime", timeElapsed);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Rebuilds a saved board. Existing balls are destroyed at the end of the frame, and the saved
    /// ones are created with isLoadState so no popup appears.
    /// </summary>
    private void LoadState()
    {
        var balls = GameObject.FindGameObjectsWithTag("Ball");
        foreach (var ball in balls)
        {
            Destroy(ball);
        }

        var ballPositions = PlayerPrefsX.GetVector3Array("BallPositions");
        var ballValues = PlayerPrefsX.GetIntArray("BallValues");

        for (int i = 0; i < ballPositions.Length; i++)
        {
            // CreateNewBall adds the value of each restored ball above 1 to the score, but that
            // sum is replaced below by the saved CurrentScore.
            CreateNewBall(ballPositions[i], ballValues[i], false, true);
            RemoveFreePosition(ballPositions[i]);
        }

        currentScore = PlayerPrefs.GetInt("CurrentScore", 0);
        if (currentScore > bestScore)
        {
            bestScore = currentScore;
        }

        timeElapsed = PlayerPrefs.GetInt("CurrentTime", 0);

        scoreText.text = currentScore.ToString();
        bestText.text = bestScore.ToString();

        // Input is enabled here because a resumed board does not run SpawnBall.
        isInputEnabled = true;
    }

    private void CheckTouchInput()
    {
        // If game is paused, then disable input system.
        if (Common.isGamePaused)
        {
            return;
        }

        if (!this.isInputEnabled)
        {
            return;
        }

        // Check starting touch.
        Vector2? tapPosition = null;

        // Mouse and touch are both read; when both begin in the same frame, the touch position
        // wins because it is assigned last.
        if (Input.GetMouseButtonDown(0))
        {
            tapPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        }

        if (Input.touchCount == 1 && Input.touches[0].phase == TouchPhase.Began)
        {
            tapPosition = Input.touches[0].position;
        }

        if (tapPosition != null)
        {
            // Save starting touch position and note the swiping action.
            touchStart = tapPosition.Value;
            isSwiping = true;
        }

        if (Input.GetMouseButton(0) || Input.GetMouseButtonUp(0) ||
            (Input.touchCount == 1 && (Input.touches[0].phase == TouchPhase.Ended ||
                                       Input.touches[0].phase == TouchPhase.Moved)))
        {
            if (isSwiping)
            {
                // Get touch end position.
                if (Input.GetMouseButton(0) || Input.GetMouseButtonUp(0))
                {
                    tapPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
                }

                if (Input.touchCount == 1)
                {
                    if (Input.touches[0].phase == TouchPhase.Ended ||
                        Input.touches[0].phase == TouchPhase.Moved)
                    {
                        tapPosition = Input.touches[0].position;
                    }
                }

                // A swipe longer than 100 pixels fires while the pointer is still down, while one
                // between 20 and 100 pixels fires only on release. For example, a 60-pixel drag
                // does nothing until the finger lifts.
                float swipeDistance = (tapPosition.Value - touchStart).magnitude;
                if (swipeDistance > maxSwipeDist ||
                    (swipeDistance > minSwipeDist &&
                    (Input.GetMouseButtonUp(0) ||
                    (Input.touchCount == 1 && Input.touches[0].phase == TouchPhase.Ended))))
                {
                    // It's a swipe.
                    isSwiping = false;

                    Vector2 swipeDelta = tapPosition.Value - touchStart;
                    // Move to left.
                    if (swipeDelta.x < 0)
                    {
                        // Check if any vertical movement
                        if (Mathf.Abs(swipeDelta.x) / Mathf.Abs(swipeDelta.y) > 3)
                        {
                            MoveBalls(MovementDirection.LEFT);
                        }
                        else
                        {
                            if (swipeDelta.y > 0)
                            {
                                MoveBalls(MovementDirection.UPPER_LEFT);
                            }
                            else
                            {
                                MoveBalls(MovementDirection.LOWER_LEFT);
                            }
                        }
                    }
                    else
                    {
                        // Check if any vertical movement
                        if (Mathf.Abs(swipeDelta.x) / Mathf.Abs(swipeDelta.y) > 3)
                        {
                            MoveBalls(MovementDirection.RIGHT);
                        }
                        else
                        {
                            if (swipeDelta.y > 0)
                            {
                                MoveBalls(MovementDirection.UPPER_RIGHT);
                            }
                            else
                            {
                                MoveBalls(MovementDirection.LOWER_RIGHT);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// In replay mode, a tap on the collider named "TimeText" cycles the replay speed: 1, 2, 4, 8,
    /// 16, then back to 1. A raycast with zero direction finds the collider under the tap point.
    /// </summary>
    private void CheckReplayInput()
    {
        Vector2? tapPosition = null;

        if (Input.GetMouseButtonDown(0))
        {
            tapPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        }

        if (Input.touchCount == 1 && Input.touches[0].phase == TouchPhase.Began)
        {
            tapPosition = Input.touches[0].position;
        }

        if (tapPosition != null)
        {
            // Get tapped object.
            var hit = Physics2D.Raycast(_mainCamera.ScreenToWorldPoint(tapPosition.Value), Vector2.zero);

            if (hit.collider != null && hit.collider.gameObject.name == "TimeText")
            {
                if (replaySpeedMultiplier < 16)
                {
                    // The new factor takes effect from the next scheduled replay step, because the
                    // delay is computed when each step is queued.
                    replaySpeedMultiplier = replaySpeedMultiplier * 2;
                }
                else
                {
                    replaySpeedMultiplier = 1;
                }

                SetMultiplierText();
            }
        }
    }

    /// <summary>
    /// Called when the popup closes. It clears any swipe left over from before the pause, unpauses,
    /// and ends the game if a value-15 ball opened the popup.
    /// </summary>
    public void ResumeGame()
    {
        isSwiping = false;
        Common.isGamePaused = false;

        this._popupAnimator.Play("Base Layer.popup_exit");

        if (gameOverOnResume)
        {
            GameOver();
        }
    }

    public void EnableInput(bool isEnabled)
    {
        isInputEnabled = isEnabled;
    }

    /// <summary>
    /// Shows the string stored under "AndroidKeyhash" in the debug panel; an empty string is shown
    /// when no value is stored.
    /// </summary>
    public void ShowAndroidKeyhash()
    {
        string keyhash = PlayerPrefs.GetString("AndroidKeyhash", string.Empty);

        this.debugPanel.SetActive(true);
        this.debugText.text = keyhash;
    }
}

/*
 * Runs one session of a racing game in which the player and tagged enemies follow a generated
 * path. It also drives the menus, the shop for characters and environments, the fade between
 * rounds, and saving to PlayerPrefs. Awake loads the saved state, writing defaults first on the
 * very first launch. Update then polls the flags set by the UI buttons and the PlayerController
 * each frame. LateUpdate re-ranks the enemies by path distance after their own movement. A round
 * ends through CollectCoins or NewGame, which start a fade; when the fade is full, the
 * StartNewGame coroutine rebuilds the path and resets every racer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using System.Linq;
using System;
using System.Text.RegularExpressions;

public class GameManager : MonoBehaviour
{
    #region UI elements
    [Header("UI elements")]
    public GameObject ResultScreen;
    /// <summary>
    /// Counts up the kill total on the result screen through a tween started once per round in
    /// Update.
    /// </summary>
    public TextMeshProUGUI killedPlayerResultText;
    public GameObject startScreenObj;
    public TextMeshProUGUI collectText;
    public GameObject characterSellectScreen;
    public TextMeshProUGUI selectButtonText;
    public TextMeshProUGUI gameCreditText;
    public GameObject gameStartScreen;
    /// <summary>
    /// Name labels paired by index with enemies, so it needs at least as many entries as there are
    /// enemies.
    /// </summary>
    public GameObject[] enemyNamesObj;
    /// <summary>
    /// World-space offset added to an enemy model's position before converting it to the screen
    /// point of its name label.
    /// </summary>
    public Vector3 namePlacementOffset;
    public Image buyButton;
    public Sprite greenButton;
    public Sprite greyButton;
    public GameObject unlockWindow;
    public TextMeshProUGUI WindowCoinCost;
    public GameObject gameOverScreen;
    public TextMeshProUGUI playerName;
    public TextMeshProUGUI editedPlayerName;
    public Animator startScreenAnimator;
    public GameObject settingsScreenObj;
    public Button soundButton;
    public Sprite soundEnabled;
    public Sprite soundDisabled;
    public GameObject pauseScreen;
    public TextMeshProUGUI colectedCoinsText;
    public GameObject secondaryCanvas;
    public GameObject fadeScreen;
    #endregion

    #region PlayerSettings
    [Header("PlayerSettings")]
    public GameObject player;
    private PlayerController playerController;
    public GameObject[] enemies;
    /// <summary>
    /// Rebuilt every LateUpdate: the enemies from order whose isFlying is false, still ranked from
    /// furthest to least far along the path.
    /// </summary>
    public List<GameObject> aliveOrder;
    /// <summary>
    /// Every enemy ranked by descending playerDistance, rebuilt each LateUpdate; FindClosestEnemy
    /// relies on this ranking.
    /// </summary>
    public List<GameObject> order;
    /// <summary>
    /// Enemies whose playerDistance is more than 0.1 behind the player's, rebuilt each LateUpdate.
    /// </summary>
    public List<GameObject> containedEnemies;
    /// <summary>
    /// Enemies held behind the player while the player is flying; on the next non-flying frame they
    /// are pulled up to fixed gaps behind the player.
    /// </summary>
    public List<GameObject> enemyContainer;
    public GameObject[] characters; 
    [HideInInspector]
    public GameObject spawnedCharacter;
    /// <summary>
    /// Its visibility decides when the environment start objects can be switched off after the race
    /// begins.
    /// </summary>
    public GameObject seeStartObject;
    public float enemyStartDist;
    /// <summary>
    /// Emptied every frame while no game is running.
    /// </summary>
    public List<GameObject> reachPosition;
    /// <summary>
    /// Cleared by StartNewGame; its count adds 10 credits per entry in GetCredits.
    /// </summary>
    public List<GameObject> killedPlayers;
    public TextMeshProUGUI killedPlayersTxt;
    #endregion

    #region GM Settings
    [Header("GM Settings")]
    public Crown crown;
    public GameObject crownObject;
    /// <summary>
    /// False while the start menu is shown; Update resets every racer each frame while it stays
    /// false.
    /// </summary>
    public bool gameHasStarted;
    /// <summary>
    /// Set by StartGame so that Update hides the start screen once, guarded by flag.
    /// </summary>
    public bool startAnimation;
    public int gameCredit;
    public int earnedCredits;
    public bool isSoundOn;
    public int colectedCoins;
    private PathCreator pathCreator;
    /// <summary>
    /// Makes the result-screen tween run only once per round; it is cleared while no game is
    /// running.
    /// </summary>
    private bool once;
    private FollowPlayer followPlayer;
    /// <summary>
    /// Mirrors the "hasBeenSavedOnce" PlayerPrefs key; while it is false, SaveData writes first-run
    /// defaults.
    /// </summary>
    private bool hasBeenSavedOnce;
    #endregion

    #region Enviroment
    [Header("Enviroment")]
    public CharacterSellect enviromentSelect;
    /// <summary>
    /// Indexed like enviromentCost and by the environment selector's index, which is also cast to
    /// EnviromentType.
    /// </summary>
    public bool[] unlockedEnviroments;
    public int[] enviromentCost;
    public EnviromentObjects[] enviromentObjects;
    #endregion

    #region Character sellect
    [Header("Character sellect")]
    public CharacterSellect characterSelect;
    /// <summary>
    /// Indexed like characterCost and characters; the first-run save creates 9 slots with only slot
    /// 0 unlocked.
    /// </summary>
    public bool[] unlockedCharacters;
    public int[] characterCost;
    public int selectedCharacter;
    [HideInInspector]
    public List<string> names;
    private List<string> enemyNames;
    /// <summary>
    /// Last name pushed to the PlayerController, so a save happens only when the edited name really
    /// changes.
    /// </summary>
    private string lastName;
    public string curName;
    #endregion

    /// <summary>
    /// Guards the one-time SetStartScreen(false, false) call once a round begins; any reopening of
    /// the start screen clears it.
    /// </summary>
    private bool flag;
    private  AudioManager audioManager;
    [HideInInspector]
    public  float starDelay;
    /// <summary>
    /// Fade alpha kept in 0..1; it also marks the point at which the next round is built.
    /// </summary>
    private float fadeTime = 0;
    /// <summary>
    /// While true, Fade moves fadeTime each frame; it turns false when the fade returns to 0.
    /// </summary>
    private bool canFade;
    private bool fadeIn;
    private Image fadeImg;
    /// <summary>
    /// Ensures StartNewGame is started once per fade; it resets when the fade ends.
    /// </summary>
    private bool newFlag;
    /// <summary>
    /// On first launch there is no saved data yet, so SaveData writes the defaults and LoadData
    /// reads them back; this fills every field the same way on all launches.
    /// </summary>
    private void Awake()
    {
        pathCreator = FindObjectOfType<PathCreator>();
        followPlayer = FindObjectOfType<FollowPlayer>();
        audioManager = FindObjectOfType<AudioManager>();
        crown = FindObjectOfType<Crown>();
        if (PlayerPrefsX.GetBool("hasBeenSavedOnce") == true)
        {
            LoadData();
        }
        else
        {
            SaveData();
            LoadData();
        }
     
    }
    void Start()
    {
        
        fadeImg = fadeScreen.GetComponent<Image>();
        starDelay = .3f;
       
        #region GameSettings
        // Caps rendering at 60 fps and stops the screen from dimming during play.
        Application.targetFrameRate = 60;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        LocalizationManager.i.init(LocalizationManager.GetApplicationSystemLanguage().ToString());
        audioManager.Play("Main");
        enemies = GameObject.FindGameObjectsWithTag("Enemy");
        player = GameObject.FindGameObjectWithTag("Player");
        playerController = FindObjectOfType<PlayerController>();
        followPlayer.hasToFollow = true;
        ReadNames();
        SetNames();
        // Seeds both name trackers so Update does not save the unchanged name on the first frame.
        curName = editedPlayerName.text;
        lastName = curName;
        #endregion

        audioManager = FindObjectOfType<AudioManager>();
       
        // Applies the saved sound setting to both the button sprite and the audio mixer so they
        // agree from the start.
        if(isSoundOn == true)
        {
            soundButton.GetComponent<Image>().sprite = soundEnabled;
            audioManager.EnableAllSounds();
        }
        else
        {
            soundButton.GetComponent<Image>().sprite = soundDisabled;
            audioManager.MuteAllSounds();
        }
        if (LocalizationManager.GetApplicationSystemLanguage().ToString() == "German")
        {
            WindowCoinCost.fontSize = 30;
        }
    }

    /// <summary>
    /// Polls all game state each frame: it re-finds lost references, tilts the player upright at
    /// the end, toggles overlays, reacts to taps and Escape, updates the shop button, and advances
    /// the fade.
    /// </summary>
    private void Update()
    {
        #region falling player
        // The crown can be destroyed during play; if none exists in the scene, a new one is
        // spawned from the prefab.
        if (crown == null)
        {
            crown = FindObjectOfType<Crown>();
            if (crown == null)
            {
                crown = Instantiate(crownObject, Vector3.zero, Quaternion.identity).GetComponent<Crown>();
            }
        }
        if (playerController ==  null)
            playerController = FindObjectOfType<PlayerController>();
        if(player == null)
            player = GameObject.FindGameObjectWithTag("Player");
        // At the end of the track, input is turned off and the player's z tilt eases toward 0 at
        // twice the frame time per frame.
        if (playerController.isAtTheEnd || playerController.hasReachedTheEnd)
        {
            playerController.enabled = false;
            player.transform.rotation = Quaternion.Lerp(player.transform.rotation, Quaternion.Euler(player.transform.eulerAngles.x, player.transform.eulerAngles.y, 0), Time.deltaTime*2);
        }
        else
        {
            playerController.enabled = true;
        }
        #endregion

        starDelay -= Time.deltaTime;
        // The secondary canvas is hidden whenever settings, pause, the end of the track or the
        // fade screen is up.
        if (settingsScreenObj.activeInHierarchy ||  pauseScreen.activeInHierarchy || playerController.isAtTheEnd || fadeScreen.activeInHierarchy)
        {
            secondaryCanvas.SetActive(false);
        }
        else
            secondaryCanvas.SetActive(true);
      

        // Clamps the countdown at -10 so it stops falling once it has passed zero.
        if (starDelay < -10)
        {
            starDelay = -10;
        }

        #region pausescreen
        if (Input.GetKeyDown(KeyCode.Escape) && gameHasStarted == true && gameOverScreen.activeInHierarchy == true)
        {
            pauseScreen.SetActive(true);
            Time.timeScale = 0;
        }
        #endregion

        #region Game settings

        // While waiting on the menu, the camera keeps following and the crown stays hidden; the
        // reach list is emptied again each frame.
        if (gameHasStarted == false)
        {
            followPlayer.hasToFollow = true;
            crown.gameObject.SetActive(false);
            gameCreditText.gameObject.SetActive(true);
            reachPosition = new List<GameObject>();
        }
        else
            crown.gameObject.SetActive(true);

        // Once the race is on and the start object leaves the camera frustum, all environment
        // start objects are hidden; they reappear only while no game runs.
        if (ICanSee(seeStartObject) == false && gameHasStarted == true)
        {
            for (int i = 0; i < enviromentObjects.Length; i++)
            {
                enviromentObjects[i].Start.SetActive(false);
            }
            seeStartObject.SetActive(false);
        }
        else if (gameHasStarted == false)
        {
            seeStartObject.SetActive(true);
        }
        // Only names shorter than 10 characters are taken, so a longer entry leaves curName at its
        // last short value; an empty name is never pushed or saved.
        if (editedPlayerName.text.Length < 10)
            curName = editedPlayerName.text;
        if (curName.Length > 0)
        {
            if (curName != lastName)
            {
                playerController.playerName = curName;
                SaveData();
            }
            lastName = curName;
        }
        #endregion

        #region enemy names

        // When the last collected enemy name is the string "0", the names are read again from the
        // enemies before the labels are placed.
        if (enemyNames[enemyNames.Count - 1] == "0")
        {
            SetNames();
        }
        ClampNames();

        #endregion

        #region gameStateScreens (gmo,gws)

        gameCreditText.text = gameCredit.ToString();
        // On the menu, every frame puts the player and all enemies back at the start with zero
        // progress, distance and z rotation.
        if (gameHasStarted == false)
        {
            gameOverScreen.SetActive(false);
            playerController.ResetPosOneTime();
            for (int i= 0; i< enemies.Length; i++)
            {
                EnemyController enemyController = enemies[i].GetComponent<EnemyController>();
                enemyController.ResetPos();
                enemyController.playerProgress = 0;
                enemyController.playerDistance = 0;
                enemyController.zRot = 0;
            }
            once = false;
            gameStartScreen.SetActive(false);
        }
        else
        {
            colectedCoinsText.text = "x" + colectedCoins.ToString();
            // The in-game screen shows only while the camera follows and the player has not
            // reached the end; GameOverEnable clears the follow flag, which keeps it hidden.
            if (followPlayer.hasToFollow == true)
            {
                if (gameHasStarted == true && playerController.hasReachedTheEnd == false)
                    gameStartScreen.SetActive(true);
                else
                    gameStartScreen.SetActive(false);
                if (flag == false)
                {
                    SetStartScreen(false,false);
                    flag = true;
                }
            }
        }

        if (startAnimation == true && flag == false)
        {
            SetStartScreen(false ,false);
            flag = true;
        }
        // A tap starts the game only after the countdown has passed, off any UI element, with the
        // start screen up and settings closed.
        if (starDelay < 0 && gameHasStarted == false)
        {
            if (Input.GetMouseButtonDown(0) || Input.touchCount > 0)
            {
                if (IsPointerOverUIObject() == false && startScreenObj.activeInHierarchy == true && settingsScreenObj.activeInHierarchy == false)
                {
                    StartGame();
                }
            }
        }
        

        // Escape quits from the start, result or game-over screens. Otherwise it closes one
        // overlay in priority order: unlock window (saving first), selection screen, settings,
        // then pauses the running game.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (startScreenObj.activeInHierarchy == true || ResultScreen.activeInHierarchy == true || gameOverScreen.activeInHierarchy == true)
            {
                Application.Quit();
            }
            else
            {
                if (unlockWindow.activeInHierarchy == true)
                {
                    SaveData();
                    CloseUnlockWindow();
                }
                else if (characterSellectScreen.activeInHierarchy == true)
                {
                    (enviromentSelect.isSelecting ? enviromentSelect : characterSelect).StopSelecting();
                }
                else if (settingsScreenObj.activeInHierarchy == true)
                {
                    EndSettings();
                }
                else if (gameStartScreen.activeInHierarchy == true)
                {
                    Pause();
                }
            }
        }
        // Runs once per round when the result screen appears; it counts both totals up from 0 over
        // 2 seconds.
        if (once == false && playerController.isAtTheEnd == true && ResultScreen.activeInHierarchy == true)
        {
            earnedCredits = GetCredits();
            DOVirtual.Float(0, earnedCredits + colectedCoins, 2, value => { collectText.text = "<sprite=0>  x" + ((int)value).ToString(); });
            DOVirtual.Float(0, playerController.playersKilled, 2, value => { killedPlayerResultText.text = " <sprite=0> x" + ((int)value).ToString(); });
            once = true;
        }

        #endregion

        #region UI for in game

        killedPlayersTxt.text = "<sprite=0>x" + playerController.playersKilled.ToString();
        // The result screen shows only while the player has finished, a game is running and the
        // camera still follows.
        if (playerController.hasReachedTheEnd == true && gameHasStarted == true && followPlayer.hasToFollow == true)
        {
            ResultScreen.SetActive(true);
            ResultScreen.GetComponent<Animator>().Play("ResultOn");
        }
        else
            ResultScreen.SetActive(false);
        #endregion

        #region unlock window

        // Sets the buy button for the highlighted environment. Unlocked and not current shows
        // SELECT, unlocked and current shows SELECTED, locked shows the cost. The button is green
        // if gameCredit covers the cost, otherwise grey; for example, a cost of 500 with 300
        // credits is grey.
        if (enviromentSelect.isSelecting == true)
        {
            int index = enviromentSelect.selectedCharacter;
            if (unlockedEnviroments[index] == true && index != (int)pathCreator.enviroment)
            {
                buyButton.sprite = greenButton;
                selectButtonText.text = LocalizationManager.i.GetText("SELECT");
            }
            else if (unlockedEnviroments[index] == true && index == (int)pathCreator.enviroment)
            {
                buyButton.sprite = greenButton;
                selectButtonText.text = LocalizationManager.i.GetText("SELECTED");
            }
            else if (unlockedEnviroments[index] == false && gameCredit >= enviromentCost[index])
            {
                buyButton.sprite = greenButton;
                selectButtonText.text = enviromentCost[index].ToString() + " <sprite=0>";
            }
            else if (unlockedEnviroments[index] == false)
            {
                buyButton.sprite = greyButton;
                selectButtonText.text = enviromentCost[index].ToString() + " <sprite=0>";
            }
        }
        else if (characterSelect.isSelecting == true)
        {
            if (editedPlayerName != null)
            {
                // The placeholder label with the stored name shows only while the edited name has
                // at most one character.
                if (editedPlayerName.text.Length > 1)
                {
                    playerName.gameObject.SetActive(false);
                }
                else
                {
                    playerName.gameObject.SetActive(true);
                    playerName.text = playerController.playerName + " <sprite=0>";
                }
            }
            // Same four button states as for environments, compared with the character that is
            // currently selected.
            int index = characterSelect.selectedCharacter;
            if (unlockedCharacters[index] == true && index != selectedCharacter)
            {
                buyButton.sprite = greenButton;
                selectButtonText.text = LocalizationManager.i.GetText("SELECT");
            }
            else if (unlockedCharacters[index] == true && index == selectedCharacter)
            {
                buyButton.sprite = greenButton;
                selectButtonText.text = LocalizationManager.i.GetText("SELECTED");
            }
            else if (unlockedCharacters[index] == false && gameCredit >= characterCost[index])
            {
                buyButton.sprite = greenButton;
                selectButtonText.text = characterCost[index].ToString() + " <sprite=0>";
            }
            else if (unlockedCharacters[index] == false)
            {
                buyButton.sprite = greyButton;
                selectButtonText.text = characterCost[index].ToString() + " <sprite=0>";
            }
        }
        #endregion

        // Applies fadeTime as the fade image's alpha; the screen stays active for any alpha above
        // 0.
        Fade(fadeIn);
        Color fadeImgColor = fadeImg.color;
        fadeImgColor.a = fadeTime;
        fadeImg.color = fadeImgColor;
        if (fadeTime > 0)
            fadeScreen.SetActive(true);
        else
            fadeScreen.SetActive(false);

        // A full fade starts rebuilding the round once. StartNewGame ends by setting fadeIn to
        // false, so the fade runs back down; reaching 0 clears canFade and newFlag for the next
        // round.
        if (fadeTime >= 1 && canFade == true && newFlag == false)
        {
            StartCoroutine(StartNewGame(true));
            newFlag = true;
        }
    }

    /// <summary>
    /// Moves fadeTime up or down by the smoothed frame time, so each direction takes about one
    /// second. It clamps the value to 0..1, and reaching 0 ends the fade.
    /// </summary>
    void Fade(bool isfadeIn)
    {
        if (canFade == true)
        {
            if (isfadeIn)
            {
                fadeTime += Time.smoothDeltaTime;
            }
            else
            {
                fadeTime -= Time.smoothDeltaTime;
            }
        }
        if (fadeTime > 1)
            fadeTime = 1;
        if(fadeTime < 0)
        {
            fadeTime = 0;
            canFade = false;
            newFlag = false;
        }


    }       
         

    #region Enemy section

    /// <summary>
    /// Runs after all Update calls, so the ranking uses the distances the racers set this frame.
    /// </summary>
    public void LateUpdate()
    {
        GetEnemyContainer();
    }

    #endregion

    #region Game Functions

        /// <summary>
        /// When the app is backgrounded mid-race, before the end and with no game-over screen, it
        /// freezes time and shows pause. It does nothing while both the result and fade screens are
        /// up.
        /// </summary>
        private void OnApplicationPause(bool pause)
        {
        if (pause == true  && gameHasStarted == true && playerController.isAtTheEnd == false && gameOverScreen.activeInHierarchy == false)
        {
            if (ResultScreen.activeInHierarchy == true && fadeScreen.activeInHierarchy == true)
                return;
            Time.timeScale = 0;
            pauseScreen.SetActive(true);
        }

        }
    /// <summary>
    /// Refuses to pause during a fade, so the round rebuild is not frozen halfway.
    /// </summary>
    public void Pause()
    {
        if (fadeScreen.activeInHierarchy == false)
        {
            Time.timeScale = 0;
            pauseScreen.SetActive(true);
        }
       
    }
    public void Continue()
    {
        Time.timeScale = 1;
        pauseScreen.SetActive(false);
    }
    /// <summary>
    /// Returns straight-line distances from _player, aligned by index with _enemies.
    /// </summary>
    float[] GetDistances(GameObject _player, GameObject[] _enemies)
    {
        float[] distances = new float[_enemies.Length];
        for (int i = 0; i < _enemies.Length; i++)
        {
            distances[i] = Vector3.Distance(_player.transform.position, _enemies[i].transform.position);
        }
        return distances;
    }

    /// <summary>
    /// Because order runs from furthest to least far along the path, the first enemy with a smaller
    /// playerDistance than the player is the nearest one behind. It returns null when the player is
    /// last or order is empty.
    /// </summary>
    GameObject FindClosestEnemy()
    {
        for (int i = 0; i < order.Count; i++)
        {
            if (order[i].GetComponent<EnemyController>().playerDistance < playerController.playerDistance)
            {
                return order[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Uses last frame's enemyContainer while the player is on the ground. Any held enemy more than
    /// 10 behind is placed (i + 1) * 15 behind the player. For example, with the player at 100, the
    /// first is set to 85 and the second to 70. All isInContainer flags are then cleared before the
    /// lists are rebuilt.
    /// </summary>
    void GetEnemyContainer()
    {
        if (playerController.isFlying == false)
        {
            if (enemyContainer.Count > 0)
            {
                for (int i = 0; i < enemyContainer.Count; i++)
                {
                    EnemyController enemyController = enemyContainer[i].GetComponent<EnemyController>();
                    float distance = enemyController.playerDistance;
                    if (playerController.playerDistance - distance > 10)
                    {
                        enemyController.playerDistance = playerController.playerDistance - ((i + 1) * 15);
                    }
                }
            }
            for (int i = 0; i < enemies.Length; i++)
            {
                enemies[i].GetComponent<EnemyController>().isInContainer = false;
            }
        }
        List<GameObject> list = new List<GameObject>();
        for (int i = 0; i < enemies.Length; i++)
        {
            list.Add(enemies[i]);
        }
        order = new List<GameObject>();
        float playerDistanceHigh = 0;
        int indexHighest = 0;
        // Selection sort on playerDistance, from highest down: each pass moves the largest
        // remaining value into order. With distances 5, 12 and 0, order becomes 12, 5, 0. Values
        // of 0 or below never beat the starting 0, so they are taken in their remaining list
        // order.
        for (int i = 0; i < enemies.Length; i++)
        {
            for (int j = 0; j < list.Count; j++)
            {
                float dist = list[j].GetComponent<EnemyController>().playerDistance*10;
                if (dist > playerDistanceHigh)
                {
                    playerDistanceHigh = dist;
                    indexHighest = j;
                }
            }
            order.Add(list[indexHighest]);
            list.Remove(list[indexHighest]);
            playerDistanceHigh = 0;
            indexHighest = 0;
        }

        aliveOrder = new List<GameObject>();

        for (int i = 0; i < order.Count; i++)
        {
            if (order[i].GetComponent<EnemyController>().isFlying == false)
            {
                aliveOrder.Add(order[i]);
            }
        }

        #region containers
        containedEnemies = new List<GameObject>();

        for (int i = 0; i < order.Count; i++)
        {
            float distance = order[i].GetComponent<EnemyController>().playerDistance;
            if (playerController.playerDistance > distance + 0.1f)
            {
                containedEnemies.Add(order[i]);
            }
        }
        // Enemies behind the player are held only while the player is flying and they are not.
        enemyContainer = new List<GameObject>();
        for (int i = 0; i < containedEnemies.Count; i++)
        {
            EnemyController enemy = containedEnemies[i].GetComponent<EnemyController>();
            if (playerController.isFlying == true && enemy.isFlying == false)
            {
                enemyContainer.Add(containedEnemies[i]);
                enemy.isInContainer = true;
            }
        }


        #endregion
    }
    /// <summary>
    /// Ignored while settings are open; otherwise it hides the start screen, and the flag it sets
    /// lets Update mark the round as begun.
    /// </summary>
    public void StartGame()
    {
        if (settingsScreenObj.activeInHierarchy == false)
        {
            startAnimation = true;
            SetStartScreen(false ,false);
        }
    }
    public List<GameObject> GetKilledEnemies() 
    {
        return FindObjectOfType<GameManager>().killedPlayers;
    }

    /// <summary>
    /// Credits fall 10 per finishing position and rise 10 per kill. For example, position 2 with 3
    /// kills gives 130 - 20 + 30 = 140.
    /// </summary>
    public int GetCredits()
    {
        return 130 - playerController.position * 10 + killedPlayers.Count * 10;
    }
    /// <summary>
    /// Banks the round's credits and coins, saves, and starts the fade that rebuilds the round once
    /// it is full. If that throws, the round is rebuilt at once without a fade.
    /// </summary>
    public void CollectCoins()
    {
        try
        {
            gameCredit = gameCredit + earnedCredits + colectedCoins;
            SaveData();
            canFade = true;
            fadeIn = true;
            fadeTime = 0;
        }
        catch(Exception e)
        {
            Debug.LogError("Collect coins: " + e);
            StartCoroutine(StartNewGame(true));
        }
      
    }
    /// <summary>
    /// Rebuilds a round in steps spaced 0.1 s apart. It hides the racers, removes extra models and
    /// the old path, creates a new path, then resets the player and every enemy before turning the
    /// enemies back on.
    /// </summary>
    public IEnumerator StartNewGame(bool enableStart)
    {
        seeStartObject.SetActive(true);
        enemies = GameObject.FindGameObjectsWithTag("Enemy");

        yield return new WaitForSeconds(.1f);
        followPlayer.hasToFollow = true;
        for (int i=0; i< enemies.Length;i++)
        {
            // Enemies stay inactive until every value is reset at the end of the coroutine.
            enemies[i].SetActive(false);
            enemies[i].GetComponent<EnemyController>().calculatedPoints = new List<GameObject>();
        }

        // Child 0 is the racer's base model; any second child is removed, and the base is shown
        // again.
        foreach (GameObject enemy in enemies)
        {
            enemy.transform.GetChild(0).gameObject.SetActive(true);
            if(enemy.transform.childCount > 1)
                Destroy(enemy.transform.GetChild(1).gameObject);
        }
        if (player.transform.childCount > 1)
        {
            Destroy(player.transform.GetChild(1).gameObject);
        }
        player.transform.GetChild(0).gameObject.SetActive(true);
        player.SetActive(false);
        // Clears path indices 0 to 2, the water and all road object parents, so CreatePath starts
        // from an empty track.
        pathCreator.DeletePoints(0);
        pathCreator.DeletePoints(1);
        pathCreator.DeletePoints(2);
        pathCreator.DeleteWater();
        for (int i = 0; i < pathCreator.RoadObjectParents.Count; i++) {
            Destroy(pathCreator.RoadObjectParents[i]);
        }
        pathCreator.RoadObjectParents.Clear();
        pathCreator.value = 1;
        yield return new WaitForSeconds(.1f); 
        pathCreator.CreatePath();
        player.SetActive(true);
        gameHasStarted = false;
        playerController.movementSpeed = 0;
        playerController.distances = playerController.calculateDistances(playerController.calculatedPoints.ToArray());
        playerController.hasReachedTheEnd = false;
        playerController.isAtTheEnd = false;
        playerController.ResetPosOneTime();
        playerController.gameCompleted = false;
        Camera.main.transform.position = followPlayer.startPos;
        Camera.main.transform.rotation = Quaternion.Euler(followPlayer.startRot);
        yield return new WaitForSeconds(.1f);
        if(gameOverScreen.activeInHierarchy == true)
            StartCoroutine(disbleGameOver());
        for (int i = 0; i < enemies.Length; i++)
        {
            EnemyController enemyController = enemies[i].GetComponent<EnemyController>();
            // Every enemy is given the player's own calculatedPoints list object, so all racers
            // follow the same new path points.
            enemyController.calculatedPoints = playerController.calculatedPoints;
            enemyController.distances = enemyController.calculateDistances(enemyController.calculatedPoints.ToArray());
            enemyController.hasReachedTheEnd = false;
            enemyController.ResetPos();

            enemyController.playerProgress = 0;
            enemyController.playerDistance = 0;
            enemyController.zRot = 0;
            enemyController.isFlying = false;
            enemyController.movementSpeed = 0;
            enemyController.ChangeSpeed();

            enemyController.isBoosted = false;
            enemyController.boostDuration = 0;
            enemies[i].transform.rotation = Quaternion.Euler(Vector3.zero);

        }
        // Gives the first three enemies a top speed between 37 and 37.5, so at least three enemies
        // must be tagged.
        for (int i = 0; i < 3; i++)
        {
            enemies[i].GetComponent<EnemyController>().maxMovementSpeed = UnityEngine.Random.Range(37, 37.5f);
        }

        flag = false;
        ResultScreen.SetActive(false);

        player.transform.rotation = Quaternion.Euler(0, 0, 0);
        playerController.smootPos = 0;
        playerController.playersKilled = 0;
        killedPlayers.Clear();
        playerController.playerProgress = 0;
        playerController.isBoosted = false;
        yield return new WaitForSeconds(.1f);
        player.transform.GetChild(0).localPosition = new Vector3(0,-3.76f, .23f);
        yield return new WaitForSeconds(.1f);
        playerController.hasReachedTheEnd = false;
        playerController.flag = false;
        playerController.playerDistance = 0;
        playerController.playerProgress = 0;

        for (int i= 0; i< enemies.Length; i++)
        {
            enemies[i].SetActive(true);
        }
        playerController.isFlying = false;
        playerController.zRot = 0;
        colectedCoins = 0;
        if (isSoundOn == true)
        {
            soundButton.GetComponent<Image>().sprite = soundEnabled;
            audioManager.EnableAllSounds();
        }
        else
        {
            soundButton.GetComponent<Image>().sprite = soundDisabled;
            audioManager.MuteAllSounds();
        }
        // Starts the fade back down, which also lets Update's full-fade check fire again for the
        // next round.
        fadeIn = false;      
        if (enableStart == true)
            SetStartScreen(true, false);
        SaveData();

    }
    /// <summary>
    /// Lets the GameOverOff animation play for 0.6 s before the object is switched off.
    /// </summary>
    IEnumerator disbleGameOver()
    {
        gameOverScreen.GetComponent<Animator>().Play("GameOverOff");
        yield return new WaitForSeconds(.6f);
        gameOverScreen.SetActive(false);
    }

    #region Utillities

    /// <summary>
    /// Raycasts all UI at the current pointer position and reports a hit if there is any result.
    /// </summary>
    bool IsPointerOverUIObject()
    {
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        return results.Count > 0;
    }

    /// <summary>
    /// Reads the saved state and rebuilds the player's model from the selected character prefab.
    /// The prefab is placed as a child at local (0, -3.6, 0.23) after any existing first child is
    /// destroyed.
    /// </summary>
    public void LoadData()
    {
        #region gameCredits
        gameCredit = PlayerPrefs.GetInt("gameCredit");
        #endregion
        #region enviroments/background
        hasBeenSavedOnce = PlayerPrefsX.GetBool("hasBeenSavedOnce");
        unlockedEnviroments = PlayerPrefsX.GetBoolArray("unlockedEnviroments");
        if (pathCreator == null)
            pathCreator = FindObjectOfType<PathCreator>();
        // The saved int is cast back to EnviromentType, so it relies on the enum's numeric values.
        pathCreator.enviroment = (EnviromentType)PlayerPrefs.GetInt("Enviroment");
        #endregion
        #region buddies/characters
        unlockedCharacters = PlayerPrefsX.GetBoolArray("unlockedCharacters");
        selectedCharacter = PlayerPrefs.GetInt("selectedCharacter");
        if (player.transform.childCount > 0)
        {
            Destroy(player.transform.GetChild(0).gameObject);
        }
        spawnedCharacter = Instantiate(characters[selectedCharacter], Vector3.zero, Quaternion.identity);
        spawnedCharacter.transform.SetParent(player.transform);
        spawnedCharacter.transform.localPosition = new Vector3(0, -3.6f, .23f);
        if (playerController == null)
            playerController = FindObjectOfType<PlayerController>();
        playerController.playerName = PlayerPrefs.GetString("playerName");
        // Before the first save, the stored name is ignored and "Player" is shown instead.
        if (hasBeenSavedOnce == false)
        {
            playerController.playerName = "Player";
            playerName.text = "Player";
        }
        #endregion
        #region play settings
        isSoundOn = PlayerPrefsX.GetBool("Sound");
        playerController.sensitivity.value = PlayerPrefs.GetFloat("Sensitivity");
        #endregion
    }

    /// <summary>
    /// Writes all persistent settings. Before the first save it forces sound on, the Tropical
    /// environment, and new unlock arrays of 5 environments and 9 characters, each with only index
    /// 0 unlocked. An empty or null name is saved as "Player". The saved flag is set last.
    /// </summary>
    public void SaveData()
    {
        if (hasBeenSavedOnce == false)
        {
            isSoundOn = true;
            FindObjectOfType<PathCreator>().enviroment = EnviromentType.Tropical;

        }
        if (playerController == null)
            playerController = FindObjectOfType<PlayerController>();
        PlayerPrefs.SetFloat("Sensitivity", playerController.sensitivity.value);
        PlayerPrefsX.SetBool("Sound", isSoundOn);
        if (hasBeenSavedOnce == false)
        {
            unlockedEnviroments = new bool[5];
            unlockedEnviroments[0] = true;
        }
        PlayerPrefsX.SetBoolArray("unlockedEnviroments", unlockedEnviroments);
        PlayerPrefs.SetInt("gameCredit", gameCredit);
        if (pathCreator == null)
            pathCreator = FindObjectOfType<PathCreator>();
        PlayerPrefs.SetInt("Enviroment", (int)pathCreator.enviroment);

        if (hasBeenSavedOnce == false)
        {
            unlockedCharacters = new bool[9];
            unlockedCharacters[0] = true;
        }
        PlayerPrefsX.SetBoolArray("unlockedCharacters", unlockedCharacters);
        PlayerPrefs.SetInt("selectedCharacter", selectedCharacter);
        if (playerController.playerName == "" || playerController.playerName == null)
            playerController.playerName = "Player";
        PlayerPrefs.SetString("playerName", playerController.playerName);

        hasBeenSavedOnce = true;
        PlayerPrefsX.SetBool("hasBeenSavedOnce", hasBeenSavedOnce);
    }

    /// <summary>
    /// Handles the shop button with two presses to buy. When an item is locked and affordable, the
    /// first press opens the confirm window and the second pays, unlocks and saves. An unlocked
    /// item is applied directly. A locked item the player can't afford changes nothing, but the
    /// data is still saved.
    /// </summary>
    public void SelectCharacter()
    { 
        if (enviromentSelect.isSelecting == true)
        {
            int index = enviromentSelect.selectedCharacter;
            WindowCoinCost.text = enviromentCost[index] + "  <sprite=0>?";
            if (unlockedEnviroments[index] == false && gameCredit >= enviromentCost[index])
            {
                if (unlockWindow.activeInHierarchy == false)
                {
                    UnlockWindow();
                }
                else
                {
                    unlockedEnviroments[index] = true;
                    gameCredit -= enviromentCost[index];
                    SaveData();
                    CloseUnlockWindow();
                    audioManager.Play("Kladka");
                }
                return;
            }
            else if (unlockedEnviroments[index] == true) {
                pathCreator.enviroment = (EnviromentType)enviromentSelect.selectedCharacter;
            }
            SaveData();
        }
        else if (characterSelect.isSelecting == true)
        {
            int index = characterSelect.selectedCharacter;
            WindowCoinCost.text = characterCost[index] + "<sprite=0> " + LocalizationManager.i.GetText("UNLOCK_FOR_2") + "?";
            if (unlockedCharacters[index] == false && gameCredit >= characterCost[index])
            {
                if (unlockWindow.activeInHierarchy == false)
                {
                    UnlockWindow();
                }
                else
                {
                    unlockedCharacters[index] = true;
                    gameCredit -= characterCost[index];
                    SaveData();
                    CloseUnlockWindow();
                }
                return;
            }
            else if (unlockedCharacters[index] == true)
            {
                // Swaps the player's model for the chosen prefab. The select sound plays only when
                // the new model's name differs, so picking the current character again is silent.
                string lastModelName = player.transform.GetChild(0).name;
                selectedCharacter = index;
                Destroy(player.transform.GetChild(0).gameObject);
                spawnedCharacter = Instantiate(characters[selectedCharacter], Vector3.zero, Quaternion.identity);
                string newModelName = spawnedCharacter.name;
                spawnedCharacter.transform.SetParent(player.transform);
                spawnedCharacter.transform.localPosition = new Vector3(0, -3.6f, .23f);
                if (lastModelName != newModelName)
                    audioManager.PlaySelectCharacterSound(spawnedCharacter.GetComponent<PlayerKillManager>().characterType);
            }
            SaveData();
        }
        else
        {
            Debug.LogError("Character select not available");
        }
    }
    public void UnlockWindow()
    {
        unlockWindow.SetActive(true);
    }
    public void CloseUnlockWindow()
    {
        unlockWindow.SetActive(false);
    }
    public void DisableStarts()
    {
        for (int i = 0; i < enviromentObjects.Length; i++)
        {
            if (enviromentObjects[i].Start != null)
                enviromentObjects[i].Start.SetActive(false);
        }
    }

    /// <summary>
    /// Looks up the environment entry by name, shows its start object and gives its finish object
    /// to the path creator.
    /// </summary>
    public void EnableStart(string name)
    {
        EnviromentObjects enviromentObject = Array.Find(enviromentObjects, enviroment => enviroment.name == name);
        enviromentObject.Start.SetActive(true);
        pathCreator.finishObj = enviromentObject.Finish;
    }
    public EnviromentObjects GetEnviromentObjects(string name)
    {
        return Array.Find(enviromentObjects, enviroment => enviroment.name == name);
    }
    #endregion

    #region Name section
    /// <summary>
    /// Loads the "Names" text asset from Resources, splits it into lines and drops blank or
    /// single-space lines. The i-- recheck covers the entry that moves into the removed slot.
    /// </summary>
    void ReadNames()
    {
        string[] lines = Regex.Split(((TextAsset)Resources.Load("Names", typeof(TextAsset))).text, "\n");
        names = lines.ToList();
        for (int i = 0; i < names.Count; i++)
        {
            if (names[i] == "" || names[i] == " " || names[i] == "\n" || names[i] == null)
            {
                names.Remove(names[i]);
                i--;
            }
        }


    }

    /// <summary>
    /// Shows an enemy's label only when its model is inside the camera frustum and within 55 units
    /// of the player. The label is placed at the model's screen point plus the offset.
    /// </summary>
    void ClampNames()
    {
        for (int i = 0; i < enemies.Length; i++)
        {
            
            if (ICanSee(enemies[i].transform.GetChild(0).gameObject) == true && Vector3.Distance(player.transform.position, enemies[i].transform.GetChild(0).position)<55)
            {
                enemyNamesObj[i].SetActive(true);
                Vector3 pos = Camera.main.WorldToScreenPoint(enemies[i].transform.GetChild(0).position + namePlacementOffset);
                enemyNamesObj[i].transform.position = pos;
            }
            else
                enemyNamesObj[i].SetActive(false);
        }
    }

    /// <summary>
    /// Tests the object's collider bounds against the main camera's frustum planes, so the object
    /// must carry a Collider.
    /// </summary>
    public bool ICanSee(GameObject obj)
    {
        Plane[] planes = GeometryUtility.CalculateFrustumPlanes(Camera.main);
        if (GeometryUtility.TestPlanesAABB(planes, obj.GetComponent<Collider>().bounds))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Copies each enemy's name into the label with the same index.
    /// </summary>
    void SetNames()
    {
        enemyNames = new List<string>();
        for (int i = 0; i < enemies.Length; i++)
        {
            enemyNames.Add(enemies[i].GetComponent<EnemyController>().enemyName);
        }

        for (int i = 0; i < enemyNames.Count; i++)
        {
            enemyNamesObj[i].transform.GetComponent<TextMeshProUGUI>().text = enemyNames[i];
        }
    }

    #endregion

    #region other
    /// <summary>
    /// Waits 0.5 s, then swaps the in-game screen for the game-over screen and plays its entry
    /// animation.
    /// </summary>
    IEnumerator EnableGameOver()
    {
        yield return new WaitForSeconds(.5f);
        gameOverScreen.SetActive(true);
        gameStartScreen.SetActive(false);
        gameOverScreen.GetComponent<Animator>().Play("GameOverOn");
    }

    /// <summary>
    /// Stopping the camera follow first keeps Update from showing the in-game or result screens
    /// again.
    /// </summary>
    public void GameOverEnable()
    {
        followPlayer.hasToFollow = false;
        StartCoroutine(EnableGameOver());
    }
    /// <summary>
    /// Starts the fade into a new round from the pause menu. Time.timeScale is restored because the
    /// fade is driven by scaled frame time.
    /// </summary>
    public void NewGame()
    {
        canFade = true;
        fadeIn = true;
        fadeTime = 0;
        Time.timeScale = 1;
        pauseScreen.SetActive(false);
    }
    /// <summary>
    /// Starts the fade that rebuilds the round, and also starts the start animation right away.
    /// </summary>
    public void RetryNewGame()
    {
        canFade = true;
        fadeIn = true;
        fadeTime = 0;
        StartGame();
    }
    #endregion

    /// <summary>
    /// Resets both selectors to the first item. Showing with exiting false opens the start screen
    /// at once; with exiting true it opens after 2 s through Invoke. Hiding plays Disable and
    /// switches the screen off after 0.6 s.
    /// </summary>
    public void SetStartScreen(bool state , bool exiting)
    {
        enviromentSelect.selectedCharacter = 0;
        characterSelect.selectedCharacter = 0;
        if (state == true)
        {
            if (exiting == false)
            {
                flag = false;
                startScreenObj.SetActive(true);
                startScreenAnimator.Play("Enable");
                starDelay = .6f;
            }
            else
            {
                flag = false;
                Invoke("EnableStartScreen", 2f);
                starDelay = .6f;
            }
        }
        else
        {
            startScreenAnimator.Play("Disable");
            Invoke("DisableStartScreen", .6f);
        }
    }
    /// <summary>
    /// Same as the two-argument overload, except the delayed show waits the given time and the tap
    /// countdown is 0.5 s.
    /// </summary>
    public void SetStartScreen(bool state,bool exiting, float time)
    {
        enviromentSelect.selectedCharacter = 0;
        characterSelect.selectedCharacter = 0;
        if (state == true)
        {
            if (exiting == false)
            {
                flag = false;
                startScreenObj.SetActive(true);
                startScreenAnimator.Play("Enable");
                starDelay = .5f;
              
            }
            else
            {
                flag = false;
                Invoke("EnableStartScreen", time);
                starDelay = .5f;
            }

        }
        else
        {
            startScreenAnimator.Play("Disable");
            Invoke("DisableStartScreen", .6f);
           
        }
    }
    /// <summary>
    /// Called by name through Invoke, so renaming it breaks the delayed hide.
    /// </summary>
    void DisableStartScreen()
    {
        startScreenObj.SetActive(false);
    }
    void EnableStartScreen()
    {
        startScreenObj.SetActive(true);
        startScreenAnimator.Play("Enable");
    }
    public void StartSettings()
    {
        SetStartScreen(false , false);
        settingsScreenObj.SetActive(true);
        settingsScreenObj.GetComponent<Animator>().Play("Settings");
    }
    /// <summary>
    /// Reopens the start screen with a short tap delay, plays the closing animation, deactivates
    /// settings after 0.6 s and saves the settings.
    /// </summary>
    public void EndSettings()
    {
        starDelay = .3f;
        flag = false;
        SetStartScreen(true , false);
        settingsScreenObj.GetComponent<Animator>().Play("EndSettings");
        StartCoroutine(delayEndSettigs());
        SaveData();
    }
    IEnumerator delayEndSettigs()
    {
        yield return new WaitForSeconds(.6f);
        settingsScreenObj.SetActive(false);
    }

    /// <summary>
    /// Toggles sound and updates the button sprite and mixer; the choice is kept only when SaveData
    /// next runs.
    /// </summary>
    public void SoundSet()
    {
        isSoundOn = !isSoundOn;
        if(isSoundOn == true)
        {
            soundButton.GetComponent<Image>().sprite = soundEnabled;
            audioManager.EnableAllSounds();
        }
        else
        {
            soundButton.GetComponent<Image>().sprite = soundDisabled;
            audioManager.MuteAllSounds();
        }
    }
    public void ButtonClick()
    {
        audioManager.Play("Button");
    }

    /// <summary>
    /// Waits 0.6 s, then begins the start animation through StartGame.
    /// </summary>
    IEnumerator Retry()
    {
        yield return new WaitForSeconds(0.6f);
        StartGame();
    }
}
#endregion

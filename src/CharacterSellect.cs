/*
 * Drives a tap-to-browse picker over character and environment panels. StartSellecting runs only
 * while gameManager.starDelay is negative: it shows this object's children, hides the menu UI and,
 * 1.5 s later, TurnOnSellect resets the index and enables input. Update then steps
 * selectedCharacter with taps on either half of the screen, clamps it to the panel that is
 * showing, and toggles the arrows. StopSelecting turns input off, starts a new game if the path's
 * environment changed during selection, and hides every panel entry 0.5 s later.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using DG.Tweening;
using UnityEngine.EventSystems;
using DG.Tweening.Core.Easing;
using UnityEngine.UI;

public class CharacterSellect : MonoBehaviour
{
    private GameManager gameManager;
    private PathCreator pathCreator;

    private FollowPlayer followPlayer;

    public GameObject[] charactersObjs;

    public bool isSelecting;

    public float positionOffset;

    [Header("UI element")]
    public GameObject characterSelectUI;
    public int selectedCharacter;
    bool canSellect;

    public GameObject characterSelect;
    public GameObject enviromentSelect;

    /// <summary>
    /// Environment recorded when selection starts, compared in StopSelecting to decide whether a
    /// new game is needed.
    /// </summary>
    EnviromentType lastEnviroment;

    public GameObject rArrow;
    public GameObject lArrow;

    public GameObject editName;

    void Awake()
    {
        gameManager = FindObjectOfType<GameManager>();
        followPlayer = FindObjectOfType<FollowPlayer>();
        pathCreator = FindObjectOfType<PathCreator>();
    }
    private void Start()
    {
        // The tagged panels replace any inspector values and must be found before
        // TurnOffCharacters below walks their children.
        characterSelect = GameObject.FindGameObjectWithTag("CharacterSelect");
        enviromentSelect = GameObject.FindGameObjectWithTag("EnviromentSelect");

        charactersObjs = new GameObject[transform.childCount];


        for (int i = 0; i < transform.childCount; i++)
        {
            charactersObjs[i] = transform.GetChild(i).gameObject;
        }

        // Spreads the direct children along local X; with offset 2 the first three sit at 0, 2 and
        // 4.
        AutoAdjust(charactersObjs, positionOffset);
        TurnOffCharacters();


        characterSelectUI.SetActive(false);
        lastEnviroment = pathCreator.enviroment;
    }


    // Update is called once per frame
    void Update()
    {
        // isSelecting turns on at once, but canSellect only turns on after the 1.5 s delay, so
        // taps during the transition are ignored. Taps over any UI element are skipped so a button
        // press does not also move the selection.
        if (isSelecting && canSellect)
        { if (!IsPointerOverUIObject())
            {
  
                // The screen splits at the integer half width. With a width of 1080, a tap at x
                // 300 steps left, one at 700 steps right, and one at exactly 540 does neither.
                if (Input.mousePosition.x < Screen.width / 2 && Input.GetMouseButtonDown(0))
                {
                    selectedCharacter--;
                    // Only the lower bound is enforced on this branch; the upper clamp lives in
                    // the right-step branch.
                    if (selectedCharacter <= 0)
                    {
                        selectedCharacter = 0;
                    }
                    if (characterSelect.transform.GetChild(0).gameObject.activeInHierarchy)
                    {
                        // Resets the world rotation of the selected entry's first child to a 180°
                        // yaw.
                        characterSelect.transform.GetChild(selectedCharacter).GetChild(0).rotation = Quaternion.Euler(0,180,0);

                    }



                }
                if (Input.mousePosition.x > Screen.width / 2 && Input.GetMouseButtonDown(0))
                {
                    selectedCharacter++;


                    // The upper bound comes from the environment panel when its first entry is
                    // active, otherwise from the character panel. With three entries, index 2 plus
                    // a step becomes 3 and is clamped back to 2.
                    if (enviromentSelect.transform.GetChild(0).gameObject.activeInHierarchy)
                    {
                        if (selectedCharacter > (enviromentSelect.transform.childCount - 1))
                        {
                            selectedCharacter = enviromentSelect.transform.childCount - 1;
                        }
                    }
                    else if (characterSelect.transform.GetChild(0).gameObject.activeInHierarchy)
                    {
                        if (selectedCharacter > (characterSelect.transform.childCount - 1))
                        {
                            selectedCharacter = characterSelect.transform.childCount - 1;
                        }
                    }
                    if (characterSelect.transform.GetChild(0).gameObject.activeInHierarchy)
                    {
                        characterSelect.transform.GetChild(selectedCharacter).GetChild(0).rotation = Quaternion.Euler(0, 180, 0);

                    }
                }
               


         }
        }
        // Arrows hide at the ends of the range; if both panels' first entries are active, the
        // character panel's check runs second and decides.
        if (isSelecting)
        {
            

            if (enviromentSelect.transform.GetChild(0).gameObject.activeInHierarchy)
            {
                if (selectedCharacter == 0)
                {
                    lArrow.SetActive(false);
                }
                else { lArrow.SetActive(true); }

                if (selectedCharacter == enviromentSelect.transform.childCount - 1)
                {
                    rArrow.SetActive(false);
                }
                else { rArrow.SetActive(true); }

            }
            if (characterSelect.transform.GetChild(0).gameObject.activeInHierarchy)
            {
                if (selectedCharacter == 0)
                {
                    lArrow.SetActive(false);
                }
                else { lArrow.SetActive(true); }

                if (selectedCharacter == characterSelect.transform.childCount - 1)
                {
                    rArrow.SetActive(false);
                }
                else { rArrow.SetActive(true); }

            }






        }
    }

    void AutoAdjust(GameObject[] objs, float offset)
    {
        for (int i = 0; i < objs.Length; i++)
        {
            objs[i].transform.localPosition = Vector3.right * (i * offset);

        }
    }

    /// <summary>
    /// Keeps this flag and FollowPlayer's copy in step, so selection state should change only
    /// through here.
    /// </summary>
    void IsSelecting(bool s)
    {
        isSelecting = s;
        followPlayer.isSelecting = s;
    }

    /// <summary>
    /// Activates this object's own children; TurnOffCharacters below only hides the two panels'
    /// children.
    /// </summary>
    void TurnCharacter()
    {
        for (int i = 0; i < charactersObjs.Length; i++)
        {

            charactersObjs[i].SetActive(true);

        }
    }
    void TurnOffCharacters()
    {
        for (int i = 0; i < characterSelect.transform.childCount; i++)
        {
            characterSelect.transform.GetChild(i).gameObject.SetActive(false);
   

        }

        for (int i = 0; i < enviromentSelect.transform.childCount; i++)
        {
            enviromentSelect.transform.GetChild(i).gameObject.SetActive(false);


        }

    }

    public void StartSellecting(bool showNameEditor)
    {
        // Calls made while starDelay is zero or positive are ignored entirely.
        if (gameManager.starDelay < 0)
        {

            if (characterSelect.activeInHierarchy)
            {
                for (int i = 0; i < characterSelect.transform.childCount; i++)
                {
                    characterSelect.transform.GetChild(selectedCharacter).GetChild(0).rotation = Quaternion.Euler(0, 180, 0);
                    

                }

                for (int i = 0; i < enviromentSelect.transform.childCount; i++)
                {
                    enviromentSelect.transform.GetChild(selectedCharacter).GetChild(0).rotation = Quaternion.Euler(0, 180, 0);


                }
            }

            if (!showNameEditor)
                {
                    editName.SetActive(false);
                 }
                lastEnviroment = pathCreator.enviroment;
                followPlayer.characterSelect = this;
                IsSelecting(true);
                TurnCharacter();
                characterSelectUI.SetActive(false);
                gameManager.SetStartScreen(false, false);
                // Invoke finds the method by its name string, so renaming TurnOnSellect or
                // TurnOffSellect breaks the delayed call without a compile error.
                Invoke("TurnOnSellect", 1.5f);
            

        }

    }

    public void StopSelecting()
    {
        editName.SetActive(true);

        // Only a changed environment starts a new game; the coroutine runs on gameManager, and
        // lastEnviroment is refreshed so a repeated stop does not restart it.
        if (pathCreator.enviroment != lastEnviroment)
        {
            gameManager.StartCoroutine(gameManager.StartNewGame(false));
            lastEnviroment = pathCreator.enviroment;
            gameManager.SetStartScreen(true, true, 0.8f);

        }
        else {   gameManager.SetStartScreen(true, true); }



        // Input is shut off before the flags drop, and TurnOffSellect hides the panels 0.5 s
        // later.
        canSellect = false;
        IsSelecting(false);
        characterSelectUI.SetActive(false);

        Invoke("TurnOffSellect", 0.5f);

    }

    void TurnOnSellect()
    {
        // Each session starts from the first entry, whatever was picked last time.
        selectedCharacter = 0;
        canSellect = true;
        characterSelectUI.SetActive(true);
    }

    void TurnOffSellect()
    {
        TurnOffCharacters();
        characterSelectUI.SetActive(false);
    }

    private bool IsPointerOverUIObject()
    {
        // Raycasts the mouse position through every raycaster the EventSystem holds, and any hit
        // counts as over UI. It needs EventSystem.current to exist.
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        return results.Count > 0;
    }
}

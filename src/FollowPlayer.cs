/*
 * Places this object, the camera, by game phase, checking modes in order. Character select comes
 * first, then the finish fly-to, then following in the race, then the opening intro, then easing
 * back to the start pose. When the intro ends it sets the GameManager to started and stops the
 * start animation. pos and shift carry state between modes. Follow mode keeps saving the current
 * position and zeroing shift, so the finish move starts from the last race pose.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FollowPlayer : MonoBehaviour
{
    public Transform player;
    public Vector3 posOffset;
    public Vector3 lookOffset;
    PlayerController playerController;
    GameManager gameManager;
    public bool isSelecting;
    public bool hasToFollow;
    public float rotationSmoothnes;
    [Header("Start")]
    public Vector3 startPos;
    public Vector3 startRot;
    [Header("End")]
    public Vector3 endPos;
    public Vector3 endRot;
    public GameObject finisObject;
    Vector3 pos;
    float shift;
    public float moveStartSpeed;
    public CharacterSellect characterSelect;
    [Header("Character select")]
    public Vector3 charPosOffset;
    public float sellectSnapSpeed;
    public Button exitCharacterSelect;
    private void Awake()
    {
        // player must be set before Awake and must carry a PlayerController.
        playerController = player.GetComponent<PlayerController>();
        gameManager = FindObjectOfType<GameManager>();
    }
    void Start()
    {
        transform.position = startPos;
        transform.rotation = Quaternion.Euler(startRot);
    }

    void Update()
    {
        if (hasToFollow)
        {
            if (isSelecting)
            {
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(0, 0, 0), Time.deltaTime);
                // Moves smoothly to the selected character plus charPosOffset while the rotation
                // levels out.
                transform.position = Vector3.Lerp(transform.position, characterSelect.charactersObjs[characterSelect.selectedCharacter].transform.position + charPosOffset, Time.smoothDeltaTime * sellectSnapSpeed);
            }
            else if (playerController.isAtTheEnd)
            {
                // Looked up by tag every frame. If no Finish object exists, the camera holds its
                // place.
                finisObject = GameObject.FindGameObjectWithTag("Finish");
                // The timer runs slower than the intro's. With moveStartSpeed 0.7 it grows by 0.5
                // per second and reaches 1 in two seconds.
                shift += Time.smoothDeltaTime * (moveStartSpeed - 0.2f);
                float _t = Mathf.SmoothStep(0.0f, 1.0f, shift);
                if (finisObject != null)
                {
                    // endPos is read in the finish object's own axes, so the end view turns with
                    // the finish line.
                    transform.position = Vector3.Lerp(pos, finisObject.transform.position + finisObject.transform.right * endPos.x + finisObject.transform.up * endPos.y + finisObject.transform.forward * endPos.z, _t);
                    Vector3 point = (finisObject.transform.position + endRot) - transform.position;
                    transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(point), _t);
                }
            }
            else if (gameManager.gameHasStarted)
            {
                pos = transform.position;
                shift = 0;
                // Distance behind or ahead follows the player's facing, but the height uses world
                // up.
                transform.position = player.position + player.transform.forward * posOffset.z + Vector3.up * posOffset.y;
                Vector3 point = (player.position + lookOffset) - transform.position;
                if (!playerController.isBoosted)
                {
                    transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(point), Time.smoothDeltaTime * rotationSmoothnes);
                }
                else{
                    // While boosted the camera snaps to its look direction instead of easing.
                    transform.rotation = Quaternion.LookRotation(point);
                }
            }
            else if (gameManager.startAnimation)
            {
                gameManager.gameCreditText.gameObject.SetActive(false);
                // Smoothstep eases the start and end of the move. With moveStartSpeed 0.5, shift
                // passes 1 after two seconds and the race begins.
                shift += Time.smoothDeltaTime * moveStartSpeed;
                float _t = Mathf.SmoothStep(0.0f, 1.0f, shift);
                transform.position = Vector3.Lerp(startPos, player.position + player.transform.forward * posOffset.z + player.transform.up * posOffset.y + player.transform.right * posOffset.x, _t);
                transform.rotation = Quaternion.Lerp(Quaternion.Euler(startRot), Quaternion.LookRotation(player.forward), _t);
                if (shift > 1)
                {
                    gameManager.gameHasStarted = true;
                    gameManager.startAnimation = false;
                }
            }
            else
            {
                if (!playerController.isAtTheEnd)
                {
                    shift = 0;
                    if (!gameManager.gameHasStarted)
                    {
                        // Before the race, the camera eases back to the start pose.
                        transform.position = Vector3.Lerp(transform.position, startPos, Time.smoothDeltaTime * sellectSnapSpeed);
                        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(startRot), Time.smoothDeltaTime * 2);
                    }
                    else
                    {
                        transform.position = startPos;
                        transform.rotation = Quaternion.Euler(startRot);
                    }
                }
                else
                {
                    pos = transform.position;
                    endRot = Vector3.zero;
                }
            }
        }
    }
}

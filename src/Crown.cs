/*
 * Keeps a single spinning crown on the leader. When the player's position is 1, the crown rides
 * the player's first child, using flyOffset while isFlying is set; otherwise it rides the first
 * child of gameManager.aliveOrder[0].
 */
using UnityEngine;

public class Crown : MonoBehaviour
{
    private PlayerController playerController;
    private GameManager gameManager;

    public static Crown crown;

    public Vector3 posOffset;
    public Vector3 flyOffset;

    public float rotSpeed;
        
    void Awake()
    {
        playerController = FindObjectOfType<PlayerController>();
        gameManager = FindObjectOfType<GameManager>();
    }
    void Start()
    {
        
        // The first crown to reach Start keeps the static slot, and later ones destroy their
        // object.
        if(crown == null)
        {
            crown = this;
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (gameManager.gameHasStarted)
        {
            
            
                if (playerController.position == 1)
                {
                // Parent and offset are reapplied every frame, so a change of leader moves the
                // crown on the next frame.
                this.transform.SetParent(playerController.transform.GetChild(0));

                if(playerController.isFlying == true)
                    {
                    this.transform.localPosition = flyOffset;

                }
                else { this.transform.localPosition = posOffset; }

                // X is fixed at -90 and Y and Z keep the spin from the line below.
                this.transform.localRotation = Quaternion.Euler(-90, this.transform.localEulerAngles.y, this.transform.localEulerAngles.z);

            }
            else
            {
                this.transform.SetParent(gameManager.aliveOrder[0].transform.GetChild(0));
                this.transform.localPosition = posOffset;

                this.transform.localRotation = Quaternion.Euler(-90, this.transform.localEulerAngles.y, this.transform.localEulerAngles.z);

            }

        }

        // The spin runs even before the game starts; with rotSpeed 90 the crown turns a quarter
        // revolution per second about local Y.
        this.transform.localEulerAngles += Vector3.up * rotSpeed * Time.deltaTime;


    }
}

/*
 * Moves an AI racer along the waypoint list it copies from the PlayerController, and adds a random
 * side lean, boosts, a finish jump and a falling state. Each frame Update adds movementSpeed to a
 * distance travelled. It finds the segment of the cumulative distances array that holds that
 * distance and places the racer between that segment's two points. Update also switches trails,
 * the boost effect and the animator state on the character model. That model is the first child,
 * with its effects at fixed grandchild indices. FixedUpdate raycasts ahead to hit other racers or
 * direction triggers. It passes speed on to what it hits and sets colided, which Collide turns
 * into a full spin of the model. Finishing and falling each register this object once in the
 * GameManager's reachPosition and killedPlayers lists.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using TMPro;
using System.Linq;
using PathCreation;

public class EnemyController : MonoBehaviour
{
    PathCreator pathCreator;
    GameManager gameManager;
    Rigidbody rb;
    /// <summary>
    /// Waypoints of the track, in order. Update fills this from the PlayerController when it is
    /// empty.
    /// </summary>
    public List<GameObject> calculatedPoints = new List<GameObject>();
    private bool resetPos;
    public string enemyName;
    [Header("Movement")]
    public float zRot;
    public float movementSpeed;
    public Transform[] points;
    /// <summary>
    /// Cumulative path length: distances[i] is the length from point 0 to point i, so the values
    /// only rise with the index.
    /// </summary>
    public float[] distances;
    /// <summary>
    /// Distance this racer has travelled along the path, measured against distances to find the
    /// current segment.
    /// </summary>
    [HideInInspector] public float playerDistance;
    public float playerPosOffset;
    public bool gameCompleted;
    public float acceleration;
    [HideInInspector]public bool isFlying;
    public float collisionRotationSpeed;
    Quaternion quickRot;
    Quaternion smoothRot;
    public float rotationSmoothness;
    [Header("Reset position")]
    public float resetHeight;
    float startPos;
    [Range (0, 150)] public float rotSensitivity;
    [Range(0, 20)] public float maxRotationDistance;
    public float rotationSmoothing;
    float mousePos;
    float lastMousePos;
    /// <summary>
    /// Amount added to zRot each frame. GetRotationStatus sets it to a random value, and while no
    /// lean is under way it decays to zero.
    /// </summary>
    public float mouseMoveDistance;
    public bool isRotating;
    float rotationTime;
    float stayTime;
    public float maxMovementSpeed;
    /// <summary>
    /// Index of the nearest waypoint divided by the waypoint count. At 0.994 or above the racer
    /// counts as finished.
    /// </summary>
    public float playerProgress;
    public float aditionalDist;
    PlayerController playerController;
    [HideInInspector] public float velocity;
    /// <summary>
    /// Horizontal heading used while isFlying; only its normalized direction matters.
    /// </summary>
    public Vector3 flyDir;
    public bool changeDir;
    [HideInInspector] public bool isInContainer;
    public bool hasReachedTheEnd;
    public bool isBoosted;
    public float boostDuration;
    GameObject col;
    GameObject lastCol;
    public GameObject[] characters;
    Animator animator;
    GameObject spawnedCharacter;
    GameObject trail1;
    GameObject trail2;
    GameObject boostFart;
    bool colisionFlag;
    int randomDir;
    Vector3 curRot;
    float time;
    float smoothTime;
    [HideInInspector]public bool colided;
    public float rayOffset;
    public GameObject endPlayerJump;
    GameObject instancePlayerJump;
    Vector3 endJumpPos;
    Vector3 startJumpPos;
    bool jumpFlag;
    private void Awake()
    {
        gameManager = FindObjectOfType<GameManager>();
        pathCreator = FindObjectOfType<PathCreator>();
        playerController = FindObjectOfType<PlayerController>();
    }
    void Start()
    {
        // Seconds before the first random lean; GetRotationStatus counts this down.
        stayTime = Random.Range(1f, 10f);
        playerDistance = 0.1f;
        // Float overload, so each racer's top speed falls anywhere in 33–34.9 and racers drift
        // apart.
        maxMovementSpeed = Random.Range(33, 34.9f);
        SpawnRandomCharacter();
    }

    void Update()
    {
        // The first pass only caches the trail objects; the if/else means they are switched on or
        // off from the next frame.
        if (transform.childCount > 0)
        {
            if (trail1 == null || trail2 == null)
            {
                trail1 = transform.GetChild(0).GetChild(2).gameObject;
                trail2 = transform.GetChild(0).GetChild(3).gameObject;
            
            }
            else if (isFlying)
            {
                trail1.SetActive(false);
                trail2.SetActive(false);
            }
            else
            {
                trail1.SetActive(true);
                trail2.SetActive(true);
            }
            if(boostFart == null)
            {
                boostFart = transform.GetChild(0).GetChild(4).gameObject;
                boostFart.SetActive(false);
            }
        }
        if (animator != null)
        {
            // The end state is checked first, so a flying racer, which also sets hasReachedTheEnd,
            // shows state 3 rather than 2.
            if (hasReachedTheEnd)
            {
                animator.SetInteger("State", 3);
            }
            else if (isFlying)
            {
                animator.SetInteger("State", 2);
            }
            else
            {
                animator.SetInteger("State", 1);
            }
        }
        else
        {
            // Fetched lazily because SpawnRandomCharacter swaps the first child in Start, after
            // Awake.
            animator = transform.GetChild(0).GetComponent<Animator>();
        }
        // A name of "0" marks a racer that still needs a name from the GameManager list.
        if (enemyName == "0")
        {
            GetRandomName();
        }

        // Collisions in FixedUpdate can add another racer's speed on top of this one's, so speed
        // is capped at twice the top speed.
        if (movementSpeed > maxMovementSpeed * 2)
        {
            movementSpeed = maxMovementSpeed * 2;
        }
        if (gameManager.gameHasStarted)
        {
            // For example, nearest point 50 of 200 points gives progress 0.25.
            playerProgress = (float)FindClosestPointFloat() / calculatedPoints.Count;
        }
        if (calculatedPoints.Count == 0)
        {
            // This assigns the same List instance the player uses, then builds the cumulative
            // distances and resets the run state.
            calculatedPoints = playerController.calculatedPoints;
            distances = calculateDistances(calculatedPoints.ToArray());
            ResetPos();
            playerProgress = 0;
            playerDistance = 0;
            zRot = 0;
            playerProgress = (float)FindClosestPointFloat() / calculatedPoints.Count;
        }
        if (gameManager.gameHasStarted)
        {

            if (!isFlying)
            {

                // A ChangeDir trigger pushes the current lean out toward ±60 until it passes ±55.
                // With zero lean there is no side to push, so stayTime is set to 0 and
                // GetRotationStatus starts a random lean in this same frame.
                if (changeDir)
                {
                    if (zRot > 0)
                    {
                        // At 60 fps the factor is about 0.067, so a lean of 30 moves to about 32
                        // on that frame.
                        zRot = Mathf.Lerp(zRot, 60, Time.deltaTime * 4);
                        if (zRot > 55)
                        {
                            changeDir = false;
                        }

                    }
                    else if (zRot < 0)
                    {
                        zRot = Mathf.Lerp(zRot, -60, Time.deltaTime * 4);
                        if (zRot < -55)
                        {
                            changeDir = false;
                        }
                    }
                    else
                    {
                        stayTime = 0;
                        changeDir = false;
                    }
                }
                if (isBoosted)
                {
                    // Speed is set to 1.5 times the top speed every frame of the boost. The lerp
                    // further down pulls it back each frame, but it is reset here on the next.
                    movementSpeed = maxMovementSpeed * 1.5f;
                    boostDuration -= Time.deltaTime;
                    boostFart.SetActive(true);
                    if (boostDuration < 0)
                    {
                        isBoosted = false;
                    }
                }
                else
                {
                    boostFart.SetActive(false);
                }
                // The last 0.6% of waypoints counts as the finish; the roll and any boost are
                // cleared there.
                if (playerProgress >= 0.994f)
                {
                    transform.rotation = Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y, 0);
                    isBoosted = false;
                    boostDuration = 0;
                    boostFart.SetActive(false);
                }

                if (playerProgress >= 0.994f)
                {
                    zRot = Mathf.Lerp(zRot, 0, Time.deltaTime * 2);
                    transform.rotation = Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y, 0);
                    

                    // jumpFlag makes the jump spawn once per run. It is cleared only while
                    // gameHasStarted is false.
                    if (!jumpFlag)
                    {
                        // Spawns the jump prefab under this racer and places a copy of the
                        // character inside it with the flying animator state. It then plays the
                        // jump clip and hides the real model, so only the copy is seen.
                        GameObject jump = Instantiate(endPlayerJump, transform.GetChild(0).position, transform.GetChild(0).rotation);
                        jump.GetComponent<Animator>().enabled = true;
                        jump.transform.SetParent(transform);
                        instancePlayerJump = Instantiate(transform.GetChild(0).gameObject, transform.GetChild(0).position, transform.GetChild(0).rotation);
                        instancePlayerJump.transform.parent = jump.transform;
                        instancePlayerJump.GetComponent<Animator>().SetInteger("State", 2);
                        jump.GetComponent<Animator>().Play("End_dopad_enemy");
                        transform.GetChild(0).gameObject.SetActive(false);
                        
                        isBoosted=false;
                        boostDuration = 0;
                        boostFart.SetActive(false);
                        // Integer overloads of Random.Range, so the landing point is moved by
                        // whole units sideways and backwards.
                        endJumpPos = instancePlayerJump.transform.localPosition + (Vector3.right * Random.Range(-2, 2)) + (Vector3.forward * Random.Range(-5, 0));
                        jumpFlag =true;   
                    }

                    // Each frame the copy moves a deltaTime fraction of the remaining gap toward
                    // its landing point, so it slows as it arrives.
                    instancePlayerJump.transform.localPosition = Vector3.Lerp(instancePlayerJump.transform.localPosition,endJumpPos,Time.deltaTime);
                    
                    movementSpeed = 0f;
                    // Finish order: the first finisher fills the empty list. Later racers scan the
                    // list and add themselves only when the scan reaches the last entry without
                    // finding them. After that add, the next pass meets the new entry and breaks.
                    if (gameManager.reachPosition.Count == 0)
                    {
                        gameManager.reachPosition.Add(gameObject);
                    }
                    hasReachedTheEnd = true;

                    for (int i = 0; i < gameManager.reachPosition.Count; i++)
                    {
                        if (gameManager.reachPosition[i] == gameObject)
                        {
                            break;
                        }
                        if (i == gameManager.reachPosition.Count - 1 && !isFlying)
                        {
                            gameManager.reachPosition.Add(gameObject);
                        }
                    }
                }
                else
                {
                    hasReachedTheEnd = false;
                }
                // The speed eases back toward the top speed after a collision or a finish zeroes
                // it. The rate grows with acceleration.
                movementSpeed = Mathf.Lerp(movementSpeed, maxMovementSpeed, Time.deltaTime * acceleration);
                GetRotationStatus();
                playerDistance += movementSpeed * Time.smoothDeltaTime;
                // Index of the first cumulative distance beyond playerDistance, or -1 once the
                // whole path is done.
                int pointIndex = GetPointByDistance();
                // Moving needs a previous point and a point after the current one. Otherwise the
                // racer marks the game as completed and stops moving.
                if (pointIndex > 0 && pointIndex < calculatedPoints.Count - 1 && calculatedPoints[pointIndex - 1] != null && calculatedPoints[pointIndex] != null && distances[pointIndex - 1] >= 0f && distances[pointIndex] > 0f)
                {
                    aditionalDist = playerDistance - (distances[pointIndex - 1] / (distances[pointIndex] - distances[pointIndex - 1]));
                    // t = (playerDistance − distances[i−1]) / segment length. For example,
                    // distances 10 and 14 with playerDistance 11 give t = 0.25, a quarter of the
                    // way along.
                    transform.position = Vector3.Lerp(calculatedPoints[pointIndex - 1].transform.position + Vector3.up * playerPosOffset, calculatedPoints[pointIndex].transform.position + Vector3.up * playerPosOffset, (playerDistance - distances[pointIndex - 1]) / (distances[pointIndex] - distances[pointIndex - 1]));
                    if (pointIndex < calculatedPoints.Count - 1)
                    {
                        Vector3 point = (calculatedPoints[pointIndex + 1].transform.position + Vector3.up * playerPosOffset) - transform.position;
                        // The racer faces the point after the current segment, so it turns into
                        // bends early.
                        quickRot = Quaternion.LookRotation(point);

                        // The turn rate grows with movementSpeed, so faster racers line up with
                        // the path more quickly.
                        smoothRot = Quaternion.Lerp(transform.rotation, quickRot, Time.smoothDeltaTime * (rotationSmoothness * movementSpeed));
                        Vector3 tempRots = smoothRot.eulerAngles;
                        // The path rotation sets the pitch and heading, and the roll is replaced
                        // by the lean. Values beyond ±60 are pulled back to ±59.
                        tempRots.z = zRot;
                        if (tempRots.z > 0)
                        {
                            if (tempRots.z > 60)
                            {
                                tempRots.z = 59;
                            }
                        }
                        else
                        {
                            if (tempRots.z < -60)
                            {
                                tempRots.z = -59;
                            }
                        }
                        transform.rotation = Quaternion.Euler(tempRots);
                    }
                }
                else
                {
                    gameCompleted = true;
                }
                if (Input.GetMouseButtonDown(0))
                {
                    startPos = Input.mousePosition.x;

                }
                // When no lean is under way, the per-frame step shrinks by rotationSmoothing per
                // second and snaps to zero within ±0.1.
                if (!isRotating)

                {
                    if (mouseMoveDistance > 0.1f)
                    {
                        mouseMoveDistance -= Time.smoothDeltaTime * rotationSmoothing;
                    }
                    else if (mouseMoveDistance < -0.1f)
                    {
                        mouseMoveDistance += Time.smoothDeltaTime * rotationSmoothing;
                    }
                    else
                    {
                        mouseMoveDistance = 0;
                    }

                }
                if (zRot > 0)
                {
                    if (zRot > 60)
                    {
                        zRot = 59.9f;
                    }
                }
                else
                {
                    if (zRot < -60)
                    {
                        zRot = -59.9f;
                    }
                }
                // Once the lean passes ±59.8 the step changes sign, so the racer swings back
                // instead of sticking at the limit.
                zRot += mouseMoveDistance;
                if (zRot < -59.8f || zRot > 59.8f)
                {
                    mouseMoveDistance *= -1;

                }
            }
            else
            {
                // Falling: vertical speed drops by 5 per second down to −50, and the racer also
                // moves 30 units per second along flyDir.
                velocity -= Time.deltaTime * 5;
                if(velocity < -50)
                {
                    velocity = -50;
                }
                transform.position += Vector3.up * velocity * Time.deltaTime + flyDir.normalized * 30 * Time.deltaTime;

                transform.rotation = Quaternion.LookRotation(flyDir.normalized);
                // Same add-once pattern as the finish list, recording the order in which racers
                // fell.
                if (gameManager.killedPlayers.Count == 0)
                {
                    gameManager.killedPlayers.Add(gameObject);
                }
                hasReachedTheEnd = true;

                for (int i = 0; i < gameManager.killedPlayers.Count; i++)
                {
                    if (gameManager.killedPlayers[i] == gameObject)
                    {
                        break;
                    }
                    if (i == gameManager.killedPlayers.Count - 1)
                    {
                        gameManager.killedPlayers.Add(gameObject);
                    }
                }
            }

        }
        else
        {
            // Outside a run the end flags and jumpFlag are cleared, so the next run can finish and
            // jump again.
            hasReachedTheEnd = false;
            gameCompleted = false;
            jumpFlag = false;
        }
        // Runs in every state, so a spin already started finishes even before the game starts.
        Collide();
    }

    private void FixedUpdate()
    {
        // A short 0.6-unit ray from the character model, shifted along world z by rayOffset,
        // looking along the racer's heading.
        if (Physics.Raycast(transform.GetChild(0).position + new Vector3(0,0,rayOffset), transform.forward, out RaycastHit hit, 0.6f))
        {
            // Coins are ignored without updating lastCol.
            if (hit.transform.tag == "Coin")
            {
                return;
            }
            col = hit.collider.gameObject;
            // lastCol makes an object that stays in front of the ray react only once, not on every
            // physics step.
            if (col != lastCol)
            {
                if (col.transform.tag == "Enemy")
                {
                    EnemyController enemy = col.transform.GetComponent<EnemyController>();
                    // The struck racer gains the absolute speed difference and this one stops. For
                    // example, 30 against 20 leaves the other at 30; 20 against 30 leaves it at
                    // 40.
                    float change = movementSpeed - enemy.movementSpeed;
                    enemy.movementSpeed += Mathf.Abs(change);

                    movementSpeed = 0;

                    // A boosted racer transfers speed without either side starting the spin.
                    if (gameManager.gameHasStarted && !isBoosted && col != gameObject)
                    {
                        colided = true;
                        enemy.colided = true;
                    }
                }
                if (col.transform.tag == "Player")
                {
                    PlayerController player = col.transform.GetComponent<PlayerController>();
                    float change = movementSpeed - player.movementSpeed;
                    player.movementSpeed += Mathf.Abs(change);
                    movementSpeed = 0;

                    if (gameManager.gameHasStarted && !isBoosted)
                    {
                        colided = true;
                        player.colided = true;
                    }
                }
                if (col.transform.tag == "ChangeDir")
                {
                    changeDir = true ;
                }
            }
            lastCol = col;
        }
    }
    private void LateUpdate()
    {
        // ResetPos clears the flag and LateUpdate sets it again the same frame, so it is false
        // only until that frame ends.
        if (!resetPos)
        {
            resetPos = true;
        }
    }
    public void ResetPos()
    {
        resetPos = false;
    }
    /// <summary>
    /// Switches between a wait of 1–10 seconds and a lean of 0.2–1 seconds. Each lean picks a step
    /// of up to ±1.5 degrees a frame that Update adds to zRot. A new lean never starts during a
    /// ChangeDir push.
    /// </summary>
    void GetRotationStatus()
    {
        if (!isRotating)
        {
            stayTime -= Time.deltaTime;
            if (stayTime < 0)
            {
                if (!changeDir)
                {
                    rotationTime = Random.Range(0.2f, 1f);
                    mouseMoveDistance = Random.Range(-1.5f, 1.5f);
                    isRotating = true;
                }
            }
        }
        else
        {
            rotationTime -= Time.deltaTime;
            if (rotationTime < 0)
            {
                stayTime = Random.Range(1f, 10f);
                isRotating = false;
            }
        }
    }


    /// <summary>
    /// Linear scan for the nearest waypoint. It returns 0 for an empty list or when any entry is
    /// destroyed.
    /// </summary>
    public int FindClosestPointFloat()
    {
        if (calculatedPoints == null || calculatedPoints.Count == 0)
        {
            return 0;
        }
        float dist = Mathf.Infinity;
        int closestIndex = 0;
        for (int i = 0; i < calculatedPoints.Count; i++)
        {
            if (calculatedPoints[i] == null)
            {
                return 0;
            }
            float _tempDist = Vector3.Distance(calculatedPoints[i].transform.position, transform.position);
            if (dist > _tempDist)
            {
                closestIndex = i;
                dist = _tempDist;
            }

        }
        return closestIndex;
    }

    /// <summary>
    /// Searches the children of every waypoint rather than the waypoints. Returns null if none
    /// exist.
    /// </summary>
    public GameObject FindClosestPoint()
    {
        float dist = Mathf.Infinity;
        GameObject retPoint = null;
        for (int i = 0; i < calculatedPoints.Count; i++)
        {
            for (int j = 0; j < calculatedPoints[i].transform.childCount; j++)
            {
                float _tempDist = Vector3.Distance(calculatedPoints[i].transform.GetChild(j).position, transform.position);
                if (dist > _tempDist)
                {
                    retPoint = calculatedPoints[i].transform.GetChild(j).gameObject;
                    dist = _tempDist;
                }
            }
        }
        return retPoint;
    }
    /// <summary>
    /// Linear search that relies on distances rising with the index. On a long path it costs one
    /// comparison per passed point.
    /// </summary>
    public int GetPointByDistance()
    {
        for (int i = 0; i < distances.Length; i++)
        {
            if (playerDistance < distances[i])
            {
                return i;
            }
        }
        return -1;
    }
    /// <summary>
    /// Expects at least one point. For example, points at x = 0, 3 and 7 give [0, 3, 7].
    /// </summary>
    public float[] calculateDistances(GameObject[] _points)
    {
        float[] distances = new float[_points.Length];
        distances[0] = 0;
        for (int i = 1; i < _points.Length; i++)
        {
            distances[i] = distances[i - 1] + Vector3.Distance(_points[i].transform.position, _points[i - 1].transform.position);
        }
        return distances;
    }
    /// <summary>
    /// Same movement step as Update but with fewer guards and a tighter roll clamp of ±55 instead
    /// of ±60.
    /// </summary>
    public void MoveToPos()
    {
        playerDistance += movementSpeed * Time.smoothDeltaTime;
        int pointIndex = GetPointByDistance();
        if (pointIndex > 0 && pointIndex < calculatedPoints.Count - 1)
        {
            transform.position = Vector3.Lerp(calculatedPoints[pointIndex - 1].transform.position + Vector3.up * playerPosOffset, calculatedPoints[pointIndex].transform.position + Vector3.up * playerPosOffset, (playerDistance - distances[pointIndex - 1]) / (distances[pointIndex] - distances[pointIndex - 1]));
            if (pointIndex < calculatedPoints.Count - 1)
            {
                Vector3 point = (calculatedPoints[pointIndex + 1].transform.position + Vector3.up * playerPosOffset) - transform.position;
                quickRot = Quaternion.LookRotation(point);

                smoothRot = Quaternion.Lerp(transform.rotation, quickRot, Time.smoothDeltaTime * (rotationSmoothness * movementSpeed));
                Vector3 tempRots = smoothRot.eulerAngles;
                tempRots.z = zRot;
                if (tempRots.z > 0)
                {
                    if (tempRots.z > 55)
                    {
                        tempRots.z = 54;
                    }
                }
                else
                {
                    if (tempRots.z < -55)
                    {
                        tempRots.z = -54;
                    }
                }
                transform.rotation = Quaternion.Euler(tempRots);
            }
        }
    }

    public void SpawnRandomCharacter()
    {
        // Only a racer that already has a model gets a random one. Destroy is deferred to the end
        // of the frame, so the old child stays at index 0 until then.
        if(transform.childCount > 0)
        {
            Destroy(transform.GetChild(0).gameObject);
            // A random number from 0 to 999, taken modulo the prefab count, picks the prefab
            // index.
            spawnedCharacter = Instantiate(characters[(Random.Range(0, 1000)) % characters.Length], transform.position, Quaternion.identity);
            spawnedCharacter.transform.SetParent(transform);
            // The new model sits 3.5 units below the racer's pivot.
            spawnedCharacter.transform.localPosition = new Vector3(0, -3.5f, 0);
        }
    }

    public void ChangeSpeed()
    {
        // Picks a new top speed from the same 33–34.9 range used in Start.
        maxMovementSpeed = Random.Range(33, 34.9f);
    }

    /// <summary>
    /// On the first frame of a collision, stores the model's local angles and picks a spin
    /// direction at random. A timer then runs at collisionRotationSpeed per second and is
    /// smoothstepped to lerp the y angle to ±360. Once the timer passes 1, y goes back to 0 and the
    /// flags clear. A speed of 2 gives a half-second spin.
    /// </summary>
    public void Collide()
    {
        if (colided)
        {
            if (!colisionFlag)
            {
                curRot = transform.GetChild(0).localEulerAngles;
                randomDir = (Random.Range(0, 1000)) % 2;
                colisionFlag = true;
            }
            time += Time.deltaTime * collisionRotationSpeed;
            smoothTime = Mathf.SmoothStep(0, 1, time);
            if (randomDir == 0)
            {
                transform.GetChild(0).localEulerAngles = Vector3.Lerp(curRot, new Vector3(curRot.x, 360, curRot.z), smoothTime);
            }
            else
            {
                transform.GetChild(0).localEulerAngles = Vector3.Lerp(curRot, new Vector3(curRot.x, -360, curRot.z), smoothTime);
            }
            if (time > 1)
            {
                transform.GetChild(0).localEulerAngles = new Vector3(curRot.x, 0, curRot.z);
                colisionFlag = false;
                time = 0;
                colided = false;
            }
        }
    }

    public void GetRandomName()
    {
        EnemyController[] enemies = FindObjectsOfType<EnemyController>();
        // Random.Range with ints excludes the upper bound.
        enemyName = gameManager.names[Random.Range(0, gameManager.names.Count -1)];
        for (int i = 0; i < enemies.Length; i++)
        {
            // A name shared with another racer is redrawn. The outer loop repeats the whole check
            // once per racer.
            for (int j = 0; j < enemies.Length; j++)
            {
                var item = enemies[j];
                if (item != this && enemyName == item.enemyName)
                {
                    enemyName = gameManager.names[Random.Range(0, gameManager.names.Count - 1)];
                }
            }
        }
    }
}

using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives the player's racer along the shared path points. Dragging the pointer sideways leans it
/// up the slide's wall; leaning past the rim throws it off, and it either lands back on the slide
/// or falls into the game over. Leaning into a rival knocks that rival off.
/// </summary>
public class PlayerController : MonoBehaviour
{
    GameManager gameManager;
    AudioManager audioManager;
    public List<GameObject> calculatedPoints = new List<GameObject>();
    public string playerName;
    public Slider sensitivity;
    [Header("Movement")]
    public float zRot;
    public float movementSpeed;
    public float[] distances;
    [HideInInspector] public float playerDistance;
    public float playerPosOffset;
    public bool gameCompleted;
    public float acceleration;
    [HideInInspector] public bool isFlying;
    public float collisionRotationSpeed;
    Quaternion quickRot;
    Quaternion smoothRot;
    public float rotationSmoothness;
    [Header("Steering")]
    [Range(0, 150)] public float rotSensitivity;
    public float rotationSmoothing;
    public float smootPos;
    float lastMousePos;
    public float maxMovementSpeed;
    public float playerProgress;
    [Header("Flying")]
    public float jumpVelocity;
    public float landDistance;
    public float resetHeight;
    [HideInInspector] public float velocity;
    public Vector3 flyDir;
    [Header("Race")]
    public int position;
    public int playersKilled;
    public bool isAtTheEnd;
    public bool hasReachedTheEnd;
    public bool isBoosted;
    [HideInInspector] public bool flag;
    [HideInInspector] public bool colided;
    public float rayLength;
    bool colisionFlag;
    int randomDir;
    Vector3 curRot;
    float time;
    float smoothTime;

    private void Awake()
    {
        gameManager = FindObjectOfType<GameManager>();
        audioManager = FindObjectOfType<AudioManager>();
    }

    void Update()
    {
        if (movementSpeed > maxMovementSpeed * 2)
        {
            movementSpeed = maxMovementSpeed * 2;
        }
        if (gameManager.gameHasStarted && calculatedPoints.Count > 0)
        {
            int closest = FindClosestPointFloat();
            playerProgress = (float)closest / calculatedPoints.Count;
            float drag = GetDrag();
            if (!isFlying)
            {
                // The finish is the rivals' 0.994; the place is taken from the rivals already
                // there, and GameManager then switches this controller off.
                if (playerProgress >= 0.994f)
                {
                    position = gameManager.reachPosition.Count + 1;
                    movementSpeed = 0;
                    isAtTheEnd = true;
                    hasReachedTheEnd = true;
                    return;
                }
                position = 1;
                for (int i = 0; i < gameManager.aliveOrder.Count; i++)
                {
                    if (gameManager.aliveOrder[i].GetComponent<EnemyController>().playerDistance > playerDistance)
                    {
                        position++;
                    }
                }
                movementSpeed = Mathf.Lerp(movementSpeed, maxMovementSpeed, Time.deltaTime * acceleration);
                // The drag moves the wanted lean, scaled by the sensitivity slider; the lean
                // follows it smoothly.
                smootPos += drag;
                zRot = Mathf.Lerp(zRot, smootPos, Time.deltaTime * rotationSmoothing);
                MoveToPos();
                // Past the rim that holds the rivals the player is thrown off, outward and up.
                if (zRot > 60 || zRot < -60)
                {
                    flyDir = transform.forward + transform.right * Mathf.Sign(zRot);
                    flyDir.y = 0;
                    velocity = jumpVelocity;
                    isFlying = true;
                }
            }
            else
            {
                // Gravity as on a falling rival; dragging turns the flight.
                velocity -= Time.deltaTime * 5;
                if (velocity < -50)
                {
                    velocity = -50;
                }
                flyDir = Quaternion.Euler(0, drag, 0) * flyDir;
                transform.position += Vector3.up * velocity * Time.deltaTime + flyDir.normalized * movementSpeed * Time.deltaTime;
                transform.rotation = Quaternion.LookRotation(flyDir.normalized);
                Vector3 point = calculatedPoints[closest].transform.position + Vector3.up * playerPosOffset;
                float height = transform.position.y - point.y;
                if (velocity < 0 && !gameCompleted && height <= 0 && height > -resetHeight && Vector2.Distance(new Vector2(point.x, point.z), new Vector2(transform.position.x, transform.position.z)) < landDistance)
                {
                    // Landed on the slide: the race goes on from this point.
                    isFlying = false;
                    playerDistance = distances[closest];
                    zRot = 0;
                    smootPos = 0;
                    velocity = 0;
                }
                else if (height < -resetHeight && !gameCompleted)
                {
                    gameCompleted = true;
                    gameManager.GameOverEnable();
                }
            }
        }
        Collide();
    }

    /// <summary>
    /// The sideways pointer movement since the last frame, in degrees of lean.
    /// </summary>
    float GetDrag()
    {
        if (Input.GetMouseButtonDown(0))
        {
            lastMousePos = Input.mousePosition.x;
        }
        if (!Input.GetMouseButton(0))
        {
            return 0;
        }
        float drag = (Input.mousePosition.x - lastMousePos) / Screen.width * rotSensitivity * sensitivity.value;
        lastMousePos = Input.mousePosition.x;
        return drag;
    }

    private void FixedUpdate()
    {
        // A short ray from the model toward the lean finds a rival at the side and throws it off.
        if (!gameManager.gameHasStarted || isFlying || isAtTheEnd || zRot == 0)
        {
            return;
        }
        if (Physics.Raycast(transform.GetChild(0).position, transform.right * Mathf.Sign(zRot), out RaycastHit hit, rayLength))
        {
            GameObject col = hit.collider.gameObject;
            if (col.transform.tag == "Enemy")
            {
                EnemyController enemy = col.GetComponent<EnemyController>();
                if (!enemy.isFlying && !enemy.hasReachedTheEnd)
                {
                    enemy.flyDir = transform.forward + transform.right * Mathf.Sign(zRot);
                    enemy.velocity = jumpVelocity;
                    enemy.isFlying = true;
                    playersKilled++;
                    audioManager.PlayKillCharacterSound(col.transform.GetChild(0).GetComponent<PlayerKillManager>().characterType);
                }
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Coin")
        {
            gameManager.colectedCoins++;
            other.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Before a race: puts the player at the start of the path facing along it, once until flag is
    /// cleared again.
    /// </summary>
    public void ResetPosOneTime()
    {
        if (flag || calculatedPoints.Count < 2)
        {
            return;
        }
        distances = calculateDistances(calculatedPoints.ToArray());
        playerDistance = 0;
        playerProgress = 0;
        zRot = 0;
        smootPos = 0;
        velocity = 0;
        transform.position = calculatedPoints[0].transform.position + Vector3.up * playerPosOffset;
        transform.rotation = Quaternion.LookRotation(calculatedPoints[1].transform.position - calculatedPoints[0].transform.position);
        flag = true;
    }

    /// <summary>
    /// Moves along the points by the travelled distance and turns toward the next point, as the
    /// rivals do; the lean is held inside the rim only while turning.
    /// </summary>
    void MoveToPos()
    {
        playerDistance += movementSpeed * Time.smoothDeltaTime;
        int pointIndex = GetPointByDistance();
        if (pointIndex > 0 && pointIndex < calculatedPoints.Count - 1)
        {
            transform.position = Vector3.Lerp(calculatedPoints[pointIndex - 1].transform.position + Vector3.up * playerPosOffset, calculatedPoints[pointIndex].transform.position + Vector3.up * playerPosOffset, (playerDistance - distances[pointIndex - 1]) / (distances[pointIndex] - distances[pointIndex - 1]));
            Vector3 point = (calculatedPoints[pointIndex + 1].transform.position + Vector3.up * playerPosOffset) - transform.position;
            quickRot = Quaternion.LookRotation(point);
            smoothRot = Quaternion.Lerp(transform.rotation, quickRot, Time.smoothDeltaTime * (rotationSmoothness * movementSpeed));
            Vector3 tempRots = smoothRot.eulerAngles;
            tempRots.z = zRot;
            transform.rotation = Quaternion.Euler(tempRots);
        }
    }

    /// <summary>
    /// Returns the index of the nearest path point, or 0 if there are no points or one has been
    /// destroyed.
    /// </summary>
    public int FindClosestPointFloat()
    {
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
    /// Returns the first index whose cumulative distance is beyond the travelled distance, or -1
    /// once past the end.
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
    /// One full spin of the model after a bump, as the rivals do.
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
            transform.GetChild(0).localEulerAngles = Vector3.Lerp(curRot, new Vector3(curRot.x, randomDir == 0 ? 360 : -360, curRot.z), smoothTime);
            if (time > 1)
            {
                transform.GetChild(0).localEulerAngles = new Vector3(curRot.x, 0, curRot.z);
                colisionFlag = false;
                time = 0;
                colided = false;
            }
        }
    }
}

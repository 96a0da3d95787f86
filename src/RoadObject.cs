/*
 * Serializable settings for one placed object: a fixed or random prefab choice, cycling versus a
 * fixed spawn point, rotation, a position offset or random range, an optional scale override and a
 * repeat count.
 */
using UnityEngine;

[System.Serializable]
public class RoadObject
{
    public string name;

    [Header("Type")]
    public EnviromentType enviromentType;
    public bool isIsland;

    [Header(" ")]
    public GameObject objectToSpawn;
    public GameObject[] randomObjectsToSpawn;
    public bool spawnRandom;

    [Header("  ")]
    public bool hasToCycle;

    [Header("Has effect, if hasToCycle is true")]
    public int cycleOffset;

    [Header("Has effect, if hasToCycle is false")]
    public int pointToSpawn;

    [Header(" ")]
    public bool ignoreOtherObjects;

    [Header("Object settings")]
    public Vector3 yRot;

    [Header("Position")]
    public Vector3 PosOffset;

    [Header("If RandomPos is true, Random Range will override PosOffset")]
    public bool RandomPos;
    public bool useRandomY;
    public Vector2 Range;
    public int minRange;

    [Header("Scale settings")]
    public bool overrideScale;
    public Vector3 scale;

    [Header("Place more in s row")]
    public bool hasToPlaceMore;
    public int count;
    public bool RandomCount;
    public Vector2 RandomCountRange;

    /// <summary>
    /// Sets only the prefab, cycling and repeat values, with scale defaulting to (1,1,1) and count
    /// to 2, while every other field keeps its type default, such as false or zero.
    /// </summary>
    public RoadObject(GameObject _objectToSpawn, bool _hasToCycle, int _cycleOffset, bool _hasToPlaceMore)
    {
        objectToSpawn = _objectToSpawn;
        hasToCycle = _hasToCycle;
        cycleOffset = _cycleOffset;
        scale = new Vector3(1, 1, 1);
        hasToPlaceMore = _hasToPlaceMore;
        count = 2;
    }
}

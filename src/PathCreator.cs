/*
 * Builds a procedural road of three tiles when the scene starts. For each tile it chains
 * PathLenght randomly chosen curve templates into control points, samples them as quadratic Bézier
 * segments into child GameObjects, then runs a height pass driven by slope. The samples become a
 * double-sided road mesh with a collider and a flat water strip. Awake must run before Start,
 * because CreatePath needs the curve table and the GameManager and PlayerController references set
 * there. Tiles are built in order 0, 1, 2, since each later tile starts from the second-to-last
 * sample of the one before, and the finish object sits at the same kind of sample on tile 2. After
 * meshing, AddObjectsOnRoad spawns RoadObject prefabs on the samples, and DrawPath plus the Delete
 * methods tear generated objects down so CreatePath can run again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The lists are created in Start, so the public Delete and Get methods only work once Start has
/// run and CreatePath has filled the tiles.
/// </summary>
public class PathCreator : MonoBehaviour
{
    /// <summary>
    /// Samples per curve template. DrawCurve multiplies it by the tile's curve count to get
    /// NumberOfPoints. CreatePath also uses it to bound the flat and steep bands at the start of
    /// tile 0.
    /// </summary>
    [Header("Road Creator Settings")]
    [Range(3, 100)]
    public int numberOfPointsInCurve;
    /// <summary>
    /// Curve templates chained into each tile. The first two curves of tile 0 and the very last
    /// curve of tile 2 are always the straight template.
    /// </summary>
    [Range(0, 100)]
    public int PathLenght;
    /// <summary>
    /// Height factor for the height pass: a sample's y is the previous sample's y minus the sample
    /// spacing times slope. Positive values descend and negative values climb, except in the last
    /// five samples of tile 2, where the sign is flipped.
    /// </summary>
    [Range(-1, 1)]
    public float slope;
    /// <summary>
    /// UpdateRoad picks one of these at random for each tile; with an empty array the modulo there
    /// divides by zero.
    /// </summary>
    public Material[] roadMat;
    public Material waterMaterial;

    /// <summary>
    /// Sample target for the tile being drawn (numberOfPointsInCurve times the tile's curve count);
    /// it is overwritten for every tile.
    /// </summary>
    [HideInInspector]
    public int NumberOfPoints;
    /// <summary>
    /// Control transforms of the most recently built tile. Index 0 is the start anchor, followed by
    /// Point 2 and Point 3 of each later curve. Even indices are therefore segment ends and odd
    /// ones are Bézier controls; after CreatePath this holds tile 2.
    /// </summary>
    [HideInInspector]
    public Transform[] points;
    [Range(1, 15)]
    public float roadWidth = 1;
    /// <summary>
    /// Passed to CreateRoadMesh, which replaces it with the FormParent child count minus one, so
    /// the cross-section template alone sets the width resolution.
    /// </summary>
    public int roadWidthPoints;

    /// <summary>
    /// CreatePath overwrites this with the Finish object GameManager returns for the current
    /// environment before instantiating it.
    /// </summary>
    public GameObject finishObj;
    /// <summary>
    /// finishAngles is added to the anchoring sample's Euler angles. finshObjPosOffset is applied
    /// along that sample's local right (x), up (y) and forward (z) axes.
    /// </summary>
    public Vector3 finishAngles;
    public Vector3 finshObjPosOffset;


    //Control Points
    [Header("Control points parent")]
    List<GameObject> PathPoints;

    /// <summary>
    /// Curve templates filled by DefinePaths; RandomCurve uses index 0 whenever a straight piece is
    /// forced.
    /// </summary>
    List<Curve> curves;
    /// <summary>
    /// CurvePoint objects of the tile being built; CreatePath resets it per tile, and its Count
    /// feeds both RandomCurve's naming and NumberOfPoints in DrawCurve.
    /// </summary>
    List<CurvePoint> CurvePoints;

    //First control point
    [HideInInspector]
    public GameObject firstPointInPath;

    //Calculated points of path
    [HideInInspector]
    public List<GameObject> CalculatedPoints;

    [HideInInspector]
    public GameObject DirectionPoint;

    //Calculated points positions for Mesh creation of the path
    [HideInInspector]
    public List<Vector3> Positions;


    //creat road mesh
    [Header("Road mesh")]
    public GameObject FormParent;
    /// <summary>
    /// The three mesh holders made in Start, indexed like CalculatedPoints; every UpdateRoad call
    /// adds one water child under the tile it meshes.
    /// </summary>
    List<GameObject> PathTile;
    /// <summary>
    /// x and y are truncated to child indices of the FormParent cross-section; those two children
    /// give the pair of water vertices at every sample.
    /// </summary>
    public Vector2 waterVertexPos;

    GameObject Player;

    //zone control

    [HideInInspector]
    public int value = 1;

    [HideInInspector]
    public bool hasTileChanged;

    [HideInInspector]
    public float distanceToPoint;

    [HideInInspector]
    public string tileName;

    [HideInInspector]
    public string lastTileName;

    bool firstTimeChecking;

    /// <summary>
    /// Its enum name is passed to GameManager for the start and finish lookups, and
    /// AddObjectsOnRoad only spawns RoadObject entries of this type or of All.
    /// </summary>
    [Header("Enviroment")]
    public EnviromentType enviroment;

    [Header("Objects on Road")]
    public float RoadObjectsDestroyHeight;
    /// <summary>
    /// Gets one new parent per matching RoadObject entry per tile from AddObjectsOnRoad; DrawPath
    /// destroys these and clears the list before rebuilding.
    /// </summary>
    public List<GameObject> RoadObjectParents;
    /// <summary>
    /// Read in array order per tile, so earlier entries claim samples in pointsUsed before later
    /// non-ignoring entries are checked against them.
    /// </summary>
    public RoadObject[] roadObejcts;

    Vector3[] verticesSmall;

    /// <summary>
    /// Finish instance from the last CreatePath; DeleteWater destroys it.
    /// </summary>
    GameObject finishPool;

    PlayerController playerController;
    GameManager gameManager;

    /// <summary>
    /// Runs before Start. The curve table and the manager references are set here because
    /// CreatePath, called from Start, indexes curves through RandomCurve and calls into GameManager
    /// and PlayerController.
    /// </summary>
    private void Awake()
    {
        DefinePaths();
        CurvePoints = new List<CurvePoint>();
        // Scene lookups that CreatePath and DrawCurve dereference, so a PlayerController and a
        // GameManager have to exist when this component wakes.
        playerController = FindObjectOfType<PlayerController>();
        gameManager = FindObjectOfType<GameManager>();
    }

    /// <summary>
    /// Creates three parents each for control points and samples, plus three mesh tiles, then
    /// builds the whole road once. Three matches the hard-coded tile loops in CreatePath.
    /// </summary>
    void Start()
    {
        PathPoints = new List<GameObject>();
        CalculatedPoints = new List<GameObject>();
        PathTile = new List<GameObject>();

        // Tile parents are new GameObjects at the origin, and their children are positioned in
        // world space.
        for (int g = 0; g < 3; g++)
        {
            GameObject p = new GameObject("PathPoint " + g);
            PathPoints.Add(p);
        }

        for (int g = 0; g < 3; g++)
        {
            GameObject p = new GameObject("CalculatedPoints " + g);
            CalculatedPoints.Add(p);
        }

        // Each tile gets a renderer, a filter and a MeshCollider whose mesh UpdateRoad assigns.
        // The kinematic Rigidbody keeps physics from moving the tile, and UpdateRoad gives water
        // children the same Ground tag.
        for (int g = 0; g < 3; g++)
        {
            GameObject p = new GameObject("PathTile " + g);
            p.AddComponent<MeshRenderer>();
            p.AddComponent<MeshFilter>();
            p.AddComponent<MeshCollider>();
            p.AddComponent<Rigidbody>().isKinematic = true;
            p.transform.tag = "Ground";
            PathTile.Add(p);
        }

        //initialize path at the start
        CreatePath();
    }


    // Update is called once per frame
    void Update()
    {
        // Space removes the first RoadObjectParents entry from the list only, without destroying
        // it; on an empty list RemoveAt throws ArgumentOutOfRangeException.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            RoadObjectParents.RemoveAt(0);
        }
    }

    EnviromentType GetRandomEnviroment()
    {
        // Integer Random.Range excludes its upper bound, so 0 to 9999 modulo 5 yields the
        // EnviromentType values 0 to 4.
        return (EnviromentType)(UnityEngine.Random.Range(0, 10000) % 5);
    }

    /// <summary>
    /// Coroutine that rebuilds the road. It waits ten seconds, removes the samples and the
    /// non-anchor control points of all three tiles plus every road-object parent, then waits ten
    /// more seconds before calling CreatePath.
    /// </summary>
    IEnumerator DrawPath()
    {
        // The DeletePoints calls keep child 0 of each PathPoints parent. The next CreatePath then
        // finds that old anchor as child 0 and appends the new curves after it, which gives each
        // tile one more segment than on the first build.
        yield return new WaitForSeconds(10);

        //remove all points
        DeletePoints(0);
        DeletePoints(1);
        DeletePoints(2);

        for (int i = 0; i < RoadObjectParents.Count; i++)
        {
            Destroy(RoadObjectParents[i]);
        }

        RoadObjectParents.Clear();

        // Unity's Destroy is deferred to the end of the frame; after this wait the old children
        // are gone, so the child counts CreatePath reads include only the kept anchors and the new
        // curves.
        yield return new WaitForSeconds(10);

        CreatePath();
    }

    private void FixedUpdate()
    {
    }
    /// <summary>
    /// Builds all three tiles in stages: control points and Bézier samples per tile, then a height
    /// pass over every sample, then meshes, road objects and the finish. The height pass must come
    /// after all tiles are sampled, because tiles 1 and 2 snap their first sample onto the already
    /// adjusted second-to-last sample of the previous tile.
    /// </summary>
    public void CreatePath()
    {
        // enviroment.ToString() gives the enum member name, which keys both the start calls and
        // the finish lookup.
        gameManager.DisableStarts();
        gameManager.EnableStart(enviroment.ToString());
        finishObj = gameManager.GetEnviromentObjects(enviroment.ToString()).Finish;

        //for each tile
        for (int h = 0; h < CalculatedPoints.Count; h++)
        {
            // A fresh list per tile, so CurvePoints.Count in RandomCurve and DrawCurve counts only
            // this tile's curves.
            CurvePoints = new List<CurvePoint>();
            //no curve at the finish

            for (int i = 0; i < PathLenght; i++)
            {
                bool onlyStraight = false;
                // && binds tighter than ||, so straights are forced for curves 0 and 1 of tile 0
                // and for the final curve of the last tile. With PathLenght 5, that is tile 0
                // curves 0 and 1 and tile 2 curve 4.
                if (i < 2 && h == 0 || h == CalculatedPoints.Count - 1 && i == PathLenght - 1)
                {
                    onlyStraight = true;
                }

                CurvePoint curvePoint = RandomCurve(onlyStraight);

                CurvePoints.Add(curvePoint);

                // Each curve parent becomes the next child of this tile's PathPoints parent, so
                // child order equals curve order.
                curvePoint.parent.transform.parent = PathPoints[h].transform;
            }

            // Child 0 contributes one anchor and every later child contributes its Point 2 and
            // Point 3; 5 children give 1 + 4 * 2 = 9 transforms.
            points = new Transform[(PathPoints[h].transform.childCount * 2) - 1];

            //the first control point is connected to last curve of the 
            //previous path
            if (h != 0)
            {
                // Places this tile's anchor on the previous tile's second-to-last sample, lifted
                // by 0.7; the height pass later pins this tile's first sample exactly onto that
                // sample.
                PathPoints[h].transform.GetChild(0).position = CalculatedPoints[h - 1].transform.GetChild(CalculatedPoints[h - 1].transform.childCount - 2).position + Vector3.up * 0.7f;
                // The second-to-last sample is the last one SetPointRotations gives a heading, so
                // copying its rotation continues the previous tile's direction.
                PathPoints[h].transform.GetChild(0).rotation = CalculatedPoints[h - 1].transform.GetChild(CalculatedPoints[h - 1].transform.childCount - 2).rotation;
            }


            int index = 0;

            // The array holds Transform references, so moving the curve parents below still
            // changes the positions DrawCurve reads through it.
            points[0] = PathPoints[h].transform.GetChild(0);

            // i walks the odd slots, and index is the curve child that fills slots i and i + 1.
            // GetChild(0) and GetChild(1) are Point 2 and Point 3, because RandomCurve parents
            // them in that order.
            for (int i = 1; i < (PathPoints[h].transform.childCount * 2) - 1; i += 2)
            {
                index++;
                points[i] = PathPoints[h].transform.GetChild(index).GetChild(0);
                points[i + 1] = PathPoints[h].transform.GetChild(index).GetChild(1);

                // The first real curve starts at the anchor; each later one starts at the previous
                // curve's Point 3 with that point's rotation. Each template's local offsets
                // therefore continue from where the last curve ended and turned.
                if (i == 1)
                {
                    PathPoints[h].transform.GetChild(index).position = PathPoints[h].transform.GetChild(index - 1).position;
                    PathPoints[h].transform.GetChild(index).rotation = PathPoints[h].transform.GetChild(index - 1).rotation;
                }
                else
                {
                    PathPoints[h].transform.GetChild(index).position = PathPoints[h].transform.GetChild(index - 1).GetChild(1).position;
                    PathPoints[h].transform.GetChild(index).rotation = PathPoints[h].transform.GetChild(index - 1).GetChild(1).rotation;
                }
            }


            // DrawCurve reads the control points first. DeleteControlPoints only queues
            // destruction of children 1 onward, so the anchor found here stays as child 0.
            DrawCurve(points, h);
            firstPointInPath = PathPoints[h].transform.GetChild(0).gameObject;
            DeleteControlPoints(h);
        }

        // Height pass. Samples run in order, and each y is derived from the already adjusted
        // previous sample, so drops accumulate along a tile; lenght is a sample spacing used as
        // the step size.
        for (int h = 0; h < 3; h++)
        {
            float lenght = 0;
            for (int i = 0; i < CalculatedPoints[h].transform.childCount; i++)
            {
                // Reads ahead of i, so near the end of a tile the last spacing is kept.
                if (i % numberOfPointsInCurve == 1 && i >= 20 && i + 3 < CalculatedPoints[h].transform.childCount)
                {
                    lenght = Vector3.Distance(CalculatedPoints[h].transform.GetChild(i + 2).position, CalculatedPoints[h].transform.GetChild(i + 3).position);
                }


                // For tiles 1 and 2, sample 0 is pinned to the previous tile's second-to-last
                // sample, which is already final because tiles run in order. This closes the seam,
                // and the step size starts as the spacing of samples 2 and 3.
                if (i == 0 && h != 0)
                {
                    CalculatedPoints[h].transform.GetChild(i).position = CalculatedPoints[h - 1].transform.GetChild(CalculatedPoints[h - 1].transform.childCount - 2).position;
                    CalculatedPoints[h].transform.GetChild(i).rotation = CalculatedPoints[h - 1].transform.GetChild(CalculatedPoints[h - 1].transform.childCount - 2).rotation;
                    lenght = Vector3.Distance(CalculatedPoints[h].transform.GetChild(i + 2).position, CalculatedPoints[h].transform.GetChild(i + 3).position);
                }
                else if (h == 0)
                {

                    // Start of tile 0: samples 1 to numberOfPointsInCurve copy the previous y,
                    // giving a flat stretch at the height of sample 0, which is skipped.
                    if (i <= numberOfPointsInCurve)
                    {
                        if (i == 0)
                        {
                            continue;
                        }
                        CalculatedPoints[h].transform.GetChild(i).position =
                new Vector3(CalculatedPoints[h].transform.GetChild(i).position.x
                , CalculatedPoints[h].transform.GetChild(i - 1).position.y
                , CalculatedPoints[h].transform.GetChild(i).position.z);

                    }
                    else if (i <= 2 * numberOfPointsInCurve)
                    {

                        // This band of tile 0 drops an extra 0.5 per sample. lenght stays 0 until
                        // i is at least 20 with i % numberOfPointsInCurve == 1, so with
                        // numberOfPointsInCurve 10, samples 11 to 20 each drop exactly 0.5, 5
                        // units in total.
                        CalculatedPoints[h].transform.GetChild(i).position =
                new Vector3(CalculatedPoints[h].transform.GetChild(i).position.x
                , CalculatedPoints[h].transform.GetChild(i - 1).position.y - ((lenght * slope) + 0.5f)
                , CalculatedPoints[h].transform.GetChild(i).position.z);
                    }

                    else
                    {
                        // The rest of tile 0 uses slope minus 0.07: at a slope of 0.07 it stays
                        // level, and below that it climbs.
                        CalculatedPoints[h].transform.GetChild(i).position =
                    new Vector3(CalculatedPoints[h].transform.GetChild(i).position.x
                    , CalculatedPoints[h].transform.GetChild(i - 1).position.y - ((lenght) * (slope - 0.07f))
                    , CalculatedPoints[h].transform.GetChild(i).position.z);
                    }
                }
                else if (h == 2)
                {
                    // Tile 2 descends by lenght * slope until its last five samples, which rise by
                    // the same step; the finish is placed at the second-to-last sample, inside
                    // that rise.
                    if (i < (CalculatedPoints[h].transform.childCount - 5))
                    {
                        CalculatedPoints[h].transform.GetChild(i).position =
                           new Vector3(CalculatedPoints[h].transform.GetChild(i).position.x
                           , CalculatedPoints[h].transform.GetChild(i - 1).position.y - ((lenght) * slope)
                           , CalculatedPoints[h].transform.GetChild(i).position.z);
                    }
                    else CalculatedPoints[h].transform.GetChild(i).position =
                          new Vector3(CalculatedPoints[h].transform.GetChild(i).position.x
                          , CalculatedPoints[h].transform.GetChild(i - 1).position.y + ((lenght) * slope)
                          , CalculatedPoints[h].transform.GetChild(i).position.z);
                }
                else
                {
                    // Tile 1 applies the plain slope at every sample after the pinned first one.
                    CalculatedPoints[h].transform.GetChild(i).position =
                    new Vector3(CalculatedPoints[h].transform.GetChild(i).position.x
                    , CalculatedPoints[h].transform.GetChild(i - 1).position.y - ((lenght) * slope)
                    , CalculatedPoints[h].transform.GetChild(i).position.z);
                }
            }
        }

        //update the mesh
        for (int i = 0; i < 3; i++)
        {
            // Meshes and road objects are built only after every height is final, because both
            // read sample positions.
            UpdateRoad(CalculatedPoints[i], i);
            AddObjectsOnRoad(CalculatedPoints[i].transform, roadObejcts, i);
        }

        // The finish anchors on tile 2's second-to-last sample, at its position plus
        // finshObjPosOffset along its local axes, with its Euler angles plus finishAngles.
        finishPool = Instantiate(finishObj, CalculatedPoints[2].transform.GetChild(CalculatedPoints[2].transform.childCount - 2).position + CalculatedPoints[2].transform.GetChild(CalculatedPoints[2].transform.childCount - 2).forward * finshObjPosOffset.z + CalculatedPoints[2].transform.GetChild(CalculatedPoints[2].transform.childCount - 2).right * finshObjPosOffset.x + CalculatedPoints[2].transform.GetChild(CalculatedPoints[2].transform.childCount - 2).up * finshObjPosOffset.y, Quaternion.Euler(CalculatedPoints[2].transform.GetChild(CalculatedPoints[2].transform.childCount - 2).eulerAngles + finishAngles));
        finishPool.transform.tag = "Finish";

        // Empties the list only; the curve GameObjects are not touched here.
        CurvePoints.Clear();
    }

    /// <summary>
    /// Samples one tile's control chain as consecutive quadratic Bézier segments, creating one
    /// child per sample under the tile's CalculatedPoints parent. It records positions for
    /// Positions and the player. Loop bounds come from the points field, while positions come from
    /// p; CreatePath passes the same array as both.
    /// </summary>
    void DrawCurve(Transform[] p, int currentTile)
    {
        // The player's list is reset only for tile 0, so after three tiles it holds the recorded
        // samples of the whole road in order.
        if (currentTile == 0)
        {
            playerController.calculatedPoints = new List<GameObject>();
        }

        int index = 0;
        NumberOfPoints = 0;
        Positions = new List<Vector3>();

        for (int j = 0; j < points.Length - 1; j += 2)
        {
            // With numberOfPointsInCurve 10 and 5 curves this is 50. Five PathPoints children give
            // a 9-slot array and (9 - 1) / 2 = 4 segments, so each segment gets 50 / 4 = 12
            // samples by integer division, 48 in all.
            NumberOfPoints = numberOfPointsInCurve * CurvePoints.Count;

            for (int i = 0; i < NumberOfPoints / ((points.Length - 1) / 2); i++)
            {
                // t runs from 0 up to but never reaching 1, so a segment's end is sampled only as
                // t = 0 of the next segment. With 12 samples per segment, t steps by 1/12.
                float t = i / (float)(NumberOfPoints / ((points.Length - 1) / 2));
                GameObject g = new GameObject("point " + index);
                g.transform.parent = CalculatedPoints[currentTile].transform;
                Vector3 position = CalculateShortPath(t, p[j].position, p[j + 1].position, p[j + 2].position);
                g.transform.position = position;

                // j is always below points.Length - 1, so only the i test decides. Each segment's
                // last sample is created as a child but kept out of Positions and the player's
                // list.
                if (j != points.Length - 1 && i != NumberOfPoints / ((points.Length - 1) / 2) - 1)
                {
                    Positions.Add(position);
                    playerController.calculatedPoints.Add(g);
                }

                index++;
            }
        }

        // The end of the final segment is never sampled, so the chain's last control point closes
        // Positions.
        Positions.Add(p[p.Length - 1].position);

        // Headings are set before the height pass; SetPointRotations flattens y, so the later
        // height changes leave them valid.
        SetPointRotations(CalculatedPoints[currentTile]);
    }

    /// <summary>
    /// Moves the existing children in place by running index instead of creating new ones, and
    /// records every sample in Positions, including each segment's last. It leaves the player's
    /// list alone, and the tile must already hold as many children as it visits or GetChild fails.
    /// </summary>
    void ReDrawCurve(Transform[] p, int currentTile)
    {
        int index = 0;
        NumberOfPoints = numberOfPointsInCurve * CurvePoints.Count;
        Positions = new List<Vector3>();

        for (int j = 0; j < points.Length - 1; j += 2)
        {
            for (int i = 0; i < NumberOfPoints / ((points.Length - 1) / 2); i++)
            {
                float t = i / (float)(NumberOfPoints / ((points.Length - 1) / 2));
                GameObject g = CalculatedPoints[currentTile].transform.GetChild(index).gameObject;
                Vector3 position = CalculateShortPath(t, p[j].position, p[j + 1].position, p[j + 2].position);
                g.transform.position = position;
                Positions.Add(position);
                index++;
            }
        }

        Positions.Add(p[p.Length - 1].position);

        SetPointRotations(CalculatedPoints[currentTile]);
    }

    /// <summary>
    /// Quadratic Bézier: (1 - t)² p0 + 2(1 - t)t p1 + t² p2. t = 0 gives p0 and t = 1 gives p2; at
    /// t = 0.5 the result is 0.25 p0 + 0.5 p1 + 0.25 p2, so p1 only pulls the curve toward itself.
    /// </summary>
    Vector3 CalculateShortPath(float t, Vector3 p0, Vector3 p1, Vector3 p2)
    {
        float u = 1 - t;
        float tt = t * t;

        return (u * u) * p0 + 2 * u * t * p1 + tt * p2;
    }


    /// <summary>
    /// Returns ten samples of the segment starting at points[m], at t = 0, 0.1 … 0.9, without the
    /// endpoint. m + 2 must be inside the last-built points array, and an even m lines up with a
    /// segment start.
    /// </summary>
    public Vector3[] GetPointsInSegment(int m)
    {
        List<Vector3> pointsArray = new List<Vector3>();
        for (int i = 0; i < 10; i++)
        {
            pointsArray.Add(CalculateShortPath(i / 10f, points[m].position, points[m + 1].position, points[m + 2].position));
        }
        return pointsArray.ToArray();
    }


    Curve GetRandomCurve()
    {
        // Integer Random.Range gives 0 to 999. With the 14 templates DefinePaths adds, 1000 = 14 *
        // 71 + 6, so indices 0 to 5 get 72 values each and the rest 71; straights can be drawn
        // here too.
        int randomIndex = UnityEngine.Random.Range(0, 1000) % curves.Count;
        return curves[randomIndex];
    }

    /// <summary>
    /// Builds one CurvePoint: an empty parent with children Point 2 and Point 3 at the template's
    /// local offsets, Point 3 also taking the template's rotation. Because the offsets are local,
    /// CreatePath can move and rotate the parent to carry the whole curve.
    /// </summary>
    CurvePoint RandomCurve(bool getOnlyStraight)
    {
        GameObject obj;
        GameObject obj1;
        GameObject obj2;

        if (getOnlyStraight)
        {
            // curves[0] is the first template DefinePaths adds, a straight whose offsets lie only
            // along z.
            Curve curve = curves[0];

            obj = new GameObject();
            obj1 = new GameObject();
            obj2 = new GameObject();

            obj1.transform.name = "Point 2";
            obj2.transform.name = "Point 3";

            // Parenting order makes Point 2 GetChild(0) and Point 3 GetChild(1), the order
            // CreatePath reads them in.
            obj1.transform.parent = obj.transform;
            obj2.transform.parent = obj.transform;

            obj1.transform.localPosition = curve.point2;
            obj2.transform.localPosition = curve.point3;
            obj2.transform.localRotation = curve.point3Rot;

            // The name embeds the current CurvePoints count, which grows only after CreatePath
            // adds the returned curve.
            return new CurvePoint("parent " + CurvePoints.Count + " - " + curve.name, obj, obj1, obj2);
        }

        Curve randomCurve = GetRandomCurve();

        obj = new GameObject();
        obj1 = new GameObject();
        obj2 = new GameObject();

        obj1.transform.name = "Point 2";
        obj2.transform.name = "Point 3";

        obj1.transform.parent = obj.transform;
        obj2.transform.parent = obj.transform;

        obj1.transform.localPosition = randomCurve.point2;
        obj2.transform.localPosition = randomCurve.point3;
        obj2.transform.localRotation = randomCurve.point3Rot;

        return new CurvePoint("parent " + CurvePoints.Count + " - " + randomCurve.name, obj, obj1, obj2);
    }

    public void DeletePoints(int currentTile)
    {
        // Starts at 1 to keep each tile's anchor. Destroy is deferred to the end of the frame, so
        // childCount does not shrink during the loop and GetChild(i) still reaches every child.
        for (int i = 1; i < PathPoints[currentTile].transform.childCount; i++)
        {
            Destroy(PathPoints[currentTile].transform.GetChild(i).gameObject);
        }

        for (int i = 0; i < CalculatedPoints[currentTile].transform.childCount; i++)
        {
            Destroy(CalculatedPoints[currentTile].transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Destroys child 0 of each tile, the earliest water child UpdateRoad attached, and the finish
    /// instance.
    /// </summary>
    public void DeleteWater()
    {
        Destroy(PathTile[0].transform.GetChild(0).gameObject);
        Destroy(PathTile[1].transform.GetChild(0).gameObject);
        Destroy(PathTile[2].transform.GetChild(0).gameObject);
        Destroy(finishPool);
    }

    /// <summary>
    /// Removes every sample of one tile, including sample 0, whereas the control-point deletes keep
    /// child 0.
    /// </summary>
    public void DeleteCalculatedPoints(int currentTile)
    {
        for (int i = 0; i < CalculatedPoints[currentTile].transform.childCount; i++)
        {
            Destroy(CalculatedPoints[currentTile].transform.GetChild(i).gameObject);
        }
    }
    //while drawing a path delete the first curve, because next path is connected to the first control point
    public void DeleteControlPoints(int currentTile)
    {
        for (int i = 1; i < PathPoints[currentTile].transform.childCount; i++)
        {
            Destroy(PathPoints[currentTile].transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Destroys each registered parent along with the objects under it; the list entries themselves
    /// are left in place.
    /// </summary>
    public void DeleteVoidObjectParents()
    {
        foreach (GameObject obj in RoadObjectParents)
        {
            Destroy(obj);
        }
    }

    /// <summary>
    /// Meshes one tile, with every sample child becoming one cross-section row. The road mesh goes
    /// to both the MeshFilter and the MeshCollider, so the visible surface and the ground contact
    /// use the same triangles.
    /// </summary>
    public void UpdateRoad(GameObject parent, int currentTile)
    {
        Transform[] pointsInPath = new Transform[parent.transform.childCount];

        for (int i = 0; i < parent.transform.childCount; i++)
        {
            pointsInPath[i] = parent.transform.GetChild(i);
        }

        // meshes[0] is the road and meshes[1] is the water.
        Mesh[] meshes = CreateRoadMesh(pointsInPath, roadWidthPoints);
        //Material road
        PathTile[currentTile].GetComponent<MeshFilter>().mesh = meshes[0];
        // Random.Range(0, 1000) modulo the material count chooses this tile's road material.
        PathTile[currentTile].GetComponent<MeshRenderer>().material = roadMat[UnityEngine.Random.Range(0, 1000) % roadMat.Length];
        PathTile[currentTile].GetComponent<MeshCollider>().sharedMesh = meshes[0];

        //Material water
        GameObject child = new GameObject("waterMeshChild");
        // Each call attaches a new water child with its own renderer; DeleteWater removes child 0
        // of each tile.
        child.transform.SetParent(PathTile[currentTile].transform);
        child.AddComponent<MeshFilter>().mesh = meshes[1];
        child.AddComponent<MeshRenderer>().material = waterMaterial;
        child.tag = "Ground";

    }

    /// <summary>
    /// Sweeps the FormParent cross-section along the samples to build a road mesh and a water mesh.
    /// The template's children give one row of road vertices per sample, and the two children
    /// selected by waterVertexPos give two water vertices per sample.
    /// </summary>
    Mesh[] CreateRoadMesh(Transform[] points, int wRes)
    {
        Vector3[] innerRoadVertices = new Vector3[((FormParent.transform.childCount + 1) * (points.Length + 1))];
        Vector2[] uvs;
        List<Vector3> verticesList = new List<Vector3>();
        // One temporary copy of the cross-section is moved onto each sample in turn. Its
        // children's world positions become the vertices, so the template's local layout defines
        // the road profile and the sample's heading orients it.
        GameObject parent = Instantiate(FormParent, Vector3.zero, Quaternion.identity);
        // A row has childCount vertices and therefore childCount - 1 quads across the width; 5
        // children give wRes 4.
        wRes = parent.transform.childCount - 1;

        int vertIndex = 0;

        for (int i = 0; i < points.Length; i++)
        {
            parent.transform.position = points[i].position;
            parent.transform.rotation = points[i].rotation;

            // Water vertices are added in pairs, so sample i owns water vertices 2i and 2i + 1.
            verticesList.Add(parent.transform.GetChild((int)waterVertexPos.x).position);
            verticesList.Add(parent.transform.GetChild((int)waterVertexPos.y).position);

            // Road vertices are written row by row, FormParent.childCount per sample, matching the
            // row stride wRes + 1 the triangles assume.
            for (int x = 0; x < FormParent.transform.childCount; x++)
            {
                innerRoadVertices[vertIndex] = parent.transform.GetChild(x).position;
                vertIndex++;
            }
        }

        // Destroy is deferred, but every position has already been copied into the vertex lists.
        Destroy(parent);

        int sectionVert = 0;
        int sectionIndex = 0;
        // Twelve indices per quad. The loop below fills (points.Length - 2) * wRes * 12 of them,
        // and the remaining entries stay 0.
        int[] triangulation = new int[wRes * points.Length * 6 * 2];

        for (int i = 0; i < points.Length - 2; i++)
        {
            for (int j = 0; j < wRes; j++)
            {
                // Each quad between this row and the next uses vertices v, v + 1, v + wRes + 1 and
                // v + wRes + 2. The second pair of triangles repeats the first with reversed
                // winding, so the road surface faces both ways.
                triangulation[sectionIndex + 0] = sectionVert + 0;
                triangulation[sectionIndex + 1] = sectionVert + wRes + 1;
                triangulation[sectionIndex + 2] = sectionVert + 1;

                triangulation[sectionIndex + 3] = sectionVert + 1;
                triangulation[sectionIndex + 4] = sectionVert + wRes + 1;
                triangulation[sectionIndex + 5] = sectionVert + wRes + 2;

                triangulation[sectionIndex + 6] = sectionVert + 0;
                triangulation[sectionIndex + 7] = sectionVert + 1;
                triangulation[sectionIndex + 8] = sectionVert + wRes + 1;

                triangulation[sectionIndex + 9] = sectionVert + 1;
                triangulation[sectionIndex + 10] = sectionVert + wRes + 2;
                triangulation[sectionIndex + 11] = sectionVert + wRes + 1;

                sectionVert++;
                sectionIndex += 12;
            }

            // The extra step passes the row's last vertex, so sectionVert advances wRes + 1 per
            // sample; with wRes 4, rows start at 0, 5 and 10.
            sectionVert++;
        }

        uvs = new Vector2[innerRoadVertices.Length];
        int vertIU = 0;
        for (int i = 0; i < points.Length; i++)
        {
            for (int j = 0; j <= wRes; j++)
            {
                // u spans the width from 0 to 1 (with wRes 4: 0, 0.25, 0.5, 0.75, 1), and v is the
                // distance travelled along the samples, so v grows with road length rather than
                // sample index.
                uvs[vertIU] = new Vector2(j / (float)wRes, getPathLenght(i, points));
                vertIU++;
            }
        }

        Mesh mesh = new Mesh();
        mesh.name = "Road mesh";
        mesh.vertices = innerRoadVertices;
        mesh.triangles = triangulation;
        mesh.uv = uvs;

        /////////////////WATER/////////////
        int waterTriangleIndex = 0;
        // Each sample gap uses six indices; the loop fills 6 * (points.Length - 2) entries of this
        // buffer.
        int[] waterTriangulation = new int[verticesList.Count * 3];
        int waterSectionVert = 0;

        for (int i = 0; i < points.Length - 2; i++)
        {
            // The quad joins pair v, v + 1 with the next pair v + 2, v + 3 as triangles (v, v + 3,
            // v + 1) and (v, v + 2, v + 3). Unlike the road, it has only one winding.
            waterTriangulation[waterTriangleIndex + 0] = waterSectionVert + 0;
            waterTriangulation[waterTriangleIndex + 1] = waterSectionVert + 2 + 1;
            waterTriangulation[waterTriangleIndex + 2] = waterSectionVert + 1;

            waterTriangulation[waterTriangleIndex + 3] = waterSectionVert + 0;
            waterTriangulation[waterTriangleIndex + 4] = waterSectionVert + 2;
            waterTriangulation[waterTriangleIndex + 5] = waterSectionVert + 2 + 1;

            waterTriangleIndex += 6;
            waterSectionVert += 2;
        }

        // Water UVs mirror the road's: u is 0 or 1 across the strip, and v is the distance along
        // the samples.
        var waterTexture = new List<Vector2>();
        for (int i = 0; i < points.Length; i++)
        {
            waterTexture.Add(new Vector2(0, getPathLenght(i, points)));
            waterTexture.Add(new Vector2(1, getPathLenght(i, points)));
        }

        Mesh waterMesh = new Mesh();
        waterMesh.name = "Water mesh";
        waterMesh.vertices = verticesList.ToArray();
        waterMesh.triangles = waterTriangulation;
        waterMesh.uv = waterTexture.ToArray();

        return new Mesh[] { mesh, waterMesh };
    }

    /// <summary>
    /// Sums straight-line distances from sample 0 up to sample _index, returning 0 for index 0;
    /// index 2 returns |p0p1| + |p1p2|.
    /// </summary>
    float getPathLenght(int _index, Transform[] _points)
    {
        float lenght = 0;

        for (int i = 0; i < _index; i++)
        {
            lenght += Vector3.Distance(_points[i].position, _points[i + 1].position);
        }
        return lenght;
    }

    /// <summary>
    /// Turns every sample except the last to face the next one. Zeroing y of the direction makes
    /// the rotation a pure heading with no pitch, and the last sample keeps its previous rotation,
    /// so code needing the final heading reads the second-to-last sample.
    /// </summary>
    void SetPointRotations(GameObject pointParent)
    {
        for (int i = 0; i < pointParent.transform.childCount - 1; i++)
        {
            var direction = pointParent.transform.GetChild(i + 1).position - pointParent.transform.GetChild(i).position;
            direction.y = 0;
            pointParent.transform.GetChild(i).rotation = Quaternion.LookRotation(direction);
        }
    }

    /// <summary>
    /// Spawns the RoadObject entries matching the environment onto one tile's samples. Each entry
    /// uses one mode: hasToCycle places at every cycleOffset-th sample; otherwise hasToPlaceMore
    /// places count objects walking back from pointToSpawn; otherwise one object goes at
    /// pointToSpawn. Entries without ignoreOtherObjects skip samples already in pointsUsed.
    /// </summary>
    void AddObjectsOnRoad(Transform PointParent, RoadObject[] CurrRoadObject, int currRoad)
    {
        // Sample indices taken on this tile, shared by every entry in array order. Non-island
        // spawns add to it, while ignoring entries add to it without checking first.
        List<int> pointsUsed = new List<int>();

        for (int i = 0; i < CurrRoadObject.Length; i++)
        {
            if (CurrRoadObject[i].enviromentType == enviroment || CurrRoadObject[i].enviromentType == EnviromentType.All)
            {
                int index = 0;

                int count = 0;

                // The float drawn from the inclusive range is rounded, so a range of (1, 3) yields
                // 1, 2 or 3.
                if (CurrRoadObject[i].RandomCount)
                {
                    count = Mathf.RoundToInt(UnityEngine.Random.Range(CurrRoadObject[i].RandomCountRange.x, CurrRoadObject[i].RandomCountRange.y));
                }
                else
                {
                    count = CurrRoadObject[i].count;
                }

                // Every matching entry gets its own parent, registered in RoadObjectParents even
                // if nothing ends up spawned under it.
                GameObject parent = new GameObject();
                RoadObjectParents.Add(parent);
                parent.transform.name = PointParent.name + " " + CurrRoadObject[i].name + " parent";

                //check if object has to be plaaced on every cycle
                //every second (cycleOffset) 
                if (CurrRoadObject[i].hasToCycle)
                {
                    for (int j = 0; j < PointParent.childCount; j++)
                    {
                        // Sample 0 is skipped, so with cycleOffset 10 spawning happens at samples
                        // 10, 20, 30 and so on; a cycleOffset of 0 makes the modulo throw.
                        if (j % CurrRoadObject[i].cycleOffset == 0 && j != 0)
                        {
                            //place the given number of objects on each interval (j % cycleOffset == 0) 
                            if (CurrRoadObject[i].hasToPlaceMore)
                            {
                                // In cycle mode a random count is redrawn at every interval, so
                                // intervals can get different numbers of objects.
                                if (CurrRoadObject[i].RandomCount)
                                {
                                    count = Mathf.RoundToInt(UnityEngine.Random.Range(CurrRoadObject[i].RandomCountRange.x, CurrRoadObject[i].RandomCountRange.y));
                                }

                                for (int k = 0; k < count; k++)
                                {
                                    // rot stays zero when a blocked sample is hit, so such objects
                                    // are created unrotated.
                                    Vector3 rot = Vector3.zero;
                                    Vector3 spawnPoint = Vector3.one;
                                    Quaternion quaternion;
                                    GameObject objToSpawn;
                                    //if spawnning on the last point
                                    //spawn on that point and not on the next because there is none
                                    if (j == PointParent.childCount - 1)
                                    {
                                        // On the final sample the k-th object goes on sample j - 1
                                        // - k, and elsewhere on j - k. Both walk backward, so
                                        // count must keep these indices at or above 0.
                                        if (CurrRoadObject[i].ignoreOtherObjects)
                                        {

                                            if (CurrRoadObject[i].RandomPos)
                                            {
                                                if (CurrRoadObject[i].useRandomY)
                                                {
                                                    // RandomPos offsets along world up (only with
                                                    // useRandomY) and world right, not the sample's own
                                                    // axes; each axis takes a separate GetRandomPos
                                                    // draw, so each magnitude is at least minRange.
                                                    spawnPoint = PointParent.GetChild((j - 1) - k).position + (Vector3.up * GetRandomPos(CurrRoadObject[i].Range.x, CurrRoadObject[i].Range.y, CurrRoadObject[i].minRange)) + (Vector3.right * GetRandomPos(CurrRoadObject[i].Range.x, CurrRoadObject[i].Range.y, CurrRoadObject[i].minRange));
                                                }
                                                else
                                                {
                                                    spawnPoint = PointParent.GetChild((j - 1) - k).position + (Vector3.right * GetRandomPos(CurrRoadObject[i].Range.x, CurrRoadObject[i].Range.y, CurrRoadObject[i].minRange));
                                                }
                                                // Island entries never mark their samples, so later
                                                // entries can still spawn there.
                                                if (!CurrRoadObject[i].isIsland)
                                                {
                                                    pointsUsed.Add((j - 1) - k);
                                                }
                                            }
                                            else
                                            {
                                                spawnPoint = PointParent.GetChild((j - 1) - k).position + (Vector3.up * CurrRoadObject[i].PosOffset.y) + (Vector3.right * CurrRoadObject[i].PosOffset.x) + (Vector3.forward * CurrRoadObject[i].PosOffset.z);
                                                if (!CurrRoadObject[i].isIsland)
                                                {
                                                    pointsUsed.Add((j - 1) - k);
                                                }
                                            }

                                            rot = PointParent.GetChild((j - 1) - k).eulerAngles + CurrRoadObject[i].yRot;
                                        }
                                        else
                                        {
                                            // A linear scan of pointsUsed; repeated indices in the
                                            // list change nothing.
                                            bool canSpawn = true;
                                            for (int o = 0; o < pointsUsed.Count; o++)
                                            {
                                                if (pointsUsed[o] == (j - 1) - k)
                                                {
                                                    canSpawn = false;
                                                }
                                            }

                                            if (canSpawn)
                                            {
                                                if (CurrRoadObject[i].RandomPos)
                                                {
                                                    if (CurrRoadObject[i].useRandomY)
                                                    {
                                                        spawnPoint = PointParent.GetChild((j - 1) - k).position + (Vector3.up * GetRandomPos(CurrRoadObject[i].Range.x, CurrRoadObject[i].Range.y, CurrRoadObject[i].minRange)) + (Vector3.right * GetRandomPos(CurrRoadObject[i].Range.x, CurrRoadObject[i].Range.y, CurrRoadObject[i].minRange));
                                                    }
                                                    else
                                                    {
                                                        spawnPoint = PointParent.GetChild((j - 1) - k).position + (Vector3.right * GetRandomPos(CurrRoadObject[i].Range.x, CurrRoadObject[i].Range.y, CurrRoadObject[i].minRange));
                                                    }
                                                    if (!CurrRoadObject[i].isIsland)
                                                    {
                                                        pointsUsed.Add((j - 1) - k);
                                                    }
                                                }
                                                else
                                                {
                                                    spawnPoint = PointParent.GetChild((j - 1) - k).position + (Vector3.up * CurrRoadObject[i].PosOffset.y) + (Vector3.right * CurrRoadObject[i].PosOffset.x) + (Vector3.forward * CurrRoadObject[i].PosOffset.z);
                                                    if (!CurrRoadObject[i].isIsland)
                                                    {
                                                        pointsUsed.Add((j - 1) - k);
                                                    }
                                                }

                                                rot = PointParent.GetChild((j - 1) - k).eulerAngles + CurrRoadObject[i].yRot;
                                            }
                                            else
                                            {
                                                // A blocked sample still instantiates this object,
                                                // placing it at (-1000, -1000, -1000) while leaving
                                                // it active.
                                                spawnPoint = new Vector3(-1000, -1000, -1000);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (CurrRoadObject[i].ignoreOtherObjects)
                                        {
                                            if (CurrRoadObject[i].RandomPos)
                                            {
                                                if (CurrRoadObject[i].useRandomY)
                                                {
                                                    spawnPoint = PointParent.GetChild(j - k).position + (Vector3.up * GetRandomPos(CurrRoadObject[i].Range.x, CurrRoadObject[i].Range.y, CurrRoadObject[i].minRange)) + (Vector3.right * GetRandomPos(CurrRoadObject[i].Range.x, CurrRoadObject[i].Range.y, CurrRoadObject[i].minRange));
                                                }
                                                else
                                                {
                                                    spawnPoint = PointParent.GetChild(j - k).position + (Vector3.right * GetRandomPos(CurrRoadObject[i].Range.x, CurrRoadObject[i].Range.y, CurrRoadObject[i].minRange));
                                                }
                                                if (!CurrRoadObject[i].isIsland)
                                                {
                                                    pointsUsed.Add(j - k);
                                                }
                                            }
                                            else
                                            {
                                                // On samples other than the last, this fixed-offset
                                                // case uses only PosOffset.y, while the final-sample
                                                // branch above applies x, y and z.
                                                spawnPoint = PointParent.GetChild(j - k).position + (Vector3.up * CurrRoadObject[i].PosOffset.y);
                                                if (!CurrRoadObject[i].isIsland)
                                                {
                                                    pointsUsed.Add(j - k);
                                                }
                                            }

                                            rot = PointParent.GetChild(j - k).eulerAngles + CurrRoadObject[i].yRot;
                                        }
                                        else
                                        {
                                            bool canSpawn = true;
                                            for (int o = 0; o < pointsUsed.Count; o++)
                                            {
                                                if (pointsUsed[o] == j - k)
                                                {
                                                    canSpawn = false;
                                                }
                                            }

                                            if (canSpawn)
                                            {
                                                if (CurrRoadObject[i].RandomPos)
                                                {
                                                    if (CurrRoadObject[i].useRandomY)
                                                    {
                                                        spawnPoint = PointParent.GetChild(j - k).position + (Vector3.up * GetRandomPos(CurrRoadObject[i].Range.x, CurrRoadObject[i].Range.y, CurrRoadObject[i].minRange)) + (Vector3.right * GetRandomPos(CurrRoadObject[i].Range.x, CurrRoadObject[i].Range.y, CurrRoadObject[i].minRange));
                                                    }
                                                    else
                                                    {
                                                        spawnPoint = PointParent.GetChild(j - k).position + (Vector3.right * GetRandomPos(CurrRoadObject[i].Range.x, CurrRoadObject[i].Range.y, CurrRoadObject[i].minRange));
                                                    }
                                                    if (!CurrRoadObject[i].isIsland)
                                                    {
                                                        pointsUsed.Add(j - k);
                                                    }
                                                }
                                                else
                                                {
                                                    spawnPoint = PointParent.GetChild(j - k).position + (Vector3.up * CurrRoadObject[i].PosOffset.y);
                                                    if (!CurrRoadObject[i].isIsland)
                                                    {
                                                        pointsUsed.Add(j - k);
                                                    }
                                                }

                                                rot = PointParent.GetChild(j - k).eulerAngles + CurrRoadObject[i].yRot;
                                            }
                                            else
                                            {
                                                spawnPoint = new Vector3(-1000, -1000, -1000);
                                            }
                                        }
                                    }
                                    // rot is the sample's Euler angles plus yRot, or zero for a
                                    // blocked sample.
                                    quaternion = Quaternion.Euler(rot);
                                    if (CurrRoadObject[i].spawnRandom)
                                    {

                                        objToSpawn = Instantiate(GetRandomObject(CurrRoadObject[i].randomObjectsToSpawn), spawnPoint, quaternion);
                                    }
                                    else
                                    {
                                        objToSpawn = Instantiate(CurrRoadObject[i].objectToSpawn, spawnPoint, quaternion);
                                    }

                                    if (CurrRoadObject[i].overrideScale)
                                    {
                                        objToSpawn.transform.localScale = CurrRoadObject[i].scale;
                                    }

                                    objToSpawn.name = CurrRoadObject[i].name + " " + index;
                                    objToSpawn.transform.parent = parent.transform;
                                    index++;
                                }
                            }
                            //place the object on each interval
                            else
                            {
                                // One object per interval. spawnPoint starts at Vector3.one as a
                                // marker: if the sample is already taken, neither position nor
                                // rotation is set, and the check after Instantiate deactivates the
                                // object.
                                Vector3 spawnPoint = Vector3.one;
                                Vector3 rot = Vector3.zero;
                                Quaternion quaternion;
                                GameObject objToSpawn;

                                //check if we are at the last point
                                //if we are at the last point then spawn on that point and not the next one because it doesnt exist
                                if (j == PointParent.childCount - 1)
                                {
                                    //if we are ignoring other objects that means that we are spawning on the same point as other objects
                                    //point might be already used
                                    if (CurrRoadObject[i].ignoreOtherObjects)
                                    {
                                        if (CurrRoadObject[i].RandomPos)
                                        {
                                            if (CurrRoadObject[i].useRandomY)
                                            {
                                                spawnPoint = PointParent.GetChild(j - 1).position + (Vector3.up * GetRandomPos(CurrRoadObject[i].Range.x, CurrRoadObject[i].Range.y, CurrRoadObject[i].minRange)) + (Vector3.right * GetRandomPos(CurrRoadObject[i].Range.x, CurrRoadObject[i].Range.y, CurrRoadObject[i].minRange));
                                            }
                                            else
                                            {
                                                spawnPoint = PointParent.GetChild(j - 1).position + (Vector3.right * GetRandomPos(CurrRoadObject[i].Range.x, CurrRoadObject[i].Range.y, CurrRoadObject[i].minRange));
                                            }
                                            if (!CurrRoadObject[i].isIsland)
                                            {
                                                pointsUsed.Add(j - 1);
                                            }
                                        }
                                        else
                                        {
                                            spawnPoint = PointParent.GetChild(j - 1).position + (Vector3.up * CurrRoadObject[i].PosOffset.y) + (Vector3.right * CurrRoadObject[i].PosOffset.x) + (Vector3.forward * CurrRoadObject[i].PosOffset.z);
                                            if (!CurrRoadObject[i].isIsland)
                                            {
                                                pointsUsed.Add(j - 1);
                                            }
                                        }

                                        rot = PointParent.GetChild(j - 1).eulerAngles + CurrRoadObject[i].yRot;
                                    }
                                    else
                                    {
                                        // If the sample is taken, this branch sets neither
                                        // spawnPoint nor rot, leaving the Vector3.one marker in
                                        // place.
                                        bool canSpawn = true;
                                        for (int o = 0; o < pointsUsed.Count; o++)
                                        {
                                            if (pointsUsed[o] == j - 1)
                                            {
                                                canSpawn = false;
                                            }
                                        }

                                        if (canSpawn)
                                        {
                                            if (CurrRoadObject[i].RandomPos)
                                            {
                                                if (CurrRoadObject[i].useRandomY)
                                                {
                                                    spawnPoint = PointParent.GetChild(j - 1).position + (Vector3.up * GetRandomPos(CurrRoadObject[i].Range.x, CurrRoadObject[i].Range.y, CurrRoadObject[i].minRange)) + (Vector3.right * GetRandomPos(CurrRoadObject[i].Range.x, CurrRoadObject[i].Range.y, CurrRoadObject[i].minRange));
                                                }
                                                else
                                                {
                                                    spawnPoint = PointParent.GetChild(j - 1).position + (Vector3.right * GetRandomPos(CurrRoadObject[i].Range.x, CurrRoadObject[i].Range.y, CurrRoadObject[i].minRange));
                                                }
                                                if (!CurrRoadObject[i].isIsland)
                                                {
                                                    pointsUsed.Add(j - 1);
                                                }
                                            }
                                            else
                                            {
                                                spawnPoint = PointParent.GetChild(j - 1).position + (Vector3.up * CurrRoadObject[i].PosOffset.y) + (Vector3.right * CurrRoadObject[i].PosOffset.x) + (Vector3.forward * CurrRoadObject[i].PosOffset.z);
                                                if (!CurrRoadObject[i].isIsland)
                                                {
                                                    pointsUsed.Add(j - 1);
                                                }
                                            }

                                            rot = PointParent.GetChild(j - 1).eulerAngles + CurrRoadObject[i].yRot;
                                        }
                                    }
                                }
                                else
                                {
                                    //if we are ignoring other objects that means that we are spawning on the same point as other objects
                                    //point might be already used
                                    if (CurrRoadObject[i].ignoreOtherObjects)
                                    {
                                        if (CurrRoadObject[i].RandomPos)
                                        {
                                            if (CurrRoadObject[i].useRandomY)
                                            {
                                                spawnPoint = PointParent.GetChild(j).position + (Vector3.up * GetRandomPos(CurrRoadObject[i].Range.x, CurrRoadObject[i].Range.y, CurrRoadObject[i].minRange)) + (Vector3.right * GetRandomPos(CurrRoadObject[i].Range.x, CurrRoadObject[i].Range.y, CurrRoadObject[i].minRange));
                                            }
                                            else
                                            {
                                                spawnPoint = PointParent.GetChild(j).position + (Vector3.right * GetRandomPos(CurrRoadObject[i].Range.x, CurrRoadObject[i].Range.y, CurrRoadObject[i].minRange));
                                            }
                                            if (!CurrRoadObject[i].isIsland)
                                            {
                                                pointsUsed.Add(j);
                                            }
                                        }
                                        else
                                        {
                                            spawnPoint = PointParent.GetChild(j).position + (Vector3.up * CurrRoadObject[i].PosOffset.y) + (Vector3.right * CurrRoadObject[i].PosOffset.x) + (Vector3.forward * CurrRoadObject[i].PosOffset.z);
                                            if (!CurrRoadObject[i].isIsland)
                                            {
                                                pointsUsed.Add(j);
                                            }
                                        }

                                        rot = PointParent.GetChild(j).eulerAngles + CurrRoadObject[i].yRot;
                                    }
                                    else
                                    {
                                        bool canSpawn = true;
                                        for (int o = 0; o < pointsUsed.Count; o++)
                                        {
                                            if (pointsUsed[o] == j)
                                            {
                                                canSpawn = false;
                                            }
                                        }

                                        if (canSpawn)
                                        {
                                            if (CurrRoadObject[i].RandomPos)
                                            {
                                                if (CurrRoadObject[i].useRandomY)
                                                {
                                                    spawnPoint = PointParent.GetChild(j).position + (Vector3.up * GetRandomPos(CurrRoadObject[i].Range.x, CurrRoadObject[i].Range.y, CurrRoadObject[i].minRange)) + (Vector3.right * GetRandomPos(CurrRoadObject[i].Range.x, CurrRoadObject[i].Range.y, CurrRoadObject[i].minRange));
                                                }
                                                else
                                                {
                                                    spawnPoint = PointParent.GetChild(j).position + (Vector3.right * GetRandomPos(CurrRoadObject[i].Range.x, CurrRoadObject[i].Range.y, CurrRoadObject[i].minRange));
                                                }
                                                if (!CurrRoadObject[i].isIsland)
                                                {
                                                    pointsUsed.Add(j);
                                                }
                                            }
                                            else
                                            {
                                                spawnPoint = PointParent.GetChild(j).position + (Vector3.up * CurrRoadObject[i].PosOffset.y) + (Vector3.right * CurrRoadObject[i].PosOffset.x) + (Vector3.forward * CurrRoadObject[i].PosOffset.z);
                                                if (!CurrRoadObject[i].isIsland)
                                                {
                                                    pointsUsed.Add(j);
                                                }
                                            }

                                            rot = PointParent.GetChild(j).eulerAngles + CurrRoadObject[i].yRot;
                                        }
                                    }
                                }

                                quaternion = Quaternion.Euler(rot);
                                if (CurrRoadObject[i].spawnRandom)
                                {

                                    objToSpawn = Instantiate(GetRandomObject(CurrRoadObject[i].randomObjectsToSpawn), spawnPoint, quaternion);
                                }
                                else
                                {
                                    objToSpawn = Instantiate(CurrRoadObject[i].objectToSpawn, spawnPoint, quaternion);
                                }

                                if (CurrRoadObject[i].overrideScale)
                                {
                                    objToSpawn.transform.localScale = CurrRoadObject[i].scale;
                                }

                                // A Vector3.one position means the sample was already taken, so
                                // the instantiated object is kept but switched off.
                                if (spawnPoint == Vector3.one)
                                {
                                    objToSpawn.SetActive(false);
                                }
                                objToSpawn.name = CurrRoadObject[i].name + " " + index;
                                objToSpawn.transform.parent = parent.transform;
                                index++;
                            }
                        }
                    }
                }
                //if we spawn few objects on one point or the last point
                //this code places random number of objects (CurrRoadObject[i].count) on that points on road (CurrRoadObject[i].pointToSpawn)
                else if (CurrRoadObject[i].hasToPlaceMore)
                {
                    // Fixed-point multi mode places objects on pointToSpawn, pointToSpawn - 1 and
                    // so on, count in total, so pointToSpawn must be at least count - 1 and below
                    // the tile's sample count.
                    for (int j = 0; j < count; j++)
                    {
                        if (CurrRoadObject[i].ignoreOtherObjects)
                        {
                            Vector3 spawnPoint = Vector3.one;

                            if (CurrRoadObject[i].RandomPos)
                            {
                                if (CurrRoadObject[i].useRandomY)
                                {
                                    spawnPoint = PointParent.GetChild(CurrRoadObject[i].pointToSpawn - j).position + (Vector3.up * GetRandomPos(CurrRoadObject[i].Range.x, CurrRoadObject[i].Range.y, CurrRoadObject[i].minRange)) + (Vector3.right * GetRandomPos(CurrRoadObject[i].Range.x, CurrRoadObject[i].Range.y, CurrRoadObject[i].minRange));
                                }
                                else
                                {
                                    spawnPoint = PointParent.GetChild(CurrRoadObject[i].pointToSpawn - j).position + (Vector3.right * GetRandomPos(CurrRoadObject[i].Range.x, CurrRoadObject[i].Range.y, CurrRoadObject[i].minRange));
                                }
                                if (!CurrRoadObject[i].isIsland)
                                {
                                    pointsUsed.Add(CurrRoadObject[i].pointToSpawn - j);
                                }
                            }
                            else
                            {
                                spawnPoint = PointParent.GetChild(CurrRoadObject[i].pointToSpawn - j).position + (Vector3.up * CurrRoadObject[i].PosOffset.y) + (Vector3.right * CurrRoadObject[i].PosOffset.x) + (Vector3.forward * CurrRoadObject[i].PosOffset.z);
                                if (!CurrRoadObject[i].isIsland)
                                {
                                    pointsUsed.Add(CurrRoadObject[i].pointToSpawn - j);
                                }
                            }

                            Quaternion rot = Quaternion.Euler(PointParent.GetChild(CurrRoadObject[i].pointToSpawn - j).eulerAngles + CurrRoadObject[i].yRot);
                            GameObject objToSpawn = null;
                            if (CurrRoadObject[i].spawnRandom)
                            {

                                objToSpawn = Instantiate(GetRandomObject(CurrRoadObject[i].randomObjectsToSpawn), spawnPoint, rot);
                            }
                            else
                            {
                                objToSpawn = Instantiate(CurrRoadObject[i].objectToSpawn, spawnPoint, rot);
                            }

                            if (CurrRoadObject[i].overrideScale)
                            {
                                objToSpawn.transform.localScale = CurrRoadObject[i].scale;
                            }

                            objToSpawn.name = CurrRoadObject[i].name + " " + index;
                            objToSpawn.transform.parent = parent.transform;
                            index++;
                        }
                        else
                        {
                            //check if that point is already used
                            bool canSpawn = true;

                            // If this sample is already taken, nothing is instantiated for this j.
                            for (int k = 0; k < pointsUsed.Count; k++)
                            {
                                if (pointsUsed[k] == CurrRoadObject[i].pointToSpawn - j)
                                {
                                    canSpawn = false;
                                }
                            }

                            GameObject objToSpawn = null;

                            if (canSpawn)
                            {
                                Vector3 spawnPoint = Vector3.one;

                                if (CurrRoadObject[i].RandomPos)
                                {
                                    if (CurrRoadObject[i].useRandomY)
                                    {
                                        spawnPoint = PointParent.GetChild(CurrRoadObject[i].pointToSpawn - j).position + (Vector3.up * GetRandomPos(CurrRoadObject[i].Range.x, CurrRoadObject[i].Range.y, CurrRoadObject[i].minRange)) + (Vector3.right * GetRandomPos(CurrRoadObject[i].Range.x, CurrRoadObject[i].Range.y, CurrRoadObject[i].minRange));
                                    }
                                    else
                                    {
                                        spawnPoint = PointParent.GetChild(CurrRoadObject[i].pointToSpawn - j).position + (Vector3.right * GetRandomPos(CurrRoadObject[i].Range.x, CurrRoadObject[i].Range.y, CurrRoadObject[i].minRange));
                                    }
                                    if (!CurrRoadObject[i].isIsland)
                                    {
                                        pointsUsed.Add(CurrRoadObject[i].pointToSpawn - j);
                                    }
                                }
                                else
                                {
                                    spawnPoint = PointParent.GetChild(CurrRoadObject[i].pointToSpawn - j).position + (Vector3.up * CurrRoadObject[i].PosOffset.y) + (Vector3.right * CurrRoadObject[i].PosOffset.x) + (Vector3.forward * CurrRoadObject[i].PosOffset.z);
                                    if (!CurrRoadObject[i].isIsland)
                                    {
                                        pointsUsed.Add(CurrRoadObject[i].pointToSpawn - j);
                                    }
                                }

                                Quaternion rot = Quaternion.Euler(PointParent.GetChild(CurrRoadObject[i].pointToSpawn - j).eulerAngles + CurrRoadObject[i].yRot);
                                if (CurrRoadObject[i].spawnRandom)
                                {

                                    objToSpawn = Instantiate(GetRandomObject(CurrRoadObject[i].randomObjectsToSpawn), spawnPoint, rot);
                                }
                                else
                                {
                                    objToSpawn = Instantiate(CurrRoadObject[i].objectToSpawn, spawnPoint, rot);
                                }

                                if (CurrRoadObject[i].overrideScale)
                                {
                                    objToSpawn.transform.localScale = CurrRoadObject[i].scale;
                                }

                                if (spawnPoint == Vector3.one)
                                {
                                    objToSpawn.SetActive(false);
                                }
                                objToSpawn.name = CurrRoadObject[i].name + " " + index;
                                objToSpawn.transform.parent = parent.transform;
                                index++;
                            }
                            else if (objToSpawn != null)
                            {
                                objToSpawn.SetActive(false);
                            }
                        }
                    }

                }
                //if we are placing only one object individual
                else
                {
                    // Single-object mode places one object at pointToSpawn, which must be a valid
                    // sample index on every tile, since this runs for all three.
                    if (CurrRoadObject[i].ignoreOtherObjects)
                    {
                        Vector3 spawnPoint = Vector3.one;

                        if (CurrRoadObject[i].RandomPos)
                        {
                            if (CurrRoadObject[i].useRandomY)
                            {
                                spawnPoint = PointParent.GetChild(CurrRoadObject[i].pointToSpawn).position + (Vector3.up * GetRandomPos(CurrRoadObject[i].Range.x, CurrRoadObject[i].Range.y, CurrRoadObject[i].minRange)) + (Vector3.right * GetRandomPos(CurrRoadObject[i].Range.x, CurrRoadObject[i].Range.y, CurrRoadObject[i].minRange));
                            }
                            else
                            {
                                spawnPoint = PointParent.GetChild(CurrRoadObject[i].pointToSpawn).position + (Vector3.right * GetRandomPos(CurrRoadObject[i].Range.x, CurrRoadObject[i].Range.y, CurrRoadObject[i].minRange));
                            }
                            if (!CurrRoadObject[i].isIsland)
                            {
                                pointsUsed.Add(CurrRoadObject[i].pointToSpawn);
                            }
                        }
                        else
                        {
                            spawnPoint = PointParent.GetChild(CurrRoadObject[i].pointToSpawn).position + (Vector3.up * CurrRoadObject[i].PosOffset.y) + (Vector3.right * CurrRoadObject[i].PosOffset.x) + (Vector3.forward * CurrRoadObject[i].PosOffset.z);
                            if (!CurrRoadObject[i].isIsland)
                            {
                                pointsUsed.Add(CurrRoadObject[i].pointToSpawn);
                            }
                        }

                        Quaternion rot = Quaternion.Euler(PointParent.GetChild(CurrRoadObject[i].pointToSpawn).eulerAngles + CurrRoadObject[i].yRot);
                        GameObject objToSpawn = null;
                        if (CurrRoadObject[i].spawnRandom)
                        {
                            objToSpawn = Instantiate(GetRandomObject(CurrRoadObject[i].randomObjectsToSpawn), spawnPoint, rot);
                        }
                        else
                        {
                            objToSpawn = Instantiate(CurrRoadObject[i].objectToSpawn, spawnPoint, rot);
                        }

                        if (CurrRoadObject[i].overrideScale)
                        {
                            objToSpawn.transform.localScale = CurrRoadObject[i].scale;
                        }

                        if (spawnPoint == Vector3.one)
                        {
                            objToSpawn.SetActive(false);
                        }

                        objToSpawn.name = CurrRoadObject[i].name + " " + index;
                        objToSpawn.transform.parent = parent.transform;
                        index++;
                    }
                    else
                    {
                        //check if that point is already used
                        bool canSpawn = true;
                        // If an earlier entry already took pointToSpawn, nothing is spawned for
                        // this entry.
                        for (int k = 0; k < pointsUsed.Count; k++)
                        {
                            if (pointsUsed[k] == CurrRoadObject[i].pointToSpawn)
                            {
                                canSpawn = false;
                            }
                        }

                        GameObject objToSpawn = null;
                        if (canSpawn)
                        {
                            Vector3 spawnPoint = Vector3.one;

                            if (CurrRoadObject[i].RandomPos)
                            {
                                if (CurrRoadObject[i].useRandomY)
                                {
                                    spawnPoint = PointParent.GetChild(CurrRoadObject[i].pointToSpawn).position + (Vector3.up * GetRandomPos(CurrRoadObject[i].Range.x, CurrRoadObject[i].Range.y, CurrRoadObject[i].minRange)) + (Vector3.right * GetRandomPos(CurrRoadObject[i].Range.x, CurrRoadObject[i].Range.y, CurrRoadObject[i].minRange));
                                }
                                else
                                {
                                    spawnPoint = PointParent.GetChild(CurrRoadObject[i].pointToSpawn).position + (Vector3.right * GetRandomPos(CurrRoadObject[i].Range.x, CurrRoadObject[i].Range.y, CurrRoadObject[i].minRange));
                                }
                                if (!CurrRoadObject[i].isIsland)
                                {
                                    pointsUsed.Add(CurrRoadObject[i].pointToSpawn);
                                }
                            }
                            else
                            {
                                spawnPoint = PointParent.GetChild(CurrRoadObject[i].pointToSpawn).position + (Vector3.up * CurrRoadObject[i].PosOffset.y) + (Vector3.right * CurrRoadObject[i].PosOffset.x) + (Vector3.forward * CurrRoadObject[i].PosOffset.z);
                                if (!CurrRoadObject[i].isIsland)
                                {
                                    pointsUsed.Add(CurrRoadObject[i].pointToSpawn);
                                }
                            }

                            Quaternion rot = Quaternion.Euler(PointParent.GetChild(CurrRoadObject[i].pointToSpawn).eulerAngles + CurrRoadObject[i].yRot);
                            if (CurrRoadObject[i].spawnRandom)
                            {
                                objToSpawn = Instantiate(GetRandomObject(CurrRoadObject[i].randomObjectsToSpawn), spawnPoint, rot);
                            }
                            else
                            {
                                objToSpawn = Instantiate(CurrRoadObject[i].objectToSpawn, spawnPoint, rot);
                            }

                            if (CurrRoadObject[i].overrideScale)
                            {
                                objToSpawn.transform.localScale = CurrRoadObject[i].scale;
                            }

                            if (spawnPoint == Vector3.one)
                            {
                                objToSpawn.SetActive(false);
                            }

                            objToSpawn.name = CurrRoadObject[i].name + " " + index;
                            objToSpawn.transform.parent = parent.transform;
                            index++;
                        }
                        else if (objToSpawn != null)
                        {
                            objToSpawn.SetActive(false);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Draws from [minPos, maxPos] and redraws until the value is at least minRange from zero, on
    /// the side chosen by the first draw, with zero counting as negative. Range (-5, 5) with
    /// minRange 2 yields a value in [-5, -2] or [2, 5]. The chosen side must extend past minRange
    /// or the loop never ends; range (-1, 5) with minRange 2 loops forever whenever the first draw
    /// is not positive.
    /// </summary>
    public float GetRandomPos(float minPos, float maxPos, int minRange)
    {
        float randomPos = UnityEngine.Random.Range(minPos, maxPos);

        if (randomPos <= 0)
        {
            while (randomPos > -minRange)
            {
                randomPos = UnityEngine.Random.Range(minPos, maxPos);
            }
        }
        else
        {
            // Redraws can land on either side; only a value at or above minRange ends this loop.
            while (randomPos < minRange)
            {
                randomPos = UnityEngine.Random.Range(minPos, maxPos);
            }
        }

        if (Mathf.Abs(randomPos) < minRange)
        {
            Debug.LogError("Wrong output on road ovject random position");
        }

        return randomPos;
    }

    /// <summary>
    /// Integer Random.Range excludes the upper bound, so each element is equally likely.
    /// </summary>
    GameObject GetRandomObject(GameObject[] objects)
    {
        return objects[UnityEngine.Random.Range(0, objects.Length)];
    }


    /// <summary>
    /// Fills the template table with a name, two local offsets and a rotation per entry. Every
    /// offset has y = 0 and every rotation turns only about y, so curves stay level and all height
    /// comes from the slope pass in CreatePath.
    /// </summary>
    void DefinePaths()
    {
        // Order matters: index 0 must remain a straight, because RandomCurve uses curves[0] for
        // forced straight pieces.
        curves = new List<Curve>();

        //Straight curves
        curves.Add(new Curve("Short straight", new Vector3(0f, 0f, 15f), new Vector3(0f, 0f, 30f), Quaternion.Euler(0f, 0f, 0f)));
        curves.Add(new Curve("Long straight", new Vector3(0f, 0f, 30f), new Vector3(0f, 0f, 60f), Quaternion.Euler(0f, 0f, 0f)));

        //Medium curves
        curves.Add(new Curve("Medium right curve", new Vector3(0f, 0f, 10f), new Vector3(3f, 0f, 20f), Quaternion.Euler(0f, 20f, 0f)));
        curves.Add(new Curve("Large right curve", new Vector3(0f, 0f, 48.4f), new Vector3(34.5f, 0f, 62.9f), Quaternion.Euler(0f, 65f, 0f)));

        curves.Add(new Curve("Medium left curve", new Vector3(0f, 0f, 10f), new Vector3(-3f, 0f, 20f), Quaternion.Euler(0f, -20f, 0f)));
        curves.Add(new Curve("Large left curve", new Vector3(0f, 0f, 48.4f), new Vector3(-34.5f, 0f, 62.9f), Quaternion.Euler(0f, -65f, 0f)));

        //Strong curves
        curves.Add(new Curve("Left curve", new Vector3(0f, 0f, 20f), new Vector3(-7f, 0f, 30f), Quaternion.Euler(0f, -35f, 0f)));
        curves.Add(new Curve("Right curve", new Vector3(0f, 0f, 20f), new Vector3(7f, 0f, 30f), Quaternion.Euler(0f, 35f, 0f)));

        // By its numbers, the third "Left curve" entry bends toward +x with +76.8°, the same way
        // as the right-hand entries.
        curves.Add(new Curve("Left curve", new Vector3(0f, 0f, 20f), new Vector3(-20f, 0f, 24f), Quaternion.Euler(0f, -76.8f, 0f)));
        curves.Add(new Curve("Left curve", new Vector3(0f, 0f, 20f), new Vector3(20f, 0f, 24f), Quaternion.Euler(0f, 76.8f, 0f)));

        //rects
        curves.Add(new Curve("Right rect", new Vector3(0f, 0f, 40f), new Vector3(40f, 0f, 40f), Quaternion.Euler(0f, 90, 0f)));
        curves.Add(new Curve("Left rect", new Vector3(0f, 0f, 40f), new Vector3(-40f, 0f, 40f), Quaternion.Euler(0f, -90, 0f)));
        // Both rect templates appear twice, which doubles their chance in GetRandomCurve.
        curves.Add(new Curve("Right rect", new Vector3(0f, 0f, 40f), new Vector3(40f, 0f, 40f), Quaternion.Euler(0f, 90, 0f)));
        curves.Add(new Curve("Left rect", new Vector3(0f, 0f, 40f), new Vector3(-40f, 0f, 40f), Quaternion.Euler(0f, -90, 0f)));
    }
}

/*
 * Groups a named parent object with two point objects; the constructor also renames the parent's
 * transform, so it needs a non-null parent.
 */
using UnityEngine;

public class CurvePoint
{
    public string parentName;
    public GameObject parent, point2, point3;

    public CurvePoint(string NewParentName, GameObject NewParent, GameObject NewPoint2, GameObject NewPoint3)
    {
        parentName = NewParentName;
        parent = NewParent;
        point2 = NewPoint2;
        point3 = NewPoint3;
        parent.transform.name = NewParentName;
    }
}

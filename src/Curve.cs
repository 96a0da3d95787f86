/*
 * Serializable record of a name, two point positions and a rotation for the third point; the
 * constructor copies its arguments unchanged.
 */
using UnityEngine;

[System.Serializable]
public class Curve
{
    public string name;
    public Vector3 point2, point3;
    public Quaternion point3Rot;

    public Curve(string _name, Vector3 _point2, Vector3 _point3, Quaternion _rot)
    {
        name = _name;
        point2 = _point2;
        point3 = _point3;
        point3Rot = _rot;
    }
}

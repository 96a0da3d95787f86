/*
 * Serializable holder pairing a name with start and finish GameObjects, filled by its constructor.
 */
using UnityEngine;

[System.Serializable]
public class EnviromentObjects
{
    public string name;
    public GameObject Start;
    public GameObject Finish;
    public EnviromentObjects(string _name, GameObject _Start, GameObject _Finish)
    {
        name = _name;
        Start = _Start;
        Finish = _Finish;
    }
}

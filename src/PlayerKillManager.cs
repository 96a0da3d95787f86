using UnityEngine;

/// <summary>
/// Sits on each character model and tells which voice lines belong to it.
/// </summary>
public class PlayerKillManager : MonoBehaviour
{
    public CharacterType characterType;
}

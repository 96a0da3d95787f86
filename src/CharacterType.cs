/// <summary>
/// Picks the voice lines AudioManager plays for a character.
/// </summary>
public enum CharacterType
{
    Male,
    Female,
    Robot,
    Zombie
}

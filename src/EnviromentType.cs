/// <summary>
/// The five environments a track can be built in; PathCreator picks from the first five and
/// GameManager matches them by name with EnviromentObjects. All marks road objects for every
/// environment.
/// </summary>
public enum EnviromentType
{
    Tropical,
    Desert,
    Arctic,
    Forest,
    Volcano,
    All
}

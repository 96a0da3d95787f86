// Stand-in for the Path Creator asset: the game only imports its namespace (its own PathCreator
// class is in the global namespace), so nothing is defined here.
namespace PathCreation
{
    internal static class PathCreationNamespace { }
}

// Stand-in for InControl: the scripts import the namespace and use nothing from it.
namespace InControl
{
    internal static class Namespace { }
}

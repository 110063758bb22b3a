// Stand-in for the Delaunay library, written for this project (it is not available here).
// Six scripts import the namespace but use nothing from it; one small type makes it exist.
namespace Delaunay
{
    public class Voronoi { }
}

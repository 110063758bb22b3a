// Stand-in for Unity's UnityEngine.UI namespace, written for this project (Unity is not available here).
// Gun imports the namespace but uses nothing from it; one small type makes it exist.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }
}

// The start: stands in for the Unity player loading the game's first scene.
namespace Host
{
    public static class Program
    {
        public static int Main() => 0;
    }
}

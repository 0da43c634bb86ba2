// Stand-in for Unity Ads (UnityEngine.Advertisements): a plain ad service stand-in written from what the game's scripts call; no real ads, Show prints a line.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static void Show()
        {
            System.Console.WriteLine("Ad: video shown");
        }
    }
}

// Stand-in for Unity Ads (UnityEngine.Advertisements): a plain ad service stand-in written from what the game's scripts call; no real ads, Show prints a line and counts.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static int showCount;

        public static void Show()
        {
            showCount++;
            System.Console.WriteLine("Ad: video shown");
        }
    }
}

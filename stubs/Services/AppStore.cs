// Stand-in for the native app-store plugin (NativeAppStore): prints which store page it would open.
using UnityEngine;

public static class NativeAppStore
{
    public static string lastPage;

    public static void OpenAppInStore()
    {
        Open("app page");
    }

    public static void OpenMoreGames()
    {
        Open("more games");
    }

    static void Open(string page)
    {
        lastPage = page;
        Debug.Log("[Store page] " + page);
    }
}

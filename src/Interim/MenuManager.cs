// Interim: the members the race flow calls, until MenuManager.cs comes into the build (menus issue).
using UnityEngine;

public class MenuManager : MonoBehaviour
{
    private static PAGE s_currentPage = PAGE.NONE;
    private static PAGE s_nextPage = PAGE.NONE;

    public static PAGE CurrentPage
    {
        get { return s_currentPage; }
    }

    public static PAGE NextPage
    {
        get { return s_nextPage; }
    }

    public static void OrderNextMenu(PAGE nextPage)
    {
        s_nextPage = nextPage;
    }

    public static void ShowPage(PAGE page, bool state)
    {
        if (state)
        {
            s_currentPage = page;
        }
        else if (s_currentPage == page)
        {
            s_currentPage = PAGE.NONE;
        }
    }
}

// Interim: the members the race flow calls, until GkInputModule.cs comes into the build (menus issue).
using UnityEngine;
using UnityEngine.EventSystems;

public class GkInputModule : MonoBehaviour
{
    public static GkInputModule Instance;

    public delegate void ActionEvent(int playerId, BaseEventData eventData);

    public ActionEvent SubmitAction { get; set; }

    private void Awake()
    {
        Instance = this;
    }
}

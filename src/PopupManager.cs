/*
 * Opens and closes popups from a pooled prefab and passes submit and cancel to the last popup in
 * its sorted list. Awake loads the popup resource asynchronously, and a pool of PoolSize instances
 * is then prepared. Each open takes an instance, gives it a canvas sorting order from its priority
 * and adds it to the sorted list. Opening the first popup locks the event system's button and move
 * inputs and, on a race HUD, switches to the pause page. Closing the last one unlocks them and
 * resets the sorting offset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Galnovo;
using Galnovo.Relays;
using UnityEngine;

public class PopupManager : Galnovo.Singleton<PopupManager>
{
  //*** Attributes
  [SerializeField] private GKResourcesManager.ResourceToInitialize m_popupResource = null;
  [SerializeField] private Camera m_camera = null;

  private List<PopupHD> m_activePopups = new List<PopupHD>();
  private GameObject m_popUpObject = null;
  /// <summary>
  /// Gap in sorting order between priority levels; sortingOrderOffset adds one per popup opened
  /// since the list last emptied.
  /// </summary>
  private const int PRIORITY_OFFSET = 100;
  private int sortingOrderOffset = 0;

  //*** Properties
  public bool PopupActive { get; private set; } = false;


  //*** Public methods
  public static void OpenPopup(string content, PopupHD.POPUP_TYPE type,
    PopupHD.POPUP_PRIORITY priority, Relay closeEvent = null, Action<PopupHD.CLOSE_REASON> closeCallback = null, float additionalData = 0)
  {
    Instance.OpenNewPopup(content, type, priority, closeEvent, closeCallback, additionalData);
  }

  public void OnSubmitAction(int playerId)
  {
    // Only player 0 controls popups; callers check PopupActive first, since an empty list has no
    // last entry.
    if (playerId == 0) { m_activePopups[m_activePopups.Count - 1].OnSubmitAction(); }
  }
  public void OnCancelAction(int playerId)
  {
    if (playerId == 0) { m_activePopups[m_activePopups.Count - 1].OnCancelAction(); }
  }
  /// <summary>
  /// An open popup takes these actions from the page but does nothing with them.
  /// </summary>
  public void OnSecondaryAction(int playerId) { }
  public void OnTertiaryAction(int playerId) { }
  public void OnPauseAction(int playerId) { }

  //*** Private and protected methods
  protected override void Awake()
  {
    base.Awake();

    m_popupResource.ObjectToLoad.LoadAsync(LoadPopupCallback);
  }

  private void OpenNewPopup(string content, PopupHD.POPUP_TYPE type, PopupHD.POPUP_PRIORITY priority,
    Relay closeEvent, Action<PopupHD.CLOSE_REASON> closeCallback, float additionalData)
  {
    // Pending inputs are cleared on every open and every close.
    GkInputModule.Instance.ResetInputs();

    // The offset is read before it is incremented below.
    int sortingOrder = GetSortingOrderFromPriority(priority);

    sortingOrderOffset++; // This is to make sure that a popUp of the same priority will be above the other
    PopupHD pop = AcquireResource();
    pop.Open(content, type, closeEvent, closeCallback, additionalData);
    pop.SetCanvasData(m_camera, sortingOrder);
    pop.AddManagerCallback(Instance.OnClosePopup);
    m_activePopups.Add(pop);
    // Sort uses PopupHD's own comparison, so which popup ends up last and receives input depends
    // on that ordering, not on opening order.
    m_activePopups.Sort();

    // The locks and the pause switch happen only on the change from no popup to one.
    if (!PopupActive)
    {
      PopupActive = true;
      GkEventSystem.Current.LockAllButtonInputs(true);
      GkEventSystem.Current.LockAllMoveInputs(true);
      if (MenuManager.IsHUD()) { MenuManager.OrderNextMenu(PAGE.PAUSE); }
    }
  }

  private void OnClosePopup(PopupHD closedPopup)
  {
    GkInputModule.Instance.ResetInputs();
    // The instance goes back to the pool with the KEEP option before it leaves the active list.
    ResourceManager.Instance.ReleaseInstance(closedPopup.gameObject, ResourceManager.ReleaseOption.KEEP);
    // A popup closed twice logs an error, and PopupActive is still recomputed from the list.
    if (!m_activePopups.Remove(closedPopup)) { Log.Error("PopupHD already removed"); }
    PopupActive = m_activePopups.Count > 0;

    if (!PopupActive)
    {
      // The offset resets only when the list is empty, so later popups start again from their
      // priority's base order.
      sortingOrderOffset = 0;
      GkEventSystem.Current.LockAllButtonInputs(false);
      GkEventSystem.Current.LockAllMoveInputs(false);
    }
  }

  /// <returns> 
  /// The value corresponds to the index offset of the sortingLayer. 
  /// Tips are the lowest and Mandatory are the above one. 
  /// 100 is the offset between sortingLayer 
  /// </returns>
  private int GetSortingOrderFromPriority(PopupHD.POPUP_PRIORITY priority)
  {
    int priorityValue = (int)priority + 1; // +1 because we don't want the first priority order to be 0
    // Example: with priority cast to 0, the first popup gets 0 + 1 * 100 = 100, and a second of
    // the same priority gets 1 + 100 = 101, drawing above it.
    return sortingOrderOffset + priorityValue * PRIORITY_OFFSET;
  }

  private void LoadPopupCallback(ResourcePointer resource)
  {
    // The as cast yields null if the loaded resource is not a GameObject.
    m_popUpObject = resource.Resource as GameObject;
    StartCoroutine(InitPool());
  }
  private IEnumerator InitPool()
  {
    // AcquireResource uses m_popUpObject, which is set only once the asynchronous load has
    // reported back.
    yield return ResourceManager.Instance.Load(m_popUpObject, m_popupResource.PoolSize);
  }
  private PopupHD AcquireResource()
  {
    return ResourceManager.Instance.AcquireInstance(m_popUpObject, transform).GetComponent<PopupHD>();
  }

}

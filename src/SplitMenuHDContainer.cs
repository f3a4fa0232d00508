/*
 * Base for pages with a shared main menu plus one menu per player. Init binds the main menu to the
 * main camera and player menu i to s_cameras[i], so SetCameras must already have supplied at least
 * as many cameras as there are player menus. NbPlayers is set by subclasses and limits which
 * player menus are entered and exited. Enter shows the page and lays out the split viewports, and
 * Exit deactivates every shared camera.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class SplitMenuHDContainer : MenuHDContainer
{
    [SerializeField]
    protected List<AbstractMenuHD> m_playersMenus = new List<AbstractMenuHD>();

    public int NbPlayers { get; set; }

    public override void Init()
    {
        base.Init();

        m_mainMenu.Init(0, s_mainCamera);
        for (int i=0; i<m_playersMenus.Count; i++)
        {
            m_playersMenus[i].Init(i, s_cameras[i]);
        }
    }

    public override void Enter(bool previous = false)
    {
        // Only the fourth menu's object is toggled: 4 players activate it, 3 deactivate it, and
        // other counts leave it unchanged.
        if (NbPlayers == 4)
        {
            m_playersMenus[3].gameObject.SetActive(true);
        }
        else if (NbPlayers == 3)
        {
            m_playersMenus[3].gameObject.SetActive(false);
        }

        Show(true);
        m_mainMenu.Enter(previous && UseLastSelections);
        for (int i=0; i<NbPlayers; i++)
        {
            m_playersMenus[i].Enter(previous && UseLastSelections);
        }
        // The layout uses the number of player menus, not NbPlayers, so a four-menu page always
        // gets quadrants.
        UpdateCameras(m_playersMenus.Count, s_cameras);
    }

    public override void Exit()
    {
        m_mainMenu.Exit();
        for (int i=0; i<NbPlayers; i++)
        {
            m_playersMenus[i].Exit();
        }
        // Every shared camera is deactivated, whatever the player count was.
        for (int i=0; i<s_cameras.Length; i++)
        {
            s_cameras[i].gameObject.SetActive(false);
        }
        Show(false);
    }

    /// <summary>
    /// Rects are normalised viewport x, y, width and height from the bottom-left. One split fills
    /// the screen, and two splits give left and right halves. Three or more activate all four
    /// cameras as quadrants: 0 top-left, 1 top-right, 2 bottom-left, 3 bottom-right. A count of 0
    /// or below changes nothing.
    /// </summary>
    protected void UpdateCameras(int nbSplits, Camera[] cameras)
    {
        if (nbSplits == 1)
        {
            cameras[0].gameObject.SetActive(true);
            cameras[0].rect = new Rect(0, 0, 1, 1);
        }
        else if (nbSplits == 2)
        {
            cameras[0].gameObject.SetActive(true);
            cameras[1].gameObject.SetActive(true);
            cameras[0].rect = new Rect(0, 0, 0.5f, 1);
            cameras[1].rect = new Rect(0.5f, 0, 0.5f, 1);
        }
        else if(nbSplits >= 3)
        {
            for(int i=0; i<4; i++)
            {
                cameras[i].gameObject.SetActive(true);
            }
            cameras[0].rect = new Rect(0, 0.5f, 0.5f, 0.5f);
            cameras[1].rect = new Rect(0.5f, 0.5f, 0.5f, 0.5f);
            cameras[2].rect = new Rect(0, 0, 0.5f, 0.5f);
            cameras[3].rect = new Rect(0.5f, 0, 0.5f, 0.5f);
        }
    }
}

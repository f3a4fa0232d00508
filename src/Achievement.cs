/*
 * Serializable per-achievement record holding an id and how many progress steps unlock it, exposed
 * read-only.
 */
using System;
using UnityEngine;

[Serializable]
public class Achievement
{
    public int Id
    {
        get
        {
            return m_id;
        }
    }

    public int TotalProgression
    {
        get
        {
            return m_totalProgression;
        }
    }

    [SerializeField]
    private int               m_id;
    [SerializeField]
    private int               m_totalProgression = 1;
}

/*
 * Extends IconCarac with an atlas, a tutorial mode, per-platform display flags that all default to
 * false, and label ids.
 */
using System.Collections.Generic;

public class TutorialData : IconCarac
{
    public UIAtlas              atlas;
    public MenuTutorial.ETutoMode m_eTutoType;
    public bool                 bShownOnPc = false;
    public bool                 bShownOnMac = false;
    public bool                 bShownOnIPhone = false;
    public bool                 bShownOnAndroid = false;

    public List<string>         m_LabelId;
}

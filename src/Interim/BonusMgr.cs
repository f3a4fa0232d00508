// Interim: the members the race flow calls, until BonusMgr.cs comes into the build (items issue).
using System;
using System.Collections.Generic;
using Galnovo;

public class BonusMgr : Singleton<BonusMgr>
{
    private readonly Dictionary<Type, List<BonusEntity>> m_launchedBonuses = new Dictionary<Type, List<BonusEntity>>();

    public Dictionary<Type, List<BonusEntity>> LaunchedBonuses
    {
        get { return m_launchedBonuses; }
    }
}

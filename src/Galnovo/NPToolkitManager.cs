/*
 * Declares a singleton type that adds no members beyond its Singleton base.
 */
using System;
using Sony.NP;
using UnityEngine;

using Bgs;
using Bgs.Unity;
using Sony.PS4.Dialog;
using Object = UnityEngine.Object;

namespace Galnovo
{
    public class NPToolkitManager : Singleton<NPToolkitManager>
    {
        
    }
};

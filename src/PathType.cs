/*
 * Component tagging a GameObject with the path type it belongs to.
 */
using System;
using UnityEngine;

public class PathType : MonoBehaviour
{
    public E_PathType Type;
}

/*
 * Keeps the object's name in a plain field, copied from the engine on OnEnable and OnValidate, and
 * replaces equality with reference equality. Code then reads name and compares objects without
 * calling into the engine, so a destroyed object equals null only if its reference is null.
 */
using System;
using UnityEngine;

namespace Galnovo
{
/// <summary>
/// Use this class when creating scriptable objects from any thread.
/// </summary>
public class ThreadScriptableObject : ScriptableObject
{
    public static bool operator !=(ThreadScriptableObject a, ThreadScriptableObject b){ return !ReferenceEquals(a, b); }
    public static bool operator ==(ThreadScriptableObject a, ThreadScriptableObject b){ return ReferenceEquals(a, b); }

    public override bool Equals(object other)
    {
        return ReferenceEquals(this, other);
    }

    public override int GetHashCode ()
    {
        return base.GetHashCode();
    }

    public new string name
    {
        get
        {
            return m_name;
        }
    }

    protected virtual void OnEnable()
    {
        m_name = base.name;
    }

    protected virtual void OnValidate()
    {
        m_name = base.name;
    }

    [NonSerialized]
    private string m_name = "";
}
}

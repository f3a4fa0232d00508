/*
 * Base for class-style enumerations, where subclasses expose public static fields holding
 * instances that each carry a serialized integer value. GetEnums uses reflection over an enum type
 * and its base types to list those fields as name/instance pairs sorted by value. The implicit int
 * conversion lets an instance stand in for its number. Mode decides whether equal values clash
 * between related types.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Galnovo
{
  [Serializable]
  public abstract class AEnum
  {
    public class Info
    {
      public AEnum Enum { get; private set; }
      public string Name { get; private set; }
      public Info(AEnum aenum, string name)
      {
        this.Enum = aenum;
        this.Name = name;
      }
      public override string ToString()
      {
        return string.Format("[{0}:{1}({2})]", Enum.GetType().Name, Name, Enum.Value);
      }
    }

    public enum Mode
    {
      CUSTOM,
      UNIQUE
    }

    [SerializeField]
    private int m_value;

    protected abstract Mode GetMode();
    public int Value
    {
      get { return m_value; }
      protected set { m_value = value; }
    }

    static Dictionary<Type, AList<Info> > s_infos = new Dictionary<Type, AList<Info> >();

    public static implicit operator int(AEnum aenum)
    {
      // A null instance converts to 0.
      return (aenum != null) ? aenum.Value : 0;
    }
    public static IReadList<Info> GetEnums(Type enumType)
    {
      Type t = enumType;
      AList<Info> infos = null;
      if (!s_infos.TryGetValue(t, out infos))
      {
        infos = new AList<Info>();
        while (t != null)
        {
          FieldInfo []fields = t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.DeclaredOnly);
          // Keeps fields whose declared type is enumType or one of its bases, so a field typed as
          // a parent enum class is listed when querying a subclass.
          for (int i = 0; i < fields.Length; ++i)
            if (fields[i].FieldType.IsAssignableFrom(enumType))
              infos.Add(new Info(fields[i].GetValue(null) as AEnum, fields[i].Name));


          // Climbs the base chain so constants declared on parent classes are listed too.
          t = (t == typeof(object) ? null : t.BaseType);
        }
        // Ascending by Value: values 3, 1, 2 come back as 1, 2, 3.
        infos.Sort((Info a, Info b) => { return a.Enum.Value.CompareTo(b.Enum.Value); });
      }

      return infos;
    }

    public AEnum(int value)
    {
      this.m_value = value;
    }

    ~AEnum()
    {
      s_infos.Clear();
    }

    bool IsInConflictWith(AEnum other)
    {
      // A clash needs at least one UNIQUE side, equal values, and one type deriving from the
      // other; sibling types with the same value don't clash.
      if (GetMode() == Mode.UNIQUE || other.GetMode() == Mode.UNIQUE)
      if (other.Value == this.Value)
        return this.GetType().IsAssignableFrom(other.GetType())
            || other.GetType().IsAssignableFrom(this.GetType());
      return false;
    }
  }

  [Serializable]
  public abstract class AEnumKey : AEnum
  {
    public AEnumKey(int value) : base(value) {}

    protected override Mode GetMode() { return Mode.UNIQUE; }
  }
}

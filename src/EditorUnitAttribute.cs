using UnityEngine;

/// <summary>
/// Custom editor property, add a unit label to the display of the
/// field having this atribute on.
/// </summary>
public class EditorUnitAttribute : PropertyAttribute
{
    #region members
    public string Unit
    {
        get
        {
            return m_unit;
        }

        set
        {
            m_unit = value;
        }
    }
    private string m_unit = "";
    #endregion

    #region constructors

    /// <summary>
    /// The constructor overwrites the empty-string default with the argument as given, null
    /// included.
    /// </summary>
    public EditorUnitAttribute(string unit)
    {
        m_unit = unit;
    }
    #endregion
}

/*
 * Serializable record that pairs a character with a position and a scale, both starting at zero.
 */
using UnityEngine;

[System.Serializable]
public class Template
{
    public ECharacter Character = ECharacter.NONE;
    public Vector3 Position = Vector3.zero;
    public Vector3 Scale = Vector3.zero;

    public Template(ECharacter pCharacter)
    {
        Character = pCharacter;
    }
}

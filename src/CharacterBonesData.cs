/*
 * Component holding a reference to a character's head bone transform.
 */
using UnityEngine;

public class CharacterBonesData : MonoBehaviour
{
    public Transform HeadBone;
}

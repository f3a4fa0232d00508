/*
 * Describes a selectable character: its animator, weight, unlock state and renderers. It also
 * provides a sort order for character lists: by saved state, then by name.
 */
using UnityEngine;
using Galnovo;

using System.Collections.Generic;

public class CharacterCarac : DrivingCarac
{
  [SerializeField]
  private UnityEngine.Animator    characterAnimator;
  public UnityEngine.Animator CharacterAnimator { get { return characterAnimator; } }

  public EWeight              Weight;
  public UnlockableItemSate   State;

  [SerializeField]
  private Renderer            m_characterRenderer;
  public override Renderer CaracRenderer { get { return m_characterRenderer; } }

  public List<Renderer> OtherRenderers { get; private set; }

  /// <summary>
  /// Usable as a Comparison&lt;CharacterCarac&gt;. It falls back to IconCarac.CompareName only when
  /// both saved states are equal.
  /// </summary>
  public static int Compare( CharacterCarac oItem1, CharacterCarac oItem2 )
  {
    int iResult = CompareState( oItem1, oItem2 );

    if ( iResult == 0 )
    {
      iResult = IconCarac.CompareName( oItem1, oItem2 );
    }

    return iResult;
  }

  private static int CompareState( CharacterCarac oItem1, CharacterCarac oItem2 )
  {
    GameSaveManager lInstance = Singleton<GameSaveManager>.Instance;

    // Subtracting item1's state from item2's puts higher state values first. For example, item1 at
    // 2 and item2 at 0 gives 0 - 2 = -2, so item1 sorts ahead.
    return (int)IconCarac.SuppressNewState( lInstance.GetCharacterState( oItem2.Owner ) ) - (int)IconCarac.SuppressNewState( lInstance.GetCharacterState( oItem1.Owner ) );
  }

  private void Awake()
  {
    // OtherRenderers stays null until Awake runs.
    OtherRenderers  = InitOtherRenderers();
  }
}

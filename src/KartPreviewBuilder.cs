using UnityEngine;

/// <summary>
/// The 3D preview of one player's choice in the kart selection: the character on its kart, with
/// its paint and hat, rebuilt at each change.
/// </summary>
public class KartPreviewBuilder : MonoBehaviour
{
    private GameObject m_preview;

    public void Init(int playerId)
    {
        DestroyKartPreview();
    }

    public void Build(ECharacter character, ECharacter kart, string customName, string hatName)
    {
        DestroyKartPreview();
        m_preview = new GameObject("KartPreview");
        m_preview.transform.SetParent(transform, false);
        PlayerBuilder.AddModel(PlayerGameEntities.KartList, kart, m_preview.transform, false);
        PlayerBuilder.AddModel(PlayerGameEntities.CharacterList, character, m_preview.transform, true);
        PlayerBuilder.AddModel(PlayerGameEntities.KartCustomList, customName, m_preview.transform);
        PlayerBuilder.AddModel(PlayerGameEntities.HatList, hatName, m_preview.transform);
    }

    public void DestroyKartPreview()
    {
        if (m_preview != null)
        {
            DestroyImmediate(m_preview);
            m_preview = null;
        }
    }
}

// Stand-in for TextMesh Pro's TextMeshProUGUI: a UI label keeping its text and colour; nothing is drawn.
namespace TMPro
{
    public class TextMeshProUGUI : TMP_Text
    {
    }
}

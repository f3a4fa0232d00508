/*
 * Shows a popup whose three choice labels are pointed at new localization keys.
 */
using UnityEngine;

public class Popup3Choices : AbstractPopup
{
    public UILocalize[] ChoiceTexts = new UILocalize[3];

    public void Show(string textId, string choice1Message, string choice2Message, string choice3Message, GameObject target, string choice1TextId, string choice2TextId, string choice3TextId)
    {
        string[] choiceTextIds = { choice1TextId, choice2TextId, choice3TextId };
        for (int i = 0; i < ChoiceTexts.Length; i++)
        {
            if (ChoiceTexts[i] != null)
            {
                // The keys are set before Show(textId) so the popup opens with them; null label
                // slots are skipped.
                ChoiceTexts[i].key = choiceTextIds[i];
            }
        }
        Show(textId);
    }
}

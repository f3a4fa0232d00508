/*
 * Toggle that mirrors its on state into the required Animator's SelectionTabs_on bool. It listens
 * for later changes from Start and applies the current state immediately.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Animator))]
public class BetterToggle : Toggle
{
    private Animator m_animator;

    protected override void Start()
    {
        base.Start();
        m_animator = GetComponent<Animator>();

        onValueChanged.AddListener(ManageAnimation);
        ManageAnimation(isOn);
    }

    private void ManageAnimation(bool active)
    {
        m_animator.SetBool("SelectionTabs_on", active);
    }
}

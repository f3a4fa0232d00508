using UnityEngine;
using System.Xml.Serialization;

public abstract class RewardBase : MonoBehaviour
{
    public E_ConditionOperator ConditionOperator;

    /// <summary>
    /// Collects every RewardConditionBase on this GameObject and combines them with AND or OR as
    /// ConditionOperator says. GetReward runs only when the result is true. With no conditions, no
    /// reward is given.
    /// </summary>
    public void GiveReward()
    {
        RewardConditionBase[] conditions = this.gameObject.GetComponents<RewardConditionBase>();
        if (conditions.Length > 0)
        {
            
            // The first condition sets the starting value, and each later one is folded in. For
            // example, results true, false, true give false under AND and true under OR.
            bool render = conditions[0].CanGiveReward();

            if (ConditionOperator == E_ConditionOperator.AND)
            {
                for (int i = 1; i < conditions.Length; ++i)
                {
                    // The && short-circuits, so once the result is false the remaining
                    // CanGiveReward calls are skipped. The || below skips them once it is true.
                    render = render && conditions[i].CanGiveReward();
                }
            }
            else
            {
                for (int i = 1; i < conditions.Length; ++i)
                {
                    render = render || conditions[i].CanGiveReward();
                }
            }
            
            if(render)
            {
                GetReward();
            }
        }
    }

    protected abstract void GetReward();
}

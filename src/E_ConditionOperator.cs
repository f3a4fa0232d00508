public enum E_ConditionOperator
{
    AND,
    OR
}

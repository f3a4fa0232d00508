/*
 * Carries an array of Unity objects as one parameter.
 */
using UnityEngine;

namespace Galnovo;

public class SelectionBakingParam
{
    public Object[] objs;
}

using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 协程工具: spreads a list of actions over frames.
/// </summary>
public static class CoroutinesHelper
{
    /// <summary>
    /// Runs the actions in order, waiting delay seconds before each, so a long build-up of views
    /// does not block one frame.
    /// </summary>
    public static IEnumerator DelayInActionList(float delay, List<System.Action> actions)
    {
        if (actions == null)
        {
            yield break;
        }
        for (int i = 0; i < actions.Count; i++)
        {
            yield return new WaitForSeconds(delay);
            if (actions[i] != null)
            {
                actions[i]();
            }
        }
    }
}

using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Delayed actions run as coroutines of the given behaviour, so they stop with its object.
/// </summary>
public static class MonoBehaviourExtensions
{
    public static void SetTimeout(this MonoBehaviour behaviour, Action action, float seconds)
    {
        behaviour.StartCoroutine(Timeout(action, seconds));
    }

    public static void WaitNextFrame(this MonoBehaviour behaviour, Action action)
    {
        behaviour.StartCoroutine(NextFrame(action));
    }

    private static IEnumerator Timeout(Action action, float seconds)
    {
        yield return new WaitForSeconds(seconds);
        if (action != null)
        {
            action();
        }
    }

    private static IEnumerator NextFrame(Action action)
    {
        yield return null;
        if (action != null)
        {
            action();
        }
    }
}

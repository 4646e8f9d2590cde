using System;
using UnityEngine;

/// <summary>
/// Game-side console; inside the game it wins over System.Console because it sits in the global
/// namespace.
/// </summary>
public static class Console
{
    public static void Error(Exception e)
    {
        Debug.LogError(e);
    }
}

using System;
using UnityEngine;

// Game-side console; inside the game it wins over System.Console because it sits in the global
// namespace.
public static class Console
{
    public static void Error(Exception e)
    {
        Debug.LogError(e);
    }
}

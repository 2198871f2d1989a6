/*
 * Static logging helpers that mirror Debug's signatures; every body is empty, so each call, Break
 * included, does nothing.
 */
using UnityEngine;

public class EGDebug
{
    public static void LogError(string msg)
    {
    }
    public static void LogError(string msg, Object obj)
    {
    }


    public static void Log(string msg) { }
    public static void Log(string msg, Object obj) { }

    public static void LogWarning(string msg) { }
    public static void LogWarning(string msg, Object obj) { }

    public static void Break()
    {
    }
}

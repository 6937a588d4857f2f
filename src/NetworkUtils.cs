/*
 * True on any kind of network connection, false only when Unity reports none is reachable.
 */
using UnityEngine;

public static class NetworkUtils
{
    public static bool IsConnectionReachable()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }
}

// Stand-in for the Umeng analytics SDK: the calls are logged, nothing goes over the network.
using UnityEngine;

namespace Umeng
{
    public static class Analytics
    {
        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            Debug.Log("Umeng analytics started, channel " + channelId);
        }
    }

    public static class GA
    {
        public static void StartLevel(string level) { Debug.Log("Umeng level: " + level); }
    }
}

/*
 * Stand-in for Master Audio (DarkTonic's sound plug-in): prints what plays and stops; no sound.
 */
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class MasterAudio
    {
        public static void PlaySound(string sType) => Debug.Log("MasterAudio: play " + sType);
        public static void StopAllOfSound(string sType) => Debug.Log("MasterAudio: stop " + sType);
        public static void StopEverything() => Debug.Log("MasterAudio: stop everything");
    }
}

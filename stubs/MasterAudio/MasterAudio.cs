// Stand-in for Dark Tonic's Master Audio (no sound here): holds the volumes and the playlist, plays nothing.
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class MasterAudio : MonoBehaviour
    {
        public static bool Verbose;
        public static bool IsWarming;
        public static float MasterVolumeLevel = 1f;
        public static float PlaylistMasterVolume = 1f;
        public static float PlaylistVolume = 1f;
        public static string CurrentPlaylistController;
        public static string CurrentPlaylistName;

        static MasterAudio instance;

        public static MasterAudio SafeInstance => instance ? instance : null;

        void Awake()
        {
            instance = this;
        }

        public static void PlaySound(string sType, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f,
            string variationName = null, double? timeToSchedulePlay = null, bool isChaining = false, bool isSingleSubscribedPlay = false)
        {
            if (Verbose) Debug.Log("[sound] " + sType);
        }

        public static void ChangePlaylistByName(string playlistControllerName, string playlistName)
        {
            CurrentPlaylistController = playlistControllerName;
            CurrentPlaylistName = playlistName;
            if (Verbose) Debug.Log("[playlist] " + playlistControllerName + ": " + playlistName);
        }

        public static void FadeAllPlaylistsToVolume(float targetVolume, float fadeTime)
        {
            // fadeTime is ignored and the volume changes at once, whereas Master Audio fades over
            // that time.
            PlaylistVolume = targetVolume;
        }
    }

    public class DynamicSoundGroupCreator : MonoBehaviour
    {
        public bool removeGroupsOnSceneChange = true;
    }
}

/*
 * Plays the opening movie named for the current language, then asks the asset bundle loader to
 * load the lobby level.
 */
using UnityEngine;
using JALRODEX;

namespace ProjectA_v2
{
    public class PlayOpening : MonoBehaviour
    {
        void Start()
        {
            string movieName = string.Format("Opening_{0}.mp4", LangSettings.GetShortName());
            Handheld.PlayFullScreenMovie(movieName, Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit);
            AssetBundleLoader.Instance.LoadLevel("lobby");
        }
    }
}

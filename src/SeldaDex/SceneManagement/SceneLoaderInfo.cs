/*
 * Plain record describing a scene to load: its name, the LoaderBehavior to apply, and whether to
 * switch automatically.
 */
using UnityEngine;

namespace SeldaDex.SceneManagement
{
    public class SceneLoaderInfo
    {

        public SceneLoaderInfo(string name, LoaderBehavior behavior, bool autoSwitch)
        {
            sceneName = name;
            loaderBehavior = behavior;
            isAutoSwitch = autoSwitch;
        }

        public string sceneName;
        public LoaderBehavior loaderBehavior;
        public bool isAutoSwitch;

    }
}

using UnityEngine;
using UnityEngine.SceneManagement;

namespace SeldaDex.SceneManagement
{
    /// <summary>
    /// Loads scenes in the background and activates them on request: SwitchScene starts the load
    /// with activation held back, ActivateScene lets the loaded scene take over.
    /// </summary>
    public class SceneLoader
    {
        private static SceneLoader instance;

        /// <summary>
        /// The loader, created on first use.
        /// </summary>
        public static SceneLoader Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new SceneLoader();
                }
                return instance;
            }
        }

        private SceneLoaderInfo currentInfo;
        private AsyncOperation currentOperation;

        /// <summary>
        /// Starts loading the named scene in place of the current one, without activating it.
        /// </summary>
        public void SwitchScene(string name)
        {
            currentInfo = new SceneLoaderInfo(name, LoaderBehavior.Single, false);
            currentOperation = SceneManager.LoadSceneAsync(currentInfo.sceneName);
            currentOperation.allowSceneActivation = currentInfo.isAutoSwitch;
        }

        /// <summary>
        /// Activates the scene requested by the last SwitchScene.
        /// </summary>
        public void ActivateScene()
        {
            currentOperation.allowSceneActivation = true;
        }
    }
}

using UnityEngine;
using UnityEngine.SceneManagement;

namespace SeldaDex
{
    /// <summary>
    /// Looks up objects of loaded scenes.
    /// </summary>
    public static class ObjectManagement
    {
        /// <summary>
        /// The component T on the root object named objectName in the loaded scene sceneName, or
        /// null when the scene is not loaded or holds no such root.
        /// </summary>
        public static T FindComponent<T>(string objectName, string sceneName)
        {
            Scene scene = SceneManager.GetSceneByName(sceneName);
            if (scene.isLoaded)
            {
                foreach (GameObject root in scene.GetRootGameObjects())
                {
                    if (root.name == objectName)
                    {
                        return root.GetComponent<T>();
                    }
                }
            }
            return default(T);
        }
    }
}

// Plain stand-in for Unity's engine (scene loading), written for this project. Scenes are built by builders that
// the host registers by name with Engine.RegisterScene.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal string Scene;
        internal int Frames;

        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            Activate(sceneName);
        }

        /// <summary>
        /// Progress rises to 0.9 over three frames and waits there while allowSceneActivation is false.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation { Scene = sceneName };
            Engine.PendingScene = op;
            return op;
        }

        internal static void Step()
        {
            AsyncOperation op = Engine.PendingScene;
            if (op == null)
            {
                return;
            }
            op.Frames++;
            op.progress = op.Frames >= 3 ? 0.9f : op.Frames * 0.3f;
            if (op.Frames >= 3 && op.allowSceneActivation)
            {
                Engine.PendingScene = null;
                Activate(op.Scene);
                op.progress = 1;
                op.isDone = true;
            }
        }

        private static void Activate(string sceneName)
        {
            Action build;
            if (!Engine.Scenes.TryGetValue(sceneName, out build))
            {
                throw new ArgumentException("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
            }
            Engine.ClearScene();
            build();
        }
    }
}

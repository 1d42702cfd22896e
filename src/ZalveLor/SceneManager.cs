/*
 * Runs scene changes behind a screen fade and announces each stage through static events, such as
 * the SceneLoaded that ScoreManager waits for. transitionTo or doTransition runs transitioner in
 * one go: raise SceneUnload, fade to colour, load the target, unload and additively load listed
 * scenes, then fade in. The async path splits this in two. AsyncTransitionTo preloads scenes with
 * activation held and sets ScenesPrealoaded, and AsyncUnloadAndTransition later fades, unloads,
 * releases the held loads and fades in. All static methods act on instance, whose pending scene
 * lists are filled by setTarget, alsoLoad and alsoUnload and emptied by resetTransition.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ZalveLor {

    /**
     *  Class handling scene transitions.
     * Calling transitionTo("Scene name") will fade out, unload the
     * current scene, load the requested one and fade in.
     */
    public class SceneManager : MonoBehaviour {
        public delegate void SceneEventHandler(SceneEventArgs args);

        /// <summary>
        /// Each event starts with an empty handler, so raising it with no subscribers does not
        /// throw.
        /// </summary>
        public static event SceneEventHandler SceneUnload = (SceneEventArgs args) => {
        };

        public static event SceneEventHandler SceneUnloadAsync = (SceneEventArgs args) => {
        };

        public static event SceneEventHandler SceneUnloaded = (SceneEventArgs args) => {
        };

        public static event SceneEventHandler SceneUnloadedAsync = (SceneEventArgs args) => {
        };

        public static event SceneEventHandler SceneLoad = (SceneEventArgs args) => {
        };

        public static event SceneEventHandler SceneLoadAsync = (SceneEventArgs args) => {
        };

        public static event SceneEventHandler SceneLoaded = (SceneEventArgs args) => {
        };

        public static event SceneEventHandler SceneLoadedAsync = (SceneEventArgs args) => {
        };

        public bool ScenesPrealoaded { get; private set; }

        public Fader fader;
        public Level firstLevel;
        public string spawnPointName;

        public static SceneManager instance { get; private set; }
        public SceneEventArgs eventArgs { get; private set; }

        private string targetScene;
        private List<string> additionalScenes = new List<string>();
        private List<string> unloadingScenes = new List<string>();
        private Coroutine transitionCoroutine;
        private Coroutine _asyncPreloadCoroutine;
        private static Coroutine _asyncUnloadCoroutine;
        private static bool awoken = false;
        private static bool started = false;

        /// <summary>
        /// Unity reports an async scene load's progress as 0.9 and stops there while
        /// allowSceneActivation is false, so reaching this value means the scene is ready but held.
        /// </summary>
        private const float MAX_LOAD_PROGRESS = 0.9f;
        
        //ASYNC USAGE STUFF
        private AsyncOperation _loadAsyncOperation;
        /// <summary>
        /// Every held load from AsyncPreloadScenes is added here in queue order for AsyncUnloader
        /// to release.
        /// </summary>
        public List<AsyncOperation> loadingAsyncOperations = new List<AsyncOperation>();
        public List<AsyncOperation> unloadingAsyncOperations = new List<AsyncOperation>();

        /// <summary>
        /// awoken is static, so only the first SceneManager to wake sets instance; later ones
        /// return early and every static method keeps using the first.
        /// </summary>
        void Awake() {
            if (awoken) {
                return;
            }

            awoken = true;
            instance = this;
        }

        void Start() {
        }

        /// <summary>
        /// Resets pending state, starts loading firstLevel at spawnPointName through WorldManager,
        /// fades in and then raises SceneLoaded with the current eventArgs.
        /// </summary>
        IEnumerator init() {

            resetTransition();

            WorldManager.Instance.LoadLevelAsync(firstLevel, spawnPointName);

            yield return Fader.FadeToTransparent(false);
            SceneLoaded.Invoke(eventArgs);
        }


        /// <summary>
        /// True from doTransition until transitioner's final resetTransition; the async preload
        /// path never sets transitionCoroutine, so this stays false during it.
        /// </summary>
        public static bool transitioning => instance.transitionCoroutine != null;

        /// <summary>
        /// Returns null and queues nothing while a transition runs. alsoLoad appends, so scenes
        /// queued earlier are handled too, e.g. alsoLoad("A") then transitionTo("B", "C") loads B
        /// and then adds A and C.
        /// </summary>
        public static Coroutine transitionTo(string scene, params string[] additionalScenes) {
            if (instance.transitionCoroutine != null) {
                Debug.Log("A scene transition is already happening.");
                return null;
            }

            setTarget(scene);
            alsoLoad(additionalScenes);
            return doTransition();
        }
        
        /// <summary>
        /// Returns null, and changes nothing, while an async preload is still running.
        /// </summary>
        public static Coroutine AsyncTransitionTo(string targetScene, params string[] additionalScenes)
        {
            // Only the preload coroutine is checked here; setTarget and alsoLoad still ignore
            // their input while a transitionTo run is in progress.
            if (instance._asyncPreloadCoroutine != null) {
                Debug.Log($"SceneManager - AsyncTransitionTo() - Scene preloading is already happening, aborting now.");
                return null;
            }

            setTarget(targetScene);
            alsoLoad(additionalScenes);
            Debug.Log($"SceneManager - Target and additional scenes are set");
            return AsyncDoTransition();
        }

        public static void setTarget(string scene) {
            if (instance.transitionCoroutine != null) {
                Debug.Log("A scene transition is already happening.");
                return;
            }

            // A null target is allowed: transitioner and AsyncPreloadScenes then skip the
            // single-mode load and only handle the extra scenes.
            instance.targetScene = scene;
        }

        public static void alsoLoad(params string[] additionalScenes) {
            if (instance.transitionCoroutine != null) {
                Debug.Log("A scene transition is already happening.");
                return;
            }

            instance.additionalScenes.AddRange(additionalScenes);
        }

        public static void alsoUnload(params string[] unloadingScenes) {
            if (instance.transitionCoroutine != null) {
                Debug.Log("A scene transition is already happening.");
                return;
            }

            instance.unloadingScenes.AddRange(unloadingScenes);
        }

        public static Coroutine doTransition(SceneEventArgs args = null) {
            if (instance.transitionCoroutine != null) {
                Debug.Log("A scene transition is already happening.");
                return null;
            }

            // Caller-supplied args are reused, and transitioner then overwrites their scene fields
            // with the pending lists.
            instance.eventArgs = args != null ? args : new SceneEventArgs();
            var transitionEnum = transitioner();
            instance.transitionCoroutine = instance.StartCoroutine(transitionEnum);
            return instance.transitionCoroutine;
        }
        public static Coroutine AsyncDoTransition(SceneEventArgs args = null) {
            if (instance._asyncPreloadCoroutine != null) {
                Debug.Log($"SceneManager - AsyncDoTransition() - Scene preloading is already happening, aborting now.");
                return null;
            }

            instance.eventArgs = args != null ? args : new SceneEventArgs();
            
            Debug.Log($"SceneManager - AsyncDoTransition() - eventArgs is set: {instance.eventArgs}");

            instance._asyncPreloadCoroutine = instance.StartCoroutine(AsyncPreloadScenes());
            return instance._asyncPreloadCoroutine;
        }


        static IEnumerator transitioner() {
            // Handlers get copies of the lists, so changing them does not alter which scenes are
            // loaded or unloaded below.
            instance.eventArgs.toScene = instance.targetScene;
            instance.eventArgs.additionalScenes = new List<string>(instance.additionalScenes);
            instance.eventArgs.unloadingScenes = new List<string>(instance.unloadingScenes);
            // SceneUnload fires before the fade starts and SceneUnloaded after it ends, while the
            // old scene is still loaded.
            SceneUnload(instance.eventArgs);
            yield return Fader.FadeToColor(false);

            SceneUnloaded(instance.eventArgs);

            if (instance.targetScene != null) {
                // A single-mode load replaces every loaded scene; the listed unloads and additive
                // loads are issued after it in the same frame.
                UnityEngine.SceneManagement.SceneManager.LoadScene(instance.targetScene);
            }

            foreach (string scene in instance.unloadingScenes) {
                // An exception from one unload is logged and the loop moves on to the next scene.
                try {
                    UnityEngine.SceneManagement.SceneManager.UnloadScene(scene);
                }
                catch (System.Exception) {
                    Debug.Log($"Error while trying to unload scene {scene}");
                }
            }

            foreach (string scene in instance.additionalScenes) {
                UnityEngine.SceneManagement.SceneManager.LoadScene(scene, LoadSceneMode.Additive);
            }

            // Just to be sure the levels are loaded before proceeding
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            // SceneLoad fires after the four frame waits with the screen still covered, and
            // SceneLoaded only once the screen is transparent again.
            SceneLoad(instance.eventArgs);

            yield return Fader.FadeToTransparent(0f, false);
            SceneLoaded(instance.eventArgs);


            // Clearing transitionCoroutine here is what lets the next transitionTo or doTransition
            // start.
            instance.resetTransition();
        }


        void resetTransition() {
            transitionCoroutine = null;
            targetScene = null;
            additionalScenes = new List<string>();
            unloadingScenes = new List<string>();
        }

        /// <summary>
        /// Scenes are queued one after another; the first waits at 0.9 and blocks the rest, and
        /// none activates until AsyncUnloader releases them.
        /// </summary>
        static IEnumerator AsyncPreloadScenes() {
            if (SceneLoadAsync != null)
            {
                // SceneLoadAsync is raised before toScene and the scene lists are copied into
                // eventArgs, so its handlers see those fields as they were.
                SceneLoadAsync(instance.eventArgs);
            }
            
            instance.eventArgs.toScene = instance.targetScene;
            instance.eventArgs.additionalScenes = new List<string>(instance.additionalScenes);
            instance.eventArgs.unloadingScenes = new List<string>(instance.unloadingScenes);


            if (instance.targetScene != null) {
                AsyncOperation targetSceneOperation = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(instance.targetScene);
                // With activation held, the target scene does not replace the current ones until
                // AsyncUnloader sets allowSceneActivation back to true.
                targetSceneOperation.allowSceneActivation = false;
                instance.loadingAsyncOperations.Add(targetSceneOperation);
                while ( targetSceneOperation.progress < MAX_LOAD_PROGRESS ) {
                    Debug.Log($"SceneManager - AsyncPreloadScenes() - Target Scene Load progress: {targetSceneOperation.progress}");
                    yield return null;
                }
            }
            
            foreach (string scene in instance.additionalScenes) {
                //STARTING ASYNC PRELOADS OF ADDITIONAL SCENES
                AsyncOperation asyncPreloadOperation = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(scene, LoadSceneMode.Additive);
                asyncPreloadOperation.allowSceneActivation = false;
                // For example, with no target and extras A and B, Find returns A for A, so A is
                // waited to 0.9; for B, Find still returns the unfinished A, so B is not waited
                // for. With a target T held at 0.9, no extra is waited for at all.
                instance.loadingAsyncOperations.Add(asyncPreloadOperation);
                // A held load blocks those queued after it, so only a scene that no held load
                // precedes is waited for; the others load once AsyncUnloader releases them.
                while ( asyncPreloadOperation.progress < MAX_LOAD_PROGRESS && instance.loadingAsyncOperations.Find(op => !op.isDone) == asyncPreloadOperation )
                {
                    Debug.Log($"SceneManager - AsyncPreloadScenes() - Additional scene Load progress: {asyncPreloadOperation.progress}");

                    yield return (null);
                    
                }
            }
            Debug.Log($"SceneManager - AsyncPreloadScenes() - Additional scenes preloaded correctly ({instance.additionalScenes.Count})");
            if (SceneLoadedAsync != null)
            {
                
                SceneLoadedAsync(instance.eventArgs);
            }
            Debug.Log($"SceneManager - AsyncPreloadScenes() - Target scene preloaded correctly");
            // AsyncUnloadAndTransition checks this flag before it will start AsyncUnloader.
            instance.ScenesPrealoaded = true;
            instance._asyncPreloadCoroutine = null;
            // resetTransition clears the pending targets but leaves loadingAsyncOperations for
            // AsyncUnloader to release.
            instance.resetTransition();
        }

        /// <summary>
        /// Returns true only when it starts AsyncUnloader: preloading must have finished and no
        /// unloader may be running; the unloader handle is static.
        /// </summary>
        public static bool AsyncUnloadAndTransition() {
            if (instance.ScenesPrealoaded == false) {
                Debug.Log($"SceneManager - AsyncUnloadAndTransition() - ScenesPreloaded is false, aborting");
                return false;
            }
            
            if (_asyncUnloadCoroutine == null) {
                _asyncUnloadCoroutine = instance.StartCoroutine(AsyncUnloader());
                return true;
            }
            Debug.Log($"SceneManager - AsyncUnloadAndTransition() - _asyncUnloadCoroutine is not null, aborting");
          
            return false;
        }
        
        private static IEnumerator AsyncUnloader() {
            
            //------ START FADING
            yield return Fader.FadeToColor(false);

            // Unloads run one at a time, each awaited before the next starts, while the screen is
            // fully coloured.
            foreach (string scene in instance.unloadingScenes) {
 
                AsyncOperation asyncUnloader = UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(scene);
                instance.unloadingAsyncOperations.Add(asyncUnloader);
                yield return (asyncUnloader);
  
            }

            if (SceneUnloadedAsync != null)
            {
                SceneUnloadedAsync(instance.eventArgs);
            }
            
            Debug.Log($"SceneManager - AsyncUnloadAndTransition - Scenes unloaded, gonna transition");
            
            // Releasing every held load lets the queued scenes activate in order, so the target,
            // queued first, activates before the additional scenes.
            foreach (AsyncOperation op in instance.loadingAsyncOperations) {
                op.allowSceneActivation = true;
            }
            
            yield return Fader.FadeToTransparent(false);

            // The handle is cleared before SceneLoaded, so a handler that calls
            // AsyncUnloadAndTransition is not refused for a running unloader.
            _asyncUnloadCoroutine = null;
            if (SceneLoaded != null) {
                SceneLoaded(instance.eventArgs);
            }
            
        }
    }
}

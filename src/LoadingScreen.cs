/*
 * Full-screen loading overlay reached through a static instance. Show displays it with a message
 * and runs the given callback once on a later LateUpdate. LoadCaveSceneAndGenerateLevel starts
 * cave generation on a worker thread. While generation runs, Update draws a text progress bar for
 * each generation layer; when the thread sets loadComplete, Update starts a coroutine that
 * switches to the cave game state and resets the static flags for the next load.
 */
using BelowTheStone;
using BelowTheStone.LevelSystem.LevelGen;
using BelowTheStone.LevelSystem;
using System.Collections;
using System.Text;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class LoadingScreen : MonoBehaviour
{
    enum LoadObjective
    {
        None = 0,
        LoadCave = 1,
    }

    /// <summary>
    /// Set to true by Show and LoadCaveSceneAndGenerateLevel, and to false when this component is
    /// disabled.
    /// </summary>
    public static bool LoadingScreenShown { get; private set; }

    //singleton
    private static LoadingScreen instance;

    [SerializeField] private RectTransform background;
    [SerializeField] private TextMeshProUGUI labelLoading;
    [SerializeField] private TextMeshProUGUI labelProgress;
    [SerializeField] private TextMeshProUGUI labelTip;
    [SerializeField] private LevelGenDebugData levelGenDebugData;

    private UnityAction OnLoadingShown;
    private static Thread loadingThread;
    /// <summary>
    /// Written by the worker thread when generation returns, and read by Update on the main thread.
    /// </summary>
    private static bool loadComplete;
    private static LoadObjective load = LoadObjective.None;

    public static LoadingScreen current => instance;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
    }

    void Update()
    {
        //Update Loading progress
        if (load == LoadObjective.LoadCave && !loadComplete && LevelManager.currentLevelGenerator != null)
        {
            StringBuilder sb = new StringBuilder();

            foreach (GenerationLayer layer in LevelManager.currentLevelGenerator.GenerationLayers)
            {
                // Each bar has twenty cells: progress 0.37 gives floor(7.4) = 7 filled and 13
                // empty. Any negative progress floors to -1 or less, and that layer is skipped.
                int barFillCount = Mathf.FloorToInt(layer.Progress * 20);

                if (barFillCount < -0.5f)
                    continue;

                sb.Append(layer.GenerationName);
                sb.Append('\n');
                sb.Append('[');

                for (int i = 0; i < 20; i++)
                {
                    if (i < barFillCount)
                        sb.Append('█');
                    else
                        sb.Append('_');
                }
                sb.Append("]");
                sb.Append("\n\n");
            }

            labelProgress.text = sb.ToString();
        }

        //try to load next scene
        if (loadComplete && loadingThread != null)
        {
            labelLoading.text = "Strike the earth!";
            // Cleared so the coroutine starts only once per load.
            loadingThread = null;
            StartCoroutine(LoadNextScene());
        }
    }

    private IEnumerator LoadNextScene()
    {
        // Waits one frame after the label change before switching state.
        yield return null;

        // Resets the static load state to None so the next load starts fresh, then restores normal
        // time scale before the cave state loads.
        loadComplete = false;
        load = LoadObjective.None;

        Time.timeScale = 1f;
        BelowTheStoneMainLogic.LoadGameState(GameState.Type.cave);
    }

    private void LateUpdate()
    {
        if (instance.OnLoadingShown != null)
        {
            // The field is cleared before the call, so a callback that calls Show again keeps its
            // new callback.
            UnityAction callback = instance.OnLoadingShown;
            instance.OnLoadingShown = null;
            callback();
        }
    }

    private void OnDisable()
    {
        SetShown(false);
    }

    public void LoadCaveSceneAndGenerateLevel(CaveLayer caveLayerToGenerate)
    {
        SetShown(true);

        labelLoading.text = "Generating Cave...";
        load = LoadObjective.LoadCave;

        if (load == LoadObjective.LoadCave)
        {
            loadComplete = false;

            // Loaded on the main thread before the worker starts; the thread passes it, the cave
            // layer and the serialized chunk size to level generation.
            var lgdd = AssetUtil.LoadAssetFromAddressables<LevelGenDebugData>("LevelGenDebugData");

            //start loading thread
            loadingThread = new Thread(() =>
            {
                LevelManager.CreateAndGenerateFreshLevel(caveLayerToGenerate, levelGenDebugData.EditorLevelSizeInChunks, lgdd);

                loadComplete = true;
            });

            loadingThread.Start();
        }
    }

    public static void Show(string loadingText, UnityAction onShow)
    {
        SetShown(true);

        // Null or empty text falls back to "Loading...".
        if (string.IsNullOrEmpty(loadingText))
            instance.labelLoading.text = "Loading...";
        else
            instance.labelLoading.text = loadingText;

        instance.gameObject.SetActive(true);
        instance.background.gameObject.SetActive(true);
        // Replaces any pending callback that has not run yet.
        instance.OnLoadingShown = onShow;
    }

    private static void SetShown(bool shown)
    {
        LoadingScreenShown = shown;
    }
}

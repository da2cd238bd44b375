/*
 * Draws a developer overlay, toggled with F3, that shows build, time, FPS and player physics
 * stats, a rolling message console, a level preview texture, and cheat buttons in debug builds.
 * The first instance becomes a static singleton that survives scene loads. Later copies destroy
 * themselves. The shared console queue and string are static, so LogMessage can be called from
 * anywhere once Awake has run. After each scene load the player is looked up again, and OnGUI
 * redraws every element each pass, starting at the top of the screen.
 */
using BelowTheStone;
using BelowTheStone.Databases;
using BelowTheStone.LevelSystem;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.SceneManagement;

#pragma warning disable IDE1006

/// <summary>
/// Only the first instance keeps running; any later copy is destroyed in Awake before it subscribes
/// or builds styles.
/// </summary>
public class DebugScreen : MonoBehaviour
{
    public Transform playerTransform;
    public float lineSpace = 32f;

    /// <summary>
    /// Toggled by F3 in Update; OnGUI draws nothing while this is false.
    /// </summary>
    bool display;
    GUISkin debugSkin;
    GUIStyle debugStyle;
    GUIStyle consoleStyle;
    Texture2D consoleBackground;

    /// <summary>
    /// Running y position for the next row; reset to 10 at the start of every OnGUI pass and
    /// advanced by DebugLine and DropLine.
    /// </summary>
    float debugCurrentLine;
    static DebugScreen current;
    string spawn_item_box = "test_item 1";
    string demo_time = "30";
    static Queue<string> consoleMessages;
    static StringBuilder consoleString;

    static LevelGenDebugData levelGenDebugData;

    public static bool Visible { get => current.display; }

    float fps;
    Texture2D printedMap;
    Rigidbody2D playerRB;
    PlayerObject player;

    /// <summary>
    /// Subscribing to sceneLoaded only in the surviving instance means the player lookup happens
    /// once per load, not once per copy.
    /// </summary>
    void Awake()
    {
        if (current == null)
        {
            SceneManager.sceneLoaded += NewSceneLoaded;

            current = this;
            DontDestroyOnLoad(gameObject);

            // Load debug gen settings
            levelGenDebugData = Addressables.LoadAssetAsync<LevelGenDebugData>("LevelGenDebugData").WaitForCompletion();

            // Prepare Console
            consoleString = new StringBuilder(800);
            consoleMessages = new Queue<string>();

            //Load the Debug UI styles
            consoleBackground = new Texture2D(1, 1, TextureFormat.ARGB32, false);
            // A single semi-transparent grey pixel is stretched as the background for both the
            // stat rows and the console.
            consoleBackground.SetPixel(0, 0, new Color(0.2f, 0.2f, 0.2f, 0.75f));
            consoleBackground.Apply();
            debugSkin = Resources.Load<GUISkin>("Debug Skin");
            debugStyle = new(GUIStyle.none);
            debugStyle.fontSize = 20;
            debugStyle.normal.textColor = Color.white;
            debugStyle.normal.background = consoleBackground;
            debugStyle.alignment = TextAnchor.MiddleLeft;

            consoleStyle = new()
            {
                fontSize = 18,
                normal = new GUIStyleState()
                {
                    textColor = Color.white,
                    background = consoleBackground
                }
            };
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void NewSceneLoaded(Scene arg0, LoadSceneMode arg1)
    {
        // Unity's bool check treats a destroyed Transform as false, so after a scene change
        // unloads the old player the lookup runs again.
        if (!playerTransform)
        {
            PlayerObject playerObject = FindObjectOfType<PlayerObject>();
            if (playerObject)
            {
                player = playerObject;
                playerTransform = playerObject.transform;
                playerRB = playerTransform.GetComponent<Rigidbody2D>();
            }
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.F3))
        {
            display = !display;
        }

        // FPS is sampled from one frame's unscaled delta every 30th frame, so 0.016 s gives 62.5
        // and the value holds between samples.
        if (Time.frameCount % 30 == 0)
        {
            fps = 1.0f / Time.unscaledDeltaTime;
        }
    }

    void OnGUI()
    {
        if (display)
        {
            // The current skin is saved and restored so the debug skin does not leak into other
            // OnGUI code drawn later in the frame.
            GUISkin normalSkin = GUI.skin;
            GUI.skin = debugSkin;

            debugCurrentLine = 10f;
            DrawDebugScreen();

            // The console is drawn at the top right, 450 wide and half the screen tall,
            // independent of debugCurrentLine.
            GUI.Label(new(Screen.width - 450, 10f, 450, Screen.height / 2), consoleString.ToString(), consoleStyle);

            if (printedMap != null)
            {
                GUI.DrawTexture(new(Screen.width - 512, Screen.height - 512, 512, 512), printedMap);
            }

            GUI.skin = normalSkin;
        }
    }

    /// <summary>
    /// Keeps at most 21 messages: dequeue happens only when the count is already above 20, then one
    /// is added. The whole string is rebuilt on each call so OnGUI only reads it.
    /// </summary>
    public static void LogMessage(string message)
    {
        if (consoleMessages.Count > 20)
        {
            consoleMessages.Dequeue();
        }
        consoleMessages.Enqueue(message);

        consoleString.Length = 0;
        foreach (var line in consoleMessages)
        {
            consoleString.AppendLine(line);
        }
    }

    void DrawDebugScreen()
    {
        // Game Version
        DebugLine("Below The Stone (" + Application.version + ")");
        DropLine();

        DebugLine($"Unix Time: {DateTimeOffset.UtcNow.ToUnixTimeSeconds()}");
        DebugLine($"FPS: {fps}");

        if (Game.IsInGame && ChunkManager.current)
        {
            Vector2 pos = playerTransform.position;

            DebugLine($"Chunks Loaded: {ChunkManager.LoadedChunks.Count}");
            DebugLine($"Chunks in queue: {ChunkManager.TotalChunksInQueue}");

            DebugLine($"Position: {pos.x},{pos.y}");
            DebugLine($"Velocity: {playerRB.velocity.x},{playerRB.velocity.y}");
            DebugLine($"Speed: {playerRB.velocity.magnitude}");
            DebugLine($"Chunk Coordinate: {ChunkPosition.DetermineFromWorldPosition(pos)}");

            // Button rows are placed relative to the last stat row: cave at +24, biome at +84.
            if (GUI.Button(new Rect(10, debugCurrentLine + 24f, 200, 48), "Generate Cave Preview"))
            {
                printedMap = LevelPrinter.PrintCaveStructure(LevelManager.CurrentLevel);
                LogMessage("Generated Cave Preview");
            }

            if (GUI.Button(new Rect(10, debugCurrentLine + 84f, 200, 48), "Generate Biome Preview"))
            {
                printedMap = LevelPrinter.PrintBiomeStructure(LevelManager.CurrentLevel);
                LogMessage("Generated Biome Preview");
            }

            // Shifting by 60 puts the ore button, drawn at +84 again, one row below the biome
            // button at an effective +144.
            debugCurrentLine += 60f;

            if (GUI.Button(new Rect(10, debugCurrentLine + 84f, 200, 48), "Generate Ore Preview"))
            {
                printedMap = LevelPrinter.PrintOreStructure(LevelManager.CurrentLevel);
                LogMessage("Generated Ore Preview");
            }
        }

        if (Debug.isDebugBuild)
        {
            // MinMaxRect gives a rect from x 10 and the given top down to the screen bottom.
            // Setting width afterwards moves its right edge to 310.
            Rect debugZone = Rect.MinMaxRect(10, debugCurrentLine + 144f, 0, Screen.height);
            debugZone.width = 300;

            GUILayout.BeginArea(debugZone);

            GUILayout.BeginHorizontal();
            spawn_item_box = GUILayout.TextField(spawn_item_box, GUILayout.Height(32));
            if (GUILayout.Button("Give Item", GUILayout.Width(100), GUILayout.Height(32)))
            {
                // Splits on spaces: "test_item 1" gives name "test_item" and amount 1. Text with
                // no space makes Substring throw, and a non-numeric amount makes int.Parse throw.
                string item_name = spawn_item_box.Substring(0, spawn_item_box.IndexOf(' '));
                int amount = int.Parse(spawn_item_box.Substring(spawn_item_box.LastIndexOf(' ') + 1));
                LogMessage($"Added {amount} {item_name} to inventory");
                player.PlayerInventory.MainInventory.AddNewItem(
                    ItemDB.GetItem(item_name),
                    amount
                );
            }
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            demo_time = GUILayout.TextField(demo_time, GUILayout.Height(32));
            if (GUILayout.Button("Set Demo Time", GUILayout.Width(200), GUILayout.Height(32)))
            {
                // int.Parse throws on non-numeric text; the log message reports the value as
                // minutes.
                BelowTheStoneMainLogic.demoSessionDuraion = int.Parse(demo_time);
                LogMessage($"Set demo timer to {BelowTheStoneMainLogic.demoSessionDuraion} minutes");
            }
            GUILayout.EndHorizontal();

            if (GUILayout.Button("Add 100 Coins"))
            {
                GameUtil.AddBankGold(100);
            }

            if (LevelManager.Instance)
            {
                levelGenDebugData.SingleBiome = GUILayout.Toggle(levelGenDebugData.SingleBiome, "Debug Single Biome", debugSkin.toggle, GUILayout.Height(32));
            }

            if (GUILayout.Button("Go to Cave"))
            {
                Game.GenerateAndGoToCave(Resources.Load<LevelGenerationData>("Main Level Gen Data").mainLayers[0]);
            }

            if (GUILayout.Button("Go to Kingdom"))
            {
                BelowTheStoneMainLogic.LoadGameState(GameState.Type.kingdom);
            }

            if (GUILayout.Button("Reset current scene"))
            {
                BelowTheStoneMainLogic.RestartState();
            }

            // The tutorial is marked finished and the profile is saved before the kingdom loads,
            // so the change is stored before the state switch.
            if (GameState.current.type == GameState.Type.tutorial && GUILayout.Button("Skip Tutorial"))
            {
                Game.SessionData.SetTutorialFinished();
                ProfileManager.SaveActiveProfile();

                BelowTheStoneMainLogic.LoadGameState(GameState.Type.kingdom);
            }

            GUILayout.EndArea();
        }
    }

    /// <summary>
    /// Draws one fixed-width row at the current y, then moves down by lineSpace.
    /// </summary>
    void DebugLine(string text)
    {
        GUI.Box(new Rect(10f, debugCurrentLine, 600f, lineSpace), text, debugStyle);
        debugCurrentLine += lineSpace;
    }

    /// <summary>
    /// Leaves a blank row of height lineSpace.
    /// </summary>
    void DropLine()
    {
        debugCurrentLine += lineSpace;
    }
}

// The editor-made assets that the game's start loads by name, in their plainest form (no sounds, no art, no items).
using BelowTheStone;
using BelowTheStone.LevelSystem;
using UnityEngine;
using UnityEngine.Audio;

namespace BelowTheStone.Host
{
    public static class Content
    {
        public static void Register()
        {
            EngineHost.RegisterAsset("Mixer", ScriptableObject.CreateInstance<AudioMixer>());
            EngineHost.RegisterAsset("SessionData", ScriptableObject.CreateInstance<SessionData>());
            EngineHost.RegisterAsset("LevelGenDebugData", ScriptableObject.CreateInstance<LevelGenDebugData>());
            EngineHost.RegisterAsset("Debug Skin", ScriptableObject.CreateInstance<GUISkin>());
        }
    }
}

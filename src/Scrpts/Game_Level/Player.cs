using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace Scrpts.Game_Level
{
    [Serializable]
    public class PlayerData
    {
        public int LastLevel;
        public List<int> UnlockedLevels = new();
        public List<int> CompletedLevels = new();
    }

    /// <summary>
    /// The player's progress: one persistent instance, read at start and saved when the game quits.
    /// </summary>
    public class Player : MonoBehaviour
    {
        public static Player Instance;

        public PlayerData Data;

        private void Awake()
        {
            if (Instance != null)
            {
                Destroy(gameObject);
                return;
            }

            Instance = this;
            DontDestroyOnLoad(gameObject);

            // A new player starts at level 0, which is unlocked.
            string path = GetPath();
            Data = File.Exists(path) ? JsonConvert.DeserializeObject<PlayerData>(File.ReadAllText(path)) : new PlayerData { UnlockedLevels = { 0 } };
        }

        private void OnApplicationQuit()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(GetPath(), JsonConvert.SerializeObject(Data));
        }

        private void OnDestroy()
        {
            if (Instance == this)
                Instance = null;
        }

        private static string GetPath() => Path.Combine(Application.persistentDataPath, "player.json");
    }
}

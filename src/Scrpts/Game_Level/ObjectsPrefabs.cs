using System;
using Scrpts.UI;
using UnityEngine;

namespace Scrpts.Game_Level
{
    /// <summary>
    /// The prefabs that a level's saved pieces are rebuilt from, found by colour or type.
    /// </summary>
    [Serializable]
    public class ObjectsPrefabs
    {
        public LaserPrefab[] LaserPrefabs;
        public MirrorPrefab[] MirrorPrefabs;
        public StarPrefab[] StarPrefab;
    }

    [Serializable]
    public class LaserPrefab
    {
        public Color LaserColor;
        public GameObject Prefab;
    }

    [Serializable]
    public class MirrorPrefab
    {
        public MirrorType MirrorType;
        public GameObject Prefab;
    }

    [Serializable]
    public class StarPrefab
    {
        public StarType Type;
        public GameObject Prefab;
    }
}

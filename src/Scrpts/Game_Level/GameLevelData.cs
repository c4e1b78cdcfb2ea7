using System;
using System.Collections.Generic;
using Scrpts.UI;
using UnityEngine;

namespace Scrpts.Game_Level
{
    public enum ObjectType
    {
        None,
        Laser,
        Mirror,
        Star
    }

    public enum TrophyType
    {
        Gold,
        Silver,
        Bronze
    }

    /// <summary>
    /// One level as it is saved: the pieces of its grid, backpack and shop, and its points.
    /// </summary>
    [Serializable]
    public class GameLevelData
    {
        public GameGridData gridData;
        public GameInventoryData inventoryData;
        public GameShopData shopData;
        public GameLevelProperties properties;
    }

    [Serializable]
    public class GameGridData
    {
        public RowData[] Rows;
    }

    [Serializable]
    public class GameInventoryData
    {
        public RowData[] Rows;
    }

    [Serializable]
    public class GameShopData
    {
        public RowData[] Rows;
    }

    [Serializable]
    public class RowData
    {
        public CellData[] Cells;
    }

    /// <summary>
    /// ObjectType tells which of the three records holds the cell's piece.
    /// </summary>
    [Serializable]
    public class CellData
    {
        public ObjectType ObjectType;
        public LaserData LaserObject;
        public MirrorData MirrorObject;
        public StarData StarObject;
        public bool Editable;
    }

    [Serializable]
    public class ObjectData
    {
        public Vector2Int Position;
        public Vector3 WorldPosition;
        public Vector3 Rotation;
        public int PointsReward;
        public List<double> LastRotations;
        public int PointsPriceValue;
    }

    [Serializable]
    public class LaserData : ObjectData
    {
        public Color LaserColor;
    }

    [Serializable]
    public class MirrorData : ObjectData
    {
        public MirrorType MirrorType;
    }

    [Serializable]
    public class StarData : ObjectData
    {
        public StarType Type;
    }

    [Serializable]
    public struct GameLevelProperties
    {
        public int pointsBalance;
        public int pointsRequiredToGoldenTrophy;
        public int pointsRequiredToSilverTrophy;
        public int pointsRequiredToBronzeTrophy;
    }
}

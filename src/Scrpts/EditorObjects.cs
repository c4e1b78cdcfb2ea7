/*
 * Places the configured prefabs into the grid's panels once the grid has been built. Start waits
 * until the grid container has at least GridSize.y children. It then gathers every descendant
 * transform depth-first and keeps those that carry a PanelUIExtension. Finally it instantiates
 * prefab i into panel i, marking each spawned piece as an EditorSpawner that is not editable.
 */
using Scrpts.UI.Drag___Drop_System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Scrpts
{
    [System.Serializable]
    public class SpawnObject
    {
        public GameObject Prefab;
    }
    public class EditorObjects : MonoBehaviour
    {
        [SerializeField] private SpawnObject[] ObjectsToSpawn;

        private GameGridControler gridControler;

        private void Awake()
        {
            gridControler = GetComponent<GameGridControler>();
        }

        private IEnumerator Start()
        {
            // Awake must have run first so gridControler is set; the wait polls every frame until
            // the container holds GridSize.y children.
            yield return new WaitUntil(() => gridControler.GridContainer.childCount >= gridControler.GridSize.y);

            List<Transform> children = GetChildObjects(gridControler.GridContainer.transform);
            PanelUIExtension[] panels = GetAllPanels(children);

            for (int i = 0; i < ObjectsToSpawn.Length; i++)
            {
                // A prefab spawns only when there are at least as many panels as prefabs and i is
                // below the grid's cell count; for example, a 3x2 grid allows indexes 0 to 5.
                if ((panels.Length >= ObjectsToSpawn.Length) && (i < (gridControler.GridSize.x * gridControler.GridSize.y)))
                {
                    ObjectUIExtension spawnedObject = Instantiate(ObjectsToSpawn[i].Prefab, panels[i].transform).GetComponent<ObjectUIExtension>();

                    spawnedObject.type = Type.EditorSpawner;
                    spawnedObject.EditableObject = false;
                }
            }
        }

        private PanelUIExtension[] GetAllPanels(List<Transform> children)
        {
            List<PanelUIExtension> list = new List<PanelUIExtension>();

            foreach (Transform child in children)
            {
                if (child.TryGetComponent(out PanelUIExtension extension))
                {
                    list.Add(extension);
                }
            }

            return list.ToArray();
        }

        private List<Transform> GetChildObjects(Transform root)
        {
            List<Transform> childList = new();

            for (int i = 0; i < root.childCount; i++)
            {
                childList.Add(root.GetChild(i));
                // Pre-order: each child is listed before its own descendants, so panel indexes
                // follow the hierarchy order.
                childList.AddRange(GetChildObjects(root.GetChild(i)));
            }
            return childList;
        }
    }
}

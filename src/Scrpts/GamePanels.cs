/*
 * Shows one panel pair at a time. Awake appends the direct children of SystemPanelRoot and
 * RendererPanelRoot to two lists, and a null root is only logged. ChangePanel then steps a shared
 * index through the lists and activates only the pair at that index, with Start showing pair 0.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Scrpts
{
    public class GamePanels : MonoBehaviour
    {
        [Space(10)][SerializeField] private GameObject SystemPanelRoot;
        [SerializeField] private List<GameObject> SystemPanels = new();

        [SerializeField] private GameObject RendererPanelRoot;
        [SerializeField] private List<GameObject> RendererPanels = new();

        [Space(20)][SerializeField] private int index;

        private void Awake()
        {
            if (SystemPanelRoot == null)
            {
                Debug.LogException(new Exception($"System Panel Root is NUll ({gameObject.name})"));
            }
            else
            {
                for (int i = 0; i < SystemPanelRoot.transform.childCount; i++)
                {
                    // Children are appended, so any entries set in the inspector stay ahead of
                    // them and shift the indexes.
                    SystemPanels.Add(SystemPanelRoot.transform.GetChild(i).gameObject);
                }
            }

            if (RendererPanelRoot == null)
            {
                Debug.LogException(new Exception($"Renderer Panel Root is NUll ({gameObject.name})"));
            }
            else
            {
                for (int i = 0; i < RendererPanelRoot.transform.childCount; i++)
                {
                    RendererPanels.Add(RendererPanelRoot.transform.GetChild(i).gameObject);
                }
            }

            index = 0;
        }

        private void Start()
        {
            ChangePanel(0);
        }

        public void ChangePanel(int direction)
        {
            int length = SystemPanels.Count;

            // Wraps by reset: with 3 panels, from 2, +1 gives 0 and from 0, -1 gives 2; from 1, +2
            // also gives 0.
            if (index + direction >= length)
            {
                index = 0;
            }
            else if (index + direction < 0)
            {
                index = length - 1;
            }
            else
            {
                index += direction;
            }

            // The loop runs over the system count and indexes the renderer list with the same i,
            // so the renderer list needs at least as many entries.
            for (int i = 0; i < length; i++)
            {
                RendererPanels[i].SetActive(i == index);
                SystemPanels[i].SetActive(i == index);
            }
        }
    }
}

/*
 * Announces itself with its index after a frame so the LevelButtonRenderer with that index can
 * bind to it, and passes a chosen index on to GameLevel.UpdateLevel.
 */
using System.Collections;
using Scrpts.Game_Level;
using UnityEngine;

namespace Scrpts.UI
{
    public class LevelButtonSystem : MonoBehaviour
    {
        public delegate void InitRenderer(int index, LevelButtonSystem system);
        public static InitRenderer OnInitRenderer;

        public void Init(int index)
        {
            StartCoroutine(InitSystem(index));
        }

        private IEnumerator InitSystem(int index)
        {
            // Waiting for the frame's end gives renderers time to Init their index.
            yield return new WaitForEndOfFrame();
            
            OnInitRenderer?.Invoke(index, this);
        }

        public void ShowIndex(int index)
        {
            Debug.Log($"System said: indexID: {index}, index: {index + 1}");

            GameLevel.UpdateLevel.Invoke(index);
        }
    }
}

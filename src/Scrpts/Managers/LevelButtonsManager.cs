using Scrpts.UI;
using UnityEngine;

namespace Scrpts.Managers
{
    /// <summary>
    /// Spawns the level buttons, numbered from the first level, and initialises each with its level
    /// index before GameLevel's Start selects the last level.
    /// </summary>
    public class LevelButtonsManager : MonoBehaviour
    {
        [SerializeField] private GameObject ButtonPrefab;
        [SerializeField] private Transform ButtonsContainer;
        [SerializeField] private int LevelsCount;

        private void Awake()
        {
            for (int i = 0; i < LevelsCount; i++)
            {
                GameObject button = Instantiate(ButtonPrefab, ButtonsContainer);

                button.GetComponent<LevelButtonRenderer>().Init(i);
                button.GetComponent<LevelButtonSystem>().Init(i);
            }
        }
    }
}

/*
 * Colours a level button's number by its state and turns a click into a level change. ShowIndex
 * raises the static SelectButton that every button listens to. Only the button whose index
 * matches, with its level unlocked when the active scene is build index 1, hands the index to its
 * paired LevelButtonSystem and raises OnSelectButton, which recolours every button. The pairing
 * comes from LevelButtonSystem.OnInitRenderer, matched by index.
 */
using System;
using Scrpts.Game_Level;
using Scrpts.Managers;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Scrpts.UI
{
    public class LevelButtonRenderer : MonoBehaviour
    { 
        public static event Action<int> OnSelectButton;
        public static Action<int>       SelectButton;
        //----------------------------------------------------------------------|

        [HideInInspector] private readonly Color currentTextColor   = Color.white;
        [HideInInspector] private readonly Color completedTextColor = Color.green;
        [HideInInspector] private readonly Color availableTextColor = Color.yellow;
        [HideInInspector] private readonly Color lockedTextColor    = Color.red;

        //----------------------------------------------------------------------|

        [SerializeField]  private LevelButtonSystem system;
        [SerializeField]  private TMP_Text          buttonLevelTitleText;
        [Header("Debug (Readonly)")]
        [SerializeField]  private int               indexID;

        /// <summary>
        /// Recolours every button, treating the player's last level as the current one.
        /// </summary>
        public static void OnSelectButton_Invoke() => OnSelectButton?.Invoke(Player.Instance.Data.LastLevel);
        
        private void Awake()
        {
            buttonLevelTitleText.color   = lockedTextColor;
            OnSelectButton               += UpdateButton;
            SelectButton                 += Select;
            LevelButtonSystem.OnInitRenderer += RegisterSystem;
        }

        private void OnDestroy()
        {
            LevelButtonSystem.OnInitRenderer -= RegisterSystem;
            SelectButton                 -= Select;
            OnSelectButton               -= UpdateButton;
        }

        /// <summary>
        /// Binds only if Init has already set indexID, so Init must run before the system's
        /// end-of-frame broadcast.
        /// </summary>
        private void RegisterSystem(int index, LevelButtonSystem newSystem)
        {
            if (indexID == index)
                system = newSystem;
        }

        public void Init(int index)
        {
            this.indexID = index;

            var currentLevel = index + 1;
            // Shows a one-based number: index 0 reads "1", index 998 reads "999", and index 999
            // and above read "000".
            var formatLevel  = currentLevel < 1000 ? currentLevel.ToString() : "000";

            buttonLevelTitleText.text = formatLevel;
        }

        public void ShowIndex()
        {
            // Goes through the static delegate so the matching button does the work; Awake's
            // subscription keeps it non-null.
            SelectButton.Invoke(indexID);
        }

        private void Select(int _indexID)
        {
            var isMenuMap = SceneManager.GetActiveScene().buildIndex != 1;
            
            // The unlock check applies only in scene build index 1; in other scenes any index is
            // accepted.
            if(!Player.Instance.Data.UnlockedLevels.Contains(_indexID) && !isMenuMap)
                return;

            if (indexID != _indexID)
                return;

            system.ShowIndex(_indexID);
            
            OnSelectButton?.Invoke(_indexID);
        }

        private void UpdateButton(int _indexID)
        {

            // Order of precedence: current is white; in any scene but build index 1 the rest are
            // yellow; otherwise completed is green, unlocked is yellow and the rest stay red.
            if (indexID == _indexID)
            {
                buttonLevelTitleText.color = currentTextColor;
                
                return;
            }
            
            buttonLevelTitleText.color = lockedTextColor;

            var isMenuMap = SceneManager.GetActiveScene().buildIndex != 1;

            if (isMenuMap)
            {
                buttonLevelTitleText.color = availableTextColor;
                return;
            }

            if (Player.Instance.Data.CompletedLevels.Contains(indexID))
            {
                buttonLevelTitleText.color = completedTextColor;
                return;
            }

            if (Player.Instance.Data.UnlockedLevels.Contains(indexID))
            {
                buttonLevelTitleText.color = availableTextColor;
                return;
            }
        }
    }
}

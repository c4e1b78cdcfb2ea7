/*
 * Acts on the piece most recently reported by the star, mirror or laser pickup events. The mouse
 * wheel rotates it in one of five step modes and the arrow keys nudge it one cell. Public methods
 * delete it, change its price and reward in steps of 10, and change the gold, silver and bronze
 * trophy thresholds. Per-piece data lives in GameLevel, keyed by the piece's cell position (the
 * cell's sibling index and its parent's sibling index) plus the grid, inventory and shop flags
 * from the piece's system component. After each change the stored value is read back, copied onto
 * that component and shown in the texts.
 */
using Scrpts.Game_Level;
using Scrpts.UI.Drag___Drop_System;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Scrpts
{
    public class GameOptions : MonoBehaviour
    {
        [Header("UI Properties")]
        [SerializeField] private Button LeaveButton;

        [SerializeField] private TMP_Text RotationText;

        [SerializeField] private TMP_Text PriceText;
        [SerializeField] private TMP_Text RewardText;

        [SerializeField] private TMP_Text RequiredForGoldTrophyText;
        [SerializeField] private TMP_Text RequiredForSilverTrophyText;
        [SerializeField] private TMP_Text RequiredForBronzeTrophyText;

        [Header("Object Properties")]
        [SerializeField] private ObjectUIExtension lastObjectSelected;

        /// <summary>
        /// Rotation step mode, brought into 0..4 by ChangeDegreesType. 0 means no rotation, 1
        /// alternates half of atan(1/2) and half of atan(1/3) (about 13.28 and 9.22 degrees), 2 is
        /// 22.5, 3 alternates atan(1/2) and atan(1/3) (about 26.57 and 18.43), and 4 is 45.
        /// </summary>
        [SerializeField] private int degreesType;

        private void Awake()
        {
            // These events and the InputManager events are static, so OnDestroy has to remove the
            // handlers or they keep firing on a destroyed instance.
            Scrpts.UI.StarSystem.OnPickUpStar += OnObjectSelected;
            Scrpts.UI.MirrorSystem.OnPickUpMirror += OnObjectSelected;
            Scrpts.UI.LaserSystem.OnPickUpLaser += OnObjectSelected;

            InputManager.OnMouseWheel += RotateObject;
            InputManager.OnArrows += MoveObject;
        }

        private void OnDestroy()
        {
            InputManager.OnArrows -= MoveObject;
            InputManager.OnMouseWheel -= RotateObject;

            Scrpts.UI.StarSystem.OnPickUpStar -= OnObjectSelected;
            Scrpts.UI.MirrorSystem.OnPickUpMirror -= OnObjectSelected;
            Scrpts.UI.LaserSystem.OnPickUpLaser -= OnObjectSelected;
        }

        private IEnumerator Start()
        {
            // Delays the first read of the trophy thresholds from GameLevel by four end-of-frame
            // waits.
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();

            UpdateRequiredForGoldTrophyText();
            UpdateRequiredForSilverTrophyText();
            UpdateRequiredForBronzeTrophyText();
        }

        private void OnObjectSelected(ObjectUIExtension objectUIExtension)
        {
            // The selection is set at once so wheel and arrow input act on it, while the texts
            // wait for the coroutine below.
            lastObjectSelected = objectUIExtension;

            StartCoroutine(ObjectSelectedProcess(objectUIExtension));
        }

        private IEnumerator ObjectSelectedProcess(ObjectUIExtension objectUIExtension)
        {
            yield return new WaitForEndOfFrame();
            // Waits until this piece is still the latest selection and sits two levels deep, since
            // the texts read the sibling indexes of its parent and grandparent. A coroutine for a
            // piece that has since been replaced keeps waiting until that piece is picked again.
            yield return new WaitUntil(() => (objectUIExtension == lastObjectSelected) && (lastObjectSelected.transform.parent != null) && (lastObjectSelected.transform.parent.parent != null));

            UpdateTexts();
        }

        private void UpdateTexts()
        {
            UpdateRotationText();

            UpdatePriceText();
            UpdateRewardText();
        }

        private void MoveObject(Vector2 direction)
        {
            if (lastObjectSelected == null)
            {
                return;
            }

            StartCoroutine(MoveObjectProcess(direction));
        }

        private IEnumerator MoveObjectProcess(Vector2 direction)
        {
            // Replays a drag through the piece's own handlers with null event data, one frame
            // apart: press, drag, shift, drag, release.
            lastObjectSelected.OnPointerDown(null);
            yield return new WaitForEndOfFrame();

            lastObjectSelected.OnDrag(null);
            yield return new WaitForEndOfFrame();

            // Moves by one cell size per unit of direction; for example, (0,1) adds (0, CellSize,
            // 0) to the world position.
            lastObjectSelected.transform.position += (Vector3)direction * GameGridControler.CellSize;
            yield return new WaitForEndOfFrame();

            lastObjectSelected.OnDrag(null);
            yield return new WaitForEndOfFrame();

            lastObjectSelected.OnPointerUp(null);
        }

        public void ChangeDegreesType(int direction)
        {
            int max = 4;

            // Wraps by reset rather than by modulo: from 4, +1 gives 0; from 0, -1 gives 4; from
            // 3, +2 gives 0, not 1.
            if (degreesType + direction > max)
            {
                degreesType = 0;
            }
            else if (degreesType + direction < 0)
            {
                degreesType = max;
            }
            else
            {
                degreesType += direction;
            }

            UpdateRotationText();
        }

        /// <summary>
        /// Returns the step the next wheel turn would use in the current mode, for display. Modes 1
        /// and 3 ask IsFirstValue which angle of the pair comes next, while mode 0 and any unknown
        /// mode give 0.
        /// </summary>
        private double GetRotationByType()
        {
            switch (degreesType)
            {
                case 0:
                    Debug.Log("Nie mozna obrócić :)");
                    break;
                case 1:
                    // atan(0.5) is about 26.565 degrees and atan(1/3) about 18.435; together they
                    // make 45, so their halves (about 13.28 and 9.22) make 22.5.
                    double _13 = Mathf.Atan(0.5f) * Mathf.Rad2Deg / 2;
                    double _9 = Mathf.Atan(1f / 3f) * Mathf.Rad2Deg / 2;

                    Transform cell = lastObjectSelected.transform.parent;
                    Vector2Int Position = new Vector2Int(cell.GetSiblingIndex(), cell.parent.GetSiblingIndex());

                    (bool IsOnGrid, bool IsOnInventory, bool IsOnShop) = GetObjectBools();

                    bool IsFirst = IsFirstValue(true, Position, IsOnGrid, IsOnInventory, IsOnShop);

                    if (IsFirst)
                    {
                        return _13;
                    }
                    else
                    {
                        return (_9);
                    }
                case 2:
                    return 22.5;
                case 3:
                    double _26 = Mathf.Atan(0.5f) * Mathf.Rad2Deg;
                    double _18 = Mathf.Atan(1f / 3f) * Mathf.Rad2Deg;

                    Transform cell2 = lastObjectSelected.transform.parent;
                    Vector2Int Position2 = new Vector2Int(cell2.GetSiblingIndex(), cell2.parent.GetSiblingIndex());

                    (bool IsOnGrid2, bool IsOnInventory2, bool IsOnShop2) = GetObjectBools();

                    bool IsFirst2 = IsFirstValue(false, Position2, IsOnGrid2, IsOnInventory2, IsOnShop2);

                    if (IsFirst2)
                    {
                        return (_26);
                    }
                    else
                    {
                        return _18;
                    }
                case 4:
                    return 45;
                default:
                    break;
            }

            return 0;
        }

        /// <summary>
        /// The wheel value is passed on as a signed multiplier of the step, so its sign sets the
        /// turning direction; modes outside 0..4 do nothing.
        /// </summary>
        private void RotateObject(int value)
        {
            if (lastObjectSelected == null)
            {
                return;
            }

            switch (degreesType)
            {
                case 0:
                    {
                        Debug.Log("Nie mozna obrócić :)");
                        break;
                    }
                case 1:
                    RotateObject_13_9(value);
                    break;
                case 2:
                    RotateObject_22_5(value);
                    break;
                case 3:
                    RotateObject_26_18(value);
                    break;
                case 4:
                    RotateObject_45(value);
                    break;
                default:
                    return;
            }
        }

        private void RotateObject_45(int direction)
        {
            // Stars are never rotated, because each of the four mode methods returns early for
            // them.
            if (lastObjectSelected.TryGetComponent(out UI.StarRenderer starRenderer))
            {
                return;
            }

            double degrees = 45;

            ChangeObjectRotation(direction, degrees);
        }

        private void RotateObject_22_5(int direction)
        {
            if (lastObjectSelected.TryGetComponent(out UI.StarRenderer starRenderer))
            {
                return;
            }

            double degrees = 22.5;

            ChangeObjectRotation(direction, degrees);
        }

        private void RotateObject_13_9(int direction)
        {
            if (lastObjectSelected.TryGetComponent(out UI.StarRenderer starRenderer))
            {
                return;
            }

            double _13 = Mathf.Atan(0.5f) * Mathf.Rad2Deg / 2;
            double _9 = Mathf.Atan(1f / 3f) * Mathf.Rad2Deg / 2;

            Transform cell = lastObjectSelected.transform.parent;
            Vector2Int Position = new Vector2Int(cell.GetSiblingIndex(), cell.parent.GetSiblingIndex());

            (bool IsOnGrid, bool IsOnInventory, bool IsOnShop) = GetObjectBools();

            // Passing true makes IsFirstValue compare against the halved pair; RotateObject_26_18
            // passes false to use the full angles.
            bool IsFirst = IsFirstValue(true, Position, IsOnGrid, IsOnInventory, IsOnShop);
            
            double degrees = IsFirst ? _13 : _9;

            ChangeObjectRotation(direction, degrees);
        }

        private void RotateObject_26_18(int direction)
        {
            if (lastObjectSelected.TryGetComponent(out UI.StarRenderer starRenderer))
            {
                return;
            }

            double _26 = Mathf.Atan(0.5f) * Mathf.Rad2Deg;
            double _18 = Mathf.Atan(1f / 3f) * Mathf.Rad2Deg;

            Transform cell = lastObjectSelected.transform.parent;
            Vector2Int Position = new Vector2Int(cell.GetSiblingIndex(), cell.parent.GetSiblingIndex());

            (bool IsOnGrid, bool IsOnInventory, bool IsOnShop) = GetObjectBools();

            bool IsFirst = IsFirstValue(false, Position, IsOnGrid, IsOnInventory, IsOnShop);

            double degrees = IsFirst ? _26 : _18;

            ChangeObjectRotation(direction, degrees);
        }

        private void ChangeObjectRotation(int direction, double degrees)
        {
            if (lastObjectSelected == null)
            {
                return;
            }

            // Non-editable pieces are blocked only while scene build index 1 is active; in any
            // other scene they rotate too.
            if (!lastObjectSelected.EditableObject)
            {
                if (SceneManager.GetActiveScene().buildIndex == 1)
                {
                    return;
                }
            }

            Vector3 lastObjectRotation = lastObjectSelected.transform.rotation.eulerAngles;

            Transform cell = lastObjectSelected.transform.parent;
            Vector2Int Position = new Vector2Int(cell.GetSiblingIndex(), cell.parent.GetSiblingIndex());

            (bool IsOnGrid, bool IsOnInventory, bool IsOnShop) = GetObjectBools();

            // The step is recorded before rotating and without its sign, so IsFirstValue later
            // sees magnitudes only. The updated history is then copied onto whichever system
            // component the piece carries.
            GameLevel.AddObjectLastRotations(degrees, Position, IsOnGrid, IsOnInventory, IsOnShop);

            List<double> lastRotations = GameLevel.GetObjectLastRotations(Position, IsOnGrid, IsOnInventory, IsOnShop);

            if (lastObjectSelected.TryGetComponent(out UI.MirrorRenderer mirrorRenderer))
            {
                mirrorRenderer.transform.GetChild(0).GetComponent<UI.MirrorSystem>().LastRotations = lastRotations;
            }
            else
            {
                if (lastObjectSelected.TryGetComponent(out UI.LaserRenderer laserRenderer))
                {
                    laserRenderer.transform.GetChild(0).GetComponent<UI.LaserSystem>().LastRotations = lastRotations;
                }
                else
                {
                    if (lastObjectSelected.TryGetComponent(out UI.StarRenderer starRenderer))
                    {
                        starRenderer.transform.GetChild(0).GetComponent<UI.StarSystem>().LastRotations = lastRotations;
                    }
                }
            }

            lastObjectRotation.z += direction * (float)degrees;

            // Rounds z to two decimals; for example, 0 + 26.565 gives 26.57, and then 26.57 +
            // 18.435 = 45.005 gives 45.0 (rounded to two decimals).
            lastObjectRotation.z = (float)Math.Round(lastObjectRotation.z, 2, MidpointRounding.AwayFromZero);

            lastObjectSelected.transform.rotation = Quaternion.Euler(lastObjectRotation);
            // Calls the piece's pointer-up handler after the new rotation is set, as the end of a
            // drag would.
            lastObjectSelected.OnPointerUp(null);

            UpdateRotationText();
        }

        private void UpdateRotationText()
        {
            if (lastObjectSelected == null)
            {
                RotationText.text = "0";
                return;
            }

            // Rounds to one decimal for display: 13.2825 becomes 132.825, rounds to 133, and is
            // shown as 13.3. The text changes only in scene build index 2, while with no selection
            // "0" is written in any scene.
            double rotationValue = (Mathf.RoundToInt((float)(GetRotationByType() * 10))) / 10.0;

            string textValue = $"{rotationValue}";

            if (SceneManager.GetActiveScene().buildIndex == 2)
            {
                RotationText.text = textValue;
            }
        }

        /// <summary>
        /// Decides whether the larger angle of the pair comes next. It finds the newest history
        /// entry within 0.1 of either angle; if that entry is the oldest one, the result is whether
        /// it matched the larger angle. Otherwise the next older matching entry decides: larger
        /// gives false, smaller gives true, and with no older match the newest entry decides again.
        /// An empty history or one with no match gives true. Traced from empty in mode 3, the steps
        /// run 26.57, 26.57, 18.43, 18.43, 26.57, 26.57 and so on.
        /// </summary>
        private bool IsFirstValue(bool isLowerDegrees, Vector2Int Position, bool IsOnGrid, bool IsOnInventory, bool IsOnShop)
        {
            List<double> ObjectLastRotations = GameLevel.GetObjectLastRotations(Position, IsOnGrid, IsOnInventory, IsOnShop);

            double largerAngle = Mathf.Atan(0.5f) * Mathf.Rad2Deg / (isLowerDegrees ? 2 : 1);
            double smallerAngle = Mathf.Atan(1f / 3f) * Mathf.Rad2Deg / (isLowerDegrees ? 2 : 1);

            if (ObjectLastRotations.Count <= 0)
            {
                return true;
            }
            else
            {
                for (int i = ObjectLastRotations.Count - 1; i >= 0; i--)
                {
                    // Entries from 22.5 or 45 steps lie far outside the 0.1 tolerance of either
                    // angle, so they are skipped.
                    if ((Math.Abs(ObjectLastRotations[i] - largerAngle) < 1e-1f) || (Math.Abs(ObjectLastRotations[i] - smallerAngle) < 1e-1f))
                    {
                        bool isFirst = Math.Abs(ObjectLastRotations[i] - largerAngle) < 1e-1f;

                        if (i <= 0)
                        {
                            return isFirst;
                        }
                        else
                        {
                            for (int j = i - 1; j >= 0; j--)
                            {
                                if (isFirst)
                                {
                                    if (Math.Abs(ObjectLastRotations[j] - largerAngle) < 1e-1f)
                                    {
                                        return false;
                                    }
                                    else if (Math.Abs(ObjectLastRotations[j] - smallerAngle) < 1e-1f)
                                    {
                                        return true;
                                    }
                                }
                                else
                                {
                                    if (Math.Abs(ObjectLastRotations[j] - largerAngle) < 1e-1f)
                                    {
                                        return false;
                                    }
                                    else if (Math.Abs(ObjectLastRotations[j] - smallerAngle) < 1e-1f)
                                    {
                                        return true;
                                    }
                                }
                            }

                            return isFirst;
                        }
                    }
                }

                return true;
            }
        }

        public void DeleteObject()
        {
            if (lastObjectSelected == null)
            {
                return;
            }

            // The type is worked out here, while the renderer components can still be queried; a
            // piece with none of the three stays None and fires no drop event.
            ObjectType objectType = ObjectType.None;

            if (lastObjectSelected.TryGetComponent(out UI.LaserRenderer laserRenderer))
            {
                objectType = ObjectType.Laser;
            }
            else
            {
                if (lastObjectSelected.TryGetComponent(out UI.MirrorRenderer mirrorRenderer))
                {
                    objectType = ObjectType.Mirror;
                }
                else
                {
                    if (lastObjectSelected.TryGetComponent(out UI.StarRenderer starRenderer))
                    {
                        objectType = ObjectType.Star;
                    }
                }
            }

            StartCoroutine(InitDeleteObject(objectType));
        }

        private IEnumerator InitDeleteObject(ObjectType type)
        {
            // Destroy takes effect only after the current frame's update, so the wait below lets
            // the drop event run once the piece is gone.
            lastObjectSelected.OnPointerDown(null);
            Destroy(lastObjectSelected.gameObject);

            // Cleared at once so wheel and arrow input stop targeting the piece being removed.
            lastObjectSelected = null;

            yield return new WaitForEndOfFrame();

            if (type == ObjectType.Mirror)
            {
                UI.MirrorSystem.OnDropDownMirror_Invoke();
            }
            else if (type == ObjectType.Laser)
            {
                UI.LaserSystem.OnDropDownLaser_Invoke();
            }
            else if (type == ObjectType.Star)
            {
                UI.StarSystem.OnDropDownStar_Invoke();
            }
        }

        public void ChangePointsPrice(int direction)
        {
            // Each direction unit moves the price by 10: +1 adds 10, -1 subtracts 10.
            int value = 10 * direction;

            // Needs a selected piece placed in a cell.
            if (lastObjectSelected == null)
            {
                return;
            }

            Transform cell = lastObjectSelected.transform.parent;
            Vector2Int Position = new Vector2Int(cell.GetSiblingIndex(), cell.parent.GetSiblingIndex());

            (bool IsOnGrid, bool IsOnInventory, bool IsOnShop) = GetObjectBools();

            GameLevel.ChangeObjectPointsPrice(Position, value, IsOnGrid, IsOnInventory, IsOnShop);

            // The value is read back from GameLevel rather than computed here, and this stored
            // value is what the piece's system component and the text receive.
            int result = GameLevel.GetObjectPointsPrice(Position, IsOnGrid, IsOnInventory, IsOnShop);

            if (lastObjectSelected.TryGetComponent(out UI.MirrorRenderer mirrorRenderer))
            {
                mirrorRenderer.transform.GetChild(0).GetComponent<UI.MirrorSystem>().PointsPriceValue = result;
            }
            else
            {
                if (lastObjectSelected.TryGetComponent(out UI.LaserRenderer laserRenderer))
                {
                    laserRenderer.transform.GetChild(0).GetComponent<UI.LaserSystem>().PointsPriceValue = result;
                }
                else
                {
                    if (lastObjectSelected.TryGetComponent(out UI.StarRenderer starRenderer))
                    {
                        starRenderer.transform.GetChild(0).GetComponent<UI.StarSystem>().PointsPriceValue = result;
                    }
                }
            }

            UpdatePriceText();
        }

        public void ChangePointsReward(int direction)
        {
            // Same step of 10 per direction unit as the price, applied to the reward.
            int value = 10 * direction;

            if (lastObjectSelected == null)
            {
                return;
            }

            Transform cell = lastObjectSelected.transform.parent;
            Vector2Int Position = new Vector2Int(cell.GetSiblingIndex(), cell.parent.GetSiblingIndex());

            (bool IsOnGrid, bool IsOnInventory, bool IsOnShop) = GetObjectBools();

            GameLevel.ChangeObjectPointsReward(Position, value, IsOnGrid, IsOnInventory, IsOnShop);

            int result = GameLevel.GetObjectPointsReward(Position, IsOnGrid, IsOnInventory, IsOnShop);

            if (lastObjectSelected.TryGetComponent(out UI.MirrorRenderer mirrorRenderer))
            {
                mirrorRenderer.transform.GetChild(0).GetComponent<UI.MirrorSystem>().PointsReward = result;
            }
            else
            {
                if (lastObjectSelected.TryGetComponent(out UI.LaserRenderer laserRenderer))
                {
                    laserRenderer.transform.GetChild(0).GetComponent<UI.LaserSystem>().PointsReward = result;
                }
                else
                {
                    if (lastObjectSelected.TryGetComponent(out UI.StarRenderer starRenderer))
                    {
                        starRenderer.transform.GetChild(0).GetComponent<UI.StarSystem>().PointsReward = result;
                    }
                }
            }

            UpdateRewardText();
        }

        /// <summary>
        /// Text fields may be unassigned; the value is then still looked up, but it is not shown.
        /// </summary>
        private void UpdatePriceText()
        {
            if (lastObjectSelected == null)
            {
                if (PriceText != null)
                {
                    PriceText.text = "0";
                }

                return;
            }

            Transform cell = lastObjectSelected.transform.parent;
            Vector2Int Position = new Vector2Int(cell.GetSiblingIndex(), cell.parent.GetSiblingIndex());

            (bool IsOnGrid, bool IsOnInventory, bool IsOnShop) = GetObjectBools();

            int result = GameLevel.GetObjectPointsPrice(Position, IsOnGrid, IsOnInventory, IsOnShop);
            string textValue = $"{result}";

            Debug.Log("UpdatePriceText textValue: " + textValue);

            if (PriceText != null)
            {
                PriceText.text = textValue;
            }
        }

        private void UpdateRewardText()
        {
            if (lastObjectSelected == null)
            {
                if (RewardText != null)
                {
                    RewardText.text = "0";
                }

                return;
            }

            Transform cell = lastObjectSelected.transform.parent;
            Vector2Int Position = new Vector2Int(cell.GetSiblingIndex(), cell.parent.GetSiblingIndex());

            (bool IsOnGrid, bool IsOnInventory, bool IsOnShop) = GetObjectBools();

            int result = GameLevel.GetObjectPointsReward(Position, IsOnGrid, IsOnInventory, IsOnShop);
            string textValue = $"{result}";

            Debug.Log("UpdateRewardText textValue: " + textValue);

            if (RewardText != null)
            {
                RewardText.text = textValue;
            }
        }

        public void ChangeRequiredPointsValueForGold(int value)
        {
            // Rejects any change that would bring the gold threshold to zero or below: from 10, a
            // change of -10 is ignored, while -5 leaves 5.
            if (GameLevel.GetPointsRequiredForTrophy(TrophyType.Gold) + value <= 0)
            {
                return;
            }

            GameLevel.ChangePointsRequiredForTrophy(value, TrophyType.Gold);

            UpdateRequiredForGoldTrophyText();
        }

        private void UpdateRequiredForGoldTrophyText()
        {
            if (RequiredForGoldTrophyText != null)
            {
                RequiredForGoldTrophyText.text = $"{GameLevel.GetPointsRequiredForTrophy(TrophyType.Gold)}";
            }
        }

        public void ChangeRequiredPointsValueForSilver(int value)
        {
            // Same rule for silver: the change is skipped if the threshold would end at zero or
            // below.
            if (GameLevel.GetPointsRequiredForTrophy(TrophyType.Silver) + value <= 0)
            {
                return;
            }

            GameLevel.ChangePointsRequiredForTrophy(value, TrophyType.Silver);

            UpdateRequiredForSilverTrophyText();
        }

        private void UpdateRequiredForSilverTrophyText()
        {
            if (RequiredForSilverTrophyText != null)
            {
                RequiredForSilverTrophyText.text = $"{GameLevel.GetPointsRequiredForTrophy(TrophyType.Silver)}";
            }
        }

        public void ChangeRequiredPointsValueForBronze(int value)
        {
            // Same rule for bronze: the change is skipped if the threshold would end at zero or
            // below.
            if (GameLevel.GetPointsRequiredForTrophy(TrophyType.Bronze) + value <= 0)
            {
                return;
            }

            GameLevel.ChangePointsRequiredForTrophy(value, TrophyType.Bronze);

            UpdateRequiredForBronzeTrophyText();
        }

        private void UpdateRequiredForBronzeTrophyText()
        {
            if (RequiredForBronzeTrophyText != null)
            {
                RequiredForBronzeTrophyText.text = $"{GameLevel.GetPointsRequiredForTrophy(TrophyType.Bronze)}";
            }
        }

        /// <summary>
        /// Reads the placement flags from the system component on the first child, checking for a
        /// laser renderer first, then a mirror, then a star. A piece with none of these yields all
        /// false, and callers pass that on to GameLevel.
        /// </summary>
        private (bool, bool, bool) GetObjectBools()
        {
            if (lastObjectSelected.TryGetComponent(out UI.LaserRenderer laserRenderer))
            {
                UI.LaserSystem laser = laserRenderer.transform.GetChild(0).GetComponent<UI.LaserSystem>();

                return (laser.IsOnGrid, laser.IsOnInventory, laser.IsOnShop);
            }
            else if (lastObjectSelected.TryGetComponent(out UI.MirrorRenderer mirrorRenderer))
            {
                UI.MirrorSystem mirror = mirrorRenderer.transform.GetChild(0).GetComponent<UI.MirrorSystem>();

                return (mirror.IsOnGrid, mirror.IsOnInventory, mirror.IsOnShop);
            }
            else if (lastObjectSelected.TryGetComponent(out UI.StarRenderer starRenderer))
            {
                UI.StarSystem star = starRenderer.transform.GetChild(0).GetComponent<UI.StarSystem>();

                return (star.IsOnGrid, star.IsOnInventory, star.IsOnShop);
            }

            return (false, false, false);
        }

        public void Leave()
        {
            // Loads build index 0 in the default single mode, which replaces the current scene.
            SceneManager.LoadScene(0);
        }
    }
}

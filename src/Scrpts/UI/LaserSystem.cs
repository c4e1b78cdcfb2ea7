/*
 * Traces a laser beam across the game grid and draws it with a LineRenderer, bouncing it off
 * mirrors and lighting stars on the way. A trace begins by clearing the old beam, which sends a
 * stop-hit to each mirror and star the last trace touched. It then casts a 2D ray from the
 * emitter. On a mirror hit the end point is moved onto the mirror's centre line, a start-hit is
 * sent, and a reflected ray is cast with what is left of the distance budget. savedPoints and the
 * LineRenderer hold the same points in the same order, and the mirrors and stars lists record
 * every start-hit so clearing can undo each one. Dropping any laser, mirror or star retraces the
 * beams, and pick-up and drop also raise RemoveData and SaveData with the holding piece's cell
 * when the laser sits in grid, backpack or shop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Scrpts.UI.Drag___Drop_System;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Type = Scrpts.UI.Drag___Drop_System.Type;

namespace Scrpts.UI
{
    public class LaserSystem : MonoBehaviour
    {
        /// <summary>
        /// Raised on drop with the cell, world position and euler rotation of the holding piece,
        /// the beam colour, reward, LastRotations, price, the piece's EditableObject value and the
        /// three placement flags.
        /// </summary>
        public static event Action<Vector2Int, Vector3, Vector3, Color, int, List<double>, int, bool, bool, bool, bool> SaveData;
        /// <summary>
        /// Raised on pick-up with the cell stored by the last save and the current placement flags.
        /// </summary>
        public static event Action<Vector2Int, bool, bool, bool> RemoveData;

        /// <summary>
        /// These instance delegates are filled in Awake, and invoking one runs its handlers in the
        /// order they were added there.
        /// </summary>
        public Action OnPickUp;
        public Action OnDropDown;
        public Action<Vector2> UpdatePosition;
        public Action UpdateLaser;
        /// <summary>
        /// Static, so every laser hears it; it carries the piece component the laser was lifted
        /// from.
        /// </summary>
        public static event Action<ObjectUIExtension> OnPickUpLaser;
        public static event Action OnDropDownLaser;

        /// <summary>
        /// Retraces every laser at once, since each laser subscribes UpdateLaser to
        /// OnDropDownLaser.
        /// </summary>
        public static void OnDropDownLaser_Invoke() => OnDropDownLaser?.Invoke();

        /// <summary>
        /// World point the beam starts from; set in Awake and on every position update.
        /// </summary>
        [SerializeField]
        private Vector3 StartPosition;

        /// <summary>
        /// Beam heading in degrees, taken from the z euler angle of the parent's rotation; 0 points
        /// along world +x and 90 along +y.
        /// </summary>
        [SerializeField]
        private float DegresDirection;

        /// <summary>
        /// Every mirror given a start-hit since the last clear, in hit order; a beam that returns
        /// to an earlier mirror adds it a second time.
        /// </summary>
        [SerializeField]
        private List<MirrorSystem> mirrors = new ();

        /// <summary>
        /// Every star given a start-hit since the last clear; stars do not stop the ray, so one
        /// segment can add several.
        /// </summary>
        [SerializeField]
        private List<StarSystem> stars = new ();
        
        /// <summary>
        /// Beam points in draw order, kept equal to the LineRenderer's positions; reflection reads
        /// the last two entries as the incoming segment.
        /// </summary>
        [SerializeField]
        private List<Vector2> savedPoints;

        [SerializeField]
        private List<Vector2> savedSegmentPoints;

        private LineRenderer lineRenderer;

        /// <summary>
        /// Length budget for a whole trace; each reflected segment gets only what the earlier
        /// segments left.
        /// </summary>
        [SerializeField]
        private float laserDistance;

        /// <summary>
        /// Recomputed every frame in Update from the parent's row type; only a laser on the grid
        /// draws a beam.
        /// </summary>
        public bool IsOnGrid;
        public bool IsOnInventory;
        public bool IsOnShop;

        public int PointsReward;

        public List<double> LastRotations;

        public int PointsPriceValue;

        /// <summary>
        /// Cell written by the last SaveLaserData, so RemoveLaserData reports the cell the piece
        /// was saved in rather than reading the hierarchy again.
        /// </summary>
        [SerializeField]
        private Vector2Int LastPosition;

        private void Awake()
        {
            // Runs first so the LineRenderer and start pose exist before any handler can trace.
            InitializeProperties();
            
            // UpdateLaser must already hold UpdateLaserProcess before the subscriptions below: +=
            // copies the delegate's current invocation list, so adding an empty UpdateLaser would
            // subscribe nothing.
            UpdateLaser += UpdateLaserProcess;
            UpdatePosition += OnUpdatePosition;

            // Static drop events from any mirror, star or laser retrace this beam, so every laser
            // redraws when any piece is placed.
            MirrorSystem.OnDropDownMirror += UpdateLaser;
            StarSystem.OnDropDownStar += UpdateLaser;
            OnDropDownLaser += UpdateLaser;
            // A mirror or star picked up from the grid is released while it still stands in its
            // cell, so its stop-hit reads the reward that its start-hit added.
            MirrorSystem.OnPickUpMirror += ClearLaserOnPickUp;
            StarSystem.OnPickUpStar += ClearLaserOnPickUp;

            // Pick-up runs PickUpHandler, ClearLaser, then RemoveLaserData; drop runs
            // DropDownHandler, an immediate trace, then SaveLaserData.
            OnPickUp += PickUpHandler;
            OnPickUp += ClearLaser;
            OnDropDown += DropDownHandler;
            OnDropDown += UpdateLaser;
            OnPickUp += RemoveLaserData;
            OnDropDown += SaveLaserData;
        }

        /// <summary>
        /// Removes every subscription Awake made, so the static events stop calling this component
        /// once it is destroyed.
        /// </summary>
        private void OnDestroy()
        {
            OnPickUp -= RemoveLaserData;
            OnDropDown -= SaveLaserData;
            OnDropDown -= UpdateLaser;
            OnDropDown -= DropDownHandler;
            OnPickUp -= ClearLaser;
            OnPickUp -= PickUpHandler;

            StarSystem.OnPickUpStar -= ClearLaserOnPickUp;
            MirrorSystem.OnPickUpMirror -= ClearLaserOnPickUp;
            OnDropDownLaser -= UpdateLaser;
            StarSystem.OnDropDownStar -= UpdateLaser;
            MirrorSystem.OnDropDownMirror -= UpdateLaser;
            
            UpdatePosition -= OnUpdatePosition;
            UpdateLaser    -= UpdateLaserProcess;
        }

        private void Start()
        {
            IsOnGrid = false;
        }

        private void Update()
        {
            // Each flag needs a parent ObjectUIExtension whose row type matches, so at most one of
            // the three is true.
            IsOnGrid = transform.parent.TryGetComponent<ObjectUIExtension>(out var gridPiece) && gridPiece.ActuallyRowType == Type.GameGrid;
            IsOnInventory = transform.parent.TryGetComponent<ObjectUIExtension>(out var inventoryPiece) && inventoryPiece.ActuallyRowType == Type.Backpack;
            IsOnShop = transform.parent.TryGetComponent<ObjectUIExtension>(out var shopPiece) && shopPiece.ActuallyRowType == Type.Shop;
        }

        private void InitializeProperties()
        {
            lineRenderer = GetComponent<LineRenderer>();

            // The emitter takes its parent's rotation, so the heading follows the piece it sits
            // in.
            transform.rotation = transform.parent.rotation;

            DegresDirection = transform.rotation.eulerAngles.z;
            StartPosition = transform.position;
        }

        /// <summary>
        /// Moves the emitter and refreshes start point and heading from the parent; it does not
        /// retrace by itself.
        /// </summary>
        private void OnUpdatePosition(Vector2 position)
        {
            transform.position = position;
            StartPosition = position;

            transform.rotation = transform.parent.rotation;

            DegresDirection = transform.rotation.eulerAngles.z;
        }

        private void UpdateLaserProcess()
        {
            // Clearing first sends stop-hits for the previous trace, so start-hits and stop-hits
            // stay paired; off the grid the beam stays empty.
            ClearLaser();

            if (!IsOnGrid)
                return;

            // The start point is also the point FixHitPoint draws from when the first segment
            // meets a mirror.
            AddLaserPoint(StartPosition);

            // Degrees become a unit vector: at 90 degrees cos gives 0 and sin gives 1, so the beam
            // heads along +y.
            var horizontal = Mathf.Cos((Mathf.PI / 180.0f) * DegresDirection);
            var vector     = Mathf.Sin((Mathf.PI / 180.0f) * DegresDirection);

            var direction = new Vector2(horizontal, vector);

            OnUpdateLaser(StartPosition, direction, laserDistance);
        }

        /// <summary>
        /// Casts one segment. It ends at the first stopping non-reflective object or new mirror, or
        /// at the full remaining distance. On a mirror hit it recurses through
        /// UpdateLaserReflection for the next segment.
        /// </summary>
        private void OnUpdateLaser(Vector3 _startPos, Vector2 direction, float _laserDistance)
        {
            var ray = new Ray(_startPos, direction);
            var collideWithMirror = false;

            // With no hit the segment ends at the distance passed in, what is left of the budget.
            var endLaserPos = ray.GetPoint(_laserDistance);

            // Hits past the hundredth on one segment are not read.
            var raycastHit2D = new RaycastHit2D[100];

            var hitCount = Physics2D.RaycastNonAlloc(ray.origin, ray.direction, raycastHit2D, _laserDistance);

            MirrorSystem mirror        = null;
            var          reflectHitTemp = new RaycastHit2D();
            
            
            for (var i = 0; i < hitCount; i++)
            {
                // A star gets a start-hit and the ray carries on through it.
                if (raycastHit2D[i].collider.TryGetComponent(out StarSystem star))
                {
                    OnHitStar(star);
                    continue;
                }

                if (raycastHit2D[i].collider.TryGetComponent(out NonReflectiveObject nonReflectiveObject))
                { 
                    // The emitter's own non-reflective child is passed on the first segment, when
                    // only the start point exists, and stops the beam once a reflection has added
                    // points. Any other non-reflective object stops it as soon as the start point
                    // is drawn.
                    if((nonReflectiveObject.transform.parent == transform && lineRenderer.positionCount > 1) || (nonReflectiveObject.transform.parent != transform && lineRenderer.positionCount >= 1))
                    {
                        reflectHitTemp = raycastHit2D[i];
                        endLaserPos = reflectHitTemp.point;
                        break;
                    }
                }
                
                // A non-reflective hit that did not stop the beam also reaches here and is passed
                // over unless it carries a mirror.
                if (!raycastHit2D[i].collider.TryGetComponent(out mirror))
                    continue;

                // The last mirror in the list is the one this reflected ray starts on, so hitting
                // it again is ignored; earlier mirrors can still be hit.
                if (mirrors.Count <= 0 || mirrors[mirrors.Count - 1] != mirror)
                {
                    reflectHitTemp = raycastHit2D[i];
                    endLaserPos = reflectHitTemp.point;
                    collideWithMirror = true;
                    break;
                }
            }
            
            
            // The raw hit lies on the collider's edge; FixHitPoint moves it onto the mirror's
            // centre line before it is drawn.
            if (collideWithMirror)
                endLaserPos = FixHitPoint(savedPoints, endLaserPos, reflectHitTemp);

            
            AddLaserPoint(endLaserPos);
           
            
            if (collideWithMirror)
            { 
                // The mirror is added here, before the reflection runs, so it is last in the list
                // when the next segment makes the check above.
                OnHitMirror(mirror);

                // Length is measured after the snap: with a budget of 20 and a segment from (0,0)
                // to (0,6), the reflection gets 14.
                var lastLaserPoint = savedPoints[savedPoints.Count - 1];
                var previousPoint  = savedPoints[savedPoints.Count - 2];
                var distance       = Vector2.Distance(previousPoint, lastLaserPoint);
                var remainingLaserDistance = _laserDistance - distance;
                
                // StartCoroutine runs the body up to its first yield at once, so the reflected
                // segment is traced within this call.
                StartCoroutine(UpdateLaserReflection(remainingLaserDistance, reflectHitTemp));
            }
        }

        /// <summary>
        /// Reflects the incoming segment about the raw hit normal, casting from the snapped end
        /// point: incoming (0,6) with normal (0,-1) becomes (0,-6).
        /// </summary>
        private System.Collections.IEnumerator UpdateLaserReflection(float remainingLaserDistance, RaycastHit2D hit)
        {
            var lastLaserPoint = savedPoints[savedPoints.Count - 1];
            var previousPoint  = savedPoints[savedPoints.Count - 2];
            var direction      = Vector2.Reflect(lastLaserPoint - previousPoint, hit.normal);
            
            OnUpdateLaser(lastLaserPoint, direction, remainingLaserDistance);

            yield break;
        }

        /// <summary>
        /// Index savedPoints.Count, read before the Add, is the slot positionCount just opened,
        /// which keeps the two in step.
        /// </summary>
        private void AddLaserPoint(Vector2 position)
        {
            lineRenderer.positionCount += 1;
            lineRenderer.SetPosition(savedPoints.Count, position);

            savedPoints.Add(position);
        }

        private void RemovePoint(int index)
        {
            var newPoints = new List<Vector2>();

            for (var i = 0; i < savedPoints.Count; i++)
            {
                if (i == index)
                    continue;

                var point = lineRenderer.GetPosition(i);

                newPoints.Add(point);
            }

            RemoveAllPoints();

            for (var i = 0; i < newPoints.Count; i++)
                AddLaserPoint(newPoints[i]);
        }

        private void RemovePoint(Vector2 point)
        {
            RemovePoint(savedPoints.FindIndex(value => value == point));
        }

        /// <summary>
        /// Empties both stores together, so the LineRenderer is empty whenever savedPoints is.
        /// </summary>
        private void RemoveAllPoints()
        {
            savedPoints.Clear();
            lineRenderer.positionCount = 0;
        }

        private void RemoveAllMirrors()
        {
            // A piece deleted since the last trace is gone and has no hit to release.
            for (var i = 0; i < mirrors.Count; i++)
                if (mirrors[i] != null)
                    mirrors[i].OnStopHit();

            mirrors.Clear();
        }
        
        /// <summary>
        /// Each stop-hit carries the current material colour, read the same way OnHitStar reads it
        /// for the start-hit.
        /// </summary>
        private void RemoveAllStars()
        {
            for (var i = 0; i < stars.Count; i++)
            {
                if (stars[i] == null)
                    continue;

                var color = lineRenderer.material.color;
                stars[i].OnStopHit(color);
            }

            stars.Clear();
        }

        /// <summary>
        /// The mirror is recorded after its start-hit so RemoveAllMirrors can send the matching
        /// stop-hit.
        /// </summary>
        private void OnHitMirror(MirrorSystem mirror)
        {
            mirror.OnStartHit();
            mirrors.Add(mirror);
        }
        
        private void OnHitStar(StarSystem star)
        {
            var color = lineRenderer.material.color;
            star.OnStartHit(color);
            stars.Add(star);
        }

        /// <summary>
        /// Runs before every trace, on this laser's pick-up and when a grid piece is lifted.
        /// </summary>
        private void ClearLaser()
        {
            RemoveAllPoints();
            RemoveAllMirrors();
            RemoveAllStars();
        }

        /// <summary>
        /// Pieces lifted from backpack or shop leave the beam as it is.
        /// </summary>
        private void ClearLaserOnPickUp(ObjectUIExtension piece)
        {
            if (piece.ActuallyRowType == Type.GameGrid)
                ClearLaser();
        }

        /// <summary>
        /// Waits for the end of a frame and a physics step before the static drop event retraces
        /// every laser, so the raycasts meet the dropped piece's colliders where it now stands.
        /// </summary>
        private void DropDownHandler()
        {
            StartCoroutine(OnDropDownLaserDelayed());
        }

        private System.Collections.IEnumerator OnDropDownLaserDelayed()
        {
            yield return new WaitForEndOfFrame();
            yield return new WaitForFixedUpdate();

            OnDropDownLaser?.Invoke();
        }

        private void PickUpHandler()
        {
            OnPickUpLaser?.Invoke(transform.parent.GetComponent<ObjectUIExtension>());
        }
        
        /// <summary>
        /// The cell comes from the hierarchy: laser under piece, piece under grid sector, sector
        /// under a row. x is the sector's sibling index and y the row's. Nothing is saved outside
        /// grid, backpack and shop.
        /// </summary>
        private void SaveLaserData()
        {
            if (!IsOnGrid && !IsOnInventory && !IsOnShop)
                return;

            var parent     = transform.parent;
            var gridSector = parent.parent;

            var vecPos = new Vector2Int(gridSector.GetSiblingIndex(), gridSector.parent.GetSiblingIndex());
            var position = parent.position;
            var rotation = parent.rotation.eulerAngles;
            var color = lineRenderer.material.color;
            
            var editableObject = parent.GetComponent<ObjectUIExtension>().EditableObject;
            
            SaveData?.Invoke(vecPos, position, rotation, color, PointsReward, LastRotations, PointsPriceValue, editableObject, IsOnGrid, IsOnInventory, IsOnShop);

            LastPosition = vecPos;
        }

        /// <summary>
        /// Reports the cell stored by the last save; with none of the three flags set nothing is
        /// raised.
        /// </summary>
        private void RemoveLaserData()
        {
            if (!IsOnGrid && !IsOnInventory && !IsOnShop)
                return;

            var vecPos = LastPosition;
            
            RemoveData?.Invoke(vecPos, IsOnGrid, IsOnInventory, IsOnShop);
        }

        /// <summary>
        /// Intersects the mirror's centre line, through its position along transform.up, with the
        /// line from the last drawn point through the raw hit. A mirror at (0,0) with up (0,1)
        /// gives x=0, and a beam from (-3,0.5) hitting at (-0.1,0.5) gives y=0.5, so the point
        /// becomes (0,0.5). With no single intersection the raw hit is kept.
        /// </summary>
        static Vector2 FixHitPoint(List<Vector2> laserPoints, Vector2 newPoint, RaycastHit2D hit)
        {
            var startAxisPointOne = hit.collider.transform.position + hit.collider.transform.up;
            var startAxisPointTwo = hit.collider.transform.position - hit.collider.transform.up;

            // laserPoints still ends at the segment's start, because the end is added only after
            // this returns.
            var endAxisPointOne = laserPoints[laserPoints.Count - 1];
            var endAxisPointTwo = newPoint;

            var intersectionPoints = FindIntersectionPoints(startAxisPointOne, startAxisPointTwo, endAxisPointOne, endAxisPointTwo);

            if (intersectionPoints == null)
            {
                Debug.Log($"Fixed Points Error:[Doeasnt Have Intersection Points] :(");
                
                return newPoint;
            }

            return intersectionPoints[0];
        }

        /// <summary>
        /// Intersects two infinite lines given by two points each; returns null when both are
        /// vertical or the slopes are equal.
        /// </summary>
        private static Vector2[] FindIntersectionPoints(Vector2 point1Eq1, Vector2 point2Eq1,
                                                        Vector2 point1Eq2, Vector2 point2Eq2)
        {
            // Check for vertical line
            if (point1Eq1.x == point2Eq1.x && point1Eq2.x == point2Eq2.x)
            {
                Console.WriteLine("The lines are vertical and have no unique intersection point.");
                return null;
            }

            // Calculate slopes of the two lines
            double slope1 = (point1Eq1.x != point2Eq1.x)
                                ? (point2Eq1.y - point1Eq1.y) / (point2Eq1.x - point1Eq1.x)
                                : double.PositiveInfinity;

            double slope2 = (point1Eq2.x != point2Eq2.x)
                                ? (point2Eq2.y - point1Eq2.y) / (point2Eq2.x - point1Eq2.x)
                                : double.PositiveInfinity;

            // Check for parallel lines
            if (Math.Abs(slope1 - slope2) < double.Epsilon)
            {
                Console.WriteLine("The two lines are parallel and have no intersection points.");
                return null;
            }

            // Calculate y-intercepts of the two lines
            double yIntercept1 = point1Eq1.y - slope1 * point1Eq1.x;
            // A vertical line has an infinite slope and a non-finite intercept. The branches below
            // then take x from that line's point and y from the other line, so that intercept is
            // never used.
            double yIntercept2 = point1Eq2.y - slope2 * point1Eq2.x;

            // Calculate x-coordinate of the intersection point
            double intersectionX = double.IsInfinity(slope1) ? point1Eq1.x :
                                   double.IsInfinity(slope2) ? point1Eq2.x :
                                   (yIntercept2 - yIntercept1) / (slope1 - slope2);
            // Calculate y-coordinate of the intersection point
            double intersectionY = double.IsInfinity(slope1) ? slope2 * intersectionX + yIntercept2 :
                                   slope1 * intersectionX + yIntercept1;

            

            // Return the intersection point
            return new[] { new Vector2((float)intersectionX, (float)intersectionY) };
        }

        static Vector2 FixDirection(Vector2 direction)
        {
            var angle = Mathf.Atan(direction.y / direction.x) * (180.0f / Mathf.PI);

            if (direction.x < 0 && direction.y < 0) { angle += 180.0f; }
            else if (direction.y < 0)               { angle =  360 + angle; }
            else if (direction.x < 0)               { angle =  180 + angle; }
            
            Debug.Log($"deg - {angle},   fixed deg - {FixAngleDegrees(angle)}");

            angle = FixAngleDegrees(angle);
            
            var horizontal = Mathf.Cos((Mathf.PI / 180.0f) * angle);
            var vector     = Mathf.Sin((Mathf.PI / 180.0f) * angle);
            
            var newDirection = new Vector2(horizontal, vector);
            
            return newDirection;
        }

        private static float FixAngleDegrees(float degrees)
        {
            List<float> allAngles = new();
            
            allAngles.Add(0);
            
            // deg tan(1/2) = 26.56
            
            for (var i = 0; i < 4; i++)
            {
                var subValue = 0;
                
                var first = i % 2 != 0;
                
                for (var j = 0; j < 8; j++)
                {
                    subValue++;
                    
                    allAngles.Add(allAngles[allAngles.Count - 1] + (first ? Mathf.Atan(1.0f/3.0f)*(180.0f/Mathf.PI):Mathf.Atan(0.5f)*(180.0f/Mathf.PI)));

                    if (subValue != 2) continue;

                    subValue = 0;
                    first    = !first;
                }
            }

            return allAngles.OrderBy(item => Math.Abs(degrees - item)).First();
        }
    }
}

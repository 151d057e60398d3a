/*
 * Holds the NPC sight sense, the shared mesh buffers it draws with, and a prairie dog escape
 * behaviour. On a fixed number of cycles per second, the see sense rebuilds a view frustum from
 * the NPC head in head-local space and widens its far end. It then tests the foes in list order
 * against the frustum's six planes in world space and reports the first one inside to the NPC's
 * waypoint ability. It also shows or hides a mesh of that frustum, depending on the senses toggle
 * and the distance to the player. The base sense seeds the foe list with the player and follows a
 * static state event. The prairie dog flees when hit, waits 60 seconds and then walks back to a
 * home waypoint that it updates after ordinary arrivals.
 */
using System.Collections.Generic;
using System.Linq;
using Evolution.IndianHunter;
using Evolution.IndianHunter.Character.Player;
using Evolution.IndianHunter.Types;
using UnityEngine;

namespace Evolution.IndianHunter.Character.NPC
{
    /// <summary>
    /// Wraps a value so it converts implicitly both ways: assigning a T creates a new wrapper, and
    /// reading a wrapper as T unwraps it. Unwrapping a null wrapper throws a
    /// NullReferenceException, because the operator reads Value on it.
    /// </summary>
    public class Property<T>
    {
        private T _value;

        public T Value
        {
            get { return this._value; }
            set { this._value = value; }
        }

        public static implicit operator T(Property<T> value)
        {
            return value.Value;
        }

        public static implicit operator Property<T>(T value)
        {
            return new Property<T> {Value = value};
        }
    }

    /// <summary>
    /// Static mesh buffers sized for 12 quads: 48 vertices, normals and texture coordinates (4 per
    /// quad) and 72 indices (6 per quad). Every caller gets the same arrays, so one NPC's writes
    /// are what the next NPC finds; the frustum builder fills them and passes them straight to its
    /// mesh.
    /// </summary>
    internal static class VertexAndIndexAllocator
    {
        private static Vector3[] _theVertices = new Vector3[48];
        private static int[] _theIndices = new int[72];
        private static Vector2[] _theTextureCoordinates = new Vector2[48];
        private static Vector3[] _theNormals = new Vector3[48];


        /// <summary>
        /// Gets or sets the vertices.
        /// </summary>
        /// <value>
        /// The vertices.
        /// </value>
        public static Vector3[] Vertices { 
            get {
              return _theVertices;  
            }
            set {
                // The frustum builder writes entries 0 to 19 of this array and passes the whole
                // array to its mesh, so a replacement needs at least 20 entries.
                _theVertices = value as Vector3[];
            }
        }

        /// <summary>
        /// Gets or sets the indices.
        /// </summary>
        /// <value>
        /// The indices.
        /// </value>
        public static int[] Indices { 
            get {
              return _theIndices;  
            }
            set {
              // deepCopyInts in the frustum builder writes 72 entries here, so a replacement must
              // hold at least that many.
              _theIndices = value as int[];
            }
        }


        /// <summary>
        /// Gets or sets the texture coordinates.
        /// </summary>
        /// <value>
        /// The texture coordinates.
        /// </value>
        public static Vector2[] TextureCoordinates { 
            get {
              return _theTextureCoordinates;  
            }
            set {
              // The frustum builder writes 48 texture coordinates here, so a replacement must hold
              // at least that many.
              _theTextureCoordinates = value as Vector2[];
            }
        }

        /// <summary>
        /// Gets or sets the normals.
        /// </summary>
        /// <value>
        /// The normals.
        /// </value>
        public static Vector3[] Normals { 
            get {
              return _theNormals;  
            }
            set {
              // The frustum builder never writes normals; it passes this array to the mesh as it
              // stands, so its length has to match the vertex array for Unity to accept it.
              _theNormals = value as Vector3[];
            }
        }


        /// <summary>
        /// Allocates the vertices.
        /// </summary>
        /// <returns></returns>
        public static Vector3[] AllocVertices()
        {
            // Returns the shared static array itself, not a new one, so the Alloc methods allocate
            // nothing.
            return _theVertices;
        }

        /// <summary>
        /// Allocates the indizes.
        /// </summary>
        /// <returns></returns>
        public static int[] AllocIndizes()
        {
            return _theIndices;
        }


        /// <summary>
        /// Allocates the texture coordinates.
        /// </summary>
        /// <returns></returns>
        public static Vector2[] AllocTextureCoordinates()
        {
            return _theTextureCoordinates;
        }
    }
}

/// <summary>
/// Base for NPC senses: it limits work to UseSenseNTimesPerSecond cycles, keeps the foe list seeded
/// with the player, and copies the global senses toggle into VisualizeSense.
/// </summary>
public class NPCSenseBase : MonoBehaviour
{
    /// <summary>
    /// Time.time when the last cycle started; it begins at 0, so the first cycle starts once
    /// Time.time passes one interval.
    /// </summary>
    private float _LastUseOfSenseTimeStamp;
    protected GameObject _PlayerFoe;

    public List<GameObject> Foes;

    protected Evolution.IndianHunter.GUI.Controls.IHButton VisButton;

    /// <summary>
    /// Cycles per second; 3 gives an interval of about 0.333 s. At 0 the interval becomes float
    /// infinity and no cycle ever starts.
    /// </summary>
    public float UseSenseNTimesPerSecond = 3;

    /// <summary>
    /// Static, so one value applies to every sense: a frustum mesh is shown only while its NPC is
    /// closer to the player than this.
    /// </summary>
    public static float DisplayDistance = 35;
    public bool VisualizeSense = true;


    /// <summary>
    /// Returns true at most once per interval and restarts the interval from the current time, not
    /// from the previous deadline, so late frames push later cycles back. Example at 3 per second
    /// with the last use at 1.0: a call at 1.2 gives 0.2 &lt; 0.333 and false; a call at 1.4 gives
    /// true and stores 1.4.
    /// </summary>
    protected bool ItsTimeToUseSense()
    {
        var itsTimeToUse = false;
        var now = Time.time;
        if (now - this._LastUseOfSenseTimeStamp > 1.0f / this.UseSenseNTimesPerSecond)
        {
            this._LastUseOfSenseTimeStamp = now;
                // Set back the last time the sense was used to depict that a new cycle has been started
            itsTimeToUse = true;
        }

        return itsTimeToUse;
    }


    protected virtual void Start()
    {
        // Finds the player by GameObject name. If none is found, the error is logged but null is
        // still added to Foes; the frustum test skips null entries.
        this._PlayerFoe = GameObject.Find("char_child_Riding");
        this.Foes = new List<GameObject>();

        if (this._PlayerFoe == null)
        {
            Debug.LogError("NO PLAYER FOUND");
        }

        this.Foes.Add(this._PlayerFoe);
    }


    protected virtual void Awake()
    {
        VisButton = Lanvovio.Mobile.UIContext.Instance.GetComponent<Evolution.IndianHunter.GUI.Controls.IHButton>("VisSense", true);
        // A static event keeps this instance reachable until OnDestroy unsubscribes, so subclasses
        // that override OnDestroy must call base.
        StateManager.OnSensesActiveStateChanged += OnSensesActiveStateChanged;
        // The first value needs both the active and the unlocked flag, while later event updates
        // set it from the active flag alone.
        VisualizeSense = StateManager.AreSensesActive && StateManager.AreSensesUnlocked;
    }

    void OnSensesActiveStateChanged(bool active)
    {
        VisualizeSense = active;
    }

    public virtual void DestroyVisuals()
    {
    }

    public virtual void OnDestroy()
    {
        StateManager.OnSensesActiveStateChanged -= OnSensesActiveStateChanged;
    }
}

namespace Evolution.IndianHunter.Character.NPC
{
    public class NPCSeeSense : NPCSenseBase
    {
        /// <summary>
        /// The current reduced-eyesight flag and the value it had at the last mesh build; a
        /// difference between the two makes the frustum mesh rebuild.
        /// </summary>
        private bool _HasReducedEyeSightAbility;
        private bool _HasReducedEyeSightAbilityOldState;
        public GameObject NPCHead;
        public float NPCViewDistance = 25;
        public float FovX = 145;
        public float FovY = 145;
        /// <summary>
        /// Indices into the head MeshCollider's shared mesh vertices that supply the two upper near
        /// corners; both must be below that mesh's vertex count.
        /// </summary>
        public int HeadUpperLeftVertexIndex = 7;
        public int HeadUpperRightVertexIndex = 3;
        /// <summary>
        /// Frustum corners in head-local space, four on the near rectangle and four on the widened
        /// far rectangle, recalculated every sense cycle.
        /// </summary>
        private Vector3 _vertexLowerRight = Vector3.zero;
        private Vector3 _vertexUpperRight = Vector3.zero;
        private Vector3 _vertexUpperLeft = Vector3.zero;
        private Vector3 _vertexLowerLeft = Vector3.zero;
        private Vector3 _vertexLowerRightFarPlane = Vector3.zero;
        private Vector3 _vertexUpperRightFarPlane = Vector3.zero;
        private Vector3 _vertexLowerLeftFarPlane = Vector3.zero;
        private Vector3 _vertexUpperLeftFarPlane = Vector3.zero;
        /// <summary>
        /// The head's world-space up, used as the near plane's normal and, negated, as the far
        /// plane's normal.
        /// </summary>
        private Vector3 _nearPlaneNormal = Vector3.zero;

        /// <summary>
        /// May be null; the mesh build and the visibility toggle both do nothing without it.
        /// </summary>
        public MeshFilter ViewFrustumMesh;


        public float ActualViewDistance
        {
            // Example: 25 with a difficulty SeeSense factor of 1.2 gives 30.
            get { return this.NPCViewDistance*Difficulty.Chosen.SeeSense; }
        }


        public override void DestroyVisuals()
        {
            Destroy(this.ViewFrustumMesh.gameObject);
        }


        /// <summary>
        /// Example: from 30, the reduced-eyesight upgrade gives 27.
        /// </summary>
        private float _GetEffectiveNPCViewDistance()
        {
            var ret = ActualViewDistance;
            if (this._HasReducedEyeSightAbility)
            {
                ret *= 0.9f; //if this modifier is active npcs see you 90 percent so far
            }
            return ret;
        }

        /// <summary>
        /// Gets the head world space vertex.
        /// </summary>
        /// <param name="inputVertex">The input vertex.</param>
        /// <returns></returns>
        private Vector3 _GetHeadWorldSpaceVertex(Vector3 inputVertex)
        {
            // Treats the input as a point in the head's local space; MultiplyPoint3x4 applies the
            // head transform's position, rotation and scale.
            return this.NPCHead.transform.localToWorldMatrix.MultiplyPoint3x4(inputVertex);
        }

        /// <summary>
        /// Short alias used where many corners are converted on one line.
        /// </summary>
        private Vector3 _GHWSV(Vector3 inputVertex)
        {
            return this._GetHeadWorldSpaceVertex(inputVertex);
        }

        /// <summary>
        /// Draws the near rectangle in magenta, the far rectangle in green and the four edges
        /// joining them in red. Debug.DrawLine lines last a single frame, and this runs only on
        /// sense cycles.
        /// </summary>
        private void _DrawNPCDebugFrustum()
        {
            Debug.DrawLine(this._GHWSV(this._vertexLowerRight), this._GHWSV(this._vertexUpperRight), Color.magenta);
            Debug.DrawLine(this._GHWSV(this._vertexUpperRight), this._GHWSV(this._vertexUpperLeft), Color.magenta);
            Debug.DrawLine(this._GHWSV(this._vertexUpperLeft), this._GHWSV(this._vertexLowerLeft), Color.magenta);
            Debug.DrawLine(this._GHWSV(this._vertexLowerLeft), this._GHWSV(this._vertexLowerRight), Color.magenta);

            Debug.DrawLine(this._GHWSV(this._vertexLowerRightFarPlane), this._GHWSV(this._vertexUpperRightFarPlane),
                           Color.green);
            Debug.DrawLine(this._GHWSV(this._vertexUpperRightFarPlane), this._GHWSV(this._vertexUpperLeftFarPlane),
                           Color.green);
            Debug.DrawLine(this._GHWSV(this._vertexUpperLeftFarPlane), this._GHWSV(this._vertexLowerLeftFarPlane),
                           Color.green);
            Debug.DrawLine(this._GHWSV(this._vertexLowerLeftFarPlane), this._GHWSV(this._vertexLowerRightFarPlane),
                           Color.green);

            Debug.DrawLine(this._GHWSV(this._vertexLowerRightFarPlane), this._GHWSV(this._vertexLowerRight), Color.red);
            Debug.DrawLine(this._GHWSV(this._vertexUpperRightFarPlane), this._GHWSV(this._vertexUpperRight), Color.red);
            Debug.DrawLine(this._GHWSV(this._vertexUpperLeftFarPlane), this._GHWSV(this._vertexUpperLeft), Color.red);
            Debug.DrawLine(this._GHWSV(this._vertexLowerLeftFarPlane), this._GHWSV(this._vertexLowerLeft), Color.red);
        }


        /// <summary>
        /// Deep copy allows to copy arrays while enlargen and copy them. 
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="copyFrom">The array to copy </param>
        /// <param name="copyTo">The array to copy TO</param>
        /// <param name="howOften"> How often we should copy the copyFrom Array into the copyTo Array</param>
        private static void deepCopy<T>(T[] copyFrom, T[] copyTo, int howOften)
        {
            // Copy i starts at i × the source length, so copyTo needs at least howOften × that
            // length entries, or an IndexOutOfRangeException is thrown; 4 texture coordinates × 12
            // fill all 48 slots.
            for (var i = 0; i < howOften; i++)
            {
                for (var p = 0; p < copyFrom.Count(); p++)
                {
                    copyTo[i*copyFrom.Count() + p] = copyFrom[p];
                }
            }
        }

        /// <summary>
        /// Works like deepCopy but adds i × offset to each copied value, turning one quad's indices
        /// into the i-th quad's. Example with 0,1,2,2,3,0 and offset 4: copy 1 becomes 4,5,6,6,7,4
        /// at positions 6 to 11, and 12 copies fill all 72 slots.
        /// </summary>
        private static void deepCopyInts(int[] copyFrom, int[] copyTo, int howOften, int offset)
        {
            for (var i = 0; i < howOften; i++)
            {
                for (var p = 0; p < copyFrom.Count(); p++)
                {
                    copyTo[i*copyFrom.Count() + p] = copyFrom[p] + i*offset;
                }
            }
        }

        /// <summary>
        /// Writes four consecutive slots of the shared vertex buffer, so the corner order given
        /// here is the order that quad indices 0 to 3 and the texture corners refer to.
        /// </summary>
        private void _AssignFourVertices(int offset, Vector3 v0, Vector3 v1, Vector3 v2, Vector3 v3)
        {
            VertexAndIndexAllocator.Vertices[offset] = v0;
            VertexAndIndexAllocator.Vertices[offset + 1] = v1;
            VertexAndIndexAllocator.Vertices[offset + 2] = v2;
            VertexAndIndexAllocator.Vertices[offset + 3] = v3;
        }

        /// <summary>
        /// Builds the mesh only when it is still empty or the eyesight flag has changed since the
        /// last build. Otherwise the mesh keeps the corners from that earlier build, even though
        /// the corners are recalculated every cycle.
        /// </summary>
        private void _ConstructNPCViewFrustum()
        {
            if (this.ViewFrustumMesh != null && (this.ViewFrustumMesh.mesh.vertexCount == 0 ||
                this._HasReducedEyeSightAbility != this._HasReducedEyeSightAbilityOldState))
            {
                var indiziesToCopy = VertexAndIndexAllocator.AllocIndizes();

                // One quad as two triangles, 0-1-2 and 2-3-0, which share the edge from corner 0
                // to corner 2.
                var quadIndicies = new int[6];
                var textureCoordinatesToCopy = VertexAndIndexAllocator.AllocTextureCoordinates();
                var quadTextureCoordinates = new Vector2[4];

                // Maps the whole texture onto each quad, in the same corner order used by
                // _AssignFourVertices.
                quadTextureCoordinates[0] = new Vector2(0.0f, 1.0f);
                quadTextureCoordinates[1] = new Vector2(0.0f, 0.0f);
                quadTextureCoordinates[2] = new Vector2(1.0f, 0.0f);
                quadTextureCoordinates[3] = new Vector2(1.0f, 1.0f);

                quadIndicies[0] = 0;
                quadIndicies[1] = 1;
                quadIndicies[2] = 2;
                quadIndicies[3] = 2;
                quadIndicies[4] = 3;
                quadIndicies[5] = 0;

                // Index data for 12 quads is written, but only the first 5 quads get vertices
                // below; the remaining indices point at entries 20 to 47, which this method leaves
                // untouched.
                deepCopyInts(quadIndicies, indiziesToCopy, 12, 4);

                deepCopy(quadTextureCoordinates, textureCoordinatesToCopy, 12);

                // Quads in buffer order: far rectangle (0-3), left side (4-7), right side (8-11),
                // top (12-15) and bottom (16-19). The sides join near and far corners of the same
                // edge; the near rectangle gets no quad.
                this._AssignFourVertices(0, this._vertexUpperLeftFarPlane, this._vertexLowerLeftFarPlane,
                                         this._vertexLowerRightFarPlane, this._vertexUpperRightFarPlane);
                this._AssignFourVertices(4, this._vertexUpperLeft, this._vertexLowerLeft, this._vertexLowerLeftFarPlane,
                                         this._vertexUpperLeftFarPlane);
                this._AssignFourVertices(8, this._vertexUpperRight, this._vertexLowerRight, this._vertexLowerRightFarPlane,
                                         this._vertexUpperRightFarPlane);
                this._AssignFourVertices(12, this._vertexUpperLeft, this._vertexUpperLeftFarPlane,
                                         this._vertexUpperRightFarPlane, this._vertexUpperRight);
                this._AssignFourVertices(16, this._vertexLowerLeft, this._vertexLowerLeftFarPlane,
                                         this._vertexLowerRightFarPlane, this._vertexLowerRight);


                this.ViewFrustumMesh.mesh.Clear();
                // Unity copies these arrays into the mesh, which is what lets the next NPC
                // overwrite the shared buffers without changing this mesh.
                this.ViewFrustumMesh.mesh.vertices = VertexAndIndexAllocator.Vertices;
                this.ViewFrustumMesh.mesh.uv = VertexAndIndexAllocator.TextureCoordinates;
                this.ViewFrustumMesh.mesh.normals = VertexAndIndexAllocator.Normals;
                this.ViewFrustumMesh.mesh.triangles = VertexAndIndexAllocator.Indices;
                // Recording the flag here stops further rebuilds until it changes again.
                this._HasReducedEyeSightAbilityOldState = this._HasReducedEyeSightAbility;
            }
        }

        /// <summary>
        /// Widens the far rectangle by the fixed amounts FovX/30 and FovY/30 along its own unit
        /// edges, so the growth does not scale with view distance. Each corner is placed from the
        /// opposite corner of the same edge. With FovX 145 the offset is about 4.83, so a top edge
        /// 0.2 long puts the upper-left far corner 4.83 from the upper-right one, 4.63 beyond the
        /// old upper-left.
        /// </summary>
        private Vector3 _CalculateFOVedFarCoordinates(Vector3 upperLeftFarPlane, Vector3 upperRightFarPlane,
                                                      Vector3 lowerLeftFarPlane, Vector3 lowerRightFarPlane, bool isLeft,
                                                      bool isUpper)
        {
            // Unit edge directions: leftSide runs along the top edge toward the left and rightSide
            // along the bottom edge toward the left; topSide and bottemSize run along the left and
            // right edges toward the top.
            var leftSide = upperLeftFarPlane - upperRightFarPlane;
            var rightSide = lowerLeftFarPlane - lowerRightFarPlane;
            var topSide = upperLeftFarPlane - lowerLeftFarPlane;
            var bottemSize = upperRightFarPlane - lowerRightFarPlane;

            leftSide.Normalize();
            rightSide.Normalize();
            topSide.Normalize();
            bottemSize.Normalize();

            var xSideOffset = this.FovX/30f;
            var ySideOffset = this.FovY/30f;

            var theVector = Vector3.zero;
            // Upper corners move up by ySideOffset and lower ones move down. Left corners are
            // measured leftward from the right-hand corner, and right corners rightward from the
            // left-hand corner.
            if (isUpper)
            {
                if (isLeft)
                {
                    theVector = upperRightFarPlane + leftSide*xSideOffset + bottemSize*ySideOffset;
                }
                else
                {
                    // Right
                    theVector = upperLeftFarPlane - leftSide*xSideOffset + topSide*ySideOffset;
                }
            }
            else
            {
                if (isLeft)
                {
                    theVector = lowerRightFarPlane + rightSide*xSideOffset - bottemSize*ySideOffset;
                }
                else
                {
                    // Right
                    theVector = lowerLeftFarPlane - rightSide*xSideOffset - topSide*ySideOffset;
                }
            }
            return theVector;
        }

        /// <summary>
        /// Recalculates the eight head-local corners. Without NPCHead nothing changes, and the
        /// previous corners, or zero vectors before the first run, stay in use.
        /// </summary>
        private void _CalculateViewFrustumFromNPCHeadPosition()
        {
            if (this.NPCHead != null)
            {
                var headMesh = this.NPCHead.GetComponent<MeshCollider>();
                if (headMesh != null)
                {
                    // With a MeshCollider on the head, the upper near corners come from two of its
                    // mesh vertices and the lower ones sit 0.5 along local x from them. Without
                    // one, fixed upper corners 0.2 apart on z are used, with lower corners 0.1
                    // along x.
                    this._nearPlaneNormal = headMesh.transform.up;
                    this._vertexUpperRight = headMesh.sharedMesh.vertices[this.HeadUpperLeftVertexIndex] + new Vector3(0, 0, 0);
                    this._vertexUpperLeft = headMesh.sharedMesh.vertices[this.HeadUpperRightVertexIndex] + new Vector3(0, 0, 0);
                    this._vertexLowerLeft = this._vertexUpperLeft;
                    this._vertexLowerLeft.x += 0.5f;
                    this._vertexLowerRight = this._vertexUpperRight;
                    this._vertexLowerRight.x += 0.5f;
                }
                else
                {
                    this._vertexUpperRight = new Vector3(0, 0, -0.1f);
                    this._vertexUpperLeft = new Vector3(-0, 0, 0.1f);
                    this._nearPlaneNormal = this.NPCHead.transform.up;
                    this._vertexLowerLeft = this._vertexUpperLeft;
                    this._vertexLowerLeft.x += 0.1f;
                    this._vertexLowerRight = this._vertexUpperRight;
                    this._vertexLowerRight.x += 0.1f;
                }

                // The frustum points along head-local +y, which matches _nearPlaneNormal being the
                // head's world up. Example: at an effective distance of 25, each far corner sits
                // 25 units along local y from its near corner before widening.
                var viewDirection = new Vector3(0.0f, 1f, 0.0f);

                var lowerRightFarPlane = this._vertexLowerRight + viewDirection*this._GetEffectiveNPCViewDistance();
                    //since it is the far plane calulate the vector by addding the view distance and the near plane
                var upperRightFarPlane = this._vertexUpperRight + viewDirection*this._GetEffectiveNPCViewDistance();
                    //see as above. addding view distance to the near plane
                var upperLeftFarPlane = this._vertexUpperLeft + viewDirection*this._GetEffectiveNPCViewDistance();
                    //see as above. Adding view distance to the near plane
                var lowerLeftFarPlane = this._vertexLowerLeft + viewDirection*this._GetEffectiveNPCViewDistance();
                    //see as above. adding view distance to the near plane

                this._vertexUpperLeftFarPlane = this._CalculateFOVedFarCoordinates(upperLeftFarPlane, upperRightFarPlane,
                                                                                   lowerLeftFarPlane, lowerRightFarPlane,
                                                                                   true, true);
                this._vertexUpperRightFarPlane = this._CalculateFOVedFarCoordinates(upperLeftFarPlane, upperRightFarPlane,
                                                                                    lowerLeftFarPlane, lowerRightFarPlane,
                                                                                    false, true);
                this._vertexLowerLeftFarPlane = this._CalculateFOVedFarCoordinates(upperLeftFarPlane, upperRightFarPlane,
                                                                                   lowerLeftFarPlane, lowerRightFarPlane,
                                                                                   true, false);
                this._vertexLowerRightFarPlane = this._CalculateFOVedFarCoordinates(upperLeftFarPlane, upperRightFarPlane,
                                                                                    lowerLeftFarPlane, lowerRightFarPlane,
                                                                                    false, false);
            }
        }

        /// <summary>
        /// Gets the distance to plane.
        /// </summary>
        /// <param name="pointWithinPlane">A point which inside the plane.</param>
        /// <param name="planeNormal">The normal of the plane .</param>
        /// <param name="positionPoint">A random point in 3D space .</param>
        /// <returns>the distance between the point and the palne. If the distance is positiv the point is inside the plane (or on the plane). If the point is negative the point lies outside the plane.</returns>
        private float _GetDistanceToPlane(Vector3 pointWithinPlane, Vector3 planeNormal, Vector3 positionPoint)
        {
            // If the distance between the plane and the position point is positiv the point is inside (or on) the plane
            // if it is negative the point is outside the point.
            return Vector3.Dot(planeNormal, positionPoint - pointWithinPlane);
        }

        /// <summary>
        /// Determines whether [is position inside view frustum] [the specified position point].
        /// </summary>
        /// <param name="positionPoint">The position point.</param>
        /// <returns></returns>
        private bool _IsPositionInsideViewFrustum(Vector3 positionPoint)
        {
            var isInside = false;

            // The near plane passes through the upper-left near corner with the head's up as
            // normal, so positive means in front of the head. The far plane passes through the
            // widened upper-left far corner with the reversed normal, so positive means short of
            // the far end.
            var nearSpaceDistance = this._GetDistanceToPlane(this._GHWSV(this._vertexUpperLeft), this._nearPlaneNormal, positionPoint);

            var farSpaceDistance = this._GetDistanceToPlane(this._GHWSV(this._vertexUpperLeftFarPlane), -this._nearPlaneNormal, positionPoint);

            // calculate the normal of the left plane
            var leftPlaneNormal =
                Vector3.Cross(
                    this._GHWSV(this._vertexLowerLeft) - this._GHWSV(this._vertexUpperLeft),
                    this._GHWSV(this._vertexUpperLeft) - this._GHWSV(this._vertexUpperLeftFarPlane));
            // Normalizing makes each distance below a distance in world units. The order of the
            // cross-product operands decides which side counts as positive, so swapping them flips
            // that plane's test.
            leftPlaneNormal.Normalize();

            // Calculate the normal of the right plane
            var rightPlaneNormal =
                Vector3.Cross(
                    this._GHWSV(this._vertexUpperRight) - this._GHWSV(this._vertexUpperRightFarPlane),
                    this._GHWSV(this._vertexLowerRight) - this._GHWSV(this._vertexUpperRight));
            rightPlaneNormal.Normalize();

            // get the distance from the left plane using this normal
            var leftPlaneDistance = this._GetDistanceToPlane(this._GHWSV(this._vertexUpperLeft), leftPlaneNormal, positionPoint);

            // get the distance from the right plane using this normal
            var rightPlaneDistance = this._GetDistanceToPlane(this._GHWSV(this._vertexUpperRight), rightPlaneNormal, positionPoint);

            // The negation decides which side of the upper plane is positive; the lower plane uses
            // the same operand pattern without it, so the two normals face roughly opposite ways.
            var upperPlaneNormal =
                -(Vector3.Cross(
                    this._GHWSV(this._vertexUpperLeftFarPlane) - this._GHWSV(this._vertexUpperLeft), this._GHWSV(this._vertexUpperRight) - this._GHWSV(this._vertexUpperLeft)));
            upperPlaneNormal.Normalize();

            var upperPlaneDistance = this._GetDistanceToPlane(this._GHWSV(this._vertexUpperLeft), upperPlaneNormal, positionPoint);


            var lowerPlaneNormal = Vector3.Cross(
                this._GHWSV(this._vertexLowerLeftFarPlane) - this._GHWSV(this._vertexLowerLeft),
                this._GHWSV(this._vertexLowerRight) - this._GHWSV(this._vertexLowerLeft));
            lowerPlaneNormal.Normalize();

            var lowerPlaneDistance = this._GetDistanceToPlane(this._GHWSV(this._vertexLowerLeft), lowerPlaneNormal, positionPoint);

            // All six distances must be strictly positive, so a point lying exactly on any plane
            // counts as outside.
            if (leftPlaneDistance > 0 && rightPlaneDistance > 0 && nearSpaceDistance > 0 && farSpaceDistance > 0 &&
                upperPlaneDistance > 0 && lowerPlaneDistance > 0)
            {
                isInside = true;
                Debug.Log("Found a foe");
            }
            return isInside;
        }

        /// <summary>
        /// Scans Foes in list order and returns the first one inside, or null. Null entries are
        /// skipped, including destroyed objects, which Unity compares equal to null.
        /// </summary>
        private GameObject _GetFirstFoeInsideViewFrustum()
        {
            GameObject ret = null;
            for (var i = 0; i < this.Foes.Count; i++)
            {
                var thisFoe = this.Foes[i];
                if (thisFoe != null)
                {
                    var foePosition = thisFoe.transform.position;

                    if (this._IsPositionInsideViewFrustum(foePosition))
                    {
                        ret = thisFoe;
                        break;
                    }
                }
            }

            return ret;
        }


        /// <summary>
        /// Reports at most one foe per cycle. The WaypointAbility on this GameObject must implement
        /// ISeeSenseCallback; otherwise the as cast gives null and the call throws.
        /// </summary>
        private void _See()
        {
            var theFoe = this._GetFirstFoeInsideViewFrustum();
            if (theFoe != null)
            {
                var hasSeenCallback = this.GetComponent<WaypointAbility>() as ISeeSenseCallback;

                hasSeenCallback.HasSeen(theFoe);
            }
        }

        /// <summary>
        /// Shows the frustum mesh only while VisualizeSense is on and this NPC is within
        /// DisplayDistance of the player; for example, it is hidden at 40 units with the default of
        /// 35. The active checks skip SetActiveRecursively when the state already matches.
        /// </summary>
        private void _UpdateSenseVisual()
        {
            if (this.ViewFrustumMesh != null)
            {
                if (VisualizeSense)
                {
                    if (
                        Vector3.Distance(transform.position, this._PlayerFoe.transform.position) < DisplayDistance)
                    {
                        // We are in a visible area
                        if (!this.ViewFrustumMesh.gameObject.active)
                        {
                            this.ViewFrustumMesh.gameObject.SetActiveRecursively(true);
                        }
                    }
                    else
                    {
                        // We are _NOT_ in a visible area
                        if (this.ViewFrustumMesh.gameObject.active)
                        {
                            this.ViewFrustumMesh.gameObject.SetActiveRecursively(false);
                        }
                    }
                }
                else
                {
                    if (this.ViewFrustumMesh.gameObject.active)
                    {
                        this.ViewFrustumMesh.gameObject.SetActiveRecursively(false);
                    }
                }
            }
        }


        private bool _IsReducedEyeSightAbilityAvailable()
        {
            var hasAbility = false;
            hasAbility = REFACTOR_LEGACY_TODO.IsUpgradeAvailable(UpgradeIdentifier.UpgradeIndianEyeSightAbility);
            return hasAbility;
        }

        /// <summary>
        /// Re-reads the upgrade after any purchase, whatever product was bought. On the next cycle
        /// the view distance shrinks, and because the flag now differs from its last-built value,
        /// the mesh is rebuilt.
        /// </summary>
        private void HandleIAPManagerInstanceProductSuccessfullyPurchased(UpgradeIdentifier productIdentifier, int quantity)
        {
            var hasReducedEyesightAbility = this._IsReducedEyeSightAbilityAvailable();
            this._HasReducedEyeSightAbility = hasReducedEyesightAbility;
        }

        /// <summary>
        /// The order matters: corners are recalculated first, so the debug lines, the mesh build
        /// and the foe test all use this cycle's geometry. Building before the first calculation
        /// would fill the mesh with zero corners.
        /// </summary>
        private void Update()
        {
            var itsTimeToDoAnotherCycleWithTheSense = this.ItsTimeToUseSense();
            if (itsTimeToDoAnotherCycleWithTheSense)
            {
                this._CalculateViewFrustumFromNPCHeadPosition();
                this._DrawNPCDebugFrustum();
                this._ConstructNPCViewFrustum();
                this._See();
                this._UpdateSenseVisual();
            }
        }


        protected override void Awake()
        {
            base.Awake();
            // Reads the upgrade once at startup; afterwards the flag changes only through the
            // purchase handler.
            var hasReducedEyesightAbility = this._IsReducedEyeSightAbilityAvailable();
            this._HasReducedEyeSightAbility = hasReducedEyesightAbility;
        }
    }


    /// <summary>
    /// This class is an extension for the EsacpeBebaviour which is used only by the prarie dogs. 
    /// </summary>
    [RequireComponent(typeof (NpcCharacter))]
    public class PrairieDogExtension : EscapeBehaviour
    {
        /// <summary>
        /// The waypoint the dog returns to after a flee; it is the nearest waypoint at Start and
        /// after each arrival that is not part of a flee.
        /// </summary>
        private BisonWaypoint _HomeWayPoint;
        private BisonWaypoint _destinationBisonWaypoint;
        /// <summary>
        /// True from the end of the 60-second flee wait until the next arrival; while it is set,
        /// ordinary waypoint moves are blocked.
        /// </summary>
        private bool _IsReturning = false;

        protected override void Awake()
        {
            // Registers waypoints by tag before base.Awake, using the PrairieDogWaypoint tag when
            // no tag name is set.
            if (this.WayPointTagName == null)
            {
                this.AddWaypointsToContainer("PrairieDogWaypoint");
            }
            else
            {
                this.AddWaypointsToContainer(this.WayPointTagName);
            }

            base.Awake();
        }

        private void Start()
        {
            base.Start();
            // Runs after base.Start, so the home waypoint is taken from wherever the dog stands
            // when it starts.
            this._HomeWayPoint = this.GetNearestWaypointFromHere(base.gameObject.transform.position);
        }

        private void Update()
        {
            base.Update();
            // Runs every frame after base.Update, so the running flag ends each frame set to
            // IsAlwaysRunning.
            this.SetRunning(IsAlwaysRunning);
        }


        /// <summary>
        /// Waits a fixed 60 seconds whether or not the flee point has been reached, then marks the
        /// dog as returning and sends it to _HomeWayPoint at its usual pace.
        /// </summary>
        protected override System.Collections.IEnumerator FleeToNewWaypoint(BisonWaypoint newBisonWaypoint)
        {
            this.SetRunning(true);
            this.IsFleeing = true;
            MoveToWaypoint(newBisonWaypoint);
            yield return new WaitForSeconds(60f);
            this.IsFleeing = false;
            this._IsReturning = true;
            this.SetRunning(IsAlwaysRunning);
            this.MoveToWaypoint(this._HomeWayPoint);
        }

        protected override BisonWaypoint GetNextWaypointFromHere()
        {
            return GetANearWaypointFromHere(base.gameObject.transform.position);
        }

        /// <summary>
        /// While fleeing, reaching the flee point leaves home unchanged. Any other arrival,
        /// including the return trip, makes the nearest waypoint the new home and ends the
        /// returning state.
        /// </summary>
        protected override void DestinationReached(BisonWaypoint theWayPoint)
        {
            if (!this.IsFleeing) {
                this._HomeWayPoint = this.GetNearestWaypointFromHere(base.gameObject.transform.position);
            }
            if (this._IsReturning)
            {
                this._IsReturning = false;
            }
        }


        protected override bool CanMoveToNextWaypoint()
        {
            return base.CanMoveToNextWaypoint() && !this.IsFleeing && !this._IsReturning;
        }

        /// <summary>
        /// Returns 16 for both the minimum and the maximum when attentive, and 0 otherwise; isMin
        /// is not used.
        /// </summary>
        protected override float GetMinMaxWaypointWaitTime(bool isMin)
        {
            float ret = 0;
            if(IsAttendive)
            {
                ret = 16;
            }
            return ret;
        }

    	protected override void Flee()
    	{
    		// The flee point chosen here is also passed to TellTheOthersToFleeToFleePoint, so the
    		// others head to the same place.
    		this._destinationBisonWaypoint = this._GetFleePoint();
    		StartCoroutine(FleeToNewWaypoint(this._destinationBisonWaypoint));
            TellTheOthersToFleeToFleePoint(this._destinationBisonWaypoint);
    	}

        /// <summary>
        /// Hits still cause a flee through WeWereHit below, which calls Flee after the base hit
        /// handling.
        /// </summary>
        protected override bool DoFleeOnHit()
        {
            return false;
        }

        public override bool WeWereHit(GameObject hitBy, GameObject which, Vector3 point, Vector3 direction)
        {
            // The base result is returned unchanged, and Flee runs on every hit.
            var ret = base.WeWereHit(hitBy, which, point, direction);
            this.Flee();
            return ret;
        }
    }
}

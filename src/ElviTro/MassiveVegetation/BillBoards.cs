using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using System;
using System.Linq;

namespace ElviTro.MassiveVegetation
{
    [RequireComponent(typeof(MeshFilter))]
    [RequireComponent(typeof(MeshRenderer))]
    [ExecuteInEditMode]
    [AddComponentMenu("ElviTro/BillBoards")]
    /// <summary>
    /// BillBoards component, allowing both grass and trees using one or more images on a Sprite/Texture Atlas (sub-sprites & sub-textures). BillBoards are rendered using a shader with geometry shader stages,
    /// enabling a single vertex to create a billboard view while lighting is also supported.
    /// </summary>
    public class BillBoards : MonoBehaviour, ISerializationCallbackReceiver
    {
        /// <summary>
        /// a static game object reference that is set when the Editor BillBoard tool is active, enabling behaviors to set and reset properties accordingly.
        /// </summary>
        public static GameObject EditorBillBoard;

        /// <summary>
        /// Rotation modes available
        /// </summary>
        public enum eRotationMode
        {
            /// <summary>
            /// Rotate billboard Y axis looking at camera position only. Useful if the camera is using an Orthographic Projection mode.
            /// </summary>
            RotateY_LookCameraPosition = 0,
            /// <summary>
            /// Rotate billboard Y axis looking at same display direction as Camera. Best option when using Perspective Camera mode. 
            /// </summary>
            RotateY_LookCameraDirection = 1
        }
        /// <summary>
        /// Transparency modes available
        /// </summary>
        public enum eTransparencyMode
        {
            /// <summary>
            /// No transparency modes are active. Surfaces expecting full transparent areas to be seen through (holes), might look bad.
            /// </summary>
            Opaque = 0,
            /// <summary>
            /// Surfaces are drawn with alpha-cutoff testing, which means once alpha ~ 0 a surface pixel will be completely see-through, otherwise will be opaque. While rendering faster, surfaces
            /// ignore alpha transparency areas, resulting in a "jagged" look.
            /// </summary>
            CutOffAlphaTest = 1,
            /// <summary>
            /// Surfaces are drawn similar to the CutOffAlphaTest mode, but with Graphic's card multi-sample anti-aliasing enabled, "softening" the jagged surface look, but at the cost
            /// of extra rendering and that Graphics Project's multi-sampling needs also to be enabled.
            /// </summary>
            CutOffAlphaToCoverage = 2,
            /// <summary>
            /// Alpha transparency is used, giving smooth results, but the most expensive draw mode in terms of performance and it is not the recommended option for BillBoards.
            /// </summary>
            BlendTransparent = 3,
        }
        /// <summary>
        /// If billboards can cast shadows.
        /// </summary>
        public enum eCastShadows
        {
            /// <summary>
            /// Billboards do not cast any shadows.
            /// </summary>
            Off     = 0,
            /// <summary>
            /// Billboards cast shadows, a very expensive operation.
            /// </summary>
            On      = 1,
            /// <summary>
            /// Billboards do not cast shadows, but they are faked by drawing a special oval shape with gradient alpha which approximates the alpha of the billboard.
            /// </summary>
            FakeProjection  = 2,
        }
        /// <summary>
        /// Whether the texture distribution of billboards should be random or with a specific texture distribution.
        /// </summary>
        public enum eDistributionType
        {
            Regular = 0,
            TextureBased = 1
        }

        // Settings currently saved
        /// <summary>
        /// Receive Shadows setting
        /// </summary>
        [SerializeField]
        public bool ReceiveShadows = false;
        /// <summary>
        /// Receive shaded found in automatic lighting
        /// </summary>
        [SerializeField]
        public bool ReceiveLighting = false;
        /// <summary>
        /// How much an ambient occlusion (self avoidance of light), should be visible in the shader. Higher values make lower vertex positions (at the bottom of billboard) darker.
        /// </summary>
        /// 
        [SerializeField]
        public float AmbientOcclusionAmount = 0f;

        /// <summary>
        /// Mip Map bias, adjusting quality based on distance of camera to billboards. A positive bias would produce a more pixelated billboards, but could give smoother no-pixelated tones with
        /// very long distance, while a negative bias would make faster distance billboards and might cause a longer more expensive distance confusion (anti-aliasing) in between batches when the camera
        /// gets closer to the surface of a batch.
        /// The favorite negative bias effect is to set a large negative bias, which would otherwise exaggerate "texture swapping", but fog would hide this ugly effect. This setting would allow a simple
        /// billboard batch to be handling thousands of meters away from the observer without problems.
        /// </summary>
        [SerializeField]
        public float MipMapBias = 0f;

        /// <summary>
        /// Wether this batch of billboards shound enable distance culling. This feature is recommended only to batches which are expeted to be viewed distantly and that the
        /// draw of billboards removal is only visible from far, and with fog to blossom it, since wheather removal might create a different effect if user is expected to exactly always see everything.
        /// </summary>
        [SerializeField]
        public bool DistanceCullingEnabled = false;
        [SerializeField]
        public eRotationMode RotationMode = eRotationMode.RotateY_LookCameraDirection;
        [SerializeField]
        public eTransparencyMode TransparencyMode = eTransparencyMode.CutOffAlphaToCoverage;
        /// <summary>
        /// True wether this batch should sort its vertices by distance to the camera, so units that are behind another unit are drawn first.
        /// It might alter performance negatively.
        /// </summary>
        [SerializeField]
        public bool DepthSortingEnabled = true;
        private Vector3 DepthSortingLastCamPosition = Vector3.zero;
        /// <summary>
        /// True wether this batch should enable wind animation.
        /// </summary>
        [SerializeField]
        public bool mWindAnimationEnabled = false;
        [SerializeField]
        public bool mDoubleBillboardAnimation = false;
        /// <summary>
        /// Color tint applied to the billboards.
        /// </summary>
        [SerializeField]
        public Color ColorTint = Color.white;
        /// <summary>
        /// What alpha cutoff should be used.
        /// </summary>
        [SerializeField]
        public float AlphaCutoff = 0.5f;
        /// <summary>
        /// How much shadow attenuation will be subtracted in the billboards.
        /// </summary>
        [SerializeField]
        public float ShadowsStrength = 0.65f;
        /// <summary>
        /// light ambient that the billboard can receive.
        /// </summary>
        [SerializeField]
        public float LightAmbient = 0.35f;
        /// <summary>
        /// Multiplier of the brightness of applied lighting.
        /// </summary>
        [SerializeField]
        public float LightIntensity = 1f;
        [SerializeField]
        public eCastShadows CastShadows = eCastShadows.On;
        /// <summary>
        /// The billboard mode affects how at which degree up the billboard will look up to the camera. At 100% it will completely look up, and at 0% it will be aligned aware from it.
        /// </summary>
        [SerializeField]
        public float BillboardsVerticality = 1;

        /// <summary>
        /// Fake shadows texture to be used
        /// </summary>
        [SerializeField]
        public Texture2D FakeShadowTexture;
        /// <summary>
        /// Extra height in world units for the fake projection texture to be adjust independently to all billboards.
        /// </summary>
        [SerializeField]
        public float FakeShadowHeight = 0f;

        /// <summary>
        /// What the overall loaded scale will be multiplied with. The default value is 1 or 100% scale in both axis.
        /// </summary>
        [SerializeField]
        public float OverallScaleMultiplier = 1f;

        /// <summary>
        /// A multiplier to be applied independently to the vertical scale of the billboards.
        /// </summary>
        [SerializeField]
        public float OverallHeightMultiplier = 1f;

        /// <summary>
        /// if we should display info labels once inside the Editor context
        /// </summary>
        [SerializeField]
        public bool DrawLabelsInEditor = true;

        /// <summary>
        /// Maximum view distance to consider a billboard to be visible, thus rendered in the pipeline.
        /// </summary>
        [SerializeField]
        public float DistanceCullingMax = 999f;

        /// <summary>
        /// Fade distance (if any) after DistanceCullingMax. Within this range, billboards are fading out visually, but they will still receive rendering data, so you should balance this
        /// value with CulingMax depending on your world and hardware limitations.
        /// </summary>
        [SerializeField]
        public float DistanceCullingFade = 30f;
        [SerializeField]
        public bool mCheckGroundInMultiCreate = true;
        /// <summary>
        /// Speed of wind blowing onto the billboards' surface.
        /// </summary>
        [SerializeField]
        public float mWindSpeed = 0.5f;
        /// <summary>
        /// Distortion amount of wind blowing onto the billboards' surface.
        /// </summary>
        [SerializeField]
        public float mWindDistortion = 3f;
        /// <summary>
        /// When adding units, we can prevent some of them if their vertical height is within this lower bound.
        /// </summary>
        [SerializeField]
        public float RestrictBoundsYMin = float.MinValue;
        /// <summary>
        /// When adding units, we can prevent some of them if their vertical height is within this upper bound.
        /// </summary>
        [SerializeField]
        public float RestrictBoundsYMax = float.MaxValue;
        /// <summary>
        /// Balance of how much we want the "tall" part of the texture (Y axis), to be shown when generating units.
        /// </summary>
        /// 
        [SerializeField]
        public float DistributionTextureDrawHeightPercent = 0.5f;

        /// <summary>
        /// When drawin the distribution texture (Scene View), how much alpha it should be drawn to.
        /// </summary>
        /// 
        [SerializeField]
        public float DistributionTextureDrawAlpha = 0.5f;

        /// <summary>
        /// When generating units, what grayscale in the distribution texture be considered in the threshold region (0) to be discarded. Higher value, more strict, meaning
        /// if value is set to 1, all pixels are considered as "discarded".
        /// </summary>
        [SerializeField]
        public float DistributionTextureThreshold = 0.5f;

        /// <summary>
        /// distribution texture to be used when adding units.
        /// </summary>
        [SerializeField]
        public Texture2D DistributionTexture;
        /// <summary>
        /// Tile of distribution texture
        /// </summary>
        [SerializeField]
        public Vector2 DistributionTextureTile = new Vector2(1, 1);
        /// <summary>
        /// How to distribute the generation of units, in a regular basis or based on an distribution texture mask (which might have been procedurally generated).
        /// </summary>
        [SerializeField]
        public eDistributionType DistributionType = eDistributionType.Regular;
        /// <summary>
        /// Texture distribution offset
        /// </summary>
        [SerializeField]
        public Vector2 DistributionTextureOffset = Vector2.zero;

        /// <summary>
        /// Each billboard has a different vertex, and all of them are listed here.
        /// </summary>
        [System.NonSerialized]
        [HideInInspector]
        public List<BillBoardUnit> Units = new List<BillBoardUnit>();

        /// <summary>
        /// Indicates that this batch of billboards has a "limited loading area", that is, instead of using all the billboard's surface to plant units, we limit
        /// the units to be planted in the bounds of a MeshRenderer.
        /// </summary>
        [SerializeField]
        public MeshRenderer RestrictToBoundsMeshRenderer;

        /// <summary>
        /// Indicates that this batch of billboards is restricted to plant (load) units within these bounds.
        /// </summary>
        [SerializeField]
        public Bounds RestrictToBounds;

        /// <summary>
        /// If we should restrict height bounds too.
        /// </summary>
        [SerializeField]
        public bool RestrictBoundsY = false;

        /// <summary>
        /// Serializable form of "Units", which is required for proper Unity serialization.
        /// </summary>
        [HideInInspector]
        [SerializeField]
        public float[] SerializableUnits;

        /// <summary>
        /// All sprites/textures available in this batch to be created.
        /// </summary>
        [HideInInspector]
        [SerializeField]
        public SpriteInfo[] mParts = new SpriteInfo[0];
        /// <summary>
        /// METERS: Minimum separation between each billboard.
        /// After being changed via code, you need to call Refresh to make the change effective.
        /// </summary>
        [SerializeField]
        public float mMinBillboardSeparation = 2f;
        /// <summary>
        /// METERS: generation random range ensures there's a limited up to and down to value that will add
        /// randomness when generation billboards by themselves. Useful when data has been planted with very regular units.
        /// </summary>
        [SerializeField]
        public float mGenerationRandomRange = 0.2f;
        /// <summary>
        /// Max number of units per page utilized by the Editor panel. Once loading a new file, the number of pages is updated.
        /// </summary>
        [SerializeField]
        public int PaginationUnitsPerPage = 500;

        /// <summary>
        /// If mCheckGroundInMultiCreate, then collision layers mask, so it can detect the ground y position via collisions.
        /// </summary>
        [SerializeField]
        public LayerMask mCollisionLayerMask = ~0;

        /// <summary>
        /// Default collider size (currently with raw value not used).
        /// </summary>
        [SerializeField]
        public Vector2 ColliderDefaultSize = new Vector2(1, 1);

        /// <summary>
        /// Texture atlas to be used
        /// </summary>
        [SerializeField]
        [Tooltip("Sprite to be used as TextureAtlas. You can set this property to the main Sprite asset, or to any of its individual child sprites (sub-assets)")]
        public Sprite SpriteAtlas; //We work on the base part for generating a Texture2D from the spriteAtlas

        /// <summary>
        /// Max number of vertices allowed (consider that all higher index are rendered too, as they have been created by this codebase), so be carefull which indices you access
        /// when dealing with indices as all higher numbers are in direct dependency to lower ones (adding a number to a higher index will generate any numbers in between.)
        /// </summary>
        public static int MaxVertexCount
        {
            get { return 65534; }
        }

        /// <summary>
        /// NONSERIALIZABLE Attribute that indicates that this batch of billboards has units, so the Mesh can be refreshed in the Editor.
        /// </summary>
        [System.NonSerialized]
        public bool mAutoRefreshInEditor = true;
        [System.NonSerialized]
        public Vector3[] mWorldVertices;
        protected Vector3 mLastTransformPos;
        protected Quaternion mLastTransformRot;
        protected Vector3 mLastTransformScale;

        //NOT SERIALIZABLE
        protected MeshFilter mMeshFilter;
        protected MeshRenderer mRender;
        protected Material mMaterial;
        bool mVisible = false;

        /// <summary>
        /// The amount of elements/vertices/billboards in this billboard batch, regardless of whether the are all being rendered or culling is active.
        /// </summary>
        public int Count
        {
            get
            {
                if (mMeshFilter == null || mMeshFilter.sharedMesh == null)
                    return 0;

                return mMeshFilter.sharedMesh.vertexCount;
            }
        }

        public float EstimatedMinSeparation
        {
            get
            {
                float sq = RestrictToBounds.size.x * RestrictToBounds.size.z;
                if (sq > 0)
                    return MaxVertexCount / sq;
                else
                    return 0.001f;
            }
        }

        /// <summary>
        /// When adding billboards, given the area restricted, currently setup, and the billboards separation, this property returns the number of billboards in X axis that would be added.
        /// </summary>
        public float EstimatedNumberOfBillboardsInBoundsX
        {
            get
            {
                if (mMinBillboardSeparation > 0)
                {
                    return RestrictToBounds.size.x / mMinBillboardSeparation;
                }
                return 0;
            }
        }

        /// <summary>
        /// When adding billboards, given the area restricted, currently setup, and the billboards separation, this property returns the number of billboards in Z axis that would be added.
        /// </summary>
        public float EstimatedNumberOfBillboardsInBoundsZ
        {
            get
            {
                if (mMinBillboardSeparation > 0)
                {
                    return RestrictToBounds.size.z / mMinBillboardSeparation;
                }
                return 0;
            }
        }

        /// <summary>
        /// When adding billboards, given the area restricted, currently setup, and the billboards separation, this property returns the number of billboards in X and Z combined - since they will be "squared" using the same separation for both  axis.
        /// </summary>
        public int EstimatedNumberOfBillboardsInBounds
        {
            get
            {
                double val = Mathf.Min(1e+08f, EstimatedNumberOfBillboardsInBoundsX * EstimatedNumberOfBillboardsInBoundsZ);
                return Mathf.Max(1, (int)val);
            }
        }

        /// <summary>
        /// used by Unity to serialize members marked as Serializable properly.
        /// </summary>
        protected virtual void MyBeforeSerialize()
        {
            if (Units.Count > 0)
            {
                // Each unit is flattened into six floats in a fixed order: position x, y, z, world
                // size x, y, then the atlas part index. MyAfterDeserialize reads the same order,
                // so both methods must change together.
                this.SerializableUnits = new float[Units.Count * 6];

                int idx = 0;
                for (int i = 0; i < Units.Count; i++)
                {
                    BillBoardUnit eachunit = Units[i];
                    SerializableUnits[idx++] = eachunit.Position.x;
                    SerializableUnits[idx++] = eachunit.Position.y;
                    SerializableUnits[idx++] = eachunit.Position.z;
                    SerializableUnits[idx++] = eachunit.WorldSize.x;
                    SerializableUnits[idx++] = eachunit.WorldSize.y;
                    SerializableUnits[idx++] = eachunit.AtlasPartIdx;
                }
            }
            else
            {
                // An empty batch stores a zero-length array rather than null, and
                // MyAfterDeserialize treats both the same way by leaving Units empty.
                this.SerializableUnits = new float[0];
            }
        }

        /// <summary>
        /// used by Unity to serialize members marked as Serializable properly.
        /// </summary>
        protected virtual void MyAfterDeserialize()
        {
            Units.Clear();
            if (SerializableUnits == null || SerializableUnits.Length == 0)
            {
                return;
            }
            // Integer division drops a trailing partial record. For example, 13 floats give 2
            // units, and the last float is never read.
            var BillBoardUnits = new BillBoardUnit[SerializableUnits.Length / 6];
            int idx = 0;
            for (int i = 0; i < SerializableUnits.Length; i += 6)
            {
                Vector3 position;
                position.x = SerializableUnits[i];
                position.y = SerializableUnits[i + 1];
                position.z = SerializableUnits[i + 2];
                Vector2 size;
                size.x = SerializableUnits[i + 3];
                size.y = SerializableUnits[i + 4];
                // The atlas index goes through a float on the way out, so the cast truncates it.
                // Small integers round-trip exactly.
                int atlasIdx = (int)SerializableUnits[i + 5];
                BillBoardUnits[idx] = new BillBoardUnit(position, size, atlasIdx);
                idx++;
            }
            // Units is replaced by a new list, so any reference taken to the old list before
            // deserialization no longer follows the batch.
            Units = BillBoardUnits.ToList();
        }

        /// <summary>
        /// IMPLEMETATION Serializationinterfaces used to alert that data about to serialize will be used.
        /// </summary>
        public void OnBeforeSerialize()
        {
            MyBeforeSerialize();
        }

        /// <summary>
        /// IMPLEMETATION Serializationinterfaces used to alert that data has been deserialized and can be used now.
        /// </summary>
        public void OnAfterDeserialize()
        {
            MyAfterDeserialize();
        }

        /// <summary>
        /// Removes these indices from the given array.
        /// </summary>
        /// <typeparam name="T">the type of element of this array.</typeparam>
        /// <param name="array">the array to have its items remove</param>
        /// <param name="indices">the indices to remove.</param>
        /// <returns></returns>
        public static T[] RemoveIndicesFromArray<T>(T[] array, IList<int> indices)
        {
            // This assumes every index is in range and appears only once. A duplicate or
            // out-of-range index makes the new array too short, and the copy loop then throws.
            T[] newArray = new T[array.Length - indices.Count];
            int newIdx = 0;
            for (int oldIdx = 0; oldIdx < array.Length; oldIdx++)
            {
                // IList.Contains is a linear search, so removal costs array length times index
                // count.
                if (!indices.Contains(oldIdx))
                {
                    newArray[newIdx] = array[oldIdx];
                    ++newIdx;
                }
            }
            return newArray;
        }

        /// <summary>
        /// Append an item to the given array.
        /// </summary>
        /// <typeparam name="T">the type of element of this array.</typeparam>
        /// <param name="array">the array to have its items extended</param>
        /// <param name="newItem">new item to be appended</param>
        /// <returns></returns>
        public static T[] AddItemToArray<T>(T[] array, T newItem)
        {
            T[] newArray = new T[array.Length + 1];
            // Array.Copy copies element references only. Reference-type items end up shared
            // between the old array and the new one.
            Array.Copy(array, newArray, array.Length); //This copies items from array till the length is reached.
            newArray[newArray.Length - 1] = newItem;
            return newArray;
        }

        /// <summary>
        /// Configures the alpha blending properties of the shader being used to render.
        /// </summary>
        /// <param name="pBlendingEnabled">If this parameter are true, the material will be rendered using alpha blending, otherwise the Material will be constrained to 100% alpha (opaque).</param>
        protected void ConfigureAlphaBlending(bool pBlendingEnabled)
        {
            if (pBlendingEnabled == false)
            {
                // The opaque setup is One/Zero, so the source colour replaces the destination and
                // no blending happens.
                mRender.sharedMaterial.SetFloat("_SrcBlend", (float)UnityEngine.Rendering.BlendMode.One);
                mRender.sharedMaterial.SetFloat("_DstBlend", (float)UnityEngine.Rendering.BlendMode.Zero);
                mRender.sharedMaterial.SetFloat("_SrcBlendAlpha", (float)UnityEngine.Rendering.BlendMode.One);
                mRender.sharedMaterial.SetFloat("_DstBlendAlpha", (float)UnityEngine.Rendering.BlendMode.Zero);
                // A ShadowCastingMode value is used here as the _ZWrite float.
                // ShadowCastingMode.On has the value 1, so depth writing is switched on in both
                // branches.
                mRender.sharedMaterial.SetFloat("_ZWrite", (float)UnityEngine.Rendering.ShadowCastingMode.On);
                return;
            }
            // Blending uses standard alpha: the colour is src*a + dst*(1-a).
            mRender.sharedMaterial.SetFloat("_SrcBlend", (float)UnityEngine.Rendering.BlendMode.SrcAlpha);
            mRender.sharedMaterial.SetFloat("_DstBlend", (float)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
            mRender.sharedMaterial.SetFloat("_SrcBlendAlpha", (float)UnityEngine.Rendering.BlendMode.SrcAlpha);
            mRender.sharedMaterial.SetFloat("_DstBlendAlpha", (float)UnityEngine.Rendering.BlendMode.DstAlpha);
            mRender.sharedMaterial.SetFloat("_ZWrite", (float)UnityEngine.Rendering.ShadowCastingMode.On);
        }

        protected virtual void SetAtlasInformationToShader()
        {
            //We are replacing the Mesh way of setting UVs with data being set explicilty to the shader
            //This is because the UVs were causing an "ALERT" in Unity regarding UVs being outside [0, 1] range,
            //which is required for other shaders.
            //So we pass all UV values which were being passed in the Mesh, using native uniform vectors and float arrays, to the corresponding shader.

            //The maximum supported uniform array of vectors is 128, so this is the base allocation. We use 0,0,0,0 vectors if not used.
            Vector4[] SpriteAtlasUVCoords = new Vector4[128];
            // Both arrays are always filled to 128 entries. Slots with no sprite stay zero, which
            // keeps the uniform array size the same on every call.
            Vector4[] SpriteAtlasPivotCenters01 = new Vector4[128];

            //We iterate only for the number of textures we have, starting on 0.
            int spritesIdx = -1;
            foreach (SpriteInfo spr in this.mParts)
            {
                // The pivot centre is recalculated before the null-sprite check, so even entries
                // without a sprite get it recomputed.
                spr.CalcPivotCenter();

                // The index is advanced before the skip, so a null sprite still uses its slot and
                // keeps the shader slot equal to the mParts index that units store.
                spritesIdx++;
                // Sprites past the 128th get no UV data. Units that point at them read a slot that
                // was never written.
                if (spritesIdx >= SpriteAtlasUVCoords.Length)
                {
                    break;
                }
                if (spr.Sprite == null)
                {
                    continue;
                }

                //The uniform vectors are in [0, 1] range since they are plitted by the Width/Height from the given original Texture2D size
                //the Shader will multiply each UV index by the fragment just for the value [1, 1, 1, 1] which, in fact, refers to the billboard batch that is being rendered.
                  Vector2 p1 = spr.UVTopLeft;
                Vector2 p2 = spr.UVBottomRight;
                
                SpriteAtlasUVCoords[spritesIdx] = new Vector4(p1.x, p1.y, p2.x, p2.y);
                SpriteAtlasPivotCenters01[spritesIdx] = new Vector4(spr.XCenter01, spr.YCenter01, 0, 0);
            }
            mRender.sharedMaterial.SetVectorArray("mSpriteAtlasUVCoords", SpriteAtlasUVCoords);
            mRender.sharedMaterial.SetVectorArray("mSpriteAtlasPivotCenters01", SpriteAtlasPivotCenters01);

            //Now setup the material with the "current" inspector data
            mRender.receiveShadows = this.ReceiveShadows;
            if (this.ReceiveLighting == true)
            {
                mRender.sharedMaterial.EnableKeyword("LIGHTING_ON");
                // _LightAmbient is updated only while lighting is on. After lighting is turned
                // off, the material keeps the last value it was given.
                mRender.sharedMaterial.SetFloat("_LightAmbient", Mathf.Clamp01(this.LightAmbient));
            }
            else
            {
                mRender.sharedMaterial.DisableKeyword("LIGHTING_ON");
            }
            // Intensity is clamped to the range 0 to 3. The other lighting factors are clamped to
            // 0 to 1.
            mRender.sharedMaterial.SetFloat("_LightIntensity", Mathf.Clamp(this.LightIntensity, 0, 3));
            mRender.sharedMaterial.SetFloat("_ShadowsStrength", Mathf.Clamp01(this.ShadowsStrength));
            // The bottom-vertex multiplier is the inverse of the occlusion amount. For example,
            // 0.3 occlusion gives 0.7, and anything above 1 gives 0.
            mRender.sharedMaterial.SetFloat("_BottomVertsLightMultiplier", Mathf.Clamp01(1f - this.AmbientOcclusionAmount));
            mRender.sharedMaterial.SetFloat("_Cutoff", Mathf.Clamp01(this.AlphaCutoff));
            mRender.sharedMaterial.color = this.ColorTint;

            if (this.RotationMode == eRotationMode.RotateY_LookCameraPosition)
            {
                mRender.sharedMaterial.SetFloat("_BillboardsVerticality", this.BillboardsVerticality);
                mRender.sharedMaterial.EnableKeyword("BILLBOARDS_LOOK_CAMERAPOS");
            }
            else
            { 
                mRender.sharedMaterial.DisableKeyword("BILLBOARDS_LOOK_CAMERAPOS");
                // The verticality setting has an effect only in camera-position mode, so this mode
                // always sends 1.
                mRender.sharedMaterial.SetFloat("_BillboardsVerticality", 1f/*Fixed to be Vertical since no verticality affects this mode*/);
            }

            switch (this.TransparencyMode)
            {
                case eTransparencyMode.BlendTransparent:
                    mRender.sharedMaterial.renderQueue = (int)UnityEngine.Rendering.RenderQueue.Transparent;
                    mRender.sharedMaterial.SetOverrideTag("RenderType", "Transparent");
                    // Blend mode keeps the alpha test on as well, so pixels below the cutoff are
                    // still discarded even while blending.
                    mRender.sharedMaterial.EnableKeyword("_ALPHATEST_ON");
                    ConfigureAlphaBlending(true);
                    mRender.sharedMaterial.SetFloat("_AlphaToCoverage", 0f);
                    break;
                    
                case eTransparencyMode.CutOffAlphaToCoverage:
                    mRender.sharedMaterial.renderQueue = (int)UnityEngine.Rendering.RenderQueue.AlphaTest;
                    mRender.sharedMaterial.SetOverrideTag("RenderType", "TransparentCutout");
                    mRender.sharedMaterial.EnableKeyword("_ALPHATEST_ON");
                    ConfigureAlphaBlending(false);
                    mRender.sharedMaterial.SetFloat("_AlphaToCoverage", 1f);
                    break;

                case eTransparencyMode.CutOffAlphaTest:
                    mRender.sharedMaterial.renderQueue = (int)UnityEngine.Rendering.RenderQueue.AlphaTest;
                    mRender.sharedMaterial.SetOverrideTag("RenderType", "TransparentCutout");
                    mRender.sharedMaterial.EnableKeyword("_ALPHATEST_ON");
                    ConfigureAlphaBlending(false);
                    mRender.sharedMaterial.SetFloat("_AlphaToCoverage", 0f);
                    break;

                case eTransparencyMode.Opaque:
                    mRender.sharedMaterial.renderQueue = (int)UnityEngine.Rendering.RenderQueue.Geometry;
                    mRender.sharedMaterial.SetOverrideTag("RenderType", "Opaque");
                    mRender.sharedMaterial.DisableKeyword("_ALPHATEST_ON");
                    ConfigureAlphaBlending(false);
                    mRender.sharedMaterial.SetFloat("_AlphaToCoverage", 0f);
                    break;
            }

            switch (this.CastShadows)
            {
                case eCastShadows.FakeProjection:
                    // Fake projection still leaves renderer shadow casting on. The shader's
                    // FAKE_SHADOW_TEXTURE path is what draws the projected shape.
                    mRender.shadowCastingMode = ShadowCastingMode.On;
                    mRender.sharedMaterial.EnableKeyword("FAKE_SHADOW_TEXTURE");
                    mRender.sharedMaterial.SetTexture("_FakeShadowTex", FakeShadowTexture);
                    mRender.sharedMaterial.SetFloat("_FakeShadowHeight", this.FakeShadowHeight);
                    break;
                case eCastShadows.On:
                    mRender.shadowCastingMode = ShadowCastingMode.On;
                    mRender.sharedMaterial.DisableKeyword("FAKE_SHADOW_TEXTURE");
                    break;
                // Turning shadows off also clears FAKE_SHADOW_TEXTURE on the material.
                case eCastShadows.Off:
                    mRender.shadowCastingMode = ShadowCastingMode.Off;
                    mRender.sharedMaterial.DisableKeyword("FAKE_SHADOW_TEXTURE");
                    break;
            }

            if (this.mWindAnimationEnabled == true)
            {
                mRender.sharedMaterial.EnableKeyword("WIND_ANIMATION_ON");
                mRender.sharedMaterial.SetFloat("_WindDistortion", this.mWindDistortion);
                mRender.sharedMaterial.SetFloat("_WindSpeed", this.mWindSpeed);
                if (mDoubleBillboardAnimation == true)
                {
                    mRender.sharedMaterial.EnableKeyword("DOUBLE_BILLBOARD");
                }
                else
                {
                    mRender.sharedMaterial.DisableKeyword("DOUBLE_BILLBOARD");
                }
            }
            else
            { 
                mRender.sharedMaterial.DisableKeyword("WIND_ANIMATION_ON");
                mRender.sharedMaterial.DisableKeyword("DOUBLE_BILLBOARD");
            }

            if (DistanceCullingEnabled == true)
            {
                mRender.sharedMaterial.EnableKeyword("DISTANCE_CULLING");
                // Squared distances go to the shader so it can compare against squared lengths and
                // skip the square root. For example, 100 m is sent as 10000.
                mRender.sharedMaterial.SetFloat("_DistanceCullingMaxSq", DistanceCullingMax * DistanceCullingMax);
                mRender.sharedMaterial.SetFloat("_DistanceCullingFadeSq", DistanceCullingFade * DistanceCullingFade);
            }
            else
            {
                mRender.sharedMaterial.DisableKeyword("DISTANCE_CULLING");
            }

            mRender.sharedMaterial.SetFloat("_OverallScaleMultiplier", this.OverallScaleMultiplier);
            mRender.sharedMaterial.SetFloat("_OverallHeightMultiplier", this.OverallHeightMultiplier);
        }

        /// <summary>
        /// Refreshes all the properties of the Billboard GeomShader.
        /// </summary>
        public virtual void Refresh()
        {
            // The cached camera position is set far away so the next SortMeshVertices call cannot
            // hit the "camera barely moved" early exit.
            DepthSortingLastCamPosition = new Vector3(-9999,-9999,-9999);
            mRender = GetComponent<MeshRenderer>();
            if (mRender.IsNull())
            {
                mRender = gameObject.AddComponent<MeshRenderer>();
            }
            // The material is captured once and then reused. A new one is created only if there is
            // none or if its shader is missing.
            if (mMaterial == null)
            {
                mMaterial = mRender.sharedMaterial;
            }
            if (mMaterial.IsNull() || mMaterial.shader.IsNull())
            {
                Shader geomShader = Shader.Find("ElviTro/BillBoard GeomShader");
                if (geomShader.IsNull())
                {
                    Debug.LogError("Billboard GeomShader not found. MassiveVegetation Billboards require this component. This might happen if you just imported the package, try to refresh the scene and if the error persists, try re-importing the package from the asset store");
                    // Without the shader, nothing after this point runs: no mesh is built and no
                    // atlas data is sent.
                    return;
                }
                mMaterial = new Material(geomShader);
            }
            mRender.sharedMaterial = mMaterial;

            //Display the right sprite asset
            if ((SpriteAtlas.IsNull() == false))
            {
                // This assigns the whole atlas texture, not the sub-sprite rectangle. Sub-sprite
                // areas come from the per-part UV arrays.
                mMaterial.mainTexture = SpriteAtlas.texture;
                if (mMaterial.mainTexture.IsNull() == false)
                {
                    mMaterial.mainTexture.mipMapBias = this.MipMapBias;
                }
            }

            // With no parts, there are no atlas indices to map, so both the material setup and the
            // mesh rebuild are skipped.
            if (mParts.Length == 0)
            {
                //This happens since sometimes we are created just on the Serialization callback even before our Awake method is called.
                return;
            }

            SetAtlasInformationToShader();

            mMeshFilter = GetComponent<MeshFilter>();
            if (mMeshFilter.IsNull())
            {
                mMeshFilter = gameObject.AddComponent<MeshFilter>();
            }

            // The mesh must exist before sorting, because SortMeshVertices reorders the indices of
            // the mesh that was just built.
            RefreshMesh();

            if (DepthSortingEnabled == true)
            {
                SortMeshVertices();
            }
        }

        Camera GetCurrentCamera()
        {
            Camera cam;
            // Camera.current is set only while a camera is rendering, so outside of that the main
            // camera is used.
            if (Camera.current.IsNull() == false)
            {
                cam = Camera.current; //SceneView camera
            }
            else
            {
                cam = Camera.main;
            }
            return cam;
        }

        /// <summary>
        /// This method will perform a depth-ordering of indices based on camera location, reordering closer indices in front of more distant ones, so when a semitranslucent
        /// billboard is drawn, other behind it, can be seen. This might be useful for fruit-alpha billboards.
        /// </summary>
        public virtual void SortMeshVertices()
        {
            if (mMeshFilter.IsNull())
            {
                return;
            }
            Mesh mesh = mMeshFilter.sharedMesh;
            if (mesh.IsNull())
            {
                return;
            }
            Camera cam = GetCurrentCamera();
            if (cam.IsNull())
            {
                return;
            }
            var camPos = cam.transform.position;

            // Movement under about 0.03 m (square root of 0.001) does not trigger a re-sort.
            if ((camPos - DepthSortingLastCamPosition).sqrMagnitude < 0.001f)
            {
                //At this point, the camera has not moved much, so we avoid re-sorting to save CPU cycles, as the order is the same or close enough.
                return;
            }

            // World positions are cached and rebuilt only when the vertex count or the transform
            // changes. RefreshMesh clears the cache so a rebuilt mesh is transformed again.
            if (mWorldVertices==null || mWorldVertices.Length != mesh.vertices.Length
                || mLastTransformPos != transform.position || mLastTransformRot != transform.rotation || mLastTransformScale!=transform.localScale)
            {
                Vector3[] origVertices = mesh.vertices;
                mWorldVertices = new Vector3[origVertices.Length];
                for (int i = 0; i < origVertices.Length; ++i)
                {
                    mWorldVertices[i] = transform.TransformPoint(origVertices[i]);
                }
                mLastTransformPos = transform.position;
                mLastTransformRot = transform.rotation;
                mLastTransformScale = transform.localScale;
            }

            {
                var indices = mesh.GetIndices(0);
                // The comparison is negated, so indices come out farthest first. That
                // back-to-front order lets nearer billboards blend over the ones behind them.
                Array.Sort(indices, (a, b) =>
                {
                    Vector3 vecA = (camPos - mWorldVertices[a]);
                    float sqMagA = vecA.sqrMagnitude;
                    int compA = -sqMagA.CompareTo((camPos - mWorldVertices[b]).sqrMagnitude);
                    return compA;
                });
                // Only the index order changes. Vertex data stays where it is, so each vertex's
                // w-less position and colour keep their association.
                mesh.SetIndices(indices, MeshTopology.Points, 0);
                DepthSortingLastCamPosition = camPos;
            }
        }

        /// <summary>
        /// Clears the attached Mesh by destroying whatever geometry it entails, and then rebuilds the Mesh based on the current units.
        /// </summary>
        protected virtual void RefreshMesh()
        {
            if (mMeshFilter.IsNull() == false && mMeshFilter.sharedMesh.IsNull() == false)
            {
                // DestroyImmediate is used because the mesh is generated and marked DontSave, and
                // the component also runs in edit mode.
                DestroyImmediate(mMeshFilter.sharedMesh);
            }
            mMeshFilter.sharedMesh = null;

            Mesh out_mesh = new Mesh();
            out_mesh.hideFlags = HideFlags.DontSave;

            // The flag follows whether units exist, and it is set before the empty return so an
            // empty batch reports false.
            this.mAutoRefreshInEditor = (Units.Count >0);

            int vertexCount = Units.Count;
            
            // An empty batch leaves the filter without a mesh. Count then returns 0.
            if (vertexCount == 0)
            {
                //Note: On recreation/import operation, Units are constructed after OnEnable or Awake methods are called, so we must have this wait for the 
                //data to be populated.
                return;
            }

            if (DepthSortingEnabled == true)
            {
				// The mesh is marked dynamic because depth sorting rewrites its indices as the
				// camera moves.
				out_mesh.MarkDynamic();
            }

            Vector3[] vertices = new Vector3[vertexCount];
            int[] indices = new int[vertexCount];
            Color[] colors = new Color[vertexCount];       //Colors carry the world size and the atlas part index of each unit
          
            int vertIdx = -1;
            // A default Bounds starts at the origin with zero size, so the final bounds always
            // include the local origin as well as the units.
            Bounds bnd = new Bounds();
            foreach (BillBoardUnit unit in Units)
            {
                vertIdx++;
                // The Vector4 is turned into a Vector3, so the vertex index placed in w is dropped
                // and only the position is stored.
                vertices[vertIdx] = new Vector4(unit.Position.x, unit.Position.y, unit.Position.z, vertIdx);
                indices[vertIdx] = vertIdx;

                // Colour channels carry per-unit data: r and g hold the world size, and a holds
                // the atlas index. The clamp goes up to mParts.Length, one past the last valid
                // index.
                colors[vertIdx] = new Color(unit.WorldSize.x, unit.WorldSize.y, 0, Mathf.Clamp(unit.AtlasPartIdx, 0, mParts.Length));

                //Build bounds that will automatically contain all these items
                bnd.Encapsulate(new Bounds(unit.Position, new Vector3(unit.WorldSize.x, unit.WorldSize.y, unit.WorldSize.x)));
            }
       
            // UInt32 indices let the mesh have more than 65535 points.
            out_mesh.indexFormat = IndexFormat.UInt32;
            out_mesh.vertices = vertices;
            out_mesh.SetIndices(indices, MeshTopology.Points, 0);
            out_mesh.colors = colors;
         
            //The mesh bounding box contains all the units
            out_mesh.bounds = bnd;
            mWorldVertices = null;
            mMeshFilter.sharedMesh = out_mesh;
        }

        /// <summary>
        /// This method performs a raycast from a fixed height centered at pWorldPos to the "ground" position.
        /// This method is use by the BillboardBatch to determine the Y height between the collider of a ground-collider (say, a terrain collider).
        /// </summary>
        /// <param name="pWorldPos">the world position to start raycast from</param>
        /// <param name="hitInfo">the resulting RaycastHit data</param>
        /// <param name="collisionLayerMask">the layers of collision to check on</param>
        /// <returns>true if some object has been hit from the ray originated above pWorldPos</returns>
        public static bool RayCastWorldPos(Vector3 pWorldPos, out RaycastHit hitInfo, LayerMask collisionLayerMask)
        {
            // The ray starts 100 units above the point, so ground up to 100 units above the unit's
            // position is still found.
            return Physics.Raycast(new Ray(pWorldPos + Vector3.up * 100, Vector3.down), out hitInfo, float.MaxValue, collisionLayerMask.value);
        }

        /// <summary>
        /// This method will plant or re-plant a collection of billboards to their exact world position that might have slighlty changed using this method. It does so
        /// by performing a raycast from the system (which could be expensive operation), and determines the Y component to be used by the given billboard X and Z position.
        /// This method is used when the Editor context has been enabled for this component and the new billboards are being moved/created around the surface so they
        /// are planted (set over the ground).
        /// 
        /// If the given billboard instance becomes non-planted (i.e.: as if it was created in midair at same Y), then this method would "Reset" it to the top of the ground
        /// available. In act, in this method the Y component is being "copied" (the world world component) to the given billboard unit.
        /// </summary>
        /// <param name="pUnits">the collection of units to be planted.</param>
        /// <returns>true if at least one of the units was planted.</returns>
        public bool PlantBillboards(ICollection<BillBoardUnit> pUnits)
        {
            bool atLeastOneWasPlanted = false;
            foreach (BillBoardUnit bill in pUnits)
            {
                atLeastOneWasPlanted |= this.PlantBillboard(bill);
            }
            return atLeastOneWasPlanted;
        }


        /// <summary>
        /// Plants a specific billboard. This function will perform a Ray-Cast operation to determine the Y component available regarding the billboard's X and Z component
        /// Basically, it will copy Y down to the billboard itself.
        /// </summary>
        /// <param name="p">the billboard to be planted</param>
        /// <returns>true if a ground collision was found (has result to be planted), and therefore the item was planted.</returns>
        public bool PlantBillboard(BillBoardUnit p)
        {
            RaycastHit hitinfo;
            if (RayCastWorldPos(this.transform.TransformPoint(p.Position), out hitinfo, mCollisionLayerMask))
            {
                // Only the position changes. The unit keeps its size and atlas index.
                p.Position = this.transform.InverseTransformPoint(hitinfo.point); //Position = 0,0,0 in local-to-world matrix
                return true;
            }
            return false;
        }

        /// <summary>
        /// Randomizes the size of all the given units
        /// </summary>
        /// <param name="pUnits"></param>
        /// <returns></returns>
        public bool RandSize(ICollection<BillBoardUnit> pUnits)
        {
            foreach (BillBoardUnit bill in pUnits)
            {
                this.RandSizeBillBoard(bill);
            }
            return true;
        }

        /// <summary>
        /// This method will randomize the size of the given billboard.
        /// </summary>
        /// <param name="p">the billboard to be randomized</param>
        /// <param name="pAllowAspectChange">true or false wether exceptionally the aspect of the given billboard should take effect</param>
        /// <returns>true always since error callbacks are not implemented yet</returns>
        public bool RandSizeBillBoard(BillBoardUnit p, bool pAllowAspectChange = false)
        {
            // The index is clamped into the mParts range. A -1 from an empty enabled list becomes
            // 0, and an empty mParts still throws.
            int i = Mathf.Clamp(p.AtlasPartIdx, 0, mParts.Length - 1);
            p.RandomizeSize(mParts[i].DefaultWorldSize, mParts[i].AllowedWorldSizeVariation, mParts[i].Aspect, pAllowAspectChange, mParts[i].AllowSpriteFlip);
            return true;
        }

        protected List<Int32> GetListOfSpriteIndicesEnabled()
        {
            List<Int32> spriteIndices = new List<int>();
            int spritesIdx = -1;
            foreach (SpriteInfo spr in this.mParts)
            {
                spritesIdx++;
                if (spr.Enabled == false)
                {
                    continue;
                }
                spriteIndices.Add(spritesIdx);
            }
            return spriteIndices;
        }

        protected int GetRandomSpriteIdx()
        {
            List<Int32> spriteIndices = GetListOfSpriteIndicesEnabled();
            return GetRandomSpriteIdx(spriteIndices);
        }

        protected int GetRandomSpriteIdx(List<Int32> spriteIndices)
        { 
            if (spriteIndices.Count == 0)
            {
                // -1 means no sprite is enabled. Callers that index mParts with it would go out of
                // range.
                return -1;
            }
            int randIdx = UnityEngine.Random.Range(0, spriteIndices.Count);

            return spriteIndices[randIdx];
        }

        /// <summary>
        /// This method will change the sprite being use by a billboard for a random one. In addition, it will also randomize the size of this billboard.
        /// </summary>
        /// <param name="pUnits">the collection of units</param>
        /// <returns>true always.</returns>
        public bool RandTypes(ICollection<BillBoardUnit> pUnits)
        {
            foreach (BillBoardUnit bill in pUnits)
            {
                this.RandTypeBillboard(bill);
            }
            return true;
        }

        /// <summary>
        /// This method will change the sprite being use by a billboard for a random one. In addition, it will also randomize the size of this billboard.
        /// </summary>
        /// <param name="pUnits">the billboard to be applied</param>
        /// <returns>true always since error callbacks have not been implemented yet.</returns>
        public bool RandTypeBillboard(BillBoardUnit p)
        {
            p.AtlasPartIdx = this.GetRandomSpriteIdx();
            RandSizeBillBoard(p);
            return true;
        }

        /// <summary>
        /// This method will set the given billboard instance's sprite to the specified texture index.
        /// Changing the sprite will effectively cause a change with of the billboard so it randomizes its size again.
        /// </summary>
        /// <param name="pUnits">the collection of units</param>
        /// <param name="pTextureIdx">the index of the sprite to be applied for all the billboards</param>
        /// <returns></returns>
        public bool SetTypes(ICollection<BillBoardUnit> pUnits, int pTextureIdx)
        {
            foreach (BillBoardUnit bill in pUnits)
            {
                this.SetTypeBillboard(bill, pTextureIdx);
            }
            return true;
        }

        /// <summary>
        /// This method will set the given billboard instance's sprite to the specified texture index.
        /// Changing the sprite will effectively cause a change with of the billboard so it randomizes its size again.
        /// </summary>
        /// <param name="pUnits">the billboard to be applied</param>
        /// <returns>true always since error callbacks are not implement so far</returns>
        public bool SetTypeBillboard(BillBoardUnit pUnit, int pTextureIdx)
        {
            pUnit.AtlasPartIdx = pTextureIdx;
            RandSizeBillBoard(pUnit);
            return true;
        }

        protected Vector3 GetNewRandomPos(Vector3 pStartLocalPos, float pMinSeparation, Bounds? pRestrictToBounds)
        {
            if (pRestrictToBounds.HasValue)
            {
                // The 0.001 inset keeps samples strictly inside the bounds, which are in world
                // space here, and the result is converted back to local space.
                var newPosX = UnityEngine.Random.Range(pRestrictToBounds.Value.min.x + 0.001f, pRestrictToBounds.Value.max.x - 0.001f);
                var newPosZ = UnityEngine.Random.Range(pRestrictToBounds.Value.min.z + 0.001f, pRestrictToBounds.Value.max.z - 0.001f);
                var newPos = new Vector3(newPosX, 0, newPosZ);
                return this.transform.InverseTransformPoint(newPos);
            }

            // Without bounds, the step length falls between the separation and twice the
            // separation, scaled by a random point inside a unit circle. That can make the real
            // step shorter than the separation.
            float range = UnityEngine.Random.Range(pMinSeparation, pMinSeparation*2f);
            Vector2 c = UnityEngine.Random.insideUnitCircle;

            Vector3 dir = new Vector3(c.x, 0, c.y);
            return pStartLocalPos + dir * range;
        }

        protected bool PositionValid(ICollection<BillBoardUnit> Units, Vector3 pLocalPos, float pMinSeparation, Bounds? pRestrictToBounds = null)
        {
            if (pRestrictToBounds != null)
            {
                var worldSpacePos = this.transform.TransformPoint(pLocalPos);
                // Only X and Z are checked against the bounds. Height is ignored here.
                if (worldSpacePos.x < pRestrictToBounds.Value.min.x || worldSpacePos.z < pRestrictToBounds.Value.min.z || worldSpacePos.x > pRestrictToBounds.Value.max.x || worldSpacePos.z > pRestrictToBounds.Value.max.z)
                {
                    return false;
                }
            }
            float minSeparationSq = pMinSeparation * pMinSeparation;
            foreach (BillBoardUnit unit in Units)
            {
                // The separation test compares local positions with each other, so transform scale
                // changes the effective spacing. Cost grows with the number of existing units.
                if ((pLocalPos - unit.Position).sqrMagnitude < minSeparationSq)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Adds a series of billboards to the batch, respecting some settings, plus a distribution optional texture that will
        /// enable billboards to be planted in a mask form.
        /// </summary>
        /// <param name="pCheckGround"></param>
        /// <param name="pDistributionTexture"></param>
        /// <param name="pTextureOffset"></param>
        /// <param name="pTextureTiling"></param>
        /// <param name="pTextureThreshold"></param>
        /// <param name="pMaxPotentialNumberOfUnits"></param>
        public void AddUnitsWithTextureDistribution(bool pCheckGround, Texture2D pDistributionTexture, Vector2 pTextureOffset, Vector2 pTextureTiling, float pTextureThreshold, out double pMaxPotentialNumberOfUnits)
        {
            pMaxPotentialNumberOfUnits = 0;
            // It's not even possible to add units without sprites, so just return.
            if (mParts.Length == 0)
            {
                return;
            }

            if (mMinBillboardSeparation <=0)
            {
                return;
            }

            // RestrictToBounds is treated as local space and the grid is then walked in world
            // space. For example, a 10x6 area with 2 m spacing gives a 5x3 grid, with 15 as the
            // potential count.
            float XUnits = this.RestrictToBounds.size.x / (this.mMinBillboardSeparation);
            float ZUnits = this.RestrictToBounds.size.z / (this.mMinBillboardSeparation);

            pMaxPotentialNumberOfUnits = XUnits * ZUnits;

            Vector3 center = this.transform.localToWorldMatrix.MultiplyPoint(this.RestrictToBounds.center);
            Vector3 startPos = this.transform.localToWorldMatrix.MultiplyPoint(this.RestrictToBounds.min);

            float posX = startPos.x;
            float posZ = startPos.z;

            if (mGenerationRandomRange > 0)
            {
                posX += UnityEngine.Random.Range(-mGenerationRandomRange, mGenerationRandomRange);
                posZ += UnityEngine.Random.Range(-mGenerationRandomRange, mGenerationRandomRange);
            }

            List<Vector3> n = new List<Vector3>();

            //We need to shuffle random seed before we start doing anything.
            //We force a timely beat value to being used to ensure these positions
            //are not enterily deterministic but somewhat natural.
            UnityEngine.Random.InitState(DateTime.Now.TimeOfDay.Seconds);

            RaycastHit hitinfo;
            int unitsCount = 0;
            // Because the comparison is made against float bounds, a fractional count adds one
            // more row or column. For example, 5.5 steps give 6 rows.
            for (int i = 0; i < XUnits; i++)
            {
                // The total is capped at MaxVertexCount (65534) accepted units. Rejected grid
                // points do not count toward the cap.
                if (unitsCount >= MaxVertexCount)
                    break;
                for (int j = 0; j < ZUnits; j++)
                {
                    if (unitsCount >= MaxVertexCount)
                        break;
                    Vector3 newPoint;
                    if (mGenerationRandomRange > 0)
                    {
                        newPoint = new Vector3(posX + UnityEngine.Random.Range(-mGenerationRandomRange, mGenerationRandomRange), center.y, posZ + UnityEngine.Random.Range(-mGenerationRandomRange, mGenerationRandomRange));
                    }
                    else
                    {
                        newPoint = new Vector3(posX, center.y, posZ);
                    }
                    bool addThis = true;

                    if (pDistributionTexture != null)
                    {
                        float dU = (newPoint.x - startPos.x) / this.RestrictToBounds.size.x;
                        float dV = (newPoint.z - startPos.z) / this.RestrictToBounds.size.z;
                        dU *= pTextureTiling.x;
                        dV *= pTextureTiling.y;
                        dU += pTextureOffset.x;
                        dV += pTextureOffset.y;
                        // Truncating the absolute value leaves a negative coordinate negative. For
                        // example, -1.3 becomes -0.3, and after the flip below it is 1.3, which is
                        // outside the texture.
                        dU -= (float)Math.Truncate(Mathf.Abs(dU)); //Keep in [0,1] range, no matter if negative or positive.
                        dV -= (float)Math.Truncate(Mathf.Abs(dV));
                        //Texture and world units are inverted, so invert too.
                        dU = 1 - dU;
                        dV = 1 - dV;
                        int X = (int)(dU * pDistributionTexture.width);
                        int Y = (int)(dV * pDistributionTexture.height);
                        Color c = Color.black;
                        // GetPixel throws on a texture that is not readable. This returns before
                        // AddUnitsAtLocalPos, so the existing units are kept.
                        try
                        {
                            c = pDistributionTexture.GetPixel(X, Y);
                        }
                        catch
                        {
                            Debug.Log("WARNING: Trying to refresh BillboardBatch with a texture distribution, but the texture '" + pDistributionTexture.name + "' seems to be non-readable. You can make the texture readable in the Texture Import Settings. No billboards will be added.");
                            return;
                        }
                        // The mask value is the plain average of RGB, and anything below the
                        // threshold is discarded. For example, a pixel of (0.6, 0.3, 0.3) gives
                        // 0.4, which a threshold of 0.5 rejects.
                        var src = (c.r + c.g + c.b)/3f;
                        if (src < pTextureThreshold)
                        {
                            addThis = false;
                        }
                    }

                    if (pCheckGround == true && addThis == true)
                    {
                        // The 10 added here and the 100 added inside RayCastWorldPos mean the ray
                        // starts 110 units above the grid point.
                        if (RayCastWorldPos(newPoint + new Vector3(0, 10, 0), out hitinfo, mCollisionLayerMask))   //Ongoing bug of Physics.Raycast does not allow to raycast from ground position unless some offset is added
                        {
                            newPoint.y = hitinfo.point.y;
                        }
                        else
                        {
                            addThis = false;
                        }
                    }

                    if (RestrictBoundsY == true && addThis == true)
                    {
                        // The height limits are compared with the world Y after ground snapping,
                        // not with the local position.
                        addThis &= (newPoint.y >= RestrictBoundsYMin && newPoint.y <= RestrictBoundsYMax);
                    }

                    if (addThis == true)
                    {
                        n.Add(this.transform.InverseTransformPoint(newPoint));
                        unitsCount++;
                    }


                    posZ += mMinBillboardSeparation;
                }
                // Z is reset to the start without the random offset that was added at the
                // beginning, so only the first column is shifted.
                posZ = startPos.z;
                posX += mMinBillboardSeparation;
            }
            AddUnitsAtLocalPos(n);
        }

        /// <summary>
        /// Adds a series of billboards respecting some spacing settings.
        /// </summary>
        /// <param name="pCheckGround"></param>
        public void AddUnits(bool pCheckGround, out double pMaxPotentialNumberOfUnits)
        {
            // A null texture turns off the mask step, so the zero tiling and threshold values are
            // never used.
            AddUnitsWithTextureDistribution(pCheckGround, null, Vector2.zero, Vector2.zero, 0f, out pMaxPotentialNumberOfUnits);
        }

        /// <summary>
        /// This method will create a new billboard unit, calculating the correct local position regarding the world position given.
        /// </summary>
        /// <param name="pWorldPos">world position where to create the billboard</param>
        /// <returns>the created billboard instance</returns>
        public BillBoardUnit AddUnitAtWorldPos(Vector3 pWorldPos)
        {
            Vector3 localPos = this.transform.InverseTransformPoint(pWorldPos);
            return AddUnitAtLocalPos(localPos);
        }

        /// <summary>
        /// This method will create a new billboard unit, at the given position using local space as a reference origin and then perform operations
        /// sucha as randomizing its type and random size.
        /// </summary>
        /// <param name="pLocalPos">local position where the billboard will be placed</param>
        /// <returns>the created billboard instance</returns>
        public BillBoardUnit AddUnitAtLocalPos(Vector3 pLocalPos)
        {
            // With no sprite enabled this is -1, and no unit is made.
            int randIdx = GetRandomSpriteIdx();
            if (randIdx < 0)
            {
                return null;
            }

            BillBoardUnit n = new BillBoardUnit(pLocalPos, mParts[randIdx].DefaultWorldSize, randIdx);
            n.RandomizeSize(mParts[randIdx].DefaultWorldSize, mParts[randIdx].AllowedWorldSizeVariation, mParts[randIdx].Aspect, false, mParts[randIdx].AllowSpriteFlip);

            // The unit is only returned, not added to Units. The caller has to store it.
            return n;
        }

        /// <summary>
        /// Replaces the units of the batch with billboards created at the given, already calculated local positions.
        /// </summary>
        /// <param name="pLocalPos"></param>
        public void AddUnitsAtLocalPos(List<Vector3> pLocalPos)
        {
            if (mParts.Length == 0)
            {
                return;
            }

            // Every position becomes a unit. There is no separation or bounds check at this point.
            BillBoardUnit[] array = new BillBoardUnit[pLocalPos.Count];

            List<Int32> spriteIndices = GetListOfSpriteIndicesEnabled();
            if (spriteIndices.Count == 0)
            {
                return;
            }

            int idx = -1;
            foreach (Vector3 localPos in pLocalPos)
            {
                idx++;
                // The enabled list is built once and reused for every unit, instead of being
                // rebuilt each time a random sprite is picked.
                int randIdx = GetRandomSpriteIdx(spriteIndices);

                BillBoardUnit n = new BillBoardUnit(localPos, mParts[randIdx].DefaultWorldSize, randIdx);
                n.RandomizeSize(mParts[randIdx].DefaultWorldSize, mParts[randIdx].AllowedWorldSizeVariation, mParts[randIdx].Aspect, false, mParts[randIdx].AllowSpriteFlip);

                array[idx] = n;
            }
            Units.Clear();
            // The whole batch is replaced, not appended to. The mesh stays unchanged until Refresh
            // is called.
            Units = array.ToList();
        }

        private void Start()
        {
            Refresh();
        }

        private void Update()
        {
            mVisible = true;
            if (DistanceCullingEnabled && mMeshFilter.IsNull() == false && mMeshFilter.sharedMesh.IsNull() == false)
            {
                Camera cam = GetCurrentCamera();
                if (cam != null)
                {
                    // The distance is measured to the renderer's bounds, not to its centre, so a
                    // camera inside the bounds gets 0.
                    float dist = mRender.bounds.SqrDistance(cam.transform.position);
                    // The renderer is hidden only beyond the maximum distance plus the fade
                    // distance, because the shader fades units inside that band. For example, 999
                    // + 30 gives 1029.
                    float maxDistance = DistanceCullingMax + DistanceCullingFade;
                    float maxDistSq = maxDistance * maxDistance;
                    if (dist > maxDistSq && mRender.enabled == true)
                    {
                        mRender.enabled = false;
                        mVisible = false;
                    }
                    // These two checks handle turning off and turning back on separately. A batch
                    // that was already hidden keeps mVisible true but still skips drawing, because
                    // the renderer stays disabled.
                    if (dist <= maxDistSq && mRender.enabled == false)
                    {
                        mRender.enabled = true;
                    }
                }
            }
            // Sorting is skipped on the frame the renderer is turned off.
            if (mVisible == true)
            {
                if (DepthSortingEnabled == true)
                {
                    SortMeshVertices();
                }
            }
            
            // This is the subclass hook. It runs every frame after culling and sorting.
            MyUpdate();
        }
        protected virtual void MyUpdate()
        {
        }
        private void OnDestroy()
        {
            //Clean up the dynamically generated mesh (not serialized)
            if (mMeshFilter.IsNull() == false && mMeshFilter.sharedMesh.IsNull() == false)
            {
                // Destroying the generated DontSave mesh here stops it from leaking, since it is
                // never saved with the scene.
                DestroyImmediate(mMeshFilter.sharedMesh);
            }
        }

    }

}

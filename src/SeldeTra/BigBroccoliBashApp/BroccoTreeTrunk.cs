/*
 * Draws the trunk as four runtime-built quads: an upper trunk and a lower stub, each with a slice
 * quad as a child. Restart resets height and positions, building the quads on first use. CutTrunk
 * shortens the tree, opens a gap of the cut size along a tilted edge and moves both parts.
 * BounceTrunk then drops the upper part onto the stub and shrinks the slices, which Update
 * rebuilds every frame from the tweened slice height.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Rendering;

namespace SeldeTra.BigBroccoliBashApp {
	public class BroccoTreeTrunk : MonoBehaviour {
		[SerializeField]
		BroccoTreeMinigameController _controller;
        #region FX Refs
        [Space(15)]
        [SerializeField]
        ParticleSystem _broccoliSliceFX;
        #endregion

        #region Quad Refs
        [SerializeField] Material _trunkMaterial;
        [SerializeField] Material _sliceMaterial;
        [SerializeField] Material _slicePreviewMaterial;

        /// <summary>
        /// Half the height difference across the cut; the left edge of each cut is raised by it and
        /// the right edge lowered, which gives the tilt.
        /// </summary>
        private float _splitOffset;
		Vector2[] _lowerStartUVs;
        #endregion

        #region Trunk Dimensions
        [Space( 15 )]
        [SerializeField]
        float _treeStartHeight = 1000;
        [SerializeField] Transform _treeTop;
		[SerializeField] Vector2 _treeOffset;
		float _treeHeight = 30;
		float _treeWidth = 1.455f;
		[Space( 15 )]
		[SerializeField] Vector2 _trunkUVTiling = new Vector2(1f, 4.6f);
        #endregion

        #region Dynamic Slice Mesh Refs
        [SerializeField] float _sliceHeightMax = 0.5f;
		float _sliceHeight = 0.5f;		
		#endregion
		#region DynamicMesh
		TreeQuad _upperTrunk;
		TreeQuad _lowerTrunk;
		TreeQuad _upperSlice;
		TreeQuad _lowerSlice;

		float _lowerTrunkTop = 3;
		float _lowerTrunkBot = 1.75f;
		#endregion
		#region Interfaces and Things
		public float TreeHeight { get { return _treeHeight; } }
		public float TreeWidth { get { return _treeWidth; } }
		public Vector2 TreeOffset { get { return _treeOffset; } }
		/// <summary>
		/// Upper height is what remains of the tree above the stub; the stub starts at 3 − 1.75 =
		/// 1.25 units.
		/// </summary>
		public float UpperTrunkHeight { get { return _treeHeight - ( _lowerTrunkTop - _lowerTrunkBot ); } }
		public float LowerTrunkHeight { get { return _lowerTrunkTop - _lowerTrunkBot; } }
        #endregion
        #region Global Methods
        void Update () {		
			UpdateSlice( _upperSlice );
			UpdateSlice( _lowerSlice );
		}
        #endregion

        #region Public Interface
        public void Restart() {
			// Stopping the bounce and slice tweens keeps a running one from overwriting the reset
			// positions.
			DOTween.Kill( "SplitBounce" );
			DOTween.Kill( "MrFloaty" );

			_treeHeight = _treeStartHeight;
			// The last round's cut is undone: the stub's top goes back to its start and the cut is level.
			_lowerTrunkTop = 3;
			_splitOffset = 0;

			// Quads are built once and reused across restarts; the slices stay hidden until the
			// first cut.
			if ( _upperTrunk == null ) {
				_upperTrunk = new TreeQuad( _trunkMaterial, "UpperTrunk", transform );
			}
			if ( _upperSlice == null ) {
				_upperSlice = new TreeQuad( _sliceMaterial, "UpperSlice", _upperTrunk.transform, new Vector3( 0,0,-0.5f ) );
			}
			_upperSlice.transform.gameObject.SetActive( false );
			if ( _lowerTrunk == null ) {
				_lowerTrunk = new TreeQuad( _trunkMaterial, "LowerTrunk", transform );
			}
			if ( _lowerSlice == null ) {
				_lowerSlice = new TreeQuad( _sliceMaterial, "LowerSlice", _lowerTrunk.transform, new Vector3(0,0,-0.5f) );
			}
			_lowerSlice.transform.gameObject.SetActive( false );

			_upperTrunk.transform.SetLocalPositionY( _lowerTrunkTop + UpperTrunkHeight );
            // The tree top follows the upper trunk by sitting at its origin, which is that trunk's
            // top.
            _treeTop.parent = _upperTrunk.transform;
            _treeTop.SetLocalPositionY( 0 );

            UpdateUpperTrunk();
			UpdateLowerTrunk();

			_controller.ObjectManager.Restart();
		}

		public void BounceTrunk() {
			DOTween.Kill("SplitBounce");
			DOTween.Kill( "ObjectsSplitBounce" );

			// The upper trunk hops 0.25 up in 0.1 s, then falls with a bounce to rest on the stub,
			// closing the gap CutTrunk left.
			Sequence trunkBounceSequence = DOTween.Sequence().SetId("SplitBounce");
			trunkBounceSequence.Append( _upperTrunk.transform.DOLocalMoveY( _upperTrunk.transform.localPosition.y + 0.25f, 0.1f ).SetEase( Ease.OutQuad ) );
			trunkBounceSequence.Append( _upperTrunk.transform.DOLocalMoveY( _lowerTrunkTop + UpperTrunkHeight, 0.25f ).SetEase( Ease.OutBounce ) );
			
			// Slices jump to full height, then shrink to zero over 0.2 s after 0.15 s.
			_sliceHeight = _sliceHeightMax;
			DOTween.Kill("MrFloaty");
			DOTween.To( () => _sliceHeight, x => _sliceHeight = x, 0, 0.2f ).SetId("MrFloaty").SetDelay( 0.15f );
		}
        #endregion

        #region IEnumerators
        public IEnumerator CutTrunk(Vector2 start, Vector2 end, float cutSize, float angle, float sliceDelay) {
			float center = ( start.y + end.y ) / 2;
			// Equals (start.y − end.y) / 2; with the left crossing at 4 and the right at 3, the
			// center is 3.5 and the offset is 0.5.
			_splitOffset = center - end.y;

			_treeHeight -= cutSize;
			if ( _treeHeight < 0f ) {
				_treeHeight = 0f;
			}

            _broccoliSliceFX.transform.eulerAngles = new Vector3(0,0,angle);
			_broccoliSliceFX.transform.position = new Vector3(0,center,0);

            _broccoliSliceFX.Play();

			// Positions are local to this object. With center 3.5, cut size 1 and the object at y
			// 0, the stub top moves to 3 and the upper trunk's bottom to 4, leaving a one-unit
			// gap.
			_lowerTrunkTop = center - cutSize / 2 - transform.position.y;

			if ( !_lowerSlice.transform.gameObject.activeSelf ) {
				_lowerSlice.transform.gameObject.SetActive( true );
			}
			_lowerSlice.transform.SetLocalPositionY( _lowerTrunkTop );

			UpdateLowerTrunk();

			_upperTrunk.transform.SetLocalPositionY( center + UpperTrunkHeight + cutSize / 2 - transform.position.y );

			if ( !_upperSlice.transform.gameObject.activeSelf ) {
				_upperSlice.transform.gameObject.SetActive( true );
			}
			// The upper slice sits at the upper trunk's bottom edge, since that trunk's origin is
			// its top.
			_upperSlice.transform.SetLocalPositionY( -UpperTrunkHeight );

			UpdateUpperTrunk();

			yield return true;
        }
        #endregion

        #region Private Methods
        void UpdateUpperTrunk() {
			// The quad covers only the lowest 10 units of the upper trunk. V is height over the
			// tiling; the top is wrapped with %, which keeps the sign, and the bottom stays the
			// same distance below. With tiling 4.6 and height 20, uvTop ≈ −0.174 and uvBot ≈
			// −2.348.
			float bottomStartHeight = -UpperTrunkHeight + 10;
			Vector2 vert1 = new Vector2( -_treeWidth, bottomStartHeight ) + _treeOffset;
			Vector2 vert2 = new Vector2( _treeWidth, bottomStartHeight ) + _treeOffset;
			Vector2 vert3 = new Vector2( -_treeWidth, -UpperTrunkHeight + _splitOffset ) + _treeOffset;
			Vector2 vert4 = new Vector2( _treeWidth, -UpperTrunkHeight - _splitOffset ) + _treeOffset;

			Vector2[] uvs = new Vector2[4];
			float uvTop = ( bottomStartHeight / _trunkUVTiling.y );
			float uvBot = ( -UpperTrunkHeight / _trunkUVTiling.y );
			float vHeight = uvTop - uvBot;
			uvTop = uvTop % 1;
			uvBot = uvTop - vHeight;

			// Order is top-left, top-right, bottom-left, bottom-right, matching UpdateQuad's
			// triangles; bottom V shifts with the split so the texture follows the tilted edge.
			uvs[0] = new Vector2( 0, uvTop );
			uvs[1] = new Vector2( 1 / _trunkUVTiling.x, uvTop );
			uvs[2] = new Vector2( 0, uvBot + _splitOffset / _trunkUVTiling.y );
			uvs[3] = new Vector2( 1 / _trunkUVTiling.x, uvBot - _splitOffset / _trunkUVTiling.y );

			_upperTrunk.UpdateQuad( new Vector3[] { vert1, vert2, vert3, vert4 }, uvs );
		}

		void UpdateLowerTrunk() {
			Vector2 vert1 = new Vector2( -_treeWidth, _lowerTrunkTop + _splitOffset ) + _treeOffset;
			Vector2 vert2 = new Vector2( _treeWidth, _lowerTrunkTop - _splitOffset ) + _treeOffset;
			Vector2 vert3 = new Vector2( -_treeWidth, _lowerTrunkBot ) + _treeOffset;
			Vector2 vert4 = new Vector2( _treeWidth, _lowerTrunkBot ) + _treeOffset;

			Vector2[] uvs;
			// The first call computes and caches the stub's UVs. Later calls edit that same array,
			// keeping the bottom V fixed and recomputing the top from the current height, so the
			// texture stays anchored at the base. Restart does not clear the cache.
			if ( _lowerStartUVs != null && _lowerStartUVs.Length == 4 ) {
				uvs = _lowerStartUVs;
				uvs[0] = uvs[2] + new Vector2( 0, ( LowerTrunkHeight + _splitOffset ) / _trunkUVTiling.y % 1 );
				uvs[1] = uvs[3] + new Vector2( 0, ( LowerTrunkHeight - _splitOffset ) / _trunkUVTiling.y % 1 );
			} else {
				uvs = new Vector2[4];
				uvs[0] = new Vector2( 0, ( -UpperTrunkHeight + _splitOffset ) / _trunkUVTiling.y % 1 );
				uvs[1] = new Vector2( 1 / _trunkUVTiling.x, ( -UpperTrunkHeight - _splitOffset ) / _trunkUVTiling.y % 1 );
				uvs[2] = new Vector2( 0, ( -UpperTrunkHeight - ( LowerTrunkHeight ) ) / _trunkUVTiling.y % 1 );
				uvs[3] = new Vector2( 1 / _trunkUVTiling.x, ( -UpperTrunkHeight - ( LowerTrunkHeight ) ) / _trunkUVTiling.y % 1 );
				_lowerStartUVs = uvs;
			}

			_lowerTrunk.UpdateQuad( new Vector3[] { vert1, vert2, vert3, vert4 }, uvs );			
		}

		void UpdateSlice(TreeQuad slice) {
			// A band _sliceHeight tall, centred on the tilted cut line and showing the full
			// texture; at height 0 it collapses to a line.
			Vector2 vert1 = new Vector2( -_treeWidth, _splitOffset + _sliceHeight / 2 ) + _treeOffset;
			Vector2 vert2 = new Vector2( _treeWidth, -_splitOffset + _sliceHeight / 2 ) + _treeOffset;
			Vector2 vert3 = new Vector2( -_treeWidth, _splitOffset - _sliceHeight / 2 ) + _treeOffset;
			Vector2 vert4 = new Vector2( _treeWidth, -_splitOffset - _sliceHeight / 2 ) + _treeOffset;

			Vector2[] uvs = new Vector2[] { new Vector2( 0f, 1f ), new Vector2( 1f, 1f ), new Vector2( 0f, 0f ), new Vector2( 1f, 0f ) };

			slice.UpdateQuad( new Vector3[] { vert1, vert2, vert3, vert4 }, uvs );
		}
		#endregion

		#region Dynamic MeshPlane
		[System.Serializable]
		public class TreeQuad {
			[HideInInspector]
			public Transform transform;
			GameObject _gameObject;
			MeshFilter _meshFilter;

			/// <summary>
			/// Slices pass a z offset of −0.5, placing them half a unit toward negative z from
			/// their trunk.
			/// </summary>
			public TreeQuad(Material material, string name = "TreeQuad", Transform parent = null, Vector3 offset = new Vector3()) {
				_gameObject = new GameObject( name );
				transform = _gameObject.transform;
				transform.parent = parent;
				transform.localPosition = offset;

				_meshFilter = _gameObject.AddComponent<MeshFilter>();

				MeshRenderer mRenderer = _gameObject.AddComponent<MeshRenderer>();
				mRenderer.material = material;
				mRenderer.shadowCastingMode = ShadowCastingMode.Off;
				mRenderer.useLightProbes = false;
				mRenderer.reflectionProbeUsage = ReflectionProbeUsage.Off;
			}

			public void UpdateQuad(Vector3[] verts, Vector2[] uvs) {
				// Arrays that do not have exactly four entries are logged and ignored, leaving the
				// previous mesh in place.
				if ( verts.Length != 4 || uvs.Length != 4 ) {
					Debug.LogError( "<color=red>HEY!</color> Not the right amount of verts/UVs for a quad!" );
					return;
				}

				int[] tris = new int[] {
					0, 1, 2,
					1, 3, 2
				};

				_meshFilter.mesh.vertices = verts;
				_meshFilter.mesh.uv = uvs;
				_meshFilter.mesh.triangles = tris;
				_meshFilter.mesh.RecalculateBounds();
			}
		}
		#endregion
	}
}

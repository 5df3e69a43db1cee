/*
 * Owns every spawned visual, keyed by a short ID, and applies animation, transform, renderer,
 * shader and texture changes to them. Each public method first calls SetVisual, which looks the ID
 * up and leaves the match in m_Current. The rest of the method then works on m_Current, so that
 * field is shared state that is valid only right after a successful SetVisual. Visuals enter the
 * table through AddNotUseVisual or PreLoadVisual, and an unused visual with the same resource path
 * is reused before a new instance is made. Removal goes through DestroyVisual, NoneUnitDestroy or,
 * on shutdown, ClearVisual.
 */
using UnityEngine;
using System.Collections.Generic;

public class CVisualManager : CManager {
	/// <summary>
	/// Cache of the visual found by the last successful SetVisual. A repeat call with the same ID
	/// returns it without a dictionary lookup.
	/// </summary>
	private CVisual m_Current;
	/// <summary>
	/// All live visuals by ID. OnDestroy sets this to null, so no method here may run after that.
	/// </summary>
	private Dictionary<short, CVisual> m_VisualList;
	/// <summary>
	/// Next candidate ID. It starts at 1, and AddVisual hands out its current value and then
	/// advances it.
	/// </summary>
	private short m_AutoVisualID;

	/// <summary>
	/// Part names tested by IsCombineSubMesh and IsCombineBodyMesh. The constructor fills both
	/// lists, and nothing here changes them afterwards.
	/// </summary>
	private List<string> m_CombineSubMesh = new List<string> ();
	private List<string> m_CombineBodyMesh = new List<string> ();

	/// <summary>
	/// Initializes a new instance of the <see cref="CVisualManager"/> class.
	/// </summary>
	/// <param name="ec">Ec.</param>
	/// <param name="et">Et.</param>
	public CVisualManager(CManager.EManagerID ec, float et) : base(ec, et) {
		m_VisualList = new Dictionary<short, CVisual>();
		m_AutoVisualID = 1;

		m_CombineSubMesh.Add( "Glove_L" );
		m_CombineSubMesh.Add( "Glove_R" );
		m_CombineSubMesh.Add( "Hand_L" );
		m_CombineSubMesh.Add( "Hand_R" );
		m_CombineSubMesh.Add( "Batglove" );

		m_CombineBodyMesh.Add( "Body" );
		m_CombineBodyMesh.Add( "Body_ski" );
	}

	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	public override void OnDestroy() {
		// ClearVisual still needs the dictionary, so it runs before the field is nulled.
		ClearVisual();
		m_VisualList = null;
	}

	/// <summary>
	/// Clears the visual.
	/// </summary>
	private void ClearVisual() {
		// Keys are copied first because removing entries while enumerating the dictionary itself
		// would throw InvalidOperationException.
		List<short> key_visual = new List<short>();
		foreach(KeyValuePair<short, CVisual> vs in m_VisualList) {
			key_visual.Add( vs.Key );
		}

		for(short n = 0; n < key_visual.Count; n++) {
			Object.Destroy( m_VisualList[key_visual[n]].cGameObj );
			m_VisualList[key_visual[n]].OnDestroy();
			m_VisualList[key_visual[n]] = null;
			m_VisualList.Remove( key_visual[n] );
		}

		m_VisualList.Clear();
		key_visual.Clear(); key_visual = null;

		m_Current = null;

		// This runs after every instance is released, so assets that only those instances
		// referenced can be freed.
		Resources.UnloadUnusedAssets();
	}

	public override void Init() {
	}

	public override void LoadFromFile() {
		// No files are read here. The manager only tells the game-main manager that its loading
		// step is done.
		CGameMain dc = (CGameMain)Manager( CManager.EManagerID.MI_GAME_MAIN );
		dc.AddManagerLoadComplete();
	}

	public override void Update() {
		UpdateTrailRenderer();
	}

	private void UpdateTrailRenderer() {
		// Runs every frame. Trails are switched on for every visual in use, and unused visuals are
		// left as they are.
		foreach(short key in m_VisualList.Keys) {
			if( m_VisualList[key] != null && m_VisualList[key].Use ) {
				m_VisualList[key].TrailRendererEnable( true );
			}
		}
	}

	/// <summary>
	/// Adds the visual.
	/// </summary>
	/// <returns>The visual.</returns>
	/// <param name="oj">Oj.</param>
	private CVisual AddVisual(GameObject oj) {
		while(m_VisualList.ContainsKey( (short)(m_AutoVisualID + 1) )) {
			m_AutoVisualID++;
		}
		
		CVisual op = new CVisual();
		op.cGameObj = oj;
		// Post-increment: the visual gets the counter's current value and the counter moves on.
		// With an empty table and the counter at 1, the first visual gets ID 1 and the counter
		// becomes 2.
		op.IDVisual = m_AutoVisualID++;
		m_VisualList.Add( op.IDVisual, op );
		return op;
	}

	/// <summary>
	/// Adds the visual.
	/// </summary>
	/// <returns>The visual.</returns>
	/// <param name="cq">Cq.</param>
	/// <param name="tf">Tf.</param>
	/// <param name="ai">Ai.</param>
	private CVisual AddVisual(string cq, Vector3 tf = new Vector3(), Quaternion ai = new Quaternion()) {
		Object tg = ResourceSwitcher.Load( cq );
		// A path that fails to load returns null, leaving both the table and the counter
		// untouched.
		if( null == tg ) {
			return null;
		}

		while(m_VisualList.ContainsKey( (short)(m_AutoVisualID + 1) )) {
			m_AutoVisualID++;
		}

		CVisual th = new CVisual();
		// The instance is created at the given world position and rotation.
		th.cGameObj = (GameObject)Object.Instantiate( tg, tf, ai );
		th.IDVisual = m_AutoVisualID++;
		m_VisualList.Add( th.IDVisual, th );
		return th;
	}

	/// <summary>
	/// Adds the not use visual.
	/// </summary>
	/// <returns>The not use visual.</returns>
	/// <param name="cq">Cq.</param>
	public CVisual AddNotUseVisual(string cq, bool ck = false, Vector3 tf = new Vector3(), Quaternion ai = new Quaternion()) {
		// Reuse comes first: the first unused visual loaded from the same path is switched on,
		// re-initialised and flagged with IsPoolResource true. A reused visual ignores tf and ai,
		// which only place a new instance. Returns null when nothing can be reused and the path
		// does not load.
		CVisual ti = null;
		
		foreach(short key in m_VisualList.Keys) {
			ti = m_VisualList[key];
			if( null != ti && false == ti.Use ) {
				if(ti.resourcePath == cq) {
					// SetUseVisual sets Use and calls Enable(true) before Init runs.
					SetUseVisual( key, true );
					ti.Init( cq, ck );
					ti.IsPoolResource = true;

					return ti;
				}
			}
		}

		ti = AddVisual( cq, tf, ai );
		if(ti != null) {
			ti.Init( cq, ck );
			ti.IsPoolResource = false;
		}
		return ti;
	}
	
	/// <summary>
	/// Pres the load visual.
	/// </summary>
	/// <returns>The load visual.</returns>
	/// <param name="cq">Cq.</param>
	public CVisual PreLoadVisual(string cq, GameObject root, bool en = false) {
		// Creates a visual ahead of need: unused, disabled and parented under root. A later
		// AddNotUseVisual with the same path can then take it instead of instantiating. Returns
		// null for an empty path or one that fails to load.
		if( string.IsNullOrEmpty(cq) ) {
			return null;
		}

		CVisual ti = AddVisual( cq );
		if(ti == null) {
			return null;
		}

		ti.Init( cq, true );
		ti.Use = false;
		ti.Enable( false );
		ti.cGameObj.transform.parent = root.transform;
		return ti;
	}

	/// <summary>
	/// Destroies the visual.
	/// </summary>
	/// <returns><c>true</c>, if visual was destroyed, <c>false</c> otherwise.</returns>
	/// <param name="cp">Cp.</param>
	public bool DestroyVisual(short cp) {
		// Returns false when the ID is unknown or its GameObject is already gone, and in that case
		// the entry stays in the table. Otherwise it destroys the object, calls the visual's
		// OnDestroy, clears the cache and removes the entry.
		if( false == SetVisual(cp) ) {
			return false;
		}
		Object.Destroy( m_Current.cGameObj );
		m_Current.OnDestroy();
		m_Current = null;
		m_VisualList.Remove( cp );
		return true;
	}

	/// <summary>
	/// Sets the use visual.
	/// </summary>
	/// <param name="cp">Cp.</param>
	public void SetUseVisual(short cp, bool ck) {
		if( false == SetVisual(cp) ) {
			return;
		}
		m_Current.Use = ck;
		m_Current.Enable( ck );
	}

	/// <summary>
	/// Clears the use unit body.
	/// </summary>
	public void ClearUseUnitBody() {
		// Only flags character visuals as unused; nothing is hidden or destroyed here.
		// NoneUnitRenderer or NoneUnitDestroy then acts on them, and AddNotUseVisual may reuse
		// them by path.
		CVisual pj = null;

		foreach(short key in m_VisualList.Keys) {
			if( m_VisualList.ContainsKey(key) ) {
				pj = m_VisualList[key];
				if( pj.isCharacter ) {
					pj.Use = false;
				}
			}
		}
	}

	/// <summary>
	/// Hides each character visual that is not in use by disabling its renderers and deactivating
	/// its GameObject. Those calls go through SetVisual, so m_Current ends on the last visual
	/// processed.
	/// </summary>
	public void NoneUnitRenderer(bool ck) {
		CVisual pj = null;

		foreach(short key in m_VisualList.Keys) {
			if( m_VisualList.ContainsKey(key) ) {
				pj = m_VisualList[key];
				if( pj.isCharacter && false == pj.Use ) {
					RendererEnable( pj.IDVisual, false );
					ActiveEnable( pj.IDVisual, false );
				}
			}
		}
	}

	/// <summary>
	/// Nones the unit destroy.
	/// </summary>
	public void NoneUnitDestroy(bool el) {
		// Targets unused character visuals. IDs are gathered first because DestroyVisual removes
		// entries, which would break the enumeration.
		List<short> key_visual = new List<short>();
		CVisual pj = null;

		foreach(short key in m_VisualList.Keys) {
			if( m_VisualList.ContainsKey(key) ) {
				pj = m_VisualList[key];
				if( pj.isCharacter && false == pj.Use ) {
					key_visual.Add( key );
				}
			}
		}

		for(int n = 0; n < key_visual.Count; n++) {
			DestroyVisual( key_visual[n] );
		}

		key_visual.Clear(); key_visual = null;
	}

	/// <summary>
	/// Gets the visual.
	/// </summary>
	/// <returns>The visual.</returns>
	/// <param name="cp">Cp.</param>
	public CVisual GetVisual(short cp) {
		// Returns null both for an unknown ID and for an ID whose GameObject has been destroyed.
		if( false == SetVisual(cp) ) {
			return null;
		}
		return m_Current;
	}

	/// <summary>
	/// Sets the visual.
	/// </summary>
	/// <returns><c>true</c>, if visual was set, <c>false</c> otherwise.</returns>
	/// <param name="cp">Cp.</param>
	public bool SetVisual(short cp) {
		// The cached visual is checked first. Unity's overloaded equality makes a destroyed
		// GameObject compare equal to null, so a visual destroyed elsewhere reports false. On a
		// cache miss the cache is cleared and then refilled from the table. If the entry exists
		// but its object is gone, m_Current keeps that entry while false is returned.
		if( m_Current != null && m_Current.IDVisual == cp ) {
			if(m_Current.cGameObj == null || m_Current.cGameObj.gameObject == null) {
				return false;
			}
			return true;
		}
		
		m_Current = null;
		if( m_VisualList.ContainsKey( cp ) ) {
			m_Current = m_VisualList[cp];
			if(m_Current.cGameObj == null || m_Current.cGameObj.gameObject == null) {
				return false;
			}
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Animations the play.
	/// </summary>
	/// <param name="cp">Cp.</param>
	/// <param name="cm">Cm.</param>
	public void AnimationPlay(short cp, string cm) {
		if( false == SetVisual(cp) ) {
			return;
		}

		try {
			// Any exception from Play is caught and only the clip name is logged. ClickAnims is
			// updated either way.
			m_Current.animation.Play( cm );
		}
		catch(System.Exception e) {
			CDefine.DebugLog( cm );
		}
		// ClickAnims now holds only this clip; IsAnimationInList searches this list.
		m_Current.ClickAnims.Clear();
		m_Current.ClickAnims.Add( cm );
	}

	public void AnimationSpeed(short cp, string cm, float fl) {
		if( false == SetVisual(cp) ) {
			return;
		}

		try {
			// The new speed is set through the clip's state, and the clip is then played. So
			// changing the speed also starts the clip and resets ClickAnims.
			m_Current.animation[cm].speed = fl;
		}
		catch(System.Exception e) {
			CDefine.DebugLog( cm );
		}

		AnimationPlay( cp, cm );
	}

	/// <summary>
	/// Animations the play queued.
	/// </summary>
	/// <param name="cp">Cp.</param>
	/// <param name="cm">Cm.</param>
	public void AnimationPlayQueued(short cp, string cm) {
		if( false == SetVisual(cp) ) {
			return;
		}

		try {
			// Queued clips are not added to ClickAnims, so IsAnimationInList does not see them.
			m_Current.animation.PlayQueued( cm );
		}
		catch(System.Exception e) {
			CDefine.DebugLog( cm );
		}
	}

	/// <summary>
	/// Animations the stop.
	/// </summary>
	/// <param name="cp">Cp.</param>
	/// <param name="cm">Cm.</param>
	public void AnimationStop(short cp, string cm) {
		if( false == SetVisual(cp) ) {
			return;
		}
		// The name passes through the shared static CDefine.STR_TEMP1. Unlike the play methods, no
		// exception is caught here.
		CDefine.STR_TEMP1 = cm;
		m_Current.animation.Stop( CDefine.STR_TEMP1 );
	}

	/// <summary>
	/// Determines whether this instance is animation in list the specified cp cm.
	/// </summary>
	/// <returns><c>true</c> if this instance is animation in list the specified cp cm; otherwise, <c>false</c>.</returns>
	/// <param name="cp">Cp.</param>
	/// <param name="cm">Cm.</param>
	public bool IsAnimationInList(short cp, string cm) {
		if( false == SetVisual(cp) ) {
			return false;
		}
		CDefine.STR_TEMP1 = cm;
		for(int n = 0; n < m_Current.ClickAnims.Count; n++) {
			// This is a substring test: with ClickAnims holding "Attack_01", asking for "Attack"
			// returns true.
			if( m_Current.ClickAnims[n].Contains( CDefine.STR_TEMP1 ) ) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Animations the rewind.
	/// </summary>
	/// <param name="cp">Cp.</param>
	/// <param name="cm">Cm.</param>
	public void AnimationRewind(short cp, string cm) {
		if( false == SetVisual(cp) ) {
			return;
		}
		CDefine.STR_TEMP1 = cm;
		m_Current.animation.Rewind( CDefine.STR_TEMP1 );
	}

	/// <summary>
	/// Animations the length.
	/// </summary>
	/// <returns>The length.</returns>
	/// <param name="cp">Cp.</param>
	/// <param name="cm">Cm.</param>
	public float AnimationLength(short cp, string cm) {
		if( false == SetVisual(cp) ) {
			return 0f;
		}
		CDefine.STR_TEMP1 = cm;
		// Returns 0 for an unknown visual. Otherwise the value is the length of the named clip's
		// state.
		return m_Current.animation[CDefine.STR_TEMP1].length;
	}

	/// <summary>
	/// Sets the position.
	/// </summary>
	/// <param name="cp">Cp.</param>
	/// <param name="cw">Cw.</param>
	public void SetPosition(short cp, Vector3 cw) {
		if( false == SetVisual(cp) ) {
			return;
		}
		m_Current.cGameObj.transform.position = cw;
	}

	public void SetLocalPosition(short cp, Vector3 cw) {
		if( false == SetVisual(cp) ) {
			return;
		}
		m_Current.cGameObj.transform.localPosition = cw;
	}

	/// <summary>
	/// Sets the position y.
	/// </summary>
	/// <param name="cp">Cp.</param>
	/// <param name="cy">Y.</param>
	public void SetPositionY(short cp, float cy) {
		if( false == SetVisual(cp) ) {
			return;
		}

		// Only y changes: position (3, 5, 2) with cy 0 becomes (3, 0, 2).
		Vector3 cw = m_Current.cGameObj.transform.position;
		cw.y = cy;
		m_Current.cGameObj.transform.position = cw;
	}

	/// <summary>
	/// Gets the position.
	/// </summary>
	/// <returns>The position.</returns>
	/// <param name="cp">Cp.</param>
	public Vector3 GetPosition(short cp) {
		if( false == SetVisual(cp) ) {
			// For an unknown visual this is Vector3.zero, which callers cannot tell apart from a
			// real position at the origin.
			return Vector3.zero;
		}
		return m_Current.cGameObj.transform.position;
	}

	/// <summary>
	/// The Euler overload calls Transform.Rotate, adding the angles to the current rotation. The
	/// Quaternion overload below replaces the rotation instead.
	/// </summary>
	public void SetRotation(short cp, Vector3 ej) {
		if( false == SetVisual(cp) ) {
			return;
		}
		m_Current.cGameObj.transform.Rotate( ej );
	}

	public void SetRotation(short cp, Quaternion ej) {
		if( false == SetVisual(cp) ) {
			return;
		}
		m_Current.cGameObj.transform.rotation = ej;
	}

	public Quaternion GetRotation(short cp) {
		if( false == SetVisual(cp) ) {
			return Quaternion.identity;
		}
		return m_Current.cGameObj.transform.rotation;
	}

	public void ResetRotation(short cp) {
		if( false == SetVisual(cp) ) {
			return;
		}
		m_Current.cGameObj.transform.rotation = Quaternion.identity;
	}

	public void LookRotation(short cp, Vector3 cw) {
		if( false == SetVisual(cp) ) {
			return;
		}
		// Turns toward cw, using the visual's own position as the origin.
		LookRotation( cp, cw, m_Current.cGameObj.transform.position );
	}

	public void LookRotation(short cp, Vector3 cw, Vector3 dn) {
		if( false == SetVisual(cp) ) {
			return;
		}
		// Each call turns only part of the way, with t = Time.deltaTime * 7. At 60 frames per
		// second that covers about 0.117 of the remaining angle, so the call must repeat every
		// frame to finish the turn.
		Quaternion aj = Quaternion.LookRotation( cw - dn );
		m_Current.cGameObj.transform.rotation = Quaternion.Slerp( m_Current.cGameObj.transform.rotation, aj, Time.deltaTime * 7f );
	}

	/// <summary>
	/// Sets the scale.
	/// </summary>
	/// <param name="cp">Cp.</param>
	/// <param name="cw">Cw.</param>
	public void SetScale(short cp, Vector3 cw) {
		if( false == SetVisual(cp) ) {
			return;
		}
		m_Current.cGameObj.transform.localScale = cw;
	}

	public void SetScale(short cp, float cw) {
		if( false == SetVisual(cp) ) {
			return;
		}
		// Overwrites the shared static CDefine.VEC3_ADD with (cw, cw, cw). Vector3 is a struct, so
		// localScale gets its own copy.
		CDefine.VEC3_ADD.x = CDefine.VEC3_ADD.y = CDefine.VEC3_ADD.z = cw;
		m_Current.cGameObj.transform.localScale = CDefine.VEC3_ADD;
	}

	/// <summary>
	/// Sets the enabled.
	/// </summary>
	/// <param name="cp">Cp.</param>
	/// <param name="ch">If set to <c>true</c> ck.</param>
	public void EnableCollider(short cp, bool ch) {
		if( false == SetVisual(cp) ) {
			return;
		}

		// Passing true includes inactive children. Only colliders on objects that carry
		// CCollisionProcess are switched.
		CCollisionProcess[] arr = m_Current.cGameObj.GetComponentsInChildren<CCollisionProcess>( true );
		foreach(CCollisionProcess bm in arr) {
			bm.GetComponent<Collider>().enabled = ch;
		}
	}

	/// <summary>
	/// Actives the enable.
	/// </summary>
	/// <param name="cp">Cp.</param>
	/// <param name="ck">If set to <c>true</c> ck.</param>
	public void ActiveEnable(short cp, bool ck) {
		if( false == SetVisual(cp) ) {
			return;
		}
		m_Current.cGameObj.gameObject.SetActive( ck );
	}

	public bool IsRendererEnable(short cp) {
		if( false == SetVisual(cp) ) {
			return false;
		}

		// The root renderer decides when present. Otherwise the first non-null entry in renderers
		// decides, and false is returned when neither exists.
		if( m_Current.cGameObj.GetComponent<Renderer>() ) {
			return m_Current.cGameObj.GetComponent<Renderer>().enabled;
		}

		if( null != m_Current.renderers ) {
			foreach(Renderer e in m_Current.renderers) {
				if( null != e ) {
					return e.GetComponent<Renderer>().enabled;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Renderers the enable.
	/// </summary>
	/// <param name="cp">Cp.</param>
	/// <param name="ck">If set to <c>true</c> ck.</param>
	public void RendererEnable(short cp, bool ck) {
		if( false == SetVisual(cp) ) {
			return;
		}

		// Sets both the root renderer and every non-null entry in renderers to the same value.
		if( m_Current.cGameObj.GetComponent<Renderer>() ) {
			m_Current.cGameObj.GetComponent<Renderer>().enabled = ck;
		}

		if( null != m_Current.renderers ) {
			for(int n = 0; n < m_Current.renderers.Length; n++) {
				if( m_Current.renderers[n] != null ) {
					m_Current.renderers[n].GetComponent<Renderer>().enabled = ck;
				}
			}
		}
	}

	public void RestoreMonsterPartTexture(short cp) {
		// Puts back the textures saved by SetMonsterPartTexture, skipping null slots, and then
		// empties the saved map. Does nothing if no map has been made.
		if( false == SetVisual(cp) ) {
			return;
		}

		if(m_Current.angelTextures == null) {
			return;
		}

		if (m_Current.renderers != null) {
			for(int n = 0; n < m_Current.renderers.Length; n++) {
				if(m_Current.renderers[n] != null) {
					if(m_Current.angelTextures.ContainsKey( m_Current.renderers[n].name )) {
						string cq = m_Current.renderers[n].name;
						// Renderer.materials gives this renderer's own material instances, so
						// these edits do not reach shared material assets.
						for(int k = 0; k < m_Current.renderers[n].materials.Length; k++) {
							Texture ds = null;
							if(k < m_Current.angelTextures[cq].Count) ds = m_Current.angelTextures[cq][k];
							if(ds == null) continue;
							m_Current.renderers[n].materials[k].SetTexture( "_MainTex", ds );
						}
					}
				}
			}
		}

		m_Current.angelTextures.Clear();
	}

	public void SetMonsterPartTexture(short cp, Dictionary<string, List<string>> bn) {
		// bn maps a renderer name to texture paths by material index, and an empty path leaves
		// that material alone. Each call starts a new saved map, so it records whatever textures
		// the materials hold at that moment.
		if( null == bn ) {
			return;
		}

		if( false == SetVisual(cp) ) {
			return;
		}

		m_Current.angelTextures = new Dictionary<string, List<Texture>>();

		if (m_Current.renderers != null) {
			for(int n = 0; n < m_Current.renderers.Length; n++) {
				if(m_Current.renderers[n] != null) {
					if(bn.ContainsKey( m_Current.renderers[n].name )) {
						string cq = m_Current.renderers[n].name;
						for(int k = 0; k < m_Current.renderers[n].materials.Length; k++) {
							string bc = string.Empty;
							// Example: bn["Wing"] = {"", "tex/b"} on a two-material renderer skips
							// index 0, loads tex/b for index 1, and saves {null, previous texture}
							// for Wing.
							if(k < bn[cq].Count) bc = bn[cq][k];
							if(bc == string.Empty) continue;

							// A texture that fails to load leaves both the material and the saved
							// list unchanged.
							Texture2D bo = (Texture2D)ResourceSwitcher.Load( bc, typeof(Texture2D) );
							if(bo != null) {
								if(m_Current.angelTextures.ContainsKey( cq ) == false) {
									m_Current.angelTextures.Add( cq, new List<Texture>() );
								}

								// Saves the original texture only the first time a slot is filled.
								// Skipped earlier indexes are held by null slots, so each saved
								// texture stays at its material's index.
								while(m_Current.angelTextures[cq].Count < k) m_Current.angelTextures[cq].Add( null );
								if(m_Current.angelTextures[cq].Count <= k) {
									m_Current.angelTextures[cq].Add( m_Current.renderers[n].materials[k].GetTexture( "_MainTex" ) );
								}

								m_Current.renderers[n].materials[k].SetTexture( "_MainTex", bo );
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Sets the skinned mesh texture alpha.
	/// </summary>
	/// <param name="cp">Cp.</param>
	/// <param name="be">Be.</param>
	/// <param name="ch">Ch.</param>
	public void SetSkinnedMeshTextureAlpha(short cp, string be, float ch) {
		if( false == SetVisual(cp) ) {
			return;
		}

		// Repeating the last applied alpha returns at once. Note that Alpha is stored before any
		// material changes.
		if( m_Current.Alpha == ch ) {
			return;
		}
		m_Current.Alpha = ch;

		if (m_Current.renderers != null) {
			for(int n = 0; n < m_Current.renderers.Length; n++) {
				if(m_Current.renderers[n] != null) {

					for(int k = 0; k < m_Current.renderers[n].materials.Length; k++) {
						// Exactly 1 gives each material back the shader stored under its name in
						// dicShader, and any other value switches it to a fixed alpha shader.
						// Example: 0.5 swaps in the alpha shader with a = 0.5, and a later 1
						// restores the stored shader with a = 1.
						if( ch == 1f ) {
							m_Current.renderers[n].materials[k].shader = (Shader)ResourceSwitcher.Load( m_Current.dicShader[m_Current.renderers[n].materials[k].name], typeof(Shader) );
						}
						else {
							m_Current.renderers[n].materials[k].shader = (Shader)ResourceSwitcher.Load( "m4story/alpha", typeof(Shader) );
						}

						if(m_Current.renderers[n].materials[k].HasProperty( be )) {
							Color bl = m_Current.renderers[n].materials[k].GetColor( be );
							bl.a = ch;
							m_Current.renderers[n].materials[k].SetColor( be, bl );
						}
					}
				}
			}
		}
	}

	public void SetSkinnedMeshTextureAlpha(short cp, string be, string bf, float ch) {
		// Changes only the first material whose name contains bf, then returns. This overload
		// neither reads nor writes Alpha, so the other overload's same-value check does not see
		// this change.
		if( false == SetVisual(cp) ) {
			return;
		}

		if (m_Current.renderers != null) {
			for(int n = 0; n < m_Current.renderers.Length; n++) {
				if(m_Current.renderers[n] != null) {
					for(int k = 0; k < m_Current.renderers[n].materials.Length; k++) {
						if( m_Current.renderers[n].materials[k].name.Contains( bf ) ) {
							if( ch == 1f ) {
								m_Current.renderers[n].materials[k].shader = (Shader)ResourceSwitcher.Load( m_Current.dicShader[m_Current.renderers[n].materials[k].name], typeof(Shader) );
							}
							else {
								m_Current.renderers[n].materials[k].shader = (Shader)ResourceSwitcher.Load( "m4story/alpha", typeof(Shader) );
							}

							if(m_Current.renderers[n].materials[k].HasProperty( be )) {
								Color bl = m_Current.renderers[n].materials[k].GetColor( be );
								bl.a = ch;
								m_Current.renderers[n].materials[k].SetColor( be, bl );
							}
							return;
						}
					}
				}
			}
		}
	}

	public void ChangeShader(short cp, string bp) {
		// Every material of every renderer gets the shader loaded from path bp, and the load is
		// repeated for each material.
		if( false == SetVisual(cp) ) {
			return;
		}

		if (m_Current.renderers != null) {
			for(int n = 0; n < m_Current.renderers.Length; n++) {
				if(m_Current.renderers[n] != null) {
					for(int k = 0; k < m_Current.renderers[n].materials.Length; k++) {
						m_Current.renderers[n].materials[k].shader = (Shader)ResourceSwitcher.Load( bp, typeof(Shader) );
					}
				}
			}
		}
	}

	public void ChangeShaderColor(short cp, string cq, string bh, Color cr, string bq = "", Color bv = new Color()) {
		// Renderers whose GameObject name contains "_except_outline" keep their shaders. Every
		// other material gets shader cq, property bh set to cr where it exists, and property bq
		// set to bv only where the material has it.
		if( false == SetVisual(cp) ) {
			return;
		}

		if (m_Current.renderers != null) {
			for(int n = 0; n < m_Current.renderers.Length; n++) {
				if(m_Current.renderers[n] != null) {
					if(m_Current.renderers[n].gameObject.name.Contains( "_except_outline" ))
						continue;

					for(int k = 0; k < m_Current.renderers[n].materials.Length; k++) {
						m_Current.renderers[n].materials[k].shader = (Shader)ResourceSwitcher.Load( cq, typeof(Shader) );
						if(m_Current.renderers[n].materials[k].HasProperty( bh )) {
							m_Current.renderers[n].materials[k].SetColor( bh, cr );
						}
						if(m_Current.renderers[n].materials[k].HasProperty( bq )) {
							m_Current.renderers[n].materials[k].SetColor( bq, bv );
						}
					}
				}
			}
		}
	}

	public void RestoreShader(short cp) {
		if( false == SetVisual(cp) ) {
			return;
		}

		if (m_Current.renderers != null) {
			for(int n = 0; n < m_Current.renderers.Length; n++) {
				if(m_Current.renderers[n] != null) {
					for(int k = 0; k < m_Current.renderers[n].materials.Length; k++) {
						// Every material name must be a key in dicShader, or the indexer throws.
						// The color is then reset to white.
						m_Current.renderers[n].materials[k].shader = (Shader)ResourceSwitcher.Load( m_Current.dicShader[m_Current.renderers[n].materials[k].name], typeof(Shader) );
						m_Current.renderers[n].materials[k].SetColor( "_Color", Color.white );
					}
				}
			}
		}
	}

	public string GetShaderName(short cp) {
		// Reads only the first non-null material of the first non-null renderer. Returns an empty
		// string when there is none or the visual is unknown.
		if( false == SetVisual(cp) ) {
			return string.Empty;
		}

		if (m_Current.renderers != null) {
			for(int n = 0; n < m_Current.renderers.Length; n++) {
				if(m_Current.renderers[n] != null) {
					for(int k = 0; k < m_Current.renderers[n].materials.Length; k++) {
						if(m_Current.renderers[n].materials[k] != null) {
							return m_Current.renderers[n].materials[k].shader.name;
						}
					}
				}
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Attach the specified cp, cq and ci.
	/// </summary>
	/// <param name="cp">Cp.</param>
	/// <param name="cq">Cq.</param>
	/// <param name="ci">Ci.</param>
	public bool Attach(short cp, short cq, string ci) {
		// Parents visual cq under the transform named ci inside visual cp. The bipSockets cache is
		// tried first; otherwise all children, inactive ones included, are searched for an exact
		// name match, which is then cached. Local position, rotation and scale are reset so the
		// child sits exactly on the socket. Returns false when either visual is missing or no
		// transform has that name.
		CVisual am = GetVisual( cp );
		if( null == am ) {
			return false;
		}

		// GetVisual moves m_Current, so the parent visual is held in am rather than read back from
		// the cache.
		CVisual rt = GetVisual( cq );
		if( null == rt ) {
			return false;
		}

		if( am.bipSockets.ContainsKey( ci ) ) {
			rt.cGameObj.transform.parent = am.bipSockets[ci];
			rt.cGameObj.transform.localPosition = Vector3.zero;
			rt.cGameObj.transform.localRotation = Quaternion.identity;
			rt.cGameObj.transform.localScale = Vector3.one;
			return true;
		}
		
		Transform[] trans = am.cGameObj.GetComponentsInChildren<Transform>( true );
		foreach(Transform rs in trans) {
			if(rs.name == ci) {
				if(am.bipSockets.ContainsKey( rs.name ) == false) {
					am.bipSockets.Add( rs.name, rs );
				}

				rt.cGameObj.transform.parent = am.bipSockets[ci];
				rt.cGameObj.transform.localPosition = Vector3.zero;
				rt.cGameObj.transform.localRotation = Quaternion.identity;
				rt.cGameObj.transform.localScale = Vector3.one;
				return true;
			}
		}
		
		return false;
	}

	/// <summary>
	/// Detach the specified cp.
	/// </summary>
	/// <param name="cp">Cp.</param>
	public bool Detach(short cp) {
		CVisual am = GetVisual( cp );
		if( null == am ) {
			return false;
		}

		// Assigning parent keeps the world position, so the visual stays where it is, now at the
		// scene root.
		am.cGameObj.transform.parent = null;
		return true;
	}

	/// <summary>
	/// Gets the position bip.
	/// </summary>
	/// <returns>The position bip.</returns>
	/// <param name="cp">Cp.</param>
	/// <param name="ca">Ca.</param>
	public Vector3 GetPositionBip(short cp, string ca) {
		if( false == SetVisual(cp) ) {
			return Vector3.zero;
		}

		if(m_Current.bipSockets != null && m_Current.bipSockets.ContainsKey( ca )) {
			return m_Current.bipSockets[ca].position;
		}

		// The fallback matches any child whose name contains ca and returns the first one in
		// hierarchy order, while cached sockets need an exact name. This fallback does not add to
		// the cache.
		Transform[] ag = m_Current.cGameObj.GetComponentsInChildren<Transform>( true );
		foreach(Transform db in ag) {
			if(db.name.Contains( ca )) {
				return db.position;
			}
		}
		return Vector3.zero;
	}

	public void SetPositionBip(short cp, string bs, Vector3 bu) {
		if( false == SetVisual(cp) ) {
			return;
		}

		// Moves the cached socket and then every child whose name contains bs, so several
		// transforms can move in one call.
		if(m_Current.bipSockets != null && m_Current.bipSockets.ContainsKey( bs )) {
			m_Current.bipSockets[bs].position = bu;
		}
		
		Transform[] ag = m_Current.cGameObj.GetComponentsInChildren<Transform>( true );
		foreach(Transform db in ag) {
			if(db.name.Contains( bs )) {
				db.position = bu;
			}
		}
	}

	/// <summary>
	/// Gets the rotation bip.
	/// </summary>
	/// <returns>The rotation bip.</returns>
	/// <param name="cp">Cp.</param>
	/// <param name="ks">Ks.</param>
	public Vector3 GetRotationBip(short cp, string ks) {
		// Only sockets already in bipSockets, such as those Attach stores, are found. There is no
		// hierarchy search, and Vector3.zero is returned for any other name.
		if( false == SetVisual(cp) ) {
			return Vector3.zero;
		}

		// Does not check bipSockets for null, unlike the two methods above.
		if(m_Current.bipSockets.ContainsKey( ks )) {
			Vector3 el = m_Current.bipSockets[ks].rotation.eulerAngles;
			return el;
		}
		return Vector3.zero;
	}

	public Transform GetParent(short cp) {
		if( false == SetVisual(cp) ) {
			return null;
		}
		return m_Current.cGameObj.transform.parent;
	}

	public bool IsCombineSubMesh(string cq) {
		// Exact, case-sensitive match against the names set in the constructor.
		return m_CombineSubMesh.Contains( cq );
	}

	public bool IsCombineBodyMesh(string cq) {
		return m_CombineBodyMesh.Contains( cq );
	}

	/// <summary>
	/// Gets or sets the visual list.
	/// </summary>
	/// <value>The visual list.</value>
	public Dictionary<short, CVisual> IDVisuals {
		get { return m_VisualList; }
		// Replacing the dictionary does not reset m_Current, so the cache can still point into the
		// old table until a different ID is looked up.
		set { m_VisualList = value; }
	}
}

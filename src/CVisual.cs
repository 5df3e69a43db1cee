using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

/// <summary>
/// Holds the visual state of one object: trail widths, renderers, bone sockets and shader names,
/// and merges skinned parts into a single renderer.
/// </summary>
public class CVisual
{
	/// <summary>
	/// 객체
	/// </summary>
	public GameObject cGameObj;

	/// <summary>
	/// cam 타입
	/// </summary>
	public short camType;

	/// <summary>
	/// Trail Renderer 구조체
	/// </summary>
	public class CTrailRenderer
	{
		/// <summary>
		/// Time
		/// </summary>
		public float time;
		
		/// <summary>
		/// Start Width
		/// </summary>
		public float startWidth;
		
		/// <summary>
		/// End Width
		/// </summary>
		public float endWidth;
	}
	
	/// <summary>
	/// Trail Render 정보 구조체
	/// </summary>
	public CTrailRenderer trailRendererInfo;

	/// <summary>
	/// 트레일 렌더러들 배열
	/// </summary>
	public TrailRenderer[] trailRenderers;

	/// <summary>
	/// rebind string
	/// </summary>
	public List<string> rebindStrings;

	/// <summary>
	/// Animation
	/// </summary>
	public Animation animation;

	/// <summary>
	/// Renderer 리스트
	/// </summary>
	public Renderer[] renderers;

	/// <summary>
	/// SkinnedMeshRenderer 리스트
	/// </summary>
	public SkinnedMeshRenderer[] skinnedMeshRenderers;

	/// <summary>
	/// Bip Socket 사전
	/// </summary>
	public Dictionary<string, Transform> bipSockets;

	/// <summary>
	/// 캐릭터인가?
	/// </summary>
	public bool isCharacter;

	/// <summary>
	/// Trail Renderer 정보가 셋팅 되었는지에 대한 여부
	/// </summary>
	public bool isTrailRendererSet;
	
	/// <summary>
	/// Trail Renderer 사용가능 여부
	/// </summary>
	private bool isTrailRendererEnabled;
	
	/// <summary>
	/// 초기화 했는지에 대한 검사 여부 저장. 한번만 초기화 하도록 한다.
	/// </summary>
	private bool isInitialized;

	/// <summary>
	/// Resource Path
	/// </summary>
	public string resourcePath = string.Empty;

	/// <summary>
	/// 딕셔너리 셰이더
	/// </summary>
	public Dictionary<string, string> dicShader;

	/// <summary>
	/// 주인공 Invincible 상태인지
	/// </summary>
	public bool isInvincible;

	/// <summary>
	/// 최초 스케일 값을 잡아둔 것
	/// </summary>
	public Vector3 originalScale;

	/// <summary>
	/// 초기 Scale
	/// </summary>
	public float initScale = 1.0f;

	/// <summary>
	/// 스위칭시 활용할 Scale
	/// </summary>
	public float switchScale = 1.0f;

	/// <summary>
	/// 천사 텍스처 링크
	/// </summary>
	public Dictionary<string, List<Texture>> angelTextures;

	/// <summary>
	/// CVisualManager 에서 부여한 ID
	/// </summary>
	public short IDVisual;

	/// <summary>
	/// 사용중인지 여부. 새로 만든 visual 은 사용중이다.
	/// </summary>
	public bool Use = true;

	/// <summary>
	/// 재사용(pool)에서 꺼낸 리소스인지 여부
	/// </summary>
	public bool IsPoolResource;

	/// <summary>
	/// 마지막으로 재생한 Animation 이름들
	/// </summary>
	public List<string> ClickAnims = new List<string>();

	/// <summary>
	/// 마지막으로 설정한 텍스처 알파값
	/// </summary>
	public float Alpha = 1.0f;
	
	/// <summary>
	/// Manager 호출
	/// </summary>
	public CManager Manager( CManager.EManagerID managerName )
	{
		// Returns null while no CGamePlay instance exists, so callers must handle a null manager.
		if( null == CSingletonMono<CGamePlay>.Instance ) 
		{
			return null;
		}

		return CSingletonMono<CGamePlay>.Instance.Manager( managerName ) ;
	}

	/// <summary>
	/// 객체를 켜고 끔
	/// </summary>
	public void Enable( bool use )
	{
		cGameObj.SetActive( use );
	}

	/// <summary>
	/// Drops the socket and rebind lookups so they no longer hold references to scene transforms
	/// after the object goes away.
	/// </summary>
	public void OnDestroy()
	{
		if(rebindStrings != null)
		{
			rebindStrings.Clear();
			rebindStrings = null;
		}

		if(bipSockets != null)
		{
			bipSockets.Clear();
			bipSockets = null;
		}
		trailRendererInfo =null;
	}

	/// <summary>
	/// Trail Renderer 초기화
	/// </summary>
	private void InitTrailRenderer()
	{
		// Each pass replaces trailRendererInfo, so only the last trail's time and widths are kept,
		// and every trail is later restored to those values.
		trailRenderers = cGameObj.GetComponentsInChildren<TrailRenderer>();
		isTrailRendererEnabled = true;
		for(int i = 0; i < trailRenderers.Length; ++i)
		{
			trailRendererInfo = new CTrailRenderer();
			trailRendererInfo.time = trailRenderers[i].time;
			trailRendererInfo.startWidth = trailRenderers[i].startWidth;
			trailRendererInfo.endWidth = trailRenderers[i].endWidth;
		}
	}

	/// <summary>
	/// Trail Renderer 사용 여부
	/// </summary>
	public void TrailRendererEnable( bool use )
	{
		// Repeating the same state does nothing, so widths are only written when the state
		// actually changes.
		if( isTrailRendererEnabled == use  )
			return;

		isTrailRendererEnabled = use;
		if(use)
		{
			for(int i = 0 ; i < trailRenderers.Length; ++i)
			{
				trailRenderers[i].startWidth = trailRendererInfo.startWidth;
				trailRenderers[i].endWidth = trailRendererInfo.endWidth;
				trailRenderers[i].time = trailRendererInfo.time;
			}
		}
		else
		{
			// Setting time and both widths to zero hides the trails without disabling the
			// components, so enabling them again just restores the saved values.
			for(int i = 0 ; i < trailRenderers.Length; ++i)
			{
				trailRenderers[i].startWidth = 0;
				trailRenderers[i].endWidth = 0;
				trailRenderers[i].time = 0;
			}
		}
	}

	/// <summary>
	/// 최초의 셋팅 작업에 대한 함수
	/// </summary>
	public void Init( string path, bool character = false )
	{
		resourcePath = path;
		isTrailRendererSet = true;
		isCharacter = character;

		// Path and character flag are updated on every call, but scale, trails, renderers, sockets
		// and shaders are only collected on the first call.
		if(!isInitialized)
		{
			originalScale = cGameObj.transform.localScale; 
			isInitialized = true;

			InitTrailRenderer();

			animation = cGameObj.GetComponentInChildren<Animation>();

			rebindStrings = new List<string>();
			
			if (isCharacter)
			{
				List<Renderer> _list = new List<Renderer>();

				// Mesh and skinned renderers are gathered separately and joined, so renderers
				// lists static parts first and skinned parts after, including inactive ones.
				renderers = cGameObj.GetComponentsInChildren<MeshRenderer>(true);

				_list = renderers.ToList<Renderer>();

				renderers = cGameObj.GetComponentsInChildren<SkinnedMeshRenderer>(true);

				_list.AddRange( renderers.ToList<Renderer>() );

				renderers = _list.ToArray();

				skinnedMeshRenderers = cGameObj.GetComponentsInChildren<SkinnedMeshRenderer>(true);


				SetBipSocket();

				SetDicShader();
			}
		}
	}

	/// <summary>
	/// Bip Socket 셋팅
	/// </summary>
	public void SetBipSocket()
	{
		// Inactive children are included so sockets on hidden parts can still be found.
		Transform[] _list = cGameObj.GetComponentsInChildren<Transform>(true);

		if(bipSockets == null) bipSockets = new Dictionary<string, Transform>();

		bipSockets.Clear();
		foreach(Transform _tr in _list)
		{
			// When several transforms share a name, the first one found in the hierarchy wins.
			if(!bipSockets.ContainsKey(_tr.name))
			{
				bipSockets.Add(_tr.name, _tr);
			}
		}
	}

	/// <summary>
	/// 사전 셰이더 셋팅
	/// </summary>
	public void SetDicShader()
	{
		if(dicShader == null) dicShader =  new Dictionary<string, string>();

		dicShader.Clear();
		if(renderers != null)
		{
			for(int i = 0; i < renderers.Length;++i)
			{
				if(renderers[i] != null)
				{
					for(int j = 0; j < renderers[i].materials.Length; ++j)
					{
						// The first material seen with a given name decides the shader name stored
						// for it.
						if(!dicShader.ContainsKey(renderers[i].materials[j].name))
							dicShader.Add(renderers[i].materials[j].name, renderers[i].materials[j].shader.name );
					}
				}
			}
		}
	}

	/// <summary>
	/// 장비의 경우 skinMesh를 붙이고 그 이외는 meshRenderer를 머티리얼과 붙인다.
	/// skinMesh를 다시 뽑은 이유는 여기서 추가를 해주어야 하기 때문이다.
	/// </summary>
	public GameObject AttachParts( GameObject p_com, string label, bool _isCharacter )
	{
		UnityEngine.Object _atatchParts = ResourceSwitcher.Load(label, typeof(GameObject));

		if(_atatchParts != null)
		{
			GameObject _GAttachParts = (GameObject)UnityEngine.Object.Instantiate(_atatchParts);
		
			_GAttachParts.transform.parent		= p_com.transform;
			_GAttachParts.transform.localPosition  = Vector3.zero;
			_GAttachParts.transform.localRotation  = Quaternion.identity;
			_GAttachParts.transform.localScale 	= Vector3.one;

			// Only characters re-read the skinned renderers, so the new part is included in
			// ActiveParts and Generate.
			if(_isCharacter)
				skinnedMeshRenderers = p_com.GetComponentsInChildren<SkinnedMeshRenderer>(true);

			return _GAttachParts;
 		}

		return null;
	}

	/// <summary>
	/// 아이템 붙는 곳에 액티브 켜고 끔
	/// </summary>
	public void ActiveParts(string itemType, bool yesno)
	{
		// Only the first renderer whose name contains itemType is toggled; others matching the
		// same text are left unchanged.
		for(int i = 0;i< skinnedMeshRenderers.Length;++i)
		{
			if(skinnedMeshRenderers[i] != null)
			{
				if(skinnedMeshRenderers[i].name.Contains( itemType ))
				{
					skinnedMeshRenderers[i].gameObject.SetActive( yesno );
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Bip01 본 붙이기
	/// </summary>
	public void MoveChildBip01(GameObject p_com, GameObject _GAttachParts)
	{
		if(_GAttachParts == null)
			return;
		
		Transform[] _list = _GAttachParts.GetComponentsInChildren<Transform>(true);
		
		foreach(Transform _tr in _list)
		{
			// Only the first transform named "Bip01" is moved under p_com, so the part's bones sit
			// on the character's root.
			if(_tr.name == "Bip01")
			{
				_tr.transform.parent 			= p_com.transform;
				_tr.transform.localPosition 	= Vector3.zero;
				_tr.transform.localRotation 	= Quaternion.identity;
				_tr.transform.localScale 		= Vector3.one;
				
				break;
			}
		}
	}

	/// <summary>
	/// [2014.04.10] max에서 메터리얼별로-모델파츠별로 따로따로 출력된 이유로 추가들어감
	/// 수정-180628 draw call간소화을위해서 bodypart인 경우는 cloth들도 재질이 같으면 합침
	/// </summary>
	public GameObject Generate(GameObject p_com)
	{
		//합쳐질 오브젝트 개수
		Dictionary<string,int> _mapCharacterPartsAssets = new Dictionary<string,int>();
		string _bodyMaterialName = null;

		// Inactive parts are destroyed here rather than merged. The count records how many parts
		// use each material name; for example, two parts using material A give A a count of 2.
		for(int i = 0;i< skinnedMeshRenderers.Length;++i)
		{
			if(skinnedMeshRenderers[i] == null)
				continue;

			if(!skinnedMeshRenderers[i].gameObject.activeInHierarchy)
			{
				UnityEngine.Object.Destroy(skinnedMeshRenderers[i].gameObject);
				skinnedMeshRenderers[i] = null;
				continue;
			}

			if(skinnedMeshRenderers[i].name.Contains("body"))
				_bodyMaterialName = skinnedMeshRenderers[i].material.name;

			if(_mapCharacterPartsAssets.ContainsKey(skinnedMeshRenderers[i].material.name))
				_mapCharacterPartsAssets[skinnedMeshRenderers[i].material.name] += 1;
			else
				_mapCharacterPartsAssets.Add(skinnedMeshRenderers[i].material.name, 1);
		}

		//Generate
		SkinnedMeshRenderer _msSkinned = null; //bodypart
		List<CombineInstance> _lstCombineInstance = new List<CombineInstance>();
		List<Material> _lstMaterial = new List<Material>();
		List<Transform> _lstTransform = new List<Transform>();

		//bodypart only
		for(int i = 0;i< skinnedMeshRenderers.Length;++i)
		{
			if(skinnedMeshRenderers[i] == null)
				continue;

			if(!skinnedMeshRenderers[i].gameObject.activeInHierarchy)
			{
				UnityEngine.Object.Destroy(skinnedMeshRenderers[i].gameObject);
				skinnedMeshRenderers[i] = null;
				continue;
			}

			SkinnedMeshRenderer _smSingle = skinnedMeshRenderers[i];
			// The body plus every part whose material is shared with the body go into the
			// first merge. The body's materials become the material list.
			if(_smSingle.name.Contains("body") || (1 < _mapCharacterPartsAssets[skinnedMeshRenderers[i].material.name] && skinnedMeshRenderers[i].material.name == _bodyMaterialName))
			{
				if(_smSingle.name.Contains("body"))
				{
					_msSkinned = _smSingle;
					_lstMaterial.AddRange(_smSingle.materials);
				}

				for (int j=0;j<_smSingle.sharedMesh.subMeshCount;++j) 
				{
					CombineInstance _cmc = new CombineInstance();
					_cmc.mesh = _smSingle.sharedMesh;
					_cmc.subMeshIndex = j;
					_lstCombineInstance.Add(_cmc);
				}

				_lstTransform.AddRange(_smSingle.bones);				
			}
		}

		//Generate
		_msSkinned.sharedMesh = new Mesh();
		// With mergeSubMeshes set to true, everything collected goes into a single submesh that is
		// drawn with one material.
		_msSkinned.sharedMesh.CombineMeshes(_lstCombineInstance.ToArray(),true, false);
		_msSkinned.bones = _lstTransform.ToArray();
		_msSkinned.materials = _lstMaterial.ToArray();

		//non bodypart only
		_lstCombineInstance = new List<CombineInstance>();
		_lstMaterial = new List<Material>();
		_lstTransform = new List<Transform>();

		for(int i = 0;i< skinnedMeshRenderers.Length;++i)
		{
			if(skinnedMeshRenderers[i] == null)
				continue;

			if(!skinnedMeshRenderers[i].gameObject.activeInHierarchy)
			{
				UnityEngine.Object.Destroy(skinnedMeshRenderers[i].gameObject);
				skinnedMeshRenderers[i] = null;
				continue;
			}

			SkinnedMeshRenderer _smSingle = skinnedMeshRenderers[i];
			// The body plus every part whose material is not the body's go into the second
			// merge. Each part adds its own materials.
			if(_smSingle.name.Contains("body") || _mapCharacterPartsAssets[skinnedMeshRenderers[i].material.name] == 1 || skinnedMeshRenderers[i].material.name != _bodyMaterialName)
			{
				_lstMaterial.AddRange(_smSingle.materials);

				for (int j=0;j<_smSingle.sharedMesh.subMeshCount;++j) 
				{
					CombineInstance _cmc = new CombineInstance();
					_cmc.mesh = _smSingle.sharedMesh;
					_cmc.subMeshIndex = j;
					_lstCombineInstance.Add(_cmc);
				}

				_lstTransform.AddRange(_smSingle.bones);
			}
		}
		//Generate
		_msSkinned.sharedMesh = new Mesh();
		// With mergeSubMeshes set to false, each source submesh stays separate and pairs by order
		// with the materials collected in the same order.
		_msSkinned.sharedMesh.CombineMeshes(_lstCombineInstance.ToArray(),false, false);
		_msSkinned.bones = _lstTransform.ToArray();
		_msSkinned.materials = _lstMaterial.ToArray();


		// Once merged, every non-body part is destroyed, and only the body renderer remains.
		for(int i = 0;i< skinnedMeshRenderers.Length;++i)
		{
			if(skinnedMeshRenderers[i] == null)
				continue;
				
			SkinnedMeshRenderer _single = skinnedMeshRenderers[i];
			if(!_single.name.Contains("body"))
			{
				_single.transform.parent = null;
				UnityEngine.Object.Destroy(skinnedMeshRenderers[i].gameObject);
				skinnedMeshRenderers[i] = null;
			}
		}

		// Both lists are rebuilt from the scene because the old entries now point at destroyed
		// objects.
		skinnedMeshRenderers = p_com.GetComponentsInChildren<SkinnedMeshRenderer>(true);

		#region Set renderers

		List<Renderer> _list = new List<Renderer>();

		renderers = cGameObj.GetComponentsInChildren<MeshRenderer>(true);
					
		_list = renderers.ToList<Renderer>();
		
		renderers = cGameObj.GetComponentsInChildren<SkinnedMeshRenderer>(true);
		
		_list.AddRange( renderers.ToList<Renderer>() );
		
		renderers = _list.ToArray();
		#endregion

		return p_com;
	}
}

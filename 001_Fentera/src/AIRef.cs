/*
 * Describes one AI kind as an asset: its id, localized name and description, boss and health-bar
 * flags, class, music and links to bundle assets. Loading follows a fixed order. Preload starts
 * async bundle requests, the WaitForPreload coroutine steps each request to its end and stores the
 * loaded object, and only then do the Resolve methods return anything but null. ClearPreload drops
 * both the requests and the stored objects. The IShowcaseable members reuse the id, name,
 * description and theme for showcase display.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AIRef : MonoBehaviour, IStringLibraryOwner, IAsset, ISerializationCallbackReceiver, IShowcaseable
{
	public string Id { get { return m_id; } }
	public StringLink Name { get { return m_name; } }
  public bool Boss { get { return m_boss; } }
  public bool ShowBossOnce { get { return m_showBossOnce; } }
  public bool ShowHealthBar { get { return m_showHealthBar; } }
  public bool CombineHealthBar { get { return m_combineHealthBar; } }
  public bool SkipIntro { get { return m_skipIntro; } }
  public bool SharedShowcase { get { return m_sharedShowcase; } }
  public AIClassType Class { get { return m_class; } }
  public string Music { get { return m_combatMusic; } }
  public PrefabLoad<AI> AIPrefabAsyncLoad { get { return m_aiPrefabLoad; } }
  public PrefabLoad<ShowCaseDefinition> IntroAsyncLoad { get { return m_introLoad; } }
  public PrefabLoad<ShowcaseTheme> ShowcaseThemeAsyncLoad { get { return m_showcaseThemeLoad; } }
  /// <summary>
  /// Resolved through the link on each read; the result is not cached here.
  /// </summary>
  public CreatureRef CreatureRef { get { return m_creatureRefLink.Resolve(); } }

  public void Preload()
  {
    StartPreload();
  }

  public void ClearPreload()
  {
    // Clears both the requests and the stored prefabs, so a later Resolve returns null until
    // Preload and WaitForPreload run again.
    m_aiPrefabLoad.Clear();
    m_introLoad.Clear();
    m_showcaseThemeLoad.Clear();
  }

  public AI ResolveAIPrefab()
  {
    return m_aiPrefabLoad.Prefab;
  }

  public ShowCaseDefinition ResolveIntro()
  {
    // The intro and theme are optional. An empty name means no request was started, so null is
    // returned without reading the load slot.
    if(!string.IsNullOrEmpty(m_intro))
    {
      return m_introLoad.Prefab;
    }
    return null;
  }

  public ShowcaseTheme ResolveShowcaseTheme()
  {
    if(!string.IsNullOrEmpty(m_showcaseTheme))
    {
      return ShowcaseThemeAsyncLoad.Prefab;
    }

    return null;
  }

  private void StartPreload()
  {
    // The AI request is always started, but the intro and theme requests only start when their
    // names are set, matching the checks in WaitForPreload and the Resolve methods.
    AIPrefabAsyncLoad.Async = AssetBundleManager.Instance.LoadAssetAsync<GameObject>(m_ai);
    if(!string.IsNullOrEmpty(m_intro))
    {
      IntroAsyncLoad.Async = AssetBundleManager.Instance.LoadAssetAsync<GameObject>(m_intro);
    }

    if(!string.IsNullOrEmpty(m_showcaseTheme))
    {
      ShowcaseThemeAsyncLoad.Async = AssetBundleManager.Instance.LoadAssetAsync<ShowcaseTheme>(m_showcaseTheme);
    }
  }

  /// <summary>
  /// Must run after Preload, since it reads the Async operations set there. Each operation is
  /// stepped from this coroutine and its Current is yielded, so the AI, intro and theme load one
  /// after another rather than in parallel.
  /// </summary>
  public IEnumerator WaitForPreload()
  {
    while(AIPrefabAsyncLoad.Async.MoveNext())
    {
      yield return AIPrefabAsyncLoad.Async.Current;
    }

    // The AI and intro bundles hold GameObjects, so the stored value is the component fetched from
    // the loaded object, while the theme is loaded directly as a ShowcaseTheme asset.
    GameObject aiPrefabObject = AIPrefabAsyncLoad.Async.GetAsset<GameObject>();
    AIPrefabAsyncLoad.SetPrefab(aiPrefabObject.GetComponent<AI>());

    if(!string.IsNullOrEmpty(m_intro))
    {
      while(IntroAsyncLoad.Async.MoveNext())
      {
        yield return IntroAsyncLoad.Async.Current;
      }

      GameObject introObject = IntroAsyncLoad.Async.GetAsset<GameObject>();
      IntroAsyncLoad.SetPrefab(introObject.GetComponent<ShowCaseDefinition>());
    }

    if(!string.IsNullOrEmpty(m_showcaseTheme))
    {
      while(ShowcaseThemeAsyncLoad.Async.MoveNext())
      {
        yield return ShowcaseThemeAsyncLoad.Async.Current;
      }

      ShowcaseThemeAsyncLoad.SetPrefab(ShowcaseThemeAsyncLoad.Async.GetAsset<ShowcaseTheme>());
    }
  }

  public StringLibrary StringLibrary
  {
    get
    {
      // Looked up lazily on first access and then cached. It stays null if the GameObject has no
      // LocalStringLibrary, and in that case it is looked up again on the next read.
      if(m_stringLibrary == null) { m_stringLibrary = GetComponent<LocalStringLibrary>(); }
      return m_stringLibrary;
    }
  }

  public string AssetId
  {
    get { return m_assetId; }
    set { m_assetId = value; }
  }

  public string AssetGuid
  {
    get { return m_assetGuid; }
  }

  public void OnAfterDeserialize() {}

  public void OnBeforeSerialize() {}

  public string ShowcaseId
  {
    get { return Id; }
  }

  public IStringLibraryReader ShowcaseTitle
  {
    get { return Name; }
  }

  public StringLibrary ShowcaseTitleStringLibrary
  {
    get { return StringLibrary; }
  }

  public IStringLibraryReader ShowcaseDescription
  {
    get { return m_showCaseDescription; }
  }

  public StringLibrary ShowcaseDescriptionStringLibrary
  {
    get { return StringLibrary; }
  }

  public ShowcaseTheme ShowcaseTheme
  {
    get { return ResolveShowcaseTheme(); }
  }

	[SerializeField][HideInInspector] private string						m_assetId;
	[SerializeField][HideInInspector] private string						m_assetGuid;
  [SerializeField][AssetBundleLink(typeof(AI), "ai_{0}", true)] private string m_ai;
	[SerializeField] private string						      m_id;
	[SerializeField] private StringLink					    m_name = new StringLink();
  [SerializeField] private bool 							    m_boss;
  [SerializeField] private bool							      m_showBossOnce;
  [SerializeField] private bool  						    m_showHealthBar;
  [SerializeField] private bool							      m_combineHealthBar;
  [SerializeField] private bool  						    m_skipIntro;
  [SerializeField] private bool							      m_sharedShowcase;
  [SerializeField][AssetBundleLink(typeof(ShowCaseDefinition), "showcases", false)] private string  m_intro;
  [SerializeField] private AIClassType					m_class;
  [SerializeField][AssetBundleLink(typeof(EncounterMusicConfig), "shared_music", false)] private string m_combatMusic;
  [SerializeField] private CreatureRefLink      m_creatureRefLink;
  [SerializeField] StringLink                   m_showCaseDescription = new StringLink();
  [SerializeField][AssetBundleLink(typeof(ShowcaseTheme), "showcaseThemes", false)] private string m_showcaseTheme;
  [SerializeField] private bool m_assetVisible;
  
  private PrefabLoad<AI>                m_aiPrefabLoad = new PrefabLoad<AI>();
  private PrefabLoad<ShowCaseDefinition> m_introLoad = new PrefabLoad<ShowCaseDefinition>();
  private PrefabLoad<ShowcaseTheme>      m_showcaseThemeLoad = new PrefabLoad<ShowcaseTheme>();
  private LocalStringLibrary            m_stringLibrary;

  /// <summary>
  /// The non-generic base holds the pending bundle request, so code can store a loaded object
  /// without knowing its type.
  /// </summary>
  public abstract class PrefabLoad
  {
    public AssetBundleLoadAssetOperation Async;

    public abstract void SetPrefab(UnityEngine.Object a_object);

    protected PrefabLoad() {}

    public virtual void Clear()
    {
      Async = null;
    }
  }

  public class PrefabLoad<T> : PrefabLoad where T : UnityEngine.Object
  {
    public T Prefab
    {
      get { return m_prefab; }
    }

    public override void SetPrefab(UnityEngine.Object a_object)
    {
      // The as cast stores null when the object is not a T, rather than throwing.
      m_prefab = a_object as T;
    }

    public override void Clear()
    {
      base.Clear();
      m_prefab = null;
    }

    private T m_prefab;
  }
}

/// <summary>
/// Serializable link that resolves an AIRef through the AssetManager's AIRefs library.
/// </summary>
[Serializable]
public class AIRefLink : AssetLink<AIRef>
{
  public override Type Type { get { return typeof(AIRef); } }
  public override IAssetQuery<AIRef> AssetLibrary { get { return AssetManager.Instance.AIRefs; } }
}

// 일러스트 이미지와 스프라이트를 관리하는 싱글톤 컨테이너 입니다.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
  /// <summary>
  /// Holds one character's illustration: a base sprite plus optional expression sprites, keyed by
  /// character type and table index.
  /// </summary>
  public class Illustration
  {
    /// <summary>
    /// Suffixes added to the base bundle name to find expression sprites; a face number passed to
    /// GetExpression is a position in this array, so face 1 loads the bundle name plus "_Sad".
    /// </summary>
    private static readonly string[] ExpressionNames = { "_Happy", "_Sad", "_Angry" };

    private CharType  _type;
    private int       _index;
    /// <summary>
    /// Offset taken from the player table and used by IllustImage to place the expression overlay
    /// over the base sprite.
    /// </summary>
    private Vector2   _expressionPos;
    private Sprite    _base;
    private Sprite[]  _expressions;

    public Illustration() { }
    public CharType Type          { get { return _type; } }
    public int      Index         { get { return _index; } }
    public Sprite   Base          { get { return _base; } }
    public Vector2  ExpressionPos { get { return _expressionPos; } }

    /// <summary>
    /// A missing base sprite fails the load, but a missing expression sprite drops the whole
    /// expression array and still reports success, so that character shows only its base.
    /// </summary>
    private bool LoadSprites(string bundle)
    {
      _base = AssetBundleLoader.Instance.LoadSprite(bundle);
      if (_base == null)
      {
        return false;
      }

      // The array is reused when an earlier load left it allocated, so a reload overwrites the
      // sprites in place.
      if (_expressions == null)
      {
        _expressions = new Sprite[ExpressionNames.Length];
        if (_expressions == null)
        {
          return false;
        }
      }

      for (int i = 0; i < _expressions.Length; ++i)
      {
        _expressions[i] = AssetBundleLoader.Instance.LoadSprite(bundle + ExpressionNames[i]);
        if (_expressions[i] == null)
        {
          _expressions = null;
          return true;
        }
      }

      return true;
    }

    /// <summary>
    /// Only CharType.Player resolves a bundle path; for any other type the path stays empty, no
    /// sprites load, and the call still succeeds with only type and index stored.
    /// </summary>
    public bool Load(CharType type, int index)
    {
      string path = string.Empty;

      if (type == CharType.Player)
      {
        TRPlayer trPlayer = Tables.Instance.GetPlayer(index);
        if (trPlayer == null)
        {
          return false;
        }

        // For example, a table path of X gives the bundle "illustration_X" and expression bundles
        // "illustration_X_Happy", "illustration_X_Sad" and "illustration_X_Angry".
        path = "illustration_" + trPlayer.Path;
        _expressionPos = trPlayer.ExpressionPos;
      }

      if (!string.IsNullOrEmpty(path))
      {
        if (!LoadSprites(path))
        {
          return false;
        }
      }

      // Type and index are stored only after loading succeeds, because Illustrations.Get and
      // Release match on them.
      _type = type;
      _index = index;

      return true;
    }

    /// <summary>
    /// Drops this object's references to its sprites; no unload call is made here.
    /// </summary>
    public void Release()
    {
      _base = null;

      if (_expressions != null)
      {
        for (int i = 0; i < _expressions.Length; ++i)
        {
          _expressions[i] = null;
        }
        _expressions = null;
      }
    }

    /// <summary>
    /// Returns null for an index outside 0 to 2, or when the expression set was dropped during
    /// loading; IllustImage.Set hides the expression image on null.
    /// </summary>
    public Sprite GetExpression(int index)
    {
      if (_expressions == null || _expressions.Length <= index || index < 0)
      {
        return null;
      }

      return _expressions[index];
    }
  }

  /// <summary>
  /// Cache of loaded illustrations searched linearly by type and index; Initialize must run before
  /// Add, Get or Release, because the list is created there.
  /// </summary>
  public class Illustrations
  {
    private List<Illustration> _container;
    
    private Illustrations() { }
    private static Illustrations _instance = new Illustrations();
    public static Illustrations Instance { get { return _instance; } }

    public bool Initialize()
    {
      _container = new List<Illustration>();
      if (_container == null)
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Adds without checking for an existing entry; ScenarioManager.LoadResource calls Get first so
    /// each character is loaded once. A failed load leaves the list unchanged.
    /// </summary>
    public bool Add(CharType type, int index)
    {
      Illustration illust = new Illustration();
      if (illust == null)
      {
        return false;
      }

      if (!illust.Load(type, index))
      {
        return false;
      }

      _container.Add(illust);
      return true;
    }
    
    public void Release(CharType type, int index)
    {
      // Walking backwards means the break removes the most recently added match, so only one entry
      // goes per call.
      for (int i = _container.Count - 1; i >= 0; --i)
      {
        Illustration illust = _container[i];
        if (illust.Type == type && illust.Index == index)
        {
          illust.Release();
          _container.RemoveAt(i);
          break;
        }
      }
    }

    public void ReleaseAll()
    {
      for (int i = 0; i < _container.Count; ++i)
      {
        _container[i].Release();
      }
      _container.Clear();
    }

    /// <summary>
    /// Returns the first matching entry, or null if the character was never added or has been
    /// released.
    /// </summary>
    public Illustration Get(CharType type, int index)
    {
      for (int i = 0; i < _container.Count; ++i)
      {
        Illustration illust = _container[i];
        if (illust.Type == type && illust.Index == index)
        {
          return illust;
        }
      }

      return null;
    }
  }

  /// <summary>
  /// The public Image and RectTransform fields are wired in the inspector; _type and _index record
  /// which character the slot shows, so SetContent can keep a character in the same slot from line
  /// to line.
  /// </summary>
  [Serializable]
  // 시나리오에서 사용할 수 있게 인스펙터에서 이미지 오브젝트를 연결합니다.
  public class IllustImage
  {
    public Image       Base;
    public Image       Expression;
    public RectTransform BaseTransform;
    public RectTransform ExpressionTransform;
    
    private CharType   _type;
    /// <summary>
    /// -1 marks the slot as holding no character; Clear resets only this value and the sprites.
    /// </summary>
    private int        _index = -1;

    /// <summary>
    /// Tint for the character who is not speaking: multiplied with the sprite colours, 0.4 darkens
    /// each channel to 40 percent and keeps full opacity.
    /// </summary>
    private static readonly Color Dark = new Color(0.4f, 0.4f, 0.4f, 1f);

    public IllustImage() { }
    
    public bool IsEqualTo(CharType type, int index) { return (_type == type && _index == index); }

    public void Clear()
    {
      _index = -1;
      Base.sprite       = null;
      Expression.sprite = null;
    }

    public void SetActive(bool bActivated)
    {
      Base.gameObject.SetActive(bActivated);
    }

    /// <summary>
    /// An index of -1 hides the slot. Otherwise the speaker is drawn in full colour and the
    /// listener is darkened. Face -1 or a missing expression sprite hides the expression overlay.
    /// </summary>
    public void Set(bool bSpeaker, CharType type, int index, int face, Vector2 expressionPos, RectTransform boxTransform)
    {
      if (index == -1)
      {
        Base.gameObject.SetActive(false);
        return;
      }

      // The slot is claimed before the illustration lookup, so a slot whose illustration is
      // missing still counts as showing this character when the next line matches slots.
      _type = type;
      _index = index;

      if (bSpeaker)
      {
        Base.color = Expression.color = Color.white;
        // Unity UI draws later siblings on top, so this puts the speaker just in front of the
        // dialogue box; for example, a box at sibling 3 moves the speaker to 4.
        BaseTransform.SetSiblingIndex(boxTransform.GetSiblingIndex() + 1);
      }
      else
      {
        Base.color = Expression.color = Dark;
        // The listener goes to sibling position 1, near the back of the drawing order.
        BaseTransform.SetSiblingIndex(1);
      }

      Illustration illust = Illustrations.Instance.Get(type, index);
      if (illust == null)
      {
        Base.gameObject.SetActive(false);
        return;
      }

      Base.sprite = illust.Base;
      if (face == -1)
      {
        Expression.gameObject.SetActive(false);
      }
      else
      {
        Expression.sprite = illust.GetExpression(face);
        if (Expression.sprite == null)
        {
          Expression.gameObject.SetActive(false);
        }
        else
        {
          // SetNativeSize sizes the image to the sprite's pixel size before it is placed at the
          // offset from the player table.
          Expression.SetNativeSize();
          ExpressionTransform.localPosition = new Vector3(expressionPos.x, expressionPos.y, 0f);
          Expression.gameObject.SetActive(true);
        }
      }

      Base.gameObject.SetActive(true);
    }
  }

  [Serializable]
  // 시나리오에서 사용할 수 있게 인스펙터에서 텍스트 오브젝트를 연결합니다.
  public class DialogText
  {
    public Text Name;
    public Text Dialog;

    public DialogText() { }
    
    /// <summary>
    /// Null or empty dialogue hides both the name and the text; SetContent clears the listener's
    /// box this way by passing nulls.
    /// </summary>
    public void Set(string name, string dialog)
    {
      if (string.IsNullOrEmpty(dialog))
      {
        SetActive(false);
      }
      else
      {
        Name.text = name;
        Dialog.text = dialog;
        SetActive(true);
      }
    }

    public void SetActive(bool bActivated)
    {
      Name.gameObject.SetActive(bActivated);
      Dialog.gameObject.SetActive(bActivated);
    }
  }

  /// <summary>
  /// Plays scenario dialogue over the current scene. Activate queues a range of scenario rows and
  /// fades in the backdrop, and each mouse release shows the next row. When the queue empties,
  /// progress is recorded, time scale is restored, progress is sent to the server, and Activate
  /// runs again.
  /// </summary>
  public class ScenarioManager : MonoBehaviour
  {
    // 시나리오에 필요한 정보를 정리합니다.
    private class ScenarioContent
    {
      // 시나리오 테이블 내용.
      private TRScenario _scenario;
      
      // 인스펙터나 테이블 등 기타 데이터 소스에서 참조하는 시나리오 정보.
      public struct ExtraInfo
      {
        public string   Name;
        public Vector2  ExpressionPos;
      }

      private ExtraInfo _speaker;
      private ExtraInfo _listener;
      
      /// <summary>
      /// If the scenario row is missing, Scenario stays null and the speaker and listener info keep
      /// their defaults. A side with index -1 gets an empty name.
      /// </summary>
      public ScenarioContent(int index)
      {
        _scenario = Tables.Instance.GetScenario(index);
        if (_scenario == null)
        {
          return;
        }

        if (_scenario.Speaker.Index != -1)
        {
          SetInfo(_scenario.Speaker.Kind, _scenario.Speaker.Index, ref _speaker);
        }
        else
        {
          _speaker.Name = string.Empty;
        }

        if (_scenario.Listener.Index != -1)
        {
          SetInfo(_scenario.Listener.Kind, _scenario.Listener.Index, ref _listener);
        }
        else
        {
          _listener.Name = string.Empty;
        }
      }

      public TRScenario     Scenario { get { return _scenario; } }
      public ExtraInfo      Speaker  { get { return _speaker; } }
      public ExtraInfo      Listener { get { return _listener; } }

      /// <summary>
      /// Only players are resolved; any other kind, or a missing player row, leaves info at its
      /// defaults: a null name and a zero position.
      /// </summary>
      private void SetInfo(CharType type, int index, ref ExtraInfo info)
      {
        if (type == CharType.Player)
        {
          TRPlayer trPlayer = Tables.Instance.GetPlayer(index);
          if (trPlayer == null)
          {
            return;
          }

          info.Name = trPlayer.Name;
          info.ExpressionPos = trPlayer.ExpressionPos;
        }
      }

      public void Clear()
      {
        _scenario = null;
      }
    }

    // Lobby 및 Battle 시나리오의 출력 단계를 저장하는 구조체입니다.
    private struct ScenarioProcess
    {
      public int Processed;       // 출력된 마지막 일련번호
      public int Activated;       // 출력해야 하는 시나리오
    }

    private static ScenarioManager  _instance;
    [SerializeField] private IllustImage[]    _characters;
    [SerializeField] private DialogText[]     _dialogs;
    [SerializeField] private RectTransform    _boxTransform;
    [SerializeField] private RectTransform    _back;

    private Image                     _fade;
    /// <summary>
    /// A scenario plays only while Processed is below Activated, for either the lobby or the
    /// battle.
    /// </summary>
    private ScenarioProcess           _lobbyProcess;
    private ScenarioProcess           _battleProcess;
    private List<ScenarioContent>     _contents;
    private bool                      _bLobby;

    public ScenarioManager() {}
    public static ScenarioManager Instance { get { return _instance; } }
    /// <summary>
    /// The GameObject is active only while a scenario is playing, so an inactive object means
    /// nothing is showing.
    /// </summary>
    public bool IsCompleted { get { return !gameObject.activeSelf; } }
    
    public int LobbyActivatedIndex
    {
      set
      {
        // The value only goes up; for example, with Activated at 5, setting 3 keeps 5.
        if (_lobbyProcess.Activated < value)
        {
          _lobbyProcess.Activated = value;
        }
      }
    }
    
    public int BattleActivatedIndex
    {
      set
      {
        if (_battleProcess.Activated < value)
        {
          _battleProcess.Activated = value;
        }
      }
    }

    /// <summary>
    /// The instance registers itself only after both checks pass, and it survives scene loads.
    /// </summary>
    private void Awake()
    {
      useGUILayout = false;

      DontDestroyOnLoad(gameObject);

      _contents = new List<ScenarioContent>();
      if (_contents == null)
      {
        AppHelper.Quit("Failed: _contents = new List<ScenarioContent>()");
        return;
      }

      _fade = _back.GetComponent<Image>();
      if (_fade == null)
      {
        AppHelper.Quit("Failed: _fade = _back.GetComponent<Image>()");
        return;
      }

      // Enlarges the backdrop by half in each dimension, so 1280 by 720 becomes 1920 by 1080.
      _back.sizeDelta *= 1.5f;
      _instance = this;
    }

    /// <summary>
    /// Each dialogue text gets the font for the current language, indexed by the Lang value. The
    /// manager then hides itself until Activate turns it on.
    /// </summary>
    private void Start()
    {
      for (int i = 0; i < _dialogs.Length; ++i)
      {
        if (ControlTower.Instance != null)
        {
          _dialogs[i].Name.font = ControlTower.Instance.Fonts[(int)LangSettings.Current];
          _dialogs[i].Dialog.font = ControlTower.Instance.Fonts[(int)LangSettings.Current];
        }
      }


      gameObject.SetActive(false);
    }
    
    private void Update()
    {
      // The mouse advances the dialogue only after StartDialog has shown the box at the end of the
      // fade. Each release drops the row on screen and shows the next one.
      if (Input.GetMouseButtonUp(0) && _boxTransform.gameObject.activeSelf)
      {
        _contents.RemoveAt(0);
        SetContent();
      }
    }

    private void OnDestroy()
    {
      _instance = null;
    }

    /// <summary>
    /// For dialogue rows (type 0), makes sure both characters' illustrations are cached, loading
    /// only those not present yet. Other row types need nothing, and any failed load returns false.
    /// </summary>
    private bool LoadResource(ScenarioContent content)
    {
      if (content.Scenario.Type == 0)
      {
        if (content.Scenario.Speaker.Index != -1)
        {
          if (Illustrations.Instance.Get(content.Scenario.Speaker.Kind, content.Scenario.Speaker.Index) == null)
          {
            if (!Illustrations.Instance.Add(content.Scenario.Speaker.Kind, content.Scenario.Speaker.Index))
            {
              return false;
            }
          }
        }

        if (content.Scenario.Listener.Index != -1)
        {
          if (Illustrations.Instance.Get(content.Scenario.Listener.Kind, content.Scenario.Listener.Index) == null)
          {
            if (!Illustrations.Instance.Add(content.Scenario.Listener.Kind, content.Scenario.Listener.Index))
            {
              return false;
            }
          }
        }
      }

      return true;
    }

    private void SetContent()
    {
      if (_contents.Count == 0)
      {
        if (_bLobby)
        {
          // Marks every scenario up to the activated number as done for the mode that just played.
          _lobbyProcess.Processed = _lobbyProcess.Activated;
        }
        else
        {
          _battleProcess.Processed = _battleProcess.Activated;
        }

        _characters[0].Clear();
        _characters[1].Clear();
        gameObject.SetActive(false);

        if (BattleManager.Instance != null)
        {
          BattleManager.Instance.SetTimeScaleType(TimeScaleType.ScenarioEnd);
        }
        TimeHelper.SetTimeScaleImmediately(1f);

        HttpManager.Instance.CallFocusScenario(_lobbyProcess.Processed, _battleProcess.Processed);

        // Processed now equals Activated, so this call queues nothing unless Activated was raised
        // in between.
        Activate(_bLobby);
      }
      else
      {
        ScenarioContent content = _contents[0];
        TRScenario scenario = content.Scenario;

        // A path of "0" keeps the current background; any other path loads a sprite from
        // Resources.
        if (scenario.Image.Path != "0") 
          _back.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/720p/ScenarioBackground/" + scenario.Image.Path);

        if (scenario.Type == 0) // 대화
        {
          AdbrixManager.Log(AdbrixCategory.ScenarioStart, scenario.Index.ToString());

          int speakerIndex = -1;
          int listenerIndex = -1;

          // Keeps characters already on screen in their slots; a slot that matches the speaker is
          // not also tested for the listener.
          for (int i = 0; i < _characters.Length; ++i)
          {
            if (_characters[i].IsEqualTo(scenario.Speaker.Kind, scenario.Speaker.Index))
            {
              speakerIndex = i;
            }

            if (speakerIndex != i)
            {
              if (_characters[i].IsEqualTo(scenario.Listener.Kind, scenario.Listener.Index))
              {
                listenerIndex = i;
              }
            }
          }

          // A character who is not on screen takes the other slot. For example, a listener already
          // in slot 0 puts a new speaker in slot 1; if neither is on screen, the speaker gets 0
          // and the listener gets 1.
          if (speakerIndex == -1)
          {
            speakerIndex = (listenerIndex != -1) ? ((listenerIndex == 0) ? 1 : 0) : 0;
          }

          if (listenerIndex == -1)
          {
            listenerIndex = (speakerIndex == 0) ? 1 : 0;
          }

          _characters[speakerIndex].Set(true, scenario.Speaker.Kind, scenario.Speaker.Index, scenario.Speaker.Face, content.Speaker.ExpressionPos, _boxTransform);
          _characters[listenerIndex].Set(false, scenario.Listener.Kind, scenario.Listener.Index, scenario.Listener.Face, content.Listener.ExpressionPos, _boxTransform);
          // The line appears in the speaker's dialogue box, and the listener's box is hidden.
          _dialogs[speakerIndex].Set(content.Speaker.Name, scenario.Dialog);
          _dialogs[listenerIndex].Set(null, null);
        }
        else if (scenario.Type == 1) // 공백
        {
          // Blank rows are skipped at once by recursing straight into the next queued row.
          AdbrixManager.Log(AdbrixCategory.ScenarioEnd, scenario.Index.ToString());
          _contents.RemoveAt(0);
          SetContent();
        }
      }
    }

    // bLobby가 true면 로비, false면 전투 시나리오를 출력합니다.
    public void Activate(bool bLobby)
    {
      // 출력할 시나리오(일련번호)를 구합니다.
      int current = -1;
      if (bLobby)
      {
        // Only the newest activated scenario plays, not the ones in between; for example,
        // Processed 2 and Activated 5 plays scenario 5 only.
        current = (_lobbyProcess.Processed < _lobbyProcess.Activated) ? _lobbyProcess.Activated : current;
      }
      else
      {
        current = (_battleProcess.Processed < _battleProcess.Activated) ? _battleProcess.Activated : current;
      }

      if (current == -1)
      {
        return;
      }

      // 시나리오 테이블 타입을 구합니다.
      _bLobby = bLobby;
      TableType tblType = (bLobby) ? TableType.LobbyScenario : TableType.BattleScenario;

      // 시나리오 일련번호를 테이블 형식(구조체, 클래스 등)으로 구합니다.
      TRBattleScenario tRBattleScenario = Tables.Instance[tblType].Get(current) as TRBattleScenario;
      // Rows from both the lobby and battle tables are read as TRBattleScenario; a missing row
      // quits the app.
      if (tRBattleScenario == null)
      {
        AppHelper.Quit("Could not find a record in " + tblType + ": " + current);
        return;
      }

      // 시나리오 일련번호의 범위를 구합니다. 즉 출력할 대사가 시작되는 일련번호부터 끝나는 번호를 구합니다.
      int start = tRBattleScenario.StartIndex;
      int end = tRBattleScenario.EndIndex;
      // Queues one row per number from StartIndex to EndIndex inclusive (10 to 12 gives three) and
      // loads their illustrations before anything is shown.
      for (int i = start; i <= end; ++i)
      {
        ScenarioContent newContent = new ScenarioContent(i);
        if (newContent == null)
        {
          AppHelper.Quit("Failed: content = new ScenarioContent(" + i + ")");
          return;
        }

        if (!LoadResource(newContent))
        {
          AppHelper.Quit("Failed: LoadResource(content) [" + i + "]");
          return;
        }

        _contents.Add(newContent);
      }

      // Everything starts hidden and the fade fully transparent; StartDialog fades in before the
      // box appears.
      for (int i = 0; i < _characters.Length; ++i)
      {
        _characters[i].SetActive(false);
      }

      for (int i = 0; i < _dialogs.Length; ++i)
      {
        _dialogs[i].SetActive(false);
      }

      _boxTransform.gameObject.SetActive(false);
      _fade.color = new Color(1f, 1f, 1f, 0f);

      if (_contents[0].Scenario.Image.Path != "0")
        _back.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/720p/ScenarioBackground/" + _contents[0].Scenario.Image.Path);

      gameObject.SetActive(true);

      if (BattleManager.Instance != null)
      {
        BattleManager.Instance.SetTimeScaleType(TimeScaleType.ScenarioStart);
      }
      // Pauses game time; the fade in StartDialog uses real time, so it still runs.
      TimeHelper.SetTimeScaleImmediately(0f);

      if (UIIndicator.Instance.IsActivated)
        UIIndicator.Instance.HideImmediately();

      StartCoroutine(StartDialog());
    }

    public void OnSkipButton()
    {
      // Emptying the queue sends SetContent down the same finishing path as reaching the last row.
      _contents.Clear();
      SetContent();
    }

    public void SetServerInfo(ServerUser serverUser)
    {
      // Battle progress starts with nothing pending, since both values match the server. Lobby
      // Activated is left as it is, so a lobby scenario can still be pending.
      _battleProcess.Processed = _battleProcess.Activated = serverUser.focusBattleScenarioIndex;
      _lobbyProcess.Processed = serverUser.focusScenarioIndex;
    }

    /// <summary>
    /// Alpha rises at 2 per real second and snaps to 1 once it passes 0.9, so 0.85 plus 0.1 gives
    /// 0.95, which becomes 1 and ends the loop. The box and the first row are then shown.
    /// </summary>
    private IEnumerator StartDialog()
    {
      Color color = _fade.color;

      while (color.a < 0.9f)
      {
        color.a += TimeHelper.DeltaRealTime * 2f;
        color.a = (color.a > 0.9f) ? 1f : color.a;
        _fade.color = color;
        yield return null;
      }

      _boxTransform.gameObject.SetActive(true);
      SetContent();
    }
  }
}

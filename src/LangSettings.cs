using UnityEngine;

// 연결할 인스펙터가 없는 클래스로 정적 멤버 변수만 사용합니다.
public static class LangSettings
{
  public enum Lang
  {
    English = 0,
    Japanese,
    Korean,
    Chinese,
    Length,
  }

  /// <summary>
  /// The order must match the Lang enum, since values are used as array indexes.
  /// </summary>
  private static readonly string[] NAME = { "en", "jp", "kr", "cn" }; // 스크립트의 enum Lang 키워드와 순서가 일치해야 한다.
  private static readonly string[] SHORT_NAME = { "en", "jp", "kr", "cn" };
  private static Lang _current = Lang.Chinese;

  public static string[] LangName
  {
    get { return NAME; }
  }

  public static string[] ShortLangName
  {
    get { return SHORT_NAME; }
  }

  public static Lang Current
  {
    get { return _current; }
    set { _current = value; }
  }

  /// <summary>
  /// Loads the saved language, defaulting to Chinese when none was saved.
  /// </summary>
  public static void Initialize()
  {
    _current = (Lang)PlayerPrefs.GetInt("Language", (int)_current);
  }

  public static void Save()
  {
    PlayerPrefs.SetInt("Language", (int)_current);
  }

  public static string GetName(Lang lang)
  {
    // Lang.Length or any value past Chinese is out of range here.
    return NAME[(int)lang];
  }

  public static string GetName()
  {
    return NAME[(int)_current];
  }

  public static string GetShortName(Lang lang)
  {
    return SHORT_NAME[(int)lang];
  }

  public static string GetShortName()
  {
    return SHORT_NAME[(int)_current];
  }
}

// 게임에서 사용하는 각종 설정값
namespace JALRODEX
{
  public static class GameSettings
  {
    // App Version
    public static string Version;
    public static readonly int ClientVersion = 4;

    // 파티 최대 인원
    public static readonly int MaxParty = 3;
    public static readonly int MaxGrade = 6;
    public static readonly int MaxChapter = 2;
  }

  public static class GraphicSettings
  {
    public static int Level;
    /// <summary>
    /// Sets quality level 1 on every call and applies it through Unity's QualitySettings; Level
    /// keeps that index for other code to read.
    /// </summary>
    public static void Detect()
    {
      Level = 1;
      UnityEngine.QualitySettings.SetQualityLevel(Level);
    }
  }
}

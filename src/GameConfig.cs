using System;

// Editores (sites e lojas) para os quais o jogo e gerado
public enum Publisher
{
    GarriTix,
    PellaRa,
    PellaNo,
    SAD,
    IXVIREN,
    Dalvetra,
    Rennetra,
    Valdefen,
    Zallelio,
    WindowsStore,
    MacAppStore,
    iOSFree,
    iOSFull,
    GoogleAndroidFree,
    GoogleAndroidFull,
    AmazonAndroidFree,
    AmazonAndroidFull
}

// Linguas do jogo; AutoDetect usa a lingua do sistema
public enum GameLanguage
{
    AutoDetect,
    English,
    French,
    German,
    Spanish,
    Dutch,
    Italian,
    Portuguese
}

// Configuracao do build, definida na cena (Main.Config)
[Serializable]
public class GameConfig
{
    public Publisher Publisher = Publisher.GarriTix;
    public GameLanguage GameLanguage = GameLanguage.AutoDetect;
    public GameVersion GameVersion = new GameVersion();
    public GameDate VersionDate = new GameDate(BuildDate.Date());

    public bool CheatMode;
    public bool Demo;
    public bool FullGame;
    public bool FreeToPlay;
    public bool LevelEditor;
    public bool LogLevelsInfo;
    public bool NoCustomCursor;
    public bool ExternalTranslation;
    public bool UseAchievements;

    public string iOSAppIDFree = "";
    public string iOSAppIDFull = "";
}

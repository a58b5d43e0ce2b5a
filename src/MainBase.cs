using System;
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public static class PublisherAndLanguageExternsions
{
    /// <summary>
    /// Table de linguas suportadas pelo games
    /// </summary>
    public static List<GameLanguage> ListLanguages = new List<GameLanguage>()
    {
        GameLanguage.AutoDetect,
        GameLanguage.English,
        GameLanguage.French,
        GameLanguage.German,
        GameLanguage.Spanish,
        GameLanguage.Dutch,
        GameLanguage.Italian,
        GameLanguage.Portuguese
    };

    /// <summary>
    /// Table de editores suportados pelo games
    /// </summary>
    public static List<Publisher> SitePublishers = new List<Publisher>
    {
        Publisher.GarriTix,
        Publisher.PellaRa,
        Publisher.PellaNo,
        Publisher.SAD,
        Publisher.IXVIREN,
        Publisher.Dalvetra,
        Publisher.Rennetra,
        Publisher.Valdefen,
        Publisher.Zallelio
    };

    // AutoDetect vira a lingua do sistema quando suportada, senao English
    static GameLanguage Detected(this GameLanguage language)
    {
        if (language != GameLanguage.AutoDetect)
            return language;

        foreach (GameLanguage item in ListLanguages)
            if (item.ToString() == Application.systemLanguage.ToString())
                return item;

        return GameLanguage.English;
    }

    // Codigo da lingua, o nome do arquivo de traducao em StreamingAssets
    public static string AsLanguageCode(this GameLanguage language)
    {
        switch (language.Detected())
        {
            case GameLanguage.French: return "fr";
            case GameLanguage.German: return "de";
            case GameLanguage.Spanish: return "es";
            case GameLanguage.Dutch: return "nl";
            case GameLanguage.Italian: return "it";
            case GameLanguage.Portuguese: return "pt";
            default: return "en";
        }
    }

    // Nome da lingua no I2 Localization
    public static string AsLanguageName(this GameLanguage language)
    {
        switch (language.Detected())
        {
            case GameLanguage.French: return "French";
            case GameLanguage.German: return "German";
            case GameLanguage.Spanish: return "Spanish";
            case GameLanguage.Dutch: return "Dutch";
            case GameLanguage.Italian: return "Italian";
            case GameLanguage.Portuguese: return "Portuguese (Brazil)";
            default: return "English (United States)";
        }
    }
}

[Serializable]
public class GameVersion
{
    /// <summary>
    /// Build
    /// </summary>
    public int Build;
        
    /// <summary>
    /// Major
    /// </summary>
    public int Major;
        
    /// <summary>
    /// Minor
    /// </summary>
    public int Minor = 1;

    /// <summary>
    /// Retorna a versão do jogo como texto
    /// </summary>
    public string GameVersionAsText
    {
        get
        {
            // Build 0 or below is left out. Major 1, Minor 2, Build 0 gives "1.2", and Build 5
            // gives "1.2.5".
            if (Build <= 0)
            {
                return Major + "." + Minor;
            }

            return Major + "." + Minor + "." + Build;
        }    
    }
        
    /// <summary>
    /// Retorna a versão do jogo como texto com label de beta
    /// </summary>
    public string GameVersionAsTextWithBetaLabel
    {
        get
        {
            // Any Major of 0 or below gets the beta label, e.g. "0.1 Beta" with the default Minor.
            if (Major <= 0)
            {
                return GameVersionAsText + " Beta";
            }
            return GameVersionAsText;
        }
    }
}

[Serializable]
public class GameDate
{
    /// <summary>
    /// Dia
    /// </summary>
    public int Day;

    /// <summary>
    /// Mês
    /// </summary>
    public int Month;

    /// <summary>
    /// Year
    /// </summary>
    public int Year;

    /// <summary>
    /// Constructor padrão
    /// </summary>
    /// <param name="date"></param>
    public GameDate(System.DateTime date)
    {
        Day = date.Day;
        Month = date.Month;
        Year = date.Year;
    }
        
    /// <summary>
    /// Retorna a quantidade de dias entre 2 datas GameDate
    /// </summary>
    /// <param name="dayMonthTo"></param>
    /// <param name="dayMonthFrom"></param>
    /// <returns></returns>
    public static int DaysBetween(GameDate dayMonthTo, GameDate dayMonthFrom)
    {
        // Year 0 marks an unset date. If either side is null or unset, the result is -1.
        if (dayMonthTo == null || dayMonthTo.Year == 0)
        {
            return -1;
        }
            
        if (dayMonthFrom == null || dayMonthFrom.Year == 0)
        {
            return -1;
        }
            
        // Year, Month and Day must form a valid date or the DateTime constructor throws.
        System.DateTime dataTo = new System.DateTime(dayMonthTo.Year,dayMonthTo.Month,dayMonthTo.Day);
        System.DateTime dataFrom = new System.DateTime(dayMonthFrom.Year,dayMonthFrom.Month,dayMonthFrom.Day);

        // Positive when dayMonthTo is the later date. Only whole days count.
        return (dataTo - dataFrom).Days;
    }

    /// <summary>
    /// Retorna a data como Texto
    /// </summary>
    public string AsText
    {
        get { return string.Format("{0}-{1}-{2}", MonthText(Month), Day, Year); }
    }
        
    /// <summary>
    /// Retorna a data sem o Ano
    /// </summary>
    public string AsTextNoYear
    {
        // There is no separator here, so month 3 and day 7 give "Mar7".
        get { return string.Format("{0}{1}", MonthText(Month), Day); }
    }
        
    /// <summary>
    /// Retorna o texto do Mês
    /// </summary>
    /// <param name="month"></param>
    /// <returns></returns>
    public string MonthText(int month)
    {
        switch (month)
        {
            case 1:
                return "Jan";
            case 2:
                return "Feb";
            case 3:
                return "Mar";
            case 4:
                return "Apr";
            case 5:
                return "May";
            case 6:
                return "Jun";
            case 7:
                return "Jul";
            case 8:
                return "Ago";
            case 9:
                return "Sep";
            case 10:
                return "Out";
            case 11:
                return "Nov";
            case 12:
                return "Dec";
            default:
                // Months outside 1 to 12 give an empty label.
                return "";
        }
    }
}

[Serializable]
public class BaseSaveData
{
    /// <summary>
    /// A lista de players do jogo
    /// </summary>
    public List<Player> playerList = new List<Player>();

    /// <summary>
    /// Variável que indica que o jogo está completo
    /// </summary>
    public bool UnlockedGame = true;
    
    /// <summary>
    /// Indica se o mouse está customizado ou não
    /// </summary>
    public bool CustomCursor = true;
    
    /// <summary>
    /// Indica se o jogo está em fullscreen ou não
    /// </summary>
    public bool FullScreen = true;
    
    /// <summary>
    /// Indica qual o nivel de volume da musica
    /// </summary>
    public float MusicVolume = .7f;

    /// <summary>
    /// Variáveis para backup
    /// </summary>
    private bool _CustomCursor;
    
    private bool _FullScreen;
    private float _MusicVolume;
    private float _SfxVolume;
    private bool _ShowHelp;
    private bool _ShowHint;
    private string _GameLanguage;
    
    /// <summary>
    /// Indica qual o nivel de volume do som
    /// </summary>
    public float SfxVolume = .7f;
    
    /// <summary>
    /// Guarda o indexador do player ativo
    /// </summary>
    public int ActivePlayerIndex = -1;
    
    /// <summary>
    /// A linguagem ativa do jogo todo
    /// </summary>
    public string GameLanguage = "";
    private GameMode _GameMode;
    private Difficulty _Difficulty;
    
    /// <summary>
    /// Retorna uma flag booleana que diz se o indexador do player ativo é válido
    /// </summary>
    public bool ValidActivePlayerIndex
    {
        // The default of -1 means no player is active.
        get { return ActivePlayerIndex >= 0 && ActivePlayerIndex < playerList.Count; }
    }
    
    /// <summary>
    /// Backup das configurações do jogo
    /// </summary>
    public void Backup()
    {
        // Fullscreen
        _FullScreen = FullScreen;

        // Musica
        _MusicVolume = MusicVolume;

        // SFX
        _SfxVolume = SfxVolume;

        // Cursor customizado
        _CustomCursor = CustomCursor;

        // The player's settings only while a player is active.
        if (Main.main.Player != null)
        {
            // Modo de jogo
            _GameMode = Main.main.Player.SaveData.GameMode;

            // DificuldadE
            _Difficulty = Main.main.Player.SaveData.Difficulty;

            // Ajuda e dica
            _ShowHelp = Main.main.Player.SaveData.ShowHelp;
            _ShowHint = Main.main.Player.SaveData.ShowHint;
        }

        // Idioma
        _GameLanguage = GameLanguage;
    }

    /// <summary>
    /// Retorna uma flag booleana que diz se a dificuldade foi alterada
    /// </summary>
    /// <returns></returns>
    public bool ChangedGameMode()
    {
        // Compares only Difficulty against the value captured by Backup; without a player nothing changed.
        return Main.main.Player != null && _Difficulty != Main.main.Player.SaveData.Difficulty;
    }

    /// <summary>
    /// Restora as configurações do jogo
    /// </summary>
    public void Restore()
    {
        // Fullscreen
        FullScreen = _FullScreen;

        // Musica
        MusicVolume = _MusicVolume;

        // SFX
        SfxVolume = _SfxVolume;

        // Cursor customizado
        CustomCursor = _CustomCursor;

        // The player's settings only while a player is active.
        if (Main.main.Player != null)
        {
            // Modo de jogo
            Main.main.Player.SaveData.GameMode = _GameMode;

            // DificuldadE
            Main.main.Player.SaveData.Difficulty = _Difficulty;

            // Ajuda e dica
            Main.main.Player.SaveData.ShowHelp = _ShowHelp;
            Main.main.Player.SaveData.ShowHint = _ShowHint;
        }

        // Idioma
        GameLanguage = _GameLanguage;
        LocalizationManager.CurrentLanguage = GameLanguage;

        // Going through the setters applies the restored values to the screen, cursor and
        // SaveData. SetFullScreen also schedules a resolution change.
        Main.main.SetFullScreen(FullScreen);
        Main.main.SetMusicVolume(MusicVolume);
        Main.main.SetSFXVolume(SfxVolume);
        Main.main.SetCustomCursor(CustomCursor);
    }
    
    /// <summary>
    /// Retorna uma flag dizendo se existe um player com o nome informado
    /// </summary>
    /// <param name="text"></param>
    /// <returns></returns>
    public bool TemPlayer(string text)
    {
        // True when some player's name equals text exactly, using an ordinal, case-sensitive
        // compare. The first match ends the loop.
        bool _existe = false;
        foreach (Player player in playerList)
            if (player.SaveData.Name == text)
            {
                _existe = true;
                break;
            }

        return _existe;
    }
}

/// <summary>
/// Most members reach shared state through Main.main and its Config, so that must be assigned
/// before any of them run.
/// </summary>
public class MainBase : MonoBehaviour
{
    /// <summary>
    /// Versão do jogo
    /// </summary>
    public static string Version
    {
        get { return Main.main.Config.GameVersion.GameVersionAsTextWithBetaLabel; }
    }

    /// <summary>
    /// Data da versão do jogo
    /// </summary>
    public static string VersionDate
    {
        get { return Main.main.Config.VersionDate.AsText; }
    }

    /// <summary>
    /// Retorna a versão do jogo no formato Maio-1 ou Mar-1...
    /// </summary>
    public static string VersionDateNoYear
    {
        get { return Main.main.Config.VersionDate.AsTextNoYear; }
    }

    /// <summary>
    /// O save do player de teste
    /// </summary>
    public Player EditorPlayer;

    /// <summary>
    /// A Configuração do jogo
    /// </summary>
    [Header("Config")] public GameConfig Config;

    /// <summary>
    /// O canvas principal
    /// </summary>
    [Header("Editor")] public Canvas Canvas;

    public Image BlackFront;
    
    /// <summary>
    /// O Bloqueador de UI global, evita vários clicks em sequencia
    /// </summary>
    public RectTransform BlockUI;

    /// <summary>
    /// O texto de versão do jogo
    /// </summary>
    [Header("Editor")] public TextMeshProUGUI BuildVersion;

    public TextMeshProUGUI BuildFPS;

    /// <summary>
    /// O cursor do jogo
    /// </summary>
    public GameCursor GameCursor;

    /// <summary>
    /// O local para salvar os arquivos
    /// </summary>
    [Header("Runtime")] public string SaveFolder;

    /// <summary>
    /// A string da versão que está rodando
    /// </summary>
    public string BuildVersionText;

    /// <summary>
    /// Variavvel que indica se começou o loading ou nao
    /// </summary>
    public bool GameStarted = false;

    /// <summary>
    /// Variavvel que indica se terminou o loading ou nao
    /// </summary>
    public bool LoadingFinished = false;

    /// <summary>
    /// Indica se precisa mudar a rosolução ou não
    /// </summary>
    public bool NeedChangeResolution = false;

    /// <summary>
    /// Guarda a resolução que o jogo está rodando
    /// </summary>
    public Vector2 RunningResolution;

    /// <summary>
    /// Guarda o tempo restante de bloqueio da UI
    /// </summary>
    public float BlockedUITickCount = 0;
    
    /// <summary>
    /// Indica se mostra ou nao a versão atual do jogo no jogo
    /// </summary>
    public bool ShowBuildVersion = false;

    /// <summary>
    /// Tempo médio entre frames, usado para calcular o FPS
    /// </summary>
    private float _deltaTime = 0.0f;
    
    /// <summary>
    /// Esta função é chamada quando o script é carregado
    /// </summary>
    public virtual void Awake()
    {
        Debug.Log("Starting Main...");

        // With runInBackground off, the player pauses while the window is unfocused.
        Application.targetFrameRate = 60;
        Application.runInBackground = false;
        // Development builds outside the editor always get cheat mode. In the editor,
        // IsCheatEnabled allows cheats regardless.
        if (!Application.isEditor && Debug.isDebugBuild)
        {
            Main.main.Config.CheatMode = true;
        }
        
        // Preallocates room for 350 tweeners and 50 sequences.
        DOTween.SetTweensCapacity(350, 50);

        // Keeps this object and its state across scene loads.
        DontDestroyOnLoad(gameObject);

        // Main.main.Config must be set before this base Awake runs, because GetSaveFolder and the
        // build label read it.
        SaveFolder = GetSaveFolder();
        Debug.Log("Save Folder : <b>" + SaveFolder + "</b>");
        if (!System.IO.Directory.Exists(SaveFolder))
        {
            System.IO.Directory.CreateDirectory(SaveFolder);
        }

        // Versão do jogo
        BuildVersionText = "Save Folder : " + SaveFolder.Replace("\\", "/") + "\n";
        BuildVersionText += string.Format("Build {0} {1} - Publisher: {2}", Version, VersionDate, Config.Publisher);
        BuildVersion.text = BuildVersionText;
        BuildVersion.transform.parent.gameObject.SetActive(ShowBuildVersion);
        Debug.Log(BuildVersionText);

        UnityEngine.Analytics.Analytics.CustomEvent("Game Started", new Dictionary<string, object>
        {
            {"Publisher", Main.main.Config.Publisher.ToString()},
        });
        
        Debug.Log("Starting MasterAudio (Awake)...");
    }
    
    /// <summary>
    /// Esta função é chamada a cada frame
    /// </summary>
    public virtual void Update()
    {

        // Muda a resolução
        if (NeedChangeResolution)
        {
            // The resolution change runs here, one frame after SetFullScreen raises the flag.
            NeedChangeResolution = false;
            ChangeGameRosolution();
        }

        if (Player != null)
            Player.Update();

        // Escape triggers the topmost modal's EscapeButton only when the button is interactable
        // and has listeners wired in the inspector. GetPersistentEventCount ignores listeners
        // added from code. The else belongs to the inner if, so in every other case the key is
        // forwarded through ReturnEscapeEvent.
        if (Input.GetKeyDown(KeyCode.Escape))
            if (Dialogs.Modals.Count > 0 && Dialogs.Modals[Dialogs.Modals.Count - 1].EscapeButton != null &&
                Dialogs.Modals[Dialogs.Modals.Count - 1].EscapeButton.interactable &&
                Dialogs.Modals[Dialogs.Modals.Count - 1].EscapeButton.onClick.GetPersistentEventCount() > 0)
                Dialogs.Modals[Dialogs.Modals.Count - 1].EscapeButton.onClick.Invoke();
            else
            {
                ReturnEscapeEvent.EscapePressed = true;
            }

        // Same rule as Escape, applied to the topmost modal's OkButton. Otherwise
        // ReturnEscapeEvent.OkPressed is raised.
        if (Input.GetKeyDown(KeyCode.Return))
            if (Dialogs.Modals.Count > 0 && Dialogs.Modals[Dialogs.Modals.Count - 1].OkButton != null &&
                Dialogs.Modals[Dialogs.Modals.Count - 1].OkButton.interactable &
                (Dialogs.Modals[Dialogs.Modals.Count - 1].OkButton.onClick.GetPersistentEventCount() > 0))
                Dialogs.Modals[Dialogs.Modals.Count - 1].OkButton.onClick.Invoke();
            else
            {
                ReturnEscapeEvent.OkPressed = true;
            }

        // Exponential moving average of frame time. Each frame moves 10% toward the latest delta,
        // so an average of 0.020 s and a frame of 0.010 s give 0.019 s.
        _deltaTime += (Time.deltaTime - _deltaTime) * 0.1f;

        // Cheats do jogador
        if (IsCheatEnabled())
        {
            // Velocidade rapida do game
            if (Input.GetKeyDown(KeyCode.F5))
                Time.timeScale = Mathf.Approximately(Time.timeScale, 1) ? 5 : 1;

            // F4 toggles 0.1x slow motion and F5 toggles 5x. Pressing either while the other speed
            // is active returns to 1x.
            if (Input.GetKeyDown(KeyCode.F4))
                Time.timeScale = Mathf.Approximately(Time.timeScale, 1) ? .1f : 1;

            if (Input.GetKeyDown(KeyCode.F2))
            {
                // Requires an active player. Main.main.Player is null otherwise.
                Main.main.Player.SaveData.UnlockedLevel = 100;
                foreach (var item in Main.main.Player.SaveData.SchoolItems)
                    item.Locked = false;
            }
        }

        if (ShowBuildVersion)
        {
            // A smoothed delta of 0.0167 s shows about 16.7 ms and 60 fps.
            var msec = _deltaTime * 1000.0f;
            var fps = 1.0f / _deltaTime;
            BuildFPS.text = string.Format(" {0:0.0} ms ({1:0.} fps)", msec, fps);
        }

        // Ctrl+Alt+V or B works without cheat mode and flips both the panel and the flag.
        if (Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftAlt))
        {
            if (Input.GetKeyDown(KeyCode.V) || Input.GetKeyDown(KeyCode.B))
            {
                BuildVersion.transform.parent.gameObject.SetActive(!BuildVersion.transform.parent.gameObject.activeSelf);
                ShowBuildVersion = !ShowBuildVersion;
            }
        }

        if (Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftAlt) && Input.GetKeyDown(KeyCode.S))
        {
            // Opens the save folder in the system file browser.
            Application.OpenURL(SaveFolder);
        }
    }

    /// <summary>
    /// Muda o volume de som para o value informado
    /// </summary>
    /// <param name="value"></param>
    public void SetSFXVolume(float value)
    {
        Main.main.SaveData.SfxVolume = value;
    }

    /// <summary>
    /// Muda o volume de musica para o value informado
    /// </summary>
    /// <param name="value"></param>
    public void SetMusicVolume(float value)
    {
        Main.main.SaveData.MusicVolume = value;
    }
    
    /// <summary>
    /// Muda o mouse para o primeiro cursor
    /// </summary>
    public void ChangeFirstCursor()
    {
        SetCustomCursor(Main.main.SaveData.CustomCursor);
    }
    
    /// <summary>
    /// Esta função é chamada no mesmo frame antes de qualquer atualização de Update.
    /// </summary>
    void Start()
    {
        // The last entry of Screen.resolutions becomes the fullscreen target and the base for the
        // windowed size. An empty list makes this throw.
        RunningResolution = new Vector2(Screen.resolutions[Screen.resolutions.Length - 1].width, Screen.resolutions[Screen.resolutions.Length - 1].height);
        Debug.Log("Start Game... Resolution " + RunningResolution);
        StartGame();
        FinishLoading();
    }
    
    /// <summary>
    /// Inicia o game e executa o load das informações salvas
    /// </summary>
    public void StartGame()
    {
        // GameStarted makes Load run at most once, even if StartGame is called again.
        if (!GameStarted)
        {
            GameStarted = true;
            Load();
        }

        if (Main.main.SaveData.UnlockedGame)
        {
            Debug.Log("NO ADS - Game Already Unlocked");
        }
    }

    /// <summary>
    /// Muda a configuração do mouse para o layout informado
    /// </summary>
    /// <param name="customCursor"></param>
    public void SetCustomCursor(bool customCursor)
    {
        // The system cursor is hidden while the custom one is shown, and shown while it is hidden.
        // The choice is stored in SaveData.
        if (customCursor)
        {
            GameCursor.gameObject.SetActive(true);
            Cursor.visible = false;
        }
        else
        {
            GameCursor.gameObject.SetActive(false);
            Cursor.visible = true;
        }

        Main.main.SaveData.CustomCursor = customCursor;
    }
    
    /// <summary>
    /// Indica que o jogo terminou de carregar os itens da cena atual
    /// </summary>
    public void FinishLoading()
    {
        Debug.Log("Finishing Loading...");
        LoadingFinished = true;
        LoadPrefabs();
    }

    /// <summary>
    /// Carrega os prefabs da cena
    /// </summary>
    public virtual void LoadPrefabs()
    {

    }
    
    /// <summary>
    /// Esta função é chamada em um framerate inconsistente.
    /// </summary>
    private void FixedUpdate()
    {
        // Logica de bloqueio global da tela, evita casos de double clicks nos botões
        BlockedUITickCount -= Time.fixedDeltaTime;
        // Counts down in fixed steps of scaled time. A timeScale below 1 stretches the block in
        // real time, and one above 1 shortens it. Negative values just mean unblocked.
        BlockUI.gameObject.SetActive(BlockedUITickCount > 0);

        // Verificação se algum valor do audio mudou para atualizar o MasterAudio
        if (!MasterAudio.IsWarming && MasterAudio.SafeInstance != null)
        {
            // Volumes are pushed only when they differ. SfxVolume drives MasterAudio's master
            // level and MusicVolume drives the playlist master level, so the volume setters only
            // need to write SaveData.
            if (!Mathf.Approximately(Main.main.SaveData.SfxVolume, MasterAudio.MasterVolumeLevel))
            {
                MasterAudio.MasterVolumeLevel = Main.main.SaveData.SfxVolume;
            }

            if (!Mathf.Approximately(Main.main.SaveData.MusicVolume, MasterAudio.PlaylistMasterVolume))
            {
                MasterAudio.PlaylistMasterVolume = Main.main.SaveData.MusicVolume;
            }
        }
    }

    /// <summary>
    /// Seta o tempo de bloqueio de UI
    /// </summary>
    /// <param name="f"></param>
    public void SetBlockedUITickCount(float f = 1f)
    {
        // Only extends the block and never shortens it. With 0.3 s remaining, a request for 0.1 s
        // leaves 0.3 s.
        if (f > BlockedUITickCount)
            BlockedUITickCount = f;
    }

    /// <summary>
    /// Carga de informações
    /// </summary>
    public virtual void Load()
    {
       
    }

    /// <summary>
    /// Save das informações
    /// </summary>
    public virtual void Save()
    {
       
    }

    /// <summary>
    /// Muda o estado do foco do game
    /// </summary>
    void OnApplicationFocus(bool focusStatus)
    {
        if (focusStatus == false)
        {
            // Saves on every loss of focus, not only on quit.
            Save();
        }
    }
    
    /// <summary>
    /// Indica se deve permitir o uso do cheat
    /// </summary>
    public bool IsCheatEnabled()
    {
        return Application.isEditor || Config.CheatMode;
    }

    /// <summary>
    /// Configura o fullscreen e avisa para trocar a resolução
    /// </summary>
    public void SetFullScreen(bool fullScreen)
    {
        // Raises the flag so Update applies the resolution on the next frame.
        Main.main.SaveData.FullScreen = fullScreen;
        Screen.fullScreen = fullScreen;
        NeedChangeResolution = true;
        
        // On macOS, once loading has finished, a coroutine also applies the resolution again.
        // Before that, the flag alone handles it.
        if(Application.platform == RuntimePlatform.OSXPlayer && LoadingFinished )
            StartCoroutine(ChangeResolutionMac(fullScreen));
    }

    /// <summary>
    /// Roda o fullscreen para mac
    /// </summary>
    /// <param name="_fullscreen"></param>
    /// <returns></returns>
    IEnumerator ChangeResolutionMac(bool _fullscreen)
    {
        // Reapplies at about 0.2, 0.7 and 1.7 seconds of scaled time after the call. Then it
        // forces windowed mode again if the saved setting is not fullscreen.
        yield return new WaitForSeconds(.2f);
        ChangeGameRosolution();
        yield return new WaitForSeconds(.5f);
        
        ChangeGameRosolution();
        yield return new WaitForSeconds(1f);

        ChangeGameRosolution();

        if (!Main.main.SaveData.FullScreen)
        {
            Screen.fullScreen = false;
        }
    }
    
    /// <summary>
    /// Muda a resolução do jogo para nativa ou em janela
    /// </summary>
    void ChangeGameRosolution()
    {
        if (!Main.main.SaveData.FullScreen)
        {
            // Windowed mode uses 80% of RunningResolution on each axis, so 1920x1080 becomes
            // 1536x864.
            Screen.SetResolution((int) (RunningResolution.x * .8f), (int) (RunningResolution.y * .8f), false);
            Debug.Log(string.Format("Windowed Mode - {0}x{1}", (int) (RunningResolution.x * .8f), (int) (RunningResolution.y * .8f)));
        }
        else
        {
            // SetResolution is called only when the current resolution differs from the target.
            if (!Mathf.Approximately(Screen.currentResolution.width, RunningResolution.x) ||
                !Mathf.Approximately(Screen.currentResolution.height, RunningResolution.y))
            {
                Screen.SetResolution((int) RunningResolution.x, (int) RunningResolution.y, true);
            }
            Debug.Log(string.Format("Full Screen - {0}x{1}", (int) RunningResolution.x, (int) RunningResolution.y));
        }
    }

    /// <summary>
    /// Retorna o player ativo
    /// </summary>
    public Player Player
    {
        get
        {
            // Null while ActivePlayerIndex is -1 or out of range, so callers must check.
            if (!Main.main.SaveData.ValidActivePlayerIndex)
            {
                return null;
            }

            return Main.main.SaveData.playerList[Main.main.SaveData.ActivePlayerIndex];
        }
    }
    
    /// <summary>
    /// Indica se a tela está com bloqueio de ações para o usuários
    /// </summary>
    public bool IsUiBlocked
    {
        get { return BlockedUITickCount > 0; }
    }

    /// <summary>
    /// Retorna a pasta do arquivo de save do jogo
    /// </summary>
    /// <returns></returns>
    public string GetSaveFolder()
    {
        string folder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
        // The free-to-play and full builds use separate folders and keep separate saves. This also
        // assigns SaveFolder as a side effect.
        SaveFolder = System.IO.Path.Combine(folder, Main.main.Config.FreeToPlay
            ? "GarriTix\\Secrets of Magic 3 - Happy Halloween (FTP)\\"
            : "GarriTix\\Secrets of Magic 3 - Happy Halloween\\");

        if (!System.IO.Directory.Exists(System.IO.Path.Combine(folder, "GarriTix")))
        {
            System.IO.Directory.CreateDirectory(System.IO.Path.Combine(folder, "GarriTix"));
        }

        if (!System.IO.Directory.Exists(SaveFolder))
        {
            System.IO.Directory.CreateDirectory(SaveFolder);
        }
        
        Debug.Log("Save Folder : " + SaveFolder);
        return SaveFolder;
    }
    
    /// <summary>
    /// Botão do comprar do paywall
    /// </summary>
    public void BuyNow()
    {
        LoadingScreen.LoadLevel("paywall");
    }

    /// <summary>
    /// Muda as variaveis para mostrar informação para jogo completo
    /// </summary>
    internal void StartUnlockedInfo()
    {
        // Overwrites any stored UnlockedGame with Config.FullGame.
        Main.main.SaveData.UnlockedGame = Config.FullGame;
    }

    /// <summary>
    /// Troca o arquivo de tradução caso esteja ativo no config
    /// </summary>
    public bool CheckExternalTranslation()
    {
        Debug.Log(LocalizationManager.CurrentLanguage);
        
        if (!Config.ExternalTranslation)
            return false;

        // Carrega o novo terms.txt
        string translations = LocalizationReader.ReadCSVfile(Application.streamingAssetsPath + "/" + Config.GameLanguage.AsLanguageCode() + ".txt",System.Text.Encoding.UTF8);
        
        // Troca o idioma ativo
        LocalizationManager.Sources[0].Import_CSV(string.Empty, translations, eSpreadsheetUpdateMode.Replace, '\t');
        
        // Activates the second language of the replaced source. The source must hold at least two
        // languages after the import, or this index throws.
        LocalizationManager.CurrentLanguage = LocalizationManager.Sources[0].mLanguages[1].Name;
        
        // Aplica o Localize em todas as caixas de text
        LocalizationManager.LocalizeAll(false);
        
        return true;
    }
    
    /// <summary>
    /// Roda a troca da lingua caso tenha sido alterado nos configs do game
    /// </summary>
    public void ConfiguraGameLanguage()
    {
        if (Main.main.SaveData.GameLanguage == "")
        {
            Main.main.SaveData.GameLanguage = Application.systemLanguage.ToString();
        }

        // A Config that names a language overrides the stored one; with AutoDetect the stored one
        // is applied. It is then read back from LocalizationManager, so SaveData holds the name
        // that was actually applied.
        if (Config.GameLanguage != GameLanguage.AutoDetect)
            Main.main.SaveData.GameLanguage = Config.GameLanguage.AsLanguageName();
        LocalizationManager.CurrentLanguage = Main.main.SaveData.GameLanguage;
        Main.main.SaveData.GameLanguage = LocalizationManager.CurrentLanguage;
    }

    /// <summary>
    /// Mostra a tela preta
    /// </summary>
    public void FadeInBlack(Action onComplete = null, float _Alpha = 1f)
    {
        // Moved to the last sibling so it draws over everything. The version panel is then moved
        // above it so build info stays visible during fades.
        BlackFront.rectTransform.SetAsLastSibling();
        // Starts fully transparent and fades over 0.5 s. An _Alpha below 1 leaves only a partial
        // dim.
        BlackFront.color = new Color(1f, 1f, 1f, 0);
        BlackFront.gameObject.SetActive(true);
        BlackFront.DOFade(_Alpha, 0.5f).SetEase(Ease.OutSine).OnComplete(() =>
        {
            onComplete?.Invoke();
        });

        BuildVersion.transform.parent.SetAsLastSibling();
    }
    
    /// <summary>
    /// Tira a tela preta
    /// </summary>
    public void FadeOutBlack(Action onComplete = null)
    {
        BlackFront.rectTransform.SetAsLastSibling();
        BlackFront.color = new Color(1f, 1f, 1f, 1f);
        BlackFront.DOFade(0, .3f).SetEase(Ease.InSine).OnComplete(() =>
        {
            // Deactivated at the end so the image no longer draws or catches input.
            BlackFront.gameObject.SetActive(false);
            onComplete?.Invoke();
        });
        
        BuildVersion.transform.parent.SetAsLastSibling();
    }
    
    void OnApplicationQuit()
    {
        Debug.Log(String.Format("Application ending after {0} seconds", Time.time));
        if (!Application.isEditor)
        {
            System.Diagnostics.Process.GetCurrentProcess().Kill();
        }
    }

    public IEnumerator ResetEventSystem(float delay)
    {
        yield return new WaitForSeconds(delay);
        EventSystem _EventSystem = EventSystem.current;
        // Disabling and re-enabling resets the current EventSystem. EventSystem.current must be
        // non-null once the delay ends.
        _EventSystem.enabled = false;
        _EventSystem.enabled = true;
    }
}

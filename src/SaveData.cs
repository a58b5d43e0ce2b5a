/*
 * Serializable save model. PlayerSaveData holds progress. Its lookups, and Player.GetPowerUpSave,
 * scan a list linearly and append a default entry when nothing matches, so a lookup grows the list
 * and later lookups return the same object. LevelInfo keeps an overall record plus Casual and
 * Expert copies, and its setters update both. Player wraps the save data and advances levels.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class SchoolItemSave
{
    public string Item;
    public bool Locked = true;
    /// <summary>
    /// -1 means not bought; BoughtEverything tests this.
    /// </summary>
    public int Bought = -1;
}

[Serializable]
public class PlayerDialog
{
    /// <summary>
    /// Tags of dialogs already seen. Map checks this list, and MapDialog.SkipDialog appends to it.
    /// </summary>
    public List<string> Dialogs = new List<string>();
}

[Serializable]
public class PowerUpSave
{
    public LevelPowerUps PowerUp;
    public bool Unlocked;
    public int Tokens = 0;
    public int Level = 1;
}

[Serializable]
public class LevelInfo
{
    public int Level;
    /// <summary>
    /// The overall flags and stars are written by either difficulty. _Stars keeps the last value
    /// set rather than the best: SetStars(3) and then SetStars(1) leaves 1.
    /// </summary>
    public bool _Played;
    public bool _Completed = false;
    public int _Stars;
    public int Movements;
    public int Time;
    public LevelInfoDifficulty Casual = new LevelInfoDifficulty();
    public LevelInfoDifficulty Expert = new LevelInfoDifficulty();

    public int Stars
    {
        get
        {
            return _Stars;
        }
        set
        {
            _Stars = value;
        }
    }

    public bool Completed
    {
        get
        {
            return _Completed;
        }
    }

    public bool Played
    {
        get
        {
            return _Played;
        }
    }

    /// <summary>
    /// A difficulty other than Casual or Expert sets only the overall flag.
    /// </summary>
    public void SetPlayed(Difficulty _difficulty)
    {
        _Played = true;
        switch (_difficulty)
        {
            case Difficulty.Casual:
                Casual.Played = true;
                break;
            case Difficulty.Expert:
                Expert.Played = true;
                break;
        }
    }

    public void SetCompleted(Difficulty _difficulty)
    {
        _Completed = true;
        switch (_difficulty)
        {
            case Difficulty.Casual:
                Casual.Completed = true;
                break;
            case Difficulty.Expert:
                Expert.Completed = true;
                break;
        }
    }

    public void SetStars(int _stars, Difficulty _difficulty)
    {
        _Stars = _stars;
        switch (_difficulty)
        {
            case Difficulty.Casual:
                Casual.Stars = _stars;
                break;
            case Difficulty.Expert:
                Expert.Stars = _stars;
                break;
        }
    }
}

[Serializable]
public class PlayerSaveData
{
    public GameMode GameMode = GameMode.gmChallenge;
    public string Name;
    public int Gold;
    public float Score;
    /// <summary>
    /// UnlockedLevel is the furthest playable level, and Level is the currently selected one.
    /// </summary>
    public int UnlockedLevel = 1;
    public int Level = 1;
    /// <summary>
    /// Equals the upper bound that Map clamps its focus scroll to.
    /// </summary>
    public float MapOffSet = 2730;
    public Difficulty Difficulty;
    public List<LevelInfo> Levels = new List<LevelInfo>();
    public List<PowerUpSave> PowerUp = new List<PowerUpSave>();
    public List<string> GoldCollected = new List<string>();
    public List<SchoolItemSave> SchoolItems = new List<SchoolItemSave>();
    public List<string> Help = new List<string>();
    public PlayerDialog PlayerDialog = new PlayerDialog();
    public bool ShowHelp = true;
    public bool ShowHint = true;
    public bool Ending = false;

    public LevelInfo CurrentLevelInfo()
    {
        return LevelInfo(this.Level);
    }

    /// <summary>
    /// For example, LevelInfo(7) with no entry appends a new, uncompleted record for level 7. Every
    /// map button's Start therefore creates its own entry.
    /// </summary>
    public LevelInfo LevelInfo(int _Level)
    {
        foreach (LevelInfo item in Levels)
        {
            if (item.Level == _Level)
                return item;
        }

        LevelInfo levelInfo = new LevelInfo();
        levelInfo.Level = _Level;
        Levels.Add(levelInfo);

        return levelInfo;
    }

    public SchoolItemSave GetSchoolItem(string _name, bool _DefaultUnlocked)
    {
        foreach (SchoolItemSave schoolItem in SchoolItems)
        {
            if (schoolItem.Item == _name)
                return schoolItem;
        }
        SchoolItemSave schoolItemNew = new SchoolItemSave();
        schoolItemNew.Item = _name;
        schoolItemNew.Locked = !_DefaultUnlocked;
        SchoolItems.Add(schoolItemNew);

        return schoolItemNew;
    }

    /// <summary>
    /// Only completed levels add their stars.
    /// </summary>
    internal int TotalStars()
    {
        int ret = 0;

        for (int i = 0; i < Levels.Count; i++)
        {
            LevelInfo levelInfo = Levels[i];
            if (levelInfo.Completed)
            {
                ret += levelInfo.Stars;
            }
        }

        return ret;
    }

    public bool BoughtEverything
    {
        get
        {
            // LINQ All returns true for an empty list, so with no school items recorded this is
            // true.
            return SchoolItems.All(schoolItemSave => schoolItemSave.Bought != -1);
        }
    }
}

[Serializable]
public class Player
{
    public PlayerSaveData SaveData = new PlayerSaveData();
    public int Ending = 0;

    public Player()
    {
    }

    public Player(string _name)
    {
        SaveData.Name = _name;
    }

    void Start()
    {
    }

    public void Update()
    {
    }

    /// <summary>
    /// UnlockedLevel is assigned the new Level directly: starting from Level 3, both become 4.
    /// </summary>
    public void NextLevel()
    {
        SaveData.Level++;
        SaveData.UnlockedLevel = SaveData.Level;
    }

    public PowerUpSave GetPowerUpSave(LevelPowerUps powerUp)
    {
        foreach (PowerUpSave powerUpSave in SaveData.PowerUp)
        {
            if (powerUpSave.PowerUp == powerUp)
                return powerUpSave;
        }

        PowerUpSave powerUpSaveNew = new PowerUpSave();
        powerUpSaveNew.PowerUp = powerUp;
        SaveData.PowerUp.Add(powerUpSaveNew);

        return powerUpSaveNew;
    }
}

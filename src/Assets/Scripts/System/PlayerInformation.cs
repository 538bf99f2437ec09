/*
 * Static accessors over PlayerPrefs for the best record, saved stacks, player identity, money,
 * theme ownership and difficulty. Plain values are stored directly. Money, the auto check point
 * flag, theme ownership and the theme in use pass through DataEncryption, with their key name as
 * the second argument. Each setter that writes also calls PlayerPrefs.Save at once.
 */
using UnityEngine;

public class PlayerInformation : MonoBehaviour {

    public static void LoadData()
    {
    }

    //////////////////////////////////////////////////
    #region 最佳紀錄
    public static void SetBestFloor(int floor)
    {
        // Only a higher floor replaces the record. The default of 0 means any first positive floor
        // is stored.
        if (floor > GetBestFloor())
        {
            PlayerPrefs.SetInt("BestFloor", floor);
            PlayerPrefs.Save();
        }
    }

    public static int GetBestFloor()
    {
        return PlayerPrefs.GetInt("BestFloor", 0);
    }
    #endregion

    /// <summary>
    /// Each stack string overwrites its key in full. Check point, best stack and temporary stack
    /// use separate keys.
    /// </summary>
    public static void SetSquareStackCheckPoint(string str)
    {
        PlayerPrefs.SetString("MySquareStackCheckPoint", str);
        PlayerPrefs.Save();
    }
    public static string GetSquareStackCheckPoint()
    {
        return PlayerPrefs.GetString("MySquareStackCheckPoint", string.Empty);
    }

    public static void SetPlayerNetworkID(string str)
    {
        PlayerPrefs.SetString("ID", str);
        PlayerPrefs.Save();
    }

    public static string GetPlayerNetworkID()
    {
        return PlayerPrefs.GetString("ID", string.Empty);
    }

    public static void SetMyBestSquareStack(string str)
    {
        PlayerPrefs.SetString("MyBestSquareStack", str);
        PlayerPrefs.Save();
    }

    public static string GetMyBestSquareStack()
    {
        return PlayerPrefs.GetString("MyBestSquareStack", string.Empty);
    }

    public static void SetPlayerName(string playerName)
    {
        PlayerPrefs.SetString("Name", playerName);
        PlayerPrefs.Save();
    }
    public static string GetPlayerName()
    {
        return PlayerPrefs.GetString("Name", string.Empty);
    }

    public static void SetMoney(int newMoney)
    {
        PlayerPrefs.SetString("Money", DataEncryption.Encryption(newMoney, "Money"));
        PlayerPrefs.Save();
    }

    public static int GetMoney()
    {
        return DataEncryption.Decode(PlayerPrefs.GetString("Money", "0"), "Money");
    }

    public static int IsOwnAutoCheckPoint()
    {
        return DataEncryption.Decode(PlayerPrefs.GetString("AutoCheckPoint", "0"), "AutoCheckPoint");
    }

    public static void SetAutoCheckPoint(int isOwn)
    {
        PlayerPrefs.SetString("AutoCheckPoint", DataEncryption.Encryption(isOwn, "AutoCheckPoint"));
        PlayerPrefs.Save();
    }

    //////////////////////////////////////////////
    #region 佈景
    /// <summary>
    /// 是否有佈景
    /// </summary>
    public static int IsOwnThisTheme(int themeIndex)
    {
        // The key is "Theme" plus a two-digit index, so 5 gives Theme05 and 12 gives Theme12.
        // Theme 1 always counts as owned and is never read from storage.
        string str = themeIndex.ToString();

        if (str.Length == 1)
        {
            str = "0" + str;
        }

        str = "Theme" + str;

        if (themeIndex == 1)
        {
            return 1;
        }

        return DataEncryption.Decode(PlayerPrefs.GetString(str, "0"), str);
    }

    public static void SetTheme(int themeIndex, int isOwn)
    {
        string str = themeIndex.ToString();

        if (str.Length == 1)
        {
            str = "0" + str;
        }

        str = "Theme" + str;

        // Theme 1 is never written, which matches IsOwnThisTheme always reporting it as owned.
        if (themeIndex != 1)
        {
            PlayerPrefs.SetString(str, DataEncryption.Encryption(isOwn, str));
        }
        PlayerPrefs.Save();
    }

    public static int GetUsingTheme()
    {
        // Theme 1 is stored on the first call, so the decode below reads a value SetUsingTheme
        // wrote.
        if (!PlayerPrefs.HasKey("UsingTheme"))
        {
            SetUsingTheme(1);
        }
        return DataEncryption.Decode(PlayerPrefs.GetString("UsingTheme", "0"), "UsingTheme");
    }

    public static void SetUsingTheme(int themeIndex)
    {
        PlayerPrefs.SetString("UsingTheme", DataEncryption.Encryption(themeIndex, "UsingTheme"));
        PlayerPrefs.Save();
    }
    #endregion

    /////////////////////////////////////////////
    /// <summary>
    /// 難度
    /// </summary>
    static int GetDifficultyLevel()
    {
        // Defaults to level 1 when never set.
        return PlayerPrefs.GetInt("DifficultyLevel", 1);
    }

    public static void SetDifficultyLevel(int difficultyLevel)
    {
        PlayerPrefs.SetInt("DifficultyLevel", difficultyLevel);
        PlayerPrefs.Save();
    }

    public static int GetNextCheckPointFloor()
    {
        int difficultyLevel = GetDifficultyLevel();
        // This is 3d + d(d-1)/2. Level 1 gives 3, level 2 gives 7 and level 3 gives 12, so each
        // level adds one more floor than the step before.
        return 3 * difficultyLevel + ((difficultyLevel * difficultyLevel) - difficultyLevel) / 2;
    }

    ////////////////////////////////////////////
    public static void SetTempSquareStack(string str)
    {
        PlayerPrefs.SetString("TempSquareStack", str);
        PlayerPrefs.Save();
    }

    public static string GetTempSquareStack()
    {
        return PlayerPrefs.GetString("TempSquareStack", string.Empty);
    }
}

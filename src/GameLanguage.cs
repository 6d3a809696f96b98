/*
 * Holds the game's texts in one shared TextTable built from a dictionary literal; the static
 * getText forwards to it, so callers never touch the table.
 */
using System.Collections.Generic;

/// <summary>
/// The game's English texts by key; an unknown key reads back as the key itself.
/// </summary>
public static class GameLanguage
{
    public class TextTable
    {
        private Dictionary<string, string> texts;

        public TextTable(Dictionary<string, string> texts)
        {
            this.texts = texts;
        }

        public string getText(string key)
        {
            string text;
            // TryGetValue does a single lookup and leaves a missing key to the fallback below; a
            // null key would throw from the dictionary.
            if (texts.TryGetValue(key, out text))
                return text;
            return key;
        }
    }

    /// <summary>
    /// Some entries are fragments joined around a number, as in SLUnlockCost2 + 5 + SLUnlockCost3
    /// giving "Unlock level 5 for 500 coins?".
    /// </summary>
    public static readonly TextTable gameTexts = new TextTable(new Dictionary<string, string>
    {
        { "gameexitCancel", "Cancel" },
        { "gameexitOK", "OK" },
        { "SLUnlockButton", "Unlock" },
        { "SLUnlockCost2", "Unlock level " },
        { "SLUnlockCost3", " for 500 coins?" },
        { "DBnotetodayend", " coins today!" },
        { "DBDayName", "Day " },
        { "DBCoinName", " coins" },
        { "LC", "LEVEL COMPLETE" },
        { "LF", "LEVEL FAILED" },
        { "Map2LCCoinParam", "Collected Coin" },
        { "Map2LCTotalCoinparam", "Total Coin" },
        { "Map3LCCoinParam", "Collected Coin" },
        { "Map3LCTotalCoinParam", "Total Coin" },
        { "Map3LCWoodParam", "WOODS" }
    });

    public static string getText(string key)
    {
        return gameTexts.getText(key);
    }
}

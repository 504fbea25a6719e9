/*
 * Looks up fixed texts by key in a table of English and Chinese pairs. The shared Instance is made
 * on first use, and CurrentLocale, English by default, picks the column.
 */
using System.Collections.Generic;

/// <summary>The app's texts in the current locale.</summary>
public class I18n
{
    public const string ZH_CN = "zh-CN";
    public const string EN_US = "en-US";

    private static I18n instance;
    public static I18n Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new I18n();
            }
            return instance;
        }
    }

    public string CurrentLocale = EN_US;

    /// <summary>
    /// Each array holds English at index 0 and Chinese at index 1.
    /// </summary>
    private static readonly Dictionary<string, string[]> texts = new Dictionary<string, string[]>
    {
        // key: { English, Chinese }
        { "SnapPhotoSuc", new[] { "Photo saved", "拍照成功" } },
        { "SDCSuc", new[] { "Photo saved to the SD card", "SD卡拍照成功" } },
        { "SnapConnect", new[] { "Please connect to the drone first", "请先连接飞行器" } },
        { "SDCardOnline", new[] { "SD card online", "SD卡在线" } },
        { "SDCardOffline", new[] { "SD card offline", "SD卡不在线" } },
        { "SDCardError", new[] { "SD card error", "SD卡错误" } },
        { "SDCardStartRecord", new[] { "SD card recording started", "SD卡开始录像" } },
        { "SDCardStopRecord", new[] { "SD card recording stopped", "SD卡停止录像" } },
        { "StartRecord", new[] { "Recording started", "开始录像" } },
        { "StopRecord", new[] { "Recording stopped", "停止录像" } },
    };

    /// <summary>The key's text in the current locale, or the key itself when there is none.</summary>
    public string s(string key)
    {
        string[] text;
        if (!texts.TryGetValue(key, out text))
        {
            // An unknown key comes back unchanged, so s("Foo") gives "Foo".
            return key;
        }
        // Chinese is chosen only when CurrentLocale is exactly zh-CN, so any other value, zh-TW
        // included, gets English.
        return CurrentLocale == ZH_CN ? text[1] : text[0];
    }
}

using System.Reflection;
using UnityEngine;

/// <summary>The control screen's modes and trims, read from PlayerPrefs the first time and
/// written back by Save. Each field is stored under "fyd_" and its name, except speedIndex,
/// which is stored under the key Snap_SYSAREN_Controller reads.</summary>
public class FYDUIState
{
    private static FYDUIState instance;
    public static FYDUIState Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new FYDUIState();
                instance.Load();
            }
            return instance;
        }
    }

    public bool staticHeightMode;
    public bool gravityMode;
    public bool noHeadMode;
    public bool enableGyroscope;
    public bool oneKeyReturn;
    public bool sizedMode;
    public bool revMode;
    public bool rightHandMode;
    public bool autoSaveParamters = true;

    public int speedIndex = 2;
    public int ELESeekbarValue;
    public int AILSeekbarValue;
    public int RUDDSeekbarValue;
    public int CLOUDSeekbarValue;

    private static string Key(FieldInfo field)
    {
        return field.Name == "speedIndex" ? Snap_SYSAREN_Controller.PREF_SPEED_INDEX : "fyd_" + field.Name;
    }

    private void Load()
    {
        foreach (FieldInfo field in GetType().GetFields())
        {
            object value = field.GetValue(this);
            if (value is bool)
            {
                field.SetValue(this, PlayerPrefs.GetInt(Key(field), (bool)value ? 1 : 0) == 1);
            }
            else
            {
                field.SetValue(this, PlayerPrefs.GetInt(Key(field), (int)value));
            }
        }
    }

    public void Save()
    {
        foreach (FieldInfo field in GetType().GetFields())
        {
            object value = field.GetValue(this);
            PlayerPrefs.SetInt(Key(field), value is bool ? ((bool)value ? 1 : 0) : (int)value);
        }
        PlayerPrefs.Save();
    }
}

/// <summary>The drone's camera board; 0 means none detected.</summary>
public enum HardwardType
{
    None = 0,
    JieLi,
    Realtek
}

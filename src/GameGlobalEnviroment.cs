/// <summary>
/// The map and level being played; -1 means none is selected.
/// </summary>
public static class GameGlobalEnviroment
{
    public static int mapID = -1;
    public static int levelID = -1;
}

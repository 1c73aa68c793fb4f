namespace GameUtil
{
    // UNIQUE: the game's own info panel, COMMON: the lobby's InfoPanelContainer
    public enum InfoPanelType
    {
        UNIQUE,
        COMMON
    }
}

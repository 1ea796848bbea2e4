/*
 * The main mode of the editor. LobbyHome is the start state (the default of EnumList.m_mainState).
 */
public enum MainState
{
    LobbyHome = 0,
    General,
    Wall,
    Ceiling,
    YingZhuang,
}

/*
 * The tool the user works with: the id of the active tool set and the menu entry last opened in
 * the cabinet menu.
 */
public static class ToolController
{
    public static int ID;
    public static string currentMenuID;
}

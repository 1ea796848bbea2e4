/*
 * The state of the main frame. histroyType tells what the user is doing with goods; while it is
 * Build, a good that is being downloaded follows the mouse (DowningMoveCtr).
 */
public static class MainFrame
{
    public enum HistroyType { Build }

    public static HistroyType histroyType = HistroyType.Build;
}

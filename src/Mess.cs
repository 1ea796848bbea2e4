/*
 * Sends the editor's state changes as messages. OnViewState announces a new view; ViewMode and the
 * panels listen to MessageDef.OnViewState and switch cameras and UI.
 */
public static class Mess
{
    public static void OnViewState(EnumList.ViewType t)
    {
        GameMessage<MessageDef.OnViewState>.Dispatch(new MessageDef.OnViewState { arg_viewTypee = t });
    }
}

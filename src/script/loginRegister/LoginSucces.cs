/*
 * The session of the signed-in user: the token sent with every request, the user id, and the id
 * of the order (design) being edited, 0 while it has not been saved.
 */
namespace script.loginRegister
{
    public static class LoginSucces
    {
        public static string tokens;
        public static string uid;
        public static int orderID;
    }
}

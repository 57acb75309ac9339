/*
 * The launch count: the first read in a run adds this launch to the saved count.
 */
public class Splash
{
    public static int session;

    static Splash()
    {
        session = Constant.GetIntPref("session", 0) + 1;
        Constant.SetIntPref("session", session);
    }
}

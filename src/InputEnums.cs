/// <summary>
/// The prompt actions and, per device, its elements in the order of Rewired's element identifier
/// ids, so an element id indexes the glyph tables directly.
/// </summary>
public class InputEnums
{
    /// <summary>
    /// The six menu actions come first, then the eight driving actions.
    /// </summary>
    public enum INPUT_ACTION
    {
        MENU_SUBMIT,
        MENU_BACK,
        MENU_SECONDARY,
        MENU_TERTIARY,
        MENU_PAUSE,
        MENU_TABS,
        ACCELERATE,
        BRAKE,
        STEER_LEFT,
        STEER_RIGHT,
        DRIFT,
        USE_BONUS,
        LOOK_BACK,
        RESPAWN
    }

    /// <summary>
    /// Ids 0 to 3 are the stick axes and 4 and 5 the triggers, so buttons start at 6 with A;
    /// inserting a member shifts every later id and breaks the match with element ids.
    /// </summary>
    public enum XBOX_ELEMENTS
    {
        LEFT_STICK_X,
        LEFT_STICK_Y,
        RIGHT_STICK_X,
        RIGHT_STICK_Y,
        LEFT_TRIGGER,
        RIGHT_TRIGGER,
        A,
        B,
        X,
        Y,
        LEFT_SHOULDER,
        RIGHT_SHOULDER,
        BACK,
        START,
        LEFT_STICK_BUTTON,
        RIGHT_STICK_BUTTON,
        DPAD_UP,
        DPAD_RIGHT,
        DPAD_DOWN,
        DPAD_LEFT
    }

    /// <summary>
    /// Same layout as the Xbox list up to DPAD_LEFT at 19, with TOUCHPAD added at 20.
    /// </summary>
    public enum PS4_ELEMENTS
    {
        LEFT_STICK_X,
        LEFT_STICK_Y,
        RIGHT_STICK_X,
        RIGHT_STICK_Y,
        L2,
        R2,
        CROSS,
        CIRCLE,
        SQUARE,
        TRIANGLE,
        L1,
        R1,
        SHARE,
        OPTIONS,
        L3,
        R3,
        DPAD_UP,
        DPAD_RIGHT,
        DPAD_DOWN,
        DPAD_LEFT,
        TOUCHPAD
    }

    /// <summary>
    /// A single Joy-Con has one stick, so its buttons start at 2, and UP to LEFT take 2 to 5.
    /// </summary>
    public enum LEFT_JOYCON_ELEMENTS
    {
        STICK_X,
        STICK_Y,
        UP,
        RIGHT,
        DOWN,
        LEFT,
        SL,
        SR,
        L,
        ZL,
        MINUS,
        STICK_BUTTON
    }

    /// <summary>
    /// Face buttons A to Y take 2 to 5, the ids the left Joy-Con gives its direction buttons.
    /// </summary>
    public enum RIGHT_JOYCON_ELEMENTS
    {
        STICK_X,
        STICK_Y,
        A,
        B,
        X,
        Y,
        SL,
        SR,
        R,
        ZR,
        PLUS,
        STICK_BUTTON
    }

    /// <summary>
    /// ZL and ZR take the trigger ids 4 and 5, and the face buttons run B, A, Y, X at 6 to 9,
    /// unlike the single right Joy-Con's A, B, X, Y.
    /// </summary>
    public enum DUAL_JOYCON_ELEMENTS
    {
        LEFT_STICK_X,
        LEFT_STICK_Y,
        RIGHT_STICK_X,
        RIGHT_STICK_Y,
        ZL,
        ZR,
        B,
        A,
        Y,
        X,
        L,
        R,
        MINUS,
        PLUS,
        LEFT_STICK_BUTTON,
        RIGHT_STICK_BUTTON,
        UP,
        RIGHT,
        DOWN,
        LEFT
    }

    /// <summary>
    /// Letters take 0 to 25 and digit keys 26 to 35, so SPACE is 36 and LEFT_ARROW 50.
    /// </summary>
    public enum KEYBOARD_ELEMENTS
    {
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        ALPHA_0, ALPHA_1, ALPHA_2, ALPHA_3, ALPHA_4, ALPHA_5, ALPHA_6, ALPHA_7, ALPHA_8, ALPHA_9,
        SPACE,
        RETURN,
        ESCAPE,
        BACKSPACE,
        TAB,
        LEFT_SHIFT,
        RIGHT_SHIFT,
        LEFT_CONTROL,
        RIGHT_CONTROL,
        LEFT_ALT,
        RIGHT_ALT,
        UP_ARROW,
        DOWN_ARROW,
        RIGHT_ARROW,
        LEFT_ARROW
    }
}

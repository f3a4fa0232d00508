public enum EMenus
{
    MENU_WELCOME
}

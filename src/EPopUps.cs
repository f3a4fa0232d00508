public enum EPopUps
{
    POPUP_PAYWALL
}

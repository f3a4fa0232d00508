/// <summary>
/// Every override is empty, so entering, exiting, input and navigation requests do nothing, and
/// only the base Init behaviour of registering the state listener and hiding the page still
/// applies.
/// </summary>
public class EmptyMenuHDContainer : MenuHDContainer
{
    public override void Enter(bool previous = false) { }
    public override void Exit() { }

    public override void OnSubmitAction(int playerId) { }
    public override void OnCancelAction(int playerId) { }
    public override void OnPauseAction(int playerId) { }
    public override void OnSecondaryAction(int playerId) { }
    public override void OnTertiaryAction(int playerId) { }

    protected override void OnAskNextMenu(PAGE nextPage, AbstractMenuHD askingMenu){}
    protected override void OnAskPreviousMenu(AbstractMenuHD askingMenu){}
}

/// <summary>
/// An item that drives: a character or a kart.
/// </summary>
public class DrivingCarac : IconCarac
{
}

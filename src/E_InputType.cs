/// <summary>
/// How a touch device steers: by tilting it or by touching the screen.
/// </summary>
public enum E_InputType
{
    Gyroscopic,
    Touched
}

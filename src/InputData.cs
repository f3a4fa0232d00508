/// <summary>
/// Holds a value, its next value and a lifetime, all starting at zero.
/// </summary>
public class InputData {

	// Public attributes
	public float Value;
	public float NextValue;
	public int LifeTime;

	// Methods
	public InputData() {
		Value = 0.0f;
		NextValue = 0.0f;
		LifeTime = 0;
	}
}

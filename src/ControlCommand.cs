/// <summary>
/// A move kept in InputController's buffer while the square is still jumping. The buffer holds
/// the Type as an int, and InputController reads 0 as left.
/// </summary>
public class ControlCommand
{
	public enum Type
	{
		Left = 0,
		Right = 1
	}
}

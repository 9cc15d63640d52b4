/// <summary>
/// Sent to Achievements each time the square reaches a new line of a run: the line number and the
/// run time in seconds at that moment.
/// </summary>
public class NewLineEvent
{
	private int line;
	private float time;

	public NewLineEvent(int line, float time)
	{
		this.line = line;
		this.time = time;
	}

	public int getLine()
	{
		return line;
	}

	public float getTime()
	{
		return time;
	}
}

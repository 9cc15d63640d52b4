/// <summary>
/// An obstacle that a bomb, a boost or a continue can blow up. GameController finds it on a
/// tagged object or its parents.
/// </summary>
public interface Explodable
{
	void explode();
}

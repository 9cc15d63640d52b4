/// <summary>
/// A persistent object that GameProgressManager tears down after a cloud load. Clean runs before
/// the object is destroyed, to clear what would outlive it (static caches).
/// </summary>
public interface IDestroyObject
{
	void Clean();
}

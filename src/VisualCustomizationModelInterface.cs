/// <summary>
/// What CustomizeCharacterController asks of the open tab's model, whatever its item type.
/// </summary>
public interface VisualCustomizationModelInterface
{
	bool isItemUnlocked(int id);
	void saveAndSelectItem(int id);
	void unlockItem(int id);
	int getSelectedItemId();
}

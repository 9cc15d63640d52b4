/// <summary>
/// What CustomizeCharacterController drives on the open tab's list, whatever its item type.
/// </summary>
public interface VisualItemListInterface
{
	void centerOnCurrentItem();
	VisualItemSelector getSelectedItem();
	void selectItem(VisualItemSelector selector);
	VisualItemSelector getSelectorById(int id);
	void updateSelectors();
	void unlockItem();
}

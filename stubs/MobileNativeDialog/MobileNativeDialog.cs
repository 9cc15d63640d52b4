// Stand-in for the native dialog plug-in (MobileNativeDialog, MNDialogResult): the dialog prints
// its title and message; the host answers it later through MobileNativeDialog.Answer (the host
// event `dialog yes|no`), which raises OnComplete of the dialog that is open.
using System;

public enum MNDialogResult
{
	YES,
	NO
}

public class MobileNativeDialog
{
	/// <summary>
	/// The dialog waiting for an answer, or null.
	/// </summary>
	public static MobileNativeDialog open;

	public event Action<MNDialogResult> OnComplete;

	public MobileNativeDialog(string title, string message)
	{
		open = this;
		System.Console.WriteLine("[Dialog] " + title + ": " + message + " (yes/no)");
	}

	/// <summary>
	/// Stand-in only: answers the open dialog. Returns false when no dialog is open.
	/// </summary>
	public static bool Answer(bool yes)
	{
		MobileNativeDialog dialog = open;
		if (dialog == null)
		{
			return false;
		}

		open = null;
		System.Console.WriteLine("[Dialog] answered " + (yes ? "yes" : "no"));
		if (dialog.OnComplete != null)
		{
			dialog.OnComplete(yes ? MNDialogResult.YES : MNDialogResult.NO);
		}
		return true;
	}
}

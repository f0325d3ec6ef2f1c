/*
 * Tracks whether undo is usable, showing a lock image when it is not. It keeps a free-undo flag
 * and an unlimited-undo purchase in player prefs. The purchase goes through Unibiller, whose
 * completion callback unlocks the button.
 */
using UnityEngine;

public class UndoButtonScript : MonoBehaviour {
	public GameObject lockImage;
	private bool unlimitedUndo;
	private bool _undoAvailable = true;
	public bool UndoAvailable  {
		get { return _undoAvailable; }
		set { 
			_undoAvailable = value;
			// Every assignment keeps the lock image in step with availability.
			lockImage.SetActive(!_undoAvailable);
		}
	}

	// Use this for initialization
	void Start () {
		unlimitedUndo = PlayerPrefsX.GetBool ("UnlimitedUndo", false);
		// FreeUndo defaults to true, so a first run starts with one undo available.
		UndoAvailable = unlimitedUndo || PlayerPrefsX.GetBool("FreeUndo", true);
		if (!Unibiller.Initialised) {
			Unibiller.onBillerReady += Unibiller_onBillerReady;
			Unibiller.Initialise ();
		}
		Unibiller.onPurchaseCancelled += Unibiller_onPurchaseCancelled;
		Unibiller.onPurchaseComplete += Unibiller_onPurchaseComplete;
		Unibiller.onPurchaseFailed += Unibiller_onPurchaseFailed;
	}

	public void Undo() {
		if (!unlimitedUndo) {
			// Without the purchase, a single undo spends the free undo and saves that at once.
			UndoAvailable = false;
			PlayerPrefsX.SetBool ("FreeUndo", false);
			PlayerPrefs.Save ();
		}
	}

	public void PurchaseUnlimitedUndo() {
		// A purchase starts only when none has been recorded.
		if (Unibiller.GetPurchaseCount("tv.selrolor.12balls.unlimitedUndo") == 0) {
			Unibiller.initiatePurchase ("tv.selrolor.12balls.unlimitedUndo");
		}
	}

	void Unibiller_onPurchaseFailed (PurchasableItem obj)
	{
	}

	void Unibiller_onPurchaseComplete (PurchasableItem obj)
	{
		PlayerPrefsX.SetBool ("UnlimitedUndo", true);
		PlayerPrefs.Save ();
		UndoAvailable = true;
	}

	void Unibiller_onPurchaseCancelled (PurchasableItem obj)
	{
	}

	void Unibiller_onBillerReady (UnibillState obj)
	{
	}
}

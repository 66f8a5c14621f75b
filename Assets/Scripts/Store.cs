/*
 * Desktop store screen for three hat packs. Awake registers the single instance. OnEnable hides
 * the restore button, changes "Tap" to "Click" in the instructions and restores purchases under
 * Steam. Each fixed step polls GameManager's ownership flags and swaps a pack's buy button for its
 * owned banners. The Pack and Back methods open and close pack pages, and the Buy methods pass a
 * product to IAPManager.
 */
using UnityEngine;

public class Store : MonoBehaviour {

	/// <summary>
	/// Set in Awake, so it stays null until this object has woken, and the last Store to wake wins.
	/// </summary>
	private static Store instance;

	public AutoSpriteBase[] packs;

	public GameObject[] ownedBanners;

	/// <summary>
	/// Indexes 0 to 2 match the three packs in the same order across these arrays and ownedBanners.
	/// </summary>
	public GameObject[] packPage;
	public GameObject[] packBuyButtons;
	public GameObject[] packOwnedBanners;

	public GameObject instructions;

	public SpriteText instructionsText;

	public void UpdatePacks() {
	}

	public static Store Instance {
		get {
			return instance;
		}
	}

	public GameObject restoreButton;

	void Awake() {
		instance = this;
	}

	void OnEnable() {
		restoreButton.SetActive(false);
		
		// Replace changes nothing once no "Tap" remains, so enabling the store again leaves the
		// text stable.
		instructionsText.Text = instructionsText.Text.Replace("Tap", "Click");
		
		if(Steamworks.bUsingSteam) {
			IAPManager.RestorePurchases();
		}
	} 
	
	// We use FixedUpdate instead of OnEnable() so that we can access GameManager.Inst (we are loaded before GameManager)
	void FixedUpdate(){
		// Each pack is checked only while its buy button is still active, so the swap happens
		// once. Owning the pack itself or the backer flag both count, and either one also hides
		// the instructions.
		if(packBuyButtons[0].activeSelf) {
			if(GameManager.Inst.plzSupportUs_GentsPack || GameManager.Inst.plzSupportUs_KickstarterBacker) {
				packBuyButtons[0].SetActive(false);
				ownedBanners[0].SetActive(true);
				packOwnedBanners[0].SetActive(true);
				instructions.SetActive(false);
			}
		}

		if(packBuyButtons[1].activeSelf) {
			if(GameManager.Inst.plzSupportUs_AnimalPack || GameManager.Inst.plzSupportUs_KickstarterBacker) {
				packBuyButtons[1].SetActive(false);
				ownedBanners[1].SetActive(true);
				packOwnedBanners[1].SetActive(true);
				instructions.SetActive(false);
			}
		}

		if(packBuyButtons[2].activeSelf) {
			if(GameManager.Inst.plzSupportUs_KingPack || GameManager.Inst.plzSupportUs_KickstarterBacker) {
				packBuyButtons[2].SetActive(false);
				ownedBanners[2].SetActive(true);
				packOwnedBanners[2].SetActive(true);
				instructions.SetActive(false);
			}
		}
	}

	public void Pack1() {
		packPage[0].SetActive(true);
	}

	public void Pack2() {
		packPage[1].SetActive(true);
	}

	public void Pack3() {
		packPage[2].SetActive(true);
	}

	public void BuyPack1() {
		IAPManager.BuyProduct(IAPManager.EProductNames.IAP_TrueGentlemen);
	}

	public void BuyPack2() {
		IAPManager.BuyProduct(IAPManager.EProductNames.IAP_Animal);
	}

	public void BuyPack3() {
		IAPManager.BuyProduct(IAPManager.EProductNames.IAP_King);
	}

	public void Back() {
		packPage[0].SetActive(false);
		packPage[1].SetActive(false);
		packPage[2].SetActive(false);
	}

	public void Restore() {
		IAPManager.RestorePurchases();
	}
}

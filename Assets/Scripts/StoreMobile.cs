/*
 * Mobile store screen with four tabs: gents, hats, levels and bundles. Each fixed step,
 * FixedUpdate reads GameManager's ownership flags and swaps a buy button for its owned banner once
 * the item, the pack containing it or the backer flag is owned; then it refreshes the price labels
 * from IAPManager. The tab methods raise the chosen tab button with a bounce, reset the others,
 * show only the matching group and tint the buttons. The Buy methods forward one product to
 * IAPManager.BuyProduct.
 */
using UnityEngine;

public class StoreMobile : MonoBehaviour {

	/// <summary>
	/// Set in Awake, so it is null until then, and the last StoreMobile to wake replaces any
	/// earlier one.
	/// </summary>
	private static StoreMobile instance;

	public AutoSpriteBase[] packs;
	/// <summary>
	/// Index 0, 1 and 2 turn on when the gents, animal or king bundle is owned.
	/// </summary>
	public GameObject[] ownedBanners;

	/// <summary>
	/// Fixed order that FixedUpdate relies on: 0 Gunn, 1 Penny, 2 Clements, 3 Octodad, 4 Rami, 5
	/// Watson, 6 Dave, 7 Alex, 8 Ben, 9 Jason, 10 Ron. At least 11 entries are needed, or the
	/// fixed-step checks go out of range.
	/// </summary>
	public GameObject[] gentsBuyButtons;
	/// <summary>
	/// Parallel to gentsBuyButtons; an entry is switched on when the matching buy button is hidden.
	/// </summary>
	public GameObject[] gentsOwnedBanners;
	/// <summary>
	/// Same order as gentsBuyButtons, filled only when exactly 11 labels are assigned.
	/// </summary>
	public SpriteText[] gentsPriceLabels;

	/// <summary>
	/// Order is 0 gents hats, 1 animal hats, 2 king hats, matched by hatsOwnedBanners and
	/// hatsPriceLabels.
	/// </summary>
	public GameObject[] hatsBuyButtons;
	public GameObject[] hatsOwnedBanners;
	public SpriteText[] hatsPriceLabels;

	/// <summary>
	/// Order is 0 cannon level, 1 picnic level, matched by the banners and price labels below.
	/// </summary>
	public GameObject[] levelsBuyButtons;
	public GameObject[] levelsOwnedBanners;
	public SpriteText[] levelsPriceLabels;

	public GameObject[] packPage;
	/// <summary>
	/// Used in pairs per bundle: 0 and 1 gents, 2 and 3 animal, 4 and 5 king. Only the even entry's
	/// active state is tested, and both entries of a pair are hidden together.
	/// </summary>
	public GameObject[] packBuyButtons;
	/// <summary>
	/// Index 0 to 2 per bundle, switched on together with ownedBanners of the same index.
	/// </summary>
	public GameObject[] packOwnedBanners;
	/// <summary>
	/// Order is gents bundle, animal bundle, king bundle, filled only when exactly three labels are
	/// assigned.
	/// </summary>
	public SpriteText[] packsPriceLabels;

	public GameObject gentsGroup;
	public GameObject hatsGroup;
	public GameObject levelGroup;
	public GameObject bundleGroup;

	/// <summary>
	/// The selected tab button is tweened to y 506.8, and the other three are placed at y 540.
	/// </summary>
	public UIButton gentsBtn;
	public UIButton hatsBtn;
	public UIButton levelsBtn;
	public UIButton bundlesBtn;

	public static StoreMobile Instance {
		get {
			return instance;
		}
	}

	public GameObject restoreButton;

	void Awake() {
		instance = this;
	}

	void OnEnable() {
		// Unlike the desktop Store, the restore button is shown here on every enable.
		restoreButton.SetActive(true);
		
		if(Steamworks.bUsingSteam) {
			IAPManager.RestorePurchases();
		}
	} 

	// We use FixedUpdate instead of OnEnable because we sometimes need to access GameManager
	// that isn't loaded yet
	void FixedUpdate(){
		// Any active owned banner gets its text set to "OWNED" every fixed step. The lookup covers
		// the banner itself and its active children, and a banner without a SpriteText is skipped.
		foreach(GameObject owned in gentsOwnedBanners) {
			if(owned.activeSelf) {
				if(owned.GetComponentInChildren<SpriteText>()) {
					owned.GetComponentInChildren<SpriteText>().Text = "OWNED";
				}
			}
		}

		// Each item check runs only while its buy button is active, so the swap happens once.
		// Ownership is the single item, or the pack that contains it, or the backer flag. Gunn,
		// Penny and Clements belong to the gents pack.
		if(gentsBuyButtons[0].activeSelf) {
			if(GameManager.Inst.plzSupportUs_Gunn || GameManager.Inst.plzSupportUs_GentsPack || GameManager.Inst.plzSupportUs_KickstarterBacker) {
				gentsBuyButtons[0].SetActive(false);
				gentsOwnedBanners[0].SetActive(true);
			}
		}

		if(gentsBuyButtons[1].activeSelf) {
			if(GameManager.Inst.plzSupportUs_Penny || GameManager.Inst.plzSupportUs_GentsPack || GameManager.Inst.plzSupportUs_KickstarterBacker) {
				gentsBuyButtons[1].SetActive(false);
				gentsOwnedBanners[1].SetActive(true);
			}
		}

		if(gentsBuyButtons[2].activeSelf) {
			if(GameManager.Inst.plzSupportUs_Clements || GameManager.Inst.plzSupportUs_GentsPack || GameManager.Inst.plzSupportUs_KickstarterBacker) {
				gentsBuyButtons[2].SetActive(false);
				gentsOwnedBanners[2].SetActive(true);
			}
		}

		if(gentsBuyButtons[3].activeSelf) {
			// Octodad, Rami and Watson count as owned through the animal pack.
			if(GameManager.Inst.plzSupportUs_Octodad  || GameManager.Inst.plzSupportUs_AnimalPack || GameManager.Inst.plzSupportUs_KickstarterBacker) {
				gentsBuyButtons[3].SetActive(false);
				gentsOwnedBanners[3].SetActive(true);
			}
		}

		if(gentsBuyButtons[4].activeSelf) {
			if(GameManager.Inst.plzSupportUs_Rami || GameManager.Inst.plzSupportUs_AnimalPack || GameManager.Inst.plzSupportUs_KickstarterBacker) {
				gentsBuyButtons[4].SetActive(false);
				gentsOwnedBanners[4].SetActive(true);
			}
		}

		if(gentsBuyButtons[5].activeSelf) {
			if(GameManager.Inst.plzSupportUs_Watson || GameManager.Inst.plzSupportUs_AnimalPack || GameManager.Inst.plzSupportUs_KickstarterBacker) {
				gentsBuyButtons[5].SetActive(false);
				gentsOwnedBanners[5].SetActive(true);
			}
		}

		if(gentsBuyButtons[6].activeSelf) {
			// Dave, Alex, Ben, Jason and Ron count as owned through the king pack.
			if(GameManager.Inst.plzSupportUs_Dave || GameManager.Inst.plzSupportUs_KingPack || GameManager.Inst.plzSupportUs_KickstarterBacker) {
				gentsBuyButtons[6].SetActive(false);
				gentsOwnedBanners[6].SetActive(true);
			}
		}

		if(gentsBuyButtons[7].activeSelf) {
			if(GameManager.Inst.plzSupportUs_Alex || GameManager.Inst.plzSupportUs_KingPack || GameManager.Inst.plzSupportUs_KickstarterBacker) {
				gentsBuyButtons[7].SetActive(false);
				gentsOwnedBanners[7].SetActive(true);
			}
		}

		if(gentsBuyButtons[8].activeSelf) {
			if(GameManager.Inst.plzSupportUs_Ben || GameManager.Inst.plzSupportUs_KingPack || GameManager.Inst.plzSupportUs_KickstarterBacker) {
				gentsBuyButtons[8].SetActive(false);
				gentsOwnedBanners[8].SetActive(true);
			}
		}

		if(gentsBuyButtons[9].activeSelf) {
			if(GameManager.Inst.plzSupportUs_Jason || GameManager.Inst.plzSupportUs_KingPack || GameManager.Inst.plzSupportUs_KickstarterBacker) {
				gentsBuyButtons[9].SetActive(false);
				gentsOwnedBanners[9].SetActive(true);
			}
		}

		if(gentsBuyButtons[10].activeSelf) {
			if(GameManager.Inst.plzSupportUs_Ron || GameManager.Inst.plzSupportUs_KingPack || GameManager.Inst.plzSupportUs_KickstarterBacker) {
				gentsBuyButtons[10].SetActive(false);
				gentsOwnedBanners[10].SetActive(true);
			}
		}

		// Each hat set follows its own pack: gents hats with the gents pack, animal hats with the
		// animal pack, king hats with the king pack.
		if(hatsBuyButtons[0].activeSelf) {
			if(GameManager.Inst.plzSupportUs_GentsHats || GameManager.Inst.plzSupportUs_GentsPack || GameManager.Inst.plzSupportUs_KickstarterBacker) {
				hatsBuyButtons[0].SetActive(false);
				hatsOwnedBanners[0].SetActive(true);
			}
		}

		if(hatsBuyButtons[1].activeSelf) {
			if(GameManager.Inst.plzSupportUs_AnimalHats || GameManager.Inst.plzSupportUs_AnimalPack || GameManager.Inst.plzSupportUs_KickstarterBacker) {
				hatsBuyButtons[1].SetActive(false);
				hatsOwnedBanners[1].SetActive(true);
			}
		}

		if(hatsBuyButtons[2].activeSelf) {
			if(GameManager.Inst.plzSupportUs_KingHats || GameManager.Inst.plzSupportUs_KingPack || GameManager.Inst.plzSupportUs_KickstarterBacker) {
				hatsBuyButtons[2].SetActive(false);
				hatsOwnedBanners[2].SetActive(true);
			}
		}

		// The cannon level comes with the gents pack and the picnic level with the animal pack.
		if(levelsBuyButtons[0].activeSelf) {
			if(GameManager.Inst.plzSupportUs_CannonLevel || GameManager.Inst.plzSupportUs_GentsPack || GameManager.Inst.plzSupportUs_KickstarterBacker) {
				levelsBuyButtons[0].SetActive(false);
				levelsOwnedBanners[0].SetActive(true);
			}
		}

		if(levelsBuyButtons[1].activeSelf) {
			if(GameManager.Inst.plzSupportUs_PicnicLevel || GameManager.Inst.plzSupportUs_AnimalPack || GameManager.Inst.plzSupportUs_KickstarterBacker) {
				levelsBuyButtons[1].SetActive(false);
				levelsOwnedBanners[1].SetActive(true);
			}
		}

		// BUNDLES
		bool bTrueGents = GameManager.Inst.plzSupportUs_Gunn && GameManager.Inst.plzSupportUs_Clements && GameManager.Inst.plzSupportUs_Penny && GameManager.Inst.plzSupportUs_GentsHats && GameManager.Inst.plzSupportUs_CannonLevel;

		// A bundle also counts as owned when each of its parts was bought singly. If Gunn,
		// Clements, Penny and the gents hats are owned but not the cannon level, bTrueGents is
		// false, and the button stays unless the pack or backer flag is set.
		if(packBuyButtons[0].activeSelf) {
			if(bTrueGents || GameManager.Inst.plzSupportUs_GentsPack || GameManager.Inst.plzSupportUs_KickstarterBacker) {
				packBuyButtons[0].SetActive(false);
				packBuyButtons[1].SetActive(false);
				ownedBanners[0].SetActive(true);
				packOwnedBanners[0].SetActive(true);
			}
		}

		// The animal bundle needs Watson, Rami, Octodad, the animal hats and the picnic level.
		bool bAnimal = GameManager.Inst.plzSupportUs_Watson && GameManager.Inst.plzSupportUs_Rami && GameManager.Inst.plzSupportUs_Octodad && GameManager.Inst.plzSupportUs_AnimalHats && GameManager.Inst.plzSupportUs_PicnicLevel;

		if(packBuyButtons[2].activeSelf) {
			if(bAnimal || GameManager.Inst.plzSupportUs_AnimalPack || GameManager.Inst.plzSupportUs_KickstarterBacker) {
				// Hides the pair entry first, then the tested entry.
				packBuyButtons[3].SetActive(false);
				packBuyButtons[2].SetActive(false);
				ownedBanners[1].SetActive(true);
				packOwnedBanners[1].SetActive(true);
			}
		}

		// The king bundle needs its five gents and the king hats; unlike the other two bundles it
		// includes no level.
		bool bKing = GameManager.Inst.plzSupportUs_Dave && GameManager.Inst.plzSupportUs_Alex && 
			GameManager.Inst.plzSupportUs_Ben && GameManager.Inst.plzSupportUs_Jason && 
			GameManager.Inst.plzSupportUs_Ron && GameManager.Inst.plzSupportUs_KingHats;

		if(packBuyButtons[4].activeSelf) {
			if(bKing || GameManager.Inst.plzSupportUs_KingPack || GameManager.Inst.plzSupportUs_KickstarterBacker) {
				packBuyButtons[5].SetActive(false);
				packBuyButtons[4].SetActive(false);
				ownedBanners[2].SetActive(true);
				packOwnedBanners[2].SetActive(true);
			}
		}
		
		// Prices are refreshed every fixed step, so labels update once IAPManager returns a price
		// string.
		UpdatePrices();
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
	
	public void BuyGunn() {
		IAPManager.BuyProduct(IAPManager.EProductNames.IAP_Gunn);
	}

	public void BuyPenny() {
		IAPManager.BuyProduct(IAPManager.EProductNames.IAP_Penny);
	}

	public void BuyClements() {
		IAPManager.BuyProduct(IAPManager.EProductNames.IAP_Clements);
	}

	public void BuyOctodad() {
		IAPManager.BuyProduct(IAPManager.EProductNames.IAP_Octodad);
	}

	public void BuyRami() {
		IAPManager.BuyProduct(IAPManager.EProductNames.IAP_Rami);
	}

	public void BuyWatson() {
		IAPManager.BuyProduct(IAPManager.EProductNames.IAP_Watson);
	}

	public void BuyDave() {
		IAPManager.BuyProduct(IAPManager.EProductNames.IAP_Dave);
	}

	public void BuyAlex() {
		IAPManager.BuyProduct(IAPManager.EProductNames.IAP_Alex);
	}

	public void BuyBen() {
		IAPManager.BuyProduct(IAPManager.EProductNames.IAP_Ben);
	}

	public void BuyJason() {
		IAPManager.BuyProduct(IAPManager.EProductNames.IAP_Jason);
	}

	public void BuyRon() {
		IAPManager.BuyProduct(IAPManager.EProductNames.IAP_Ron);
	}

	public void BuyGentsHats() {
		IAPManager.BuyProduct(IAPManager.EProductNames.IAP_GentsHats);
	}

	public void BuyAnimalHats() {
		IAPManager.BuyProduct(IAPManager.EProductNames.IAP_AnimalHats);
	}

	public void BuyKingHats() {
		IAPManager.BuyProduct(IAPManager.EProductNames.IAP_KingHats);
	}

	public void BuyCannonLevel() {
		IAPManager.BuyProduct(IAPManager.EProductNames.IAP_CannonLevel);
	}

	public void BuyPicnicLevel() {
		IAPManager.BuyProduct(IAPManager.EProductNames.IAP_PicnicLevel);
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

	public void Gents() {
		// The chosen button drops to y 506.8 over half a second with a bounce. The others are put
		// back at y 540 and their tweens stopped, so an unfinished bounce from an earlier tab
		// cannot move them off that height.
		iTween.MoveTo( gentsBtn.gameObject, iTween.Hash("y", 506.8f, "time", 0.5f, "easetype", iTween.EaseType.easeOutBounce));

		hatsBtn.transform.position = new Vector3(hatsBtn.transform.position.x, 540, hatsBtn.transform.position.z);
		levelsBtn.transform.position = new Vector3(levelsBtn.transform.position.x, 540, levelsBtn.transform.position.z);
		bundlesBtn.transform.position = new Vector3(bundlesBtn.transform.position.x, 540, bundlesBtn.transform.position.z);

		iTween.Stop(hatsBtn.gameObject);
		iTween.Stop(levelsBtn.gameObject);
		iTween.Stop(bundlesBtn.gameObject);

		gentsGroup.SetActive(true);
		hatsGroup.SetActive(false);
		levelGroup.SetActive(false);
		bundleGroup.SetActive(false);

		gentsBtn.Color = Color.white;
		// Unselected tabs get the same light grey in all three channels; the selected one is plain
		// white.
		hatsBtn.Color = new Color(0.7490196f, 0.7490196f, 0.7490196f);
		levelsBtn.Color = new Color(0.7490196f, 0.7490196f, 0.7490196f);
		bundlesBtn.Color = new Color(0.7490196f, 0.7490196f, 0.7490196f);
		AudioManager.Instance.Play("UI Switch");
	}

	/// <summary>
	/// Same steps as Gents, with the hats button and group selected.
	/// </summary>
	public void Hats() {
		iTween.MoveTo( hatsBtn.gameObject, iTween.Hash("y", 506.8f, "time", 0.5f, "easetype", iTween.EaseType.easeOutBounce));

		gentsBtn.transform.position = new Vector3(gentsBtn.transform.position.x, 540, gentsBtn.transform.position.z);;
		levelsBtn.transform.position = new Vector3(levelsBtn.transform.position.x, 540, levelsBtn.transform.position.z);
		bundlesBtn.transform.position = new Vector3(bundlesBtn.transform.position.x, 540, bundlesBtn.transform.position.z);

		iTween.Stop(gentsBtn.gameObject);
		iTween.Stop(levelsBtn.gameObject);
		iTween.Stop(bundlesBtn.gameObject);

		gentsGroup.SetActive(false);
		hatsGroup.SetActive(true);
		levelGroup.SetActive(false);
		bundleGroup.SetActive(false);

		gentsBtn.Color = new Color(0.7490196f, 0.7490196f, 0.7490196f);
		hatsBtn.Color = Color.white;
		levelsBtn.Color = new Color(0.7490196f, 0.7490196f, 0.7490196f);
		bundlesBtn.Color = new Color(0.7490196f, 0.7490196f, 0.7490196f);
		AudioManager.Instance.Play("UI Switch");
	}

	/// <summary>
	/// Same steps as Gents, with the levels button and group selected.
	/// </summary>
	public void Levels() {
		iTween.MoveTo( levelsBtn.gameObject, iTween.Hash("y", 506.8f, "time", 0.5f, "easetype", iTween.EaseType.easeOutBounce));

		gentsBtn.transform.position = new Vector3(gentsBtn.transform.position.x, 540, gentsBtn.transform.position.z);;
		hatsBtn.transform.position = new Vector3(hatsBtn.transform.position.x, 540, hatsBtn.transform.position.z);
		bundlesBtn.transform.position = new Vector3(bundlesBtn.transform.position.x, 540, bundlesBtn.transform.position.z);

		iTween.Stop(gentsBtn.gameObject);
		iTween.Stop(hatsBtn.gameObject);
		iTween.Stop(bundlesBtn.gameObject);

		gentsGroup.SetActive(false);
		hatsGroup.SetActive(false);
		levelGroup.SetActive(true);
		bundleGroup.SetActive(false);

		gentsBtn.Color = new Color(0.7490196f, 0.7490196f, 0.7490196f);
		hatsBtn.Color = new Color(0.7490196f, 0.7490196f, 0.7490196f);
		levelsBtn.Color = Color.white;
		bundlesBtn.Color = new Color(0.7490196f, 0.7490196f, 0.7490196f);
		AudioManager.Instance.Play("UI Switch");
	}

	/// <summary>
	/// Same steps as Gents, with the bundles button and group selected.
	/// </summary>
	public void Bundles() {
		iTween.MoveTo( bundlesBtn.gameObject, iTween.Hash("y", 506.8f, "time", 0.5f, "easetype", iTween.EaseType.easeOutBounce));

		gentsBtn.transform.position = new Vector3(gentsBtn.transform.position.x, 540, gentsBtn.transform.position.z);;
		hatsBtn.transform.position = new Vector3(hatsBtn.transform.position.x, 540, hatsBtn.transform.position.z);
		levelsBtn.transform.position = new Vector3(levelsBtn.transform.position.x, 540, levelsBtn.transform.position.z);

		iTween.Stop(gentsBtn.gameObject);
		iTween.Stop(hatsBtn.gameObject);
		iTween.Stop(levelsBtn.gameObject);

		gentsGroup.SetActive(false);
		hatsGroup.SetActive(false);
		levelGroup.SetActive(false);
		bundleGroup.SetActive(true);

		gentsBtn.Color = new Color(0.7490196f, 0.7490196f, 0.7490196f);
		hatsBtn.Color = new Color(0.7490196f, 0.7490196f, 0.7490196f);
		levelsBtn.Color = new Color(0.7490196f, 0.7490196f, 0.7490196f);
		bundlesBtn.Color = Color.white;
		AudioManager.Instance.Play("UI Switch");
	}

	/// <summary>
	/// Each group is updated only when its label array has exactly the expected length. With 10
	/// gents labels, for example, no gents label changes at all.
	/// </summary>
	public void UpdatePrices() {
		if(gentsPriceLabels.Length == 11) {
			UpdatePriceLabel(gentsPriceLabels[0], IAPManager.EProductNames.IAP_Gunn);
			UpdatePriceLabel(gentsPriceLabels[1], IAPManager.EProductNames.IAP_Penny);
			UpdatePriceLabel(gentsPriceLabels[2], IAPManager.EProductNames.IAP_Clements);
			UpdatePriceLabel(gentsPriceLabels[3], IAPManager.EProductNames.IAP_Octodad);
			UpdatePriceLabel(gentsPriceLabels[4], IAPManager.EProductNames.IAP_Rami);
			UpdatePriceLabel(gentsPriceLabels[5], IAPManager.EProductNames.IAP_Watson);
			UpdatePriceLabel(gentsPriceLabels[6], IAPManager.EProductNames.IAP_Dave);
			UpdatePriceLabel(gentsPriceLabels[7], IAPManager.EProductNames.IAP_Alex);
			UpdatePriceLabel(gentsPriceLabels[8], IAPManager.EProductNames.IAP_Ben);
			UpdatePriceLabel(gentsPriceLabels[9], IAPManager.EProductNames.IAP_Jason);
			UpdatePriceLabel(gentsPriceLabels[10], IAPManager.EProductNames.IAP_Ron);
		}

		if(hatsPriceLabels.Length == 3) {
			UpdatePriceLabel(hatsPriceLabels[0], IAPManager.EProductNames.IAP_GentsHats);
			UpdatePriceLabel(hatsPriceLabels[1], IAPManager.EProductNames.IAP_AnimalHats);
			UpdatePriceLabel(hatsPriceLabels[2], IAPManager.EProductNames.IAP_KingHats);
		}

		if(levelsPriceLabels.Length == 2) {
			UpdatePriceLabel(levelsPriceLabels[0], IAPManager.EProductNames.IAP_CannonLevel);
			UpdatePriceLabel(levelsPriceLabels[1], IAPManager.EProductNames.IAP_PicnicLevel);
		}

		if(packsPriceLabels.Length == 3) {
			UpdatePriceLabel(packsPriceLabels[0], IAPManager.EProductNames.IAP_TrueGentlemen);
			UpdatePriceLabel(packsPriceLabels[1], IAPManager.EProductNames.IAP_Animal);
			UpdatePriceLabel(packsPriceLabels[2], IAPManager.EProductNames.IAP_King);
		}
	}

	/// <summary>
	/// Leaves the label's current text alone when the returned price is an empty string or the
	/// label is null.
	/// </summary>
	public void UpdatePriceLabel(SpriteText PriceLabel, IAPManager.EProductNames Product) {
		string s = IAPManager.GetProductPriceString(Product);
		if(s != string.Empty && PriceLabel != null) {
			PriceLabel.Text = s;
		}
	}
}

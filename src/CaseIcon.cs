/*
 * Shows one owned case as a UI tile and lets the player either sell it or buy a key and open it.
 * InitWithData must run first, because SellCase and OpenCase read the caseData it stores. Each
 * action asks through a two-button alert whose index 1 is the confirming button. On confirm, the
 * case is removed from local inventory by its dataFullPath and the tile's GameObject is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
public class CaseIcon : MonoBehaviour {

	[HideInInspector]
	public Case caseData;

	public Image itemImage;
	public Text openCaseLabel;
	public Text caseNameLabel;
	public Text casePriceLabel;

	public void InitWithData (Case caseData) {

		openCaseLabel.text = caseData.caseName;

		caseNameLabel.text = "Buy key : $" + caseData.keyPrice;
		casePriceLabel.text = "Sell for : $" + caseData.casePrice;

		// The sprite covers the whole texture and its pivot is the centre, (0.5, 0.5).
		itemImage.sprite = Sprite.Create (caseData.icons.CaseIconImage,
			new Rect (0, 0, caseData.icons.CaseIconImage.width, caseData.icons.CaseIconImage.height), Vector2.one / 2);

		this.caseData = caseData;
	}

	public void SellCase(){

		string alertBody = "Are you sure you want to sell " + caseData.caseName + " for $" + caseData.casePrice + "?";

		ZALVITIASingletonBase<ZALVITIAAlertViewController>.Instance.PresentAlertView((btn, idx) => {

			if(idx == 1){
				
				// Selling adds casePrice to the balance and also to RankSystem.MoneyEarned.
				DataHolder.AddMoney(caseData.casePrice);
				RankSystem.MoneyEarned += caseData.casePrice;

				Inventory.RemoveLocalInventoryData(caseData.dataFullPath);

				GameObject.Destroy(gameObject);
			}

			},alertBody,2,"Selling Case",new string[]{"Cancel","Sell"});
	}

	public void OpenCase(){

		// The balance must cover keyPrice. For example, with $49 and a key price of 50 the player
		// gets the shop offer instead of the open prompt.
		if (DataHolder.Money >= caseData.keyPrice) {

			string alertBody = "Are you sure you want to buy a key and open " + caseData.caseName +  " for $" + caseData.keyPrice + "?";

			ZALVITIASingletonBase<ZALVITIAAlertViewController>.Instance.PresentAlertView((btn, idx) => {

				if(idx == 1){
				
					DataHolder.RemoveMoney(caseData.keyPrice);

					// The opening view receives caseData before this tile is destroyed.
					ZALVITIASingletonBase<CaseOpeningViewController>.Instance.PresentViewController(caseData);

					Inventory.RemoveLocalInventoryData(caseData.dataFullPath);

					GameObject.Destroy(gameObject);
				}

				},alertBody,2,"Opening Case",new string[]{"Cancel","Open"});
		} else {
			
			string alertBody = "You don't have enough money to buy a key for and open " + caseData.caseName + ", hack some more cases to get more money or press the shop button to get somemore instantly !";
			
			ZALVITIASingletonBase<ZALVITIAAlertViewController>.Instance.PresentAlertView((btn, idx) => {
				
				if(idx == 1){
                    ZALVITIASingletonBase<ShopViewController>.Instance.PresentViewController();

				}

			},alertBody,2,"Not Enough Money",new string[]{"Cancel","Shop"});

		}
	}
}

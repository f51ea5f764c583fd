/*
 * A shop entry for one case. It shows casePrice with a 10% markup, and each Buy method logs
 * spending and opens the case-opening view in its mode. InitWithData must run before any Buy
 * method, because they read cdata.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class CaseShopButton : MonoBehaviour {

	public Image caseImage;
	public Text nameLabel;
	public Text priceLabel;

	Case cdata;

	double roundedPrice;

	public void InitWithData(Case data){

		cdata = data;

		caseImage.sprite = Sprite.Create (data.icons.CaseIconImage,
			new Rect (0, 0, data.icons.CaseIconImage.width, data.icons.CaseIconImage.height), Vector2.one / 2);

		nameLabel.text = data.caseName;

		// With casePrice 2.5, the float product 2.75 rounds to 2.75 and the label reads "$2.75".
		roundedPrice = System.Math.Round (data.casePrice * 1.1f, 2);

		priceLabel.text = "$" + roundedPrice;
	}

	public void BuySticker(){

		// AllMoneySpent grows by casePrice plus keyPrice, not by the marked-up label price. For
		// example, 2.5 + 50 adds 52.5.
		DataHolder.AllMoneySpent += cdata.casePrice;
		DataHolder.AllMoneySpent += cdata.keyPrice;

		ZALVITIASingletonBase<CaseOpeningViewController>.Instance.PresentViewController (cdata, CaseOpeningViewController.CaseType.Sticker);
	}

	public void BuySouvenir(){
		DataHolder.AllMoneySpent += cdata.casePrice;
		DataHolder.AllMoneySpent += cdata.keyPrice;
		ZALVITIASingletonBase<CaseOpeningViewController>.Instance.PresentViewController(cdata, CaseOpeningViewController.CaseType.Souvenir);
	}

	public void BuyCase(){
		DataHolder.AllMoneySpent += cdata.casePrice;
		DataHolder.AllMoneySpent += cdata.keyPrice;
		ZALVITIASingletonBase<CaseOpeningViewController>.Instance.PresentViewController(cdata);
	}
}

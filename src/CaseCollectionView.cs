/*
 * Fills a scroll container with one ItemIcon per item of a named case. It walks the Blue, Purple,
 * Pink, Red and Gold lists in that order, then sets the container height from the number of icons.
 * The three loaders differ only in which inventory collection they read, and the one-argument
 * LoadCaseItems defaults to regular cases. New icons are appended and existing children are left
 * in place.
 */
using UnityEngine;

public class CaseCollectionView : MonoBehaviour {
	/// <summary>
	/// Cloned once per item.
	/// </summary>
	public ItemIcon itemiconPrefab;
	public Transform contentContainer;
	
	/// <summary>
	/// Reads the case from the sticker collection by name.
	/// </summary>
	public void LoadStickerItems(string caseName) {

		Sticker defaultCase = Inventory.Stickers [caseName];

		int count = 0;
		for (int i = 0; i < defaultCase.Blue.Count; i++) {
			ItemIcon iicon = Instantiate(itemiconPrefab);
			// Passing false keeps the prefab's local layout instead of its world position.
			iicon.transform.SetParent(contentContainer,false);
			
			ItemData data = defaultCase.Blue[i];
			
			iicon.InitWithData(data);
			
			count++;
		}
		
		for (int i = 0; i < defaultCase.Purple.Count; i++) {
			ItemIcon iicon = Instantiate(itemiconPrefab);
			iicon.transform.SetParent(contentContainer,false);
			
			ItemData data = defaultCase.Purple[i];
			
			iicon.InitWithData(data);
			
			count++;
		}
		
		for (int i = 0; i < defaultCase.Pink.Count; i++) {
			ItemIcon iicon = Instantiate(itemiconPrefab);
			iicon.transform.SetParent(contentContainer,false);
			
			ItemData data = defaultCase.Pink[i];
			
			iicon.InitWithData(data);
			
			count++;
		}
		
		for (int i = 0; i < defaultCase.Red.Count; i++) {
			ItemIcon iicon = Instantiate(itemiconPrefab);
			iicon.transform.SetParent(contentContainer,false);
			
			ItemData data = defaultCase.Red[i];
			
			iicon.InitWithData(data);
			
			count++;
		}
		
		for (int i = 0; i < defaultCase.Gold.Count; i++) {
			ItemIcon iicon = Instantiate(itemiconPrefab);
			iicon.transform.SetParent(contentContainer,false);
			
			ItemData data = defaultCase.Gold[i];
			
			iicon.InitWithData(data);
			
			count++;
		}


		// Base 350 plus 250 per pair of icons; integer division drops an odd last icon. Example: 7
		// icons gives count/2 = 3, so 350 + 525 + 225 = 1100.
		float height = 350 + ((175 * (count/2)) + (75 * (count / 2)));

		contentContainer.transform.GetComponent<RectTransform>().SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, height);


	}
	/// <summary>
	/// Same as LoadStickerItems, but reads the souvenir collection.
	/// </summary>
	public void LoadSouvenirItems(string caseName) {
		
		SouvenirCase defaultCase = Inventory.Souvenirs [caseName];
		
		int count = 0;
		for (int i = 0; i < defaultCase.Blue.Count; i++) {
			ItemIcon iicon = Instantiate(itemiconPrefab);
			iicon.transform.SetParent(contentContainer,false);
			
			ItemData data = defaultCase.Blue[i];
			
			iicon.InitWithData(data);
			
			count++;
		}
		
		for (int i = 0; i < defaultCase.Purple.Count; i++) {
			ItemIcon iicon = Instantiate(itemiconPrefab);
			iicon.transform.SetParent(contentContainer,false);
			
			ItemData data = defaultCase.Purple[i];
			
			iicon.InitWithData(data);
			
			count++;
		}
		
		for (int i = 0; i < defaultCase.Pink.Count; i++) {
			ItemIcon iicon = Instantiate(itemiconPrefab);
			iicon.transform.SetParent(contentContainer,false);
			
			ItemData data = defaultCase.Pink[i];
			
			iicon.InitWithData(data);
			
			count++;
		}
		
		for (int i = 0; i < defaultCase.Red.Count; i++) {
			ItemIcon iicon = Instantiate(itemiconPrefab);
			iicon.transform.SetParent(contentContainer,false);
			
			ItemData data = defaultCase.Red[i];
			
			iicon.InitWithData(data);
			
			count++;
		}
		
		for (int i = 0; i < defaultCase.Gold.Count; i++) {
			ItemIcon iicon = Instantiate(itemiconPrefab);
			iicon.transform.SetParent(contentContainer,false);
			
			ItemData data = defaultCase.Gold[i];
			
			iicon.InitWithData(data);
			
			count++;
		}
		
		
		float height = 350 + ((175 * (count/2)) + (75 * (count / 2)));
		
		contentContainer.transform.GetComponent<RectTransform>().SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, height);
		
		
	}

	/// <summary>
	/// Picks the collection by type; any type other than Regular or Sticker reads Souvenirs.
	/// Sticker and souvenir entries are assigned to a Case variable here.
	/// </summary>
	public void LoadCaseItems(string caseName, CaseOpeningViewController.CaseType type) {

		Case defaultCase;
		if (type == CaseOpeningViewController.CaseType.Regular) {
			defaultCase = Inventory.Cases [caseName];
		} 
		else if (type == CaseOpeningViewController.CaseType.Sticker) {
			defaultCase = Inventory.Stickers [caseName];
		} 
		else {
			defaultCase = Inventory.Souvenirs [caseName];
		}
		
		int count = 0;
		for (int i = 0; i < defaultCase.Blue.Count; i++) {
			ItemIcon iicon = Instantiate(itemiconPrefab);
			iicon.transform.SetParent(contentContainer,false);
			
			ItemData data = defaultCase.Blue[i];
			
			iicon.InitWithData(data);
			
			count++;
		}
		
		for (int i = 0; i < defaultCase.Purple.Count; i++) {
			ItemIcon iicon = Instantiate(itemiconPrefab);
			iicon.transform.SetParent(contentContainer,false);
			
			ItemData data = defaultCase.Purple[i];
			
			iicon.InitWithData(data);
			
			count++;
		}
		
		for (int i = 0; i < defaultCase.Pink.Count; i++) {
			ItemIcon iicon = Instantiate(itemiconPrefab);
			iicon.transform.SetParent(contentContainer,false);
			
			ItemData data = defaultCase.Pink[i];
			
			iicon.InitWithData(data);
			
			count++;
		}
		
		for (int i = 0; i < defaultCase.Red.Count; i++) {
			ItemIcon iicon = Instantiate(itemiconPrefab);
			iicon.transform.SetParent(contentContainer,false);
			
			ItemData data = defaultCase.Red[i];
			
			iicon.InitWithData(data);
			
			count++;
		}
		
		for (int i = 0; i < defaultCase.Gold.Count; i++) {
			ItemIcon iicon = Instantiate(itemiconPrefab);
			iicon.transform.SetParent(contentContainer,false);
			
			ItemData data = defaultCase.Gold[i];
			
			iicon.InitWithData(data);
			
			count++;
		}
		
		
		float height = 350 + ((175 * (count/2)) + (75 * (count / 2)));
		
		contentContainer.transform.GetComponent<RectTransform>().SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, height);
		
		
	}
	
	/// <summary>
	/// Shortcut for regular cases.
	/// </summary>
	public void LoadCaseItems(string caseName) {
		LoadCaseItems (caseName, CaseOpeningViewController.CaseType.Regular);
	}
	
	
}

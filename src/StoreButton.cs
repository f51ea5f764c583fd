/*
 * One product entry in the store list: InitButton fills the name and price labels and adds a click
 * listener that buys through IAPManager.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class StoreButton : MonoBehaviour {
	
	public UnityEngine.UI.Text nameLabel;
	public UnityEngine.UI.Text priceLabel;

	private UnityEngine.UI.Button m_Button;

	public void InitButton(Product product) {
		// The Button component is looked up once and reused.
		if (m_Button == null) {
			m_Button = GetComponent<UnityEngine.UI.Button> ();
		}

		nameLabel.text = product.metadata.localizedTitle;
		priceLabel.text = product.metadata.localizedPriceString;

		// Consumables are bought by store-specific ID through the consumable list check; all other
		// types pass the whole Product.
		if (product.definition.type == ProductType.Consumable) {
			m_Button.onClick.AddListener (() => {
				ZALVITIASingletonBase<IAPManager>.Instance.BuyConsumable(product.definition.storeSpecificId); 
			});
		} else { // If its a non consumable we need to buy by product not by productID
			m_Button.onClick.AddListener (() => {
				ZALVITIASingletonBase<IAPManager>.Instance.BuyNonConsumable(product); 
			});
		}


	}


}

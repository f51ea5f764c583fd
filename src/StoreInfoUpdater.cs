/*
 * Fills name, description and price labels from the store product whose id equals iapID. This
 * happens either when the IAP manager reports initialization or in Start, if the manager is
 * already initialized.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
public class StoreInfoUpdater : MonoBehaviour {
  public Text nameLabel;
  public Text descriptionLabel;
  public Text priceLabel;
  public string iapID = string.Empty;
  void OnDisable(){
    IAPManager.OnIAPInitialized -= IAPManager_OnIAPInitialized;
  }

  void OnEnable(){
    IAPManager.OnIAPInitialized += IAPManager_OnIAPInitialized;
  }

  void IAPManager_OnIAPInitialized (IStoreController store)
  {
    if(store == null){
      Debug.LogError("@IAPManager_OnIAPInitialized store object is nil");
      return;
    }
    // Every product is scanned, and null labels are left unchanged.
    if(store.products != null && store.products.all.Length > 0){
      foreach(var product in store.products.all){
        
        // Ids are compared ordinally and case-sensitively.
        if(string.Equals(product.definition.id, iapID)){
          
          if(nameLabel != null)
          nameLabel.text = product.metadata.localizedTitle;

          if(descriptionLabel != null)
          descriptionLabel.text = product.metadata.localizedDescription;

          if(priceLabel != null)
          priceLabel.text = product.metadata.localizedPriceString;
        }
      }
    }
    
  }

  //in case the store is initialized before this script
  void Start () {
    // Covers the case where the initialized event fired before this component subscribed in
    // OnEnable.
    if(ZALVITIASingletonBase<IAPManager>.Instance.IsInitialized()){
      IAPManager_OnIAPInitialized(ZALVITIASingletonBase<IAPManager>.Instance.GetCachedStore());
    }
	}
}
